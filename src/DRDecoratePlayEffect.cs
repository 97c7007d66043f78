/*
 * Has the parent run CreateSkillEffect by message, then ends in the same call.
 */
using UnityEngine;

public class DRDecoratePlayEffect : DRDecorateSimpleUpdate
{
    protected override void LatterAction()
    {
        transform.parent.SendMessage("CreateSkillEffect");

        End();
    }
}
