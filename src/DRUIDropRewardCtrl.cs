/**
 * UIの移動などを行うクラスです。
 */
using UnityEngine;

public class DRUIDropRewardCtrl : DRUIDropItemCtrl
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
        // Steps a fixed Accele distance toward the target each frame until the base class sees it
        // within Accele.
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
        Owner.gameObject.BroadcastMessage("OnArriveRewardUI", GetUnitTarget2DPos, SendMessageOptions.DontRequireReceiver);
    }
}
