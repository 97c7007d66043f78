/*
 * Each frame after the wait, moves the parent straight away from SpreadCenterPos by SpreadSpd
 * units, regardless of frame time. For example, from (3,4,0) with a zero center and speed 1 it
 * moves to (3.6,4.8,0); a parent exactly on the center gets a zero direction and stays put.
 */
using UnityEngine;

public class DRDecorateSpreadParentObject : DRDecorateSimpleUpdate
{
    public Vector3 SpreadCenterPos = new Vector3(0.0f, 0.0f, 0.0f);
    public float SpreadSpd = 1;

    protected override void LatterAction()
    {
        // 使用する変数
        Vector3 ParentPos = transform.parent.localPosition;
        Vector3 VecTo = ParentPos - SpreadCenterPos;
        Vector3 dirZNormal = VecTo.normalized;
        Vector3 TmpPos = ParentPos + dirZNormal * SpreadSpd;

        transform.parent.localPosition = TmpPos;
    }
}
