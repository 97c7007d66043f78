/*
 * Checks each frame whether a moving item is close enough to its target player and, if so,
 * notifies the item's observer once. The move component given to SetItemMove picks the target from
 * its move state. Setup clears the notified flag, so a reused item can be picked up again.
 */
using UnityEngine;

public class DRItemCollisionComp : DRItemCompBase 
{
	public bool IsNotifyed
    {
        get; protected set;
    }

    private DRItemMoveComp moveComp;

    protected override void Start()
    {
        base.Start();
    }

    private void Update()
    {
        // Skips items with no move component, unit-drop items, items already notified and items
        // not yet collectible.
        if (moveComp == null) { return; }
        if (RefUnitMaster != null) { return; }
        if (IsNotifyed) { return; }
        if (!moveComp.IsAbleToGetItem) { return;}

        // アイテムの移動状態の状態によってターゲットとなるプレイヤを決める
        DRPlayerCtrl target = null;
        // Any state not listed leaves target null, so the item is not picked up.
        switch (moveComp.MoveState)
        {
            case DRConstant.ItemMoveState.Auto:
            case DRConstant.ItemMoveState.Fever:
            case DRConstant.ItemMoveState.Homing:
                target = moveComp.MoveTargetPlayerCtrl;
                break;
            case DRConstant.ItemMoveState.Voluntarily:
				// Falls back to the previous active player when none is active.
				target = PlayerManager.ActivePlayerCtrl ?? PlayerManager.ActivePlayerCtrlPrev;
                break;
        }

        if (target == null) { return; }

        // ターゲットとの距離を取る
        Vector3 ipos = _myTransform.localPosition;
        // Distance is measured on the x-z plane of local positions, so height is ignored.
        Vector2 itemPos = new Vector2(ipos.x, ipos.z);
        Vector3 ppos = target.MyTransform.localPosition;
        Vector2 playerPos = new Vector2(ppos.x, ppos.z);
        
        float sqrDistance = Vector2.SqrMagnitude(playerPos - itemPos);
        // 距離の判定、アイテムの取得判定距離はSqrで1.5の距離
        if(sqrDistance < 2.25f)
        {
            // For example, offsets of 1 and 1 give 2, below 2.25, and count as a hit; offsets of
            // 1.2 and 1 give 2.44 and do not.
            RefObserver.NotifyHit(target);
            IsNotifyed = true;
        }
    }

    public override void SettingItemMaster(DRData.DRDataDrop master)
    {
        base.SettingItemMaster(master);
    }

    public override void SettingUnitMaster( DRBattleDropUnitData dropUnitData )
    {
        base.SettingUnitMaster(dropUnitData);
    }

    public override void Setup()
    {
        base.Setup();
        IsNotifyed = false;
    }

    public void SetItemMove(DRItemMoveComp move)
    {
        moveComp = move;
    }
}
