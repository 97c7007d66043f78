/*
 * Plays the sound effect named by SeName unless the name is empty, then ends in the same call.
 */
using UnityEngine;

public class DRDecoratePlaySE : DRDecorateSimpleUpdate
{
    [SerializeField]
    string SeName = string.Empty;

    protected override void LatterAction()
    {
        if (SeName == string.Empty)
        {
            End();
            return;
        }
        SysGame.Sound.PlaySE(SeName);

        End();
    }
}
