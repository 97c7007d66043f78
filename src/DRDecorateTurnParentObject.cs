/*
 * Decoration step that, each frame after its wait, orbits the parent around TurnCenterPos about
 * the Z axis at a fixed radius, optionally drifting outward. When EndTime is positive, it ends
 * after that many seconds of turning.
 */
using System;
using UnityEngine;

public class DRDecorateTurnParentObject : DRDecorateSimpleUpdate
{
    /// <summary>
    /// カードのターンの方向
    /// </summary>
    public enum TurnType
    {
        TurnRight,  // 右回転
        TurnLeft,   // 左回転
    }

    // 変数
    public TurnType Type;
    public Vector3 TurnCenterPos = new Vector3(0.0f, 0.0f, 0.0f);
    public float Angle = 15.0f;
    public bool IsSpread;
    public float SpreadSpd = 1;
    public float EndTime = -1f;
    float LocalTime;


    protected override void LatterAction()
    {
        if (EndTime > 0f && LocalTime >= EndTime)
        {
            End();
            return;
        }

        // 使用する変数
        Vector3 ParentPos = transform.parent.localPosition;
        Vector3 VecTo = ParentPos - TurnCenterPos;
        Vector3 dirZNormal = VecTo.normalized;
        // The step in degrees is Angle plus the cosine between the direction and up, a value from
        // -1 to 1. With the parent straight above the center and Angle 15, this gives 16.
        float turnAngle = (Vector3.Dot(dirZNormal, Vector3.up)) + Angle;

        // 回転方向によって角度を替える
        if (Type == TurnType.TurnLeft)
        {
            turnAngle *= -1;
        }

        // 新規座標を生成
        Vector3 TmpPos = TurnCenterPos + Quaternion.AngleAxis(turnAngle, new Vector3(0.0f, 0.0f, -1.0f)) * dirZNormal * VecTo.magnitude;

        // 拡張
        if (IsSpread)
        {
            Vector3 VecToNew = TmpPos - TurnCenterPos;
            Vector3 VecToNewNormal = VecToNew.normalized;

            TmpPos = TmpPos + VecToNewNormal * SpreadSpd;

        }

        // 新規座標を適用させる
        transform.parent.localPosition = TmpPos;

        // Only frames that actually turned are counted, so the EndTime clock starts once the wait
        // is over.
        LocalTime += Time.deltaTime;
   }
}
