/**
 * UIの移動などを行うクラスです。
 */
using UnityEngine;

public class DRUIDropUnitCtrl : DRUIDropItemCtrl
{
    protected override void WaitAction()
    {
        // While waiting, the icon rises 0.6 units on every frame whose scaled step is above zero,
        // however long that frame is.
        gameObject.transform.localPosition += Vector3.up * 0.6f;
    }

    protected override void MoveAction()
    {
        Vector3 targetDiff = GetUnitTarget2DPos - gameObject.transform.localPosition;
        // Steps a fixed Accele distance toward the target; Accele was computed from the start
        // position, before the rise.
        gameObject.transform.localPosition += targetDiff.normalized * Accele;
    }

    protected override void OnFinish(UITweener t)
    {
        base.OnFinish(t);

        if (Owner == null)
        {
            return;
        }

        SysGame.Sound.PlaySE("SE_UI_Unit");
        // Plays the unit sound and sends the target position to the owner and its children; a
        // missing receiver is not an error.
        Owner.gameObject.BroadcastMessage("OnArriveUnitUI", GetUnitTarget2DPos, SendMessageOptions.DontRequireReceiver);
    }
}
