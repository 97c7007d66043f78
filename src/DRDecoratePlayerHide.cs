/*
 * Decoration step that, once its wait time passes, pushes the battle player parent 10 units along
 * negative Z for Duration seconds. It then restores the position captured in Awake and ends.
 */
using System.Collections;
using UnityEngine;

public class DRDecoratePlayerHide : DRDecorateSimpleUpdate
{
    [SerializeField]
    private float Duration;

    Vector3 DefaultPos;

    private bool IsPlay;

    private void Awake()
    {
        DefaultPos = DRBattleUtility.Inst.RefPlayerParentObj.transform.localPosition;
    }

    protected override void LatterAction()
    {
        if (IsPlay) return;
        IsPlay = true;
        DRBattleUtility.Inst.RefPlayerParentObj.transform.localPosition = DRBattleUtility.Inst.RefPlayerParentObj.transform.localPosition + Vector3.back * 10;
        StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        yield return new WaitForSeconds(Duration);

        // Restores the Awake position, so any other movement of the player parent during the wait
        // is overwritten.
        DRBattleUtility.Inst.RefPlayerParentObj.transform.localPosition = DefaultPos;

        End();
    }
}
