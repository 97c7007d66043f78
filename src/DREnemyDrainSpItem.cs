/*
 * Moves a drained SP item from a target to the enemy that drains it. Setup must run first. After a
 * random delay of up to 0.2 seconds, the item effect appears just beyond the target and travels
 * along a sideways arc to the user. End then plays a catch effect and sound and destroys this
 * object. If the user is gone or starts dying, the item ends where it is.
 */
using UnityEngine;

public class DREnemyDrainSpItem : MonoBehaviour
{
    private const float MoveSpeed = 1.2f;

    private DREnemyCtrlBase User;
    private DRRecycleEffect SpItemEffect;

    private Transform MyTransform;
    private Transform TargetTransform;
    private Vector3 StartPos = Vector3.zero;
    private float ActTime;
    private float WaitTime;
    private float AddX;
    private bool IsCreated;

    void Update()
    {
        if (User == null || User.IsDying)
        {
            End(false, MyTransform.localPosition);
            return;
        }

        //ポーズシーンの動作を止めるための特別処理
        if (DREnemyManager.Inst.IsUseStaticSkill)
            return;

        // With zero enemy-unit time the item stays where it is.
        float deltaTime = DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
        if (deltaTime <= 0.0f)
            return;

        //生成待機
        if (!IsCreated)
        {
            WaitTime -= deltaTime;
            if (WaitTime > 0.0f)
                return;
            CreateItemEffect();
            IsCreated = true;
            WaitTime = 0.0f;
        }

        //アイテム移動
        ActTime += deltaTime * MoveSpeed;
        bool isCatch = false;
        if (ActTime >= 1.0f)
        {
            ActTime = 1.0f;
            isCatch = true;
        }
        MyTransform.localPosition = Vector3.Lerp(StartPos, User.MyTransform.localPosition, ActTime);
        MyTransform.LookAt(User.MyTransform);
        // The sideways offset is AddX times cos((t - 0.5)π): 0 at the start and the end, and the
        // full AddX halfway.
        MyTransform.localPosition += MyTransform.right * ( AddX * Mathf.Cos( (ActTime - 0.5f) * Mathf.PI ) );

        //終了
        if (isCatch)
        {
            End(true, Vector3.zero);
        }
    }

    /// <summary>
    /// エフェクトを生成
    /// </summary>
    private void CreateItemEffect()
    {
        Vector3 pos = TargetTransform.localPosition;
        pos.z += 1;
        MyTransform.localPosition = pos;
        StartPos = pos;

        CreateCatchEffect(false, pos);

        SpItemEffect = DRObjectRecycleManager.Inst.GetItemEffect(5, DRObjectRecycleManager.ItemType.Item);
        SpItemEffect.Setup(DRTime.Group.EnemyUnit, MyTransform, MyTransform.position);
        SpItemEffect.MyTransform.localPosition = Vector3.zero;
        SpItemEffect.Play(false);
    }

    private void End(bool isCatch, Vector3 pos)
    {
        // The catch effect and sound happen only if the item was spawned; the object is destroyed
        // either way.
        if (SpItemEffect != null)
        {
            CreateCatchEffect(isCatch, pos);

            SysGame.Sound.PlaySE("SE_Btl_Skill_DrainSpItem", User.RefModelObject);

            SpItemEffect.Despawn();
            SpItemEffect = null;
        }

        Object.Destroy(gameObject);
    }

    private void CreateCatchEffect(bool isCatch, Vector3 pos)
    {
        if (!DRBattleUtility.Inst.IsCreateEffectFromReductionOption)
            return;

        DRRecycleEffect catchEffect = DRObjectRecycleManager.Inst.GetItemEffect(1, DRObjectRecycleManager.ItemType.ItemCatch);
        catchEffect.TimeGroup = DRTime.Group.EnemyUnit;
        // A caught item's effect is placed on the user; a dropped one stays under the item root at
        // the given position.
        catchEffect.MyTransform.parent = (isCatch) ? User.MyTransform : DRBattleUtility.Inst.RefItemParentTrans;
        catchEffect.MyTransform.localPosition = pos;
        catchEffect.Play(false);
    }

    public void Setup(DREnemyCtrlBase user, Transform target)
    {
        MyTransform = transform;

        User = user;
        TargetTransform = target;

        WaitTime = Random.Range(0.0f, 0.2f);
        // Half the target's local x sets how far the path bends sideways.
        AddX = target.localPosition.x * 0.5f;
    }
}
