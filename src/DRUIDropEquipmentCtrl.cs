/**
 * UIの移動などを行うクラスです。
 */
using UnityEngine;

public class DRUIDropEquipmentCtrl : DRUIDropItemCtrl
{

    /// <summary>
    /// Does not move while waiting; the base Update only counts WaitTime down.
    /// </summary>
    protected override void WaitAction()
    {

    }

    protected override void MoveAction()
    {
        Vector3 targetDiff = GetUnitTarget2DPos - gameObject.transform.localPosition;
        // Steps a fixed Accele distance toward the target each frame; the base class finishes once
        // the icon is within Accele of it.
        gameObject.transform.localPosition += targetDiff.normalized * Accele;
    }

    protected override void OnFinish(UITweener t)
    {
        base.OnFinish(t);

        if (Owner == null)
        {
            return;
        }

        SysGame.Sound.PlaySE("SE_UI_Equip");
        // Sends the target position to the owner and its children; a missing receiver is not an
        // error.
        Owner.gameObject.BroadcastMessage("OnArriveEquipUI", GetUnitTarget2DPos, SendMessageOptions.DontRequireReceiver);
    }
}
