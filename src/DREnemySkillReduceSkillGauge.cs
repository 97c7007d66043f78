/*
 * Runs an enemy skill that drains the players' skill gauge and also deals damage. Initialize
 * chooses targets, plays the attack animation and sets a 0.8 wait. After that wait, Take runs in a
 * single step: the drain and its effects, the damage effects, a camera shake and the damage
 * itself. Finish then follows after 0.8, or at once for a static skill. Two target lists are built
 * together: TargetList is filtered by class and element and is used for the drain, while
 * _targetDamageList holds every player and is used for the damage effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class DREnemySkillReduceSkillGauge : DREnemySkillBase
{
    [SerializeField] private GameObject RefEnemyDrainSpItemPf;

    /// <summary>
    /// スキルゲージ加算の情報
    /// </summary>
    public DRData.DRDataActiveSkillActionEnemyDecreaseSkill SkillDecreaseData { get; protected set; }

    private int _damageValue;

    /// <summary>
    /// Every non-null player, whatever the class and element flags; the damage and attribute
    /// effects are placed on these.
    /// </summary>
    private List<DRCharacterCtrlBase> _targetDamageList;
    //ユーティリティでターゲットのリストを得るメソッドに引数を用意したくないから

    /// <summary>
    /// 待機状態のタイプ
    /// </summary>
    private enum WaitType
    {
        InSkillEffect,  // スキルエフェクト開始後の硬直
        InDamageEffect, // ダメージ与えるエフェクト後の硬直
        SkillEnd        // スキル終了時
    }

    // Update is called once per frame
    void Update()
    {
        //待機動作なら抜ける
        if (IsOtherStaticSkill)
        {
            return;
        }

        //終了条件を満たしているか
        if (CheckSkillEnd())
        {
            Finish();
            return;
        }

        ActTime += DeltaTime;

        switch (State)
        {
            // With one action state, State 0 leads straight to Take after the initial 0.8 wait.
            case 0:
                if (ActTime >= WaitTime)
                {
                    Take();
                }
                break;
            case SkillEndState:
                if (ActTime >= WaitTime)
                {
                    Finish();
                }
                break;
        }
    }

    void SelectTarget()
    {
        //全体が対象
        TargetList = new List<DRCharacterCtrlBase>(6);

        bool[] classFlags;
        bool[] elementFlags;
        DRData.EConditionType conditionType;
        if (SkillDecreaseData == null)
        {
            classFlags = new []
            {
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true
            };

            elementFlags = new []{ true, true, true, true, true, true };
            conditionType = DRData.EConditionType.Or;

        }
        else
        {
            classFlags = SkillDecreaseData.TargetClassFlags;
            elementFlags = SkillDecreaseData.TargetElementFlags;
            conditionType = SkillDecreaseData.ConditionType;
        }

        //現在生きているプレイヤーが対象のためプレイヤーの配列を作成
        var playerMgr = DRPlayerManager.Inst;
        for (int i = 0; i < playerMgr.RefPlayerCtrls.Length; ++i)
        {
            var player = playerMgr.RefPlayerCtrls[i];
            if (player == null)
            {
                continue;
            }
            // The class is checked before classFlags is used, so that
            // DRUtility.IsOverTargetClassLength can skip the player before an index that may be
            // out of range.
            if (DRUtility.IsOverTargetClassLength(playerMgr.RefPlayerCtrls[i].UnitData.Class, classFlags.Length))
            {
                continue;
            }

            //対象かどうか条件タイプで判定
            if (conditionType == DRData.EConditionType.Or)
            {
                // Class and Element are 1-based, so 1 is subtracted to index the flags. Under Or,
                // a player is skipped only when both flags are false; a true class flag with a
                // false element flag still includes the player.
                if (!classFlags[(int)player.UnitData.Class - 1] && !elementFlags[(int)player.UnitData.Element - 1])
                {
                    continue;
                }
            }
            else
            {
                // Under any other condition type, both flags must be true; the same case of a true
                // class flag and a false element flag excludes the player here.
                if (!classFlags[(int)player.UnitData.Class - 1] || !elementFlags[(int)player.UnitData.Element - 1])
                {
                    continue;
                }
            }

            TargetList.Add(playerMgr.RefPlayerCtrls[i]);
        }

        //ダメージ用のターゲット。味方に使うかどうかでターゲットが変わるSPゲージを減少させるユーティリティを使用していてできないため作成する
        _targetDamageList = new List<DRCharacterCtrlBase>();
        for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; ++i)
        {
            if (DRPlayerManager.Inst.RefPlayerCtrls[i] == null)
            {
                continue;
            }
            _targetDamageList.Add(DRPlayerManager.Inst.RefPlayerCtrls[i]);
        }
    }

    /// <summary>
    /// スキルの使用者のアニメーションを再生
    /// </summary>
    void PlayAnimation()
    {
        var anim = DRConstant.AnimType.Natual;

        var motion = SkillDecreaseData.Motion;
        anim = DRConstant.AnimType.SkillActionAttack;

        PlaySkillUserAnim(anim, true);

        //ボイス再生
        SysGame.Sound.PlayVoiceEnemy("VO_Enm_Skill", SkillUser.RefModelObject, SkillUser.EnemyUnitData, SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);

        //待機モーションの状態を上書き
        SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Default, DRFacialAnimationCtrl.MostPriorityRank.Middle, SkillUser.AnimCtrl.RefAnim[SkillUser.AnimCtrl.NowAnimName].length);
    }

    void CreateEffect()
    {
        // With nobody selected, nothing is drained and no SE plays; the damage steps in Take still
        // run.
        if (TargetList.Count == 0)
        {
            //対象がいないなら抜ける
            return;
        }

        //エフェクトからのスキル効果
        float decreaseValue = SkillDecreaseData == null
            ? 1.0f
            : SkillDecreaseData.DecreaseAmount;

        var parent = DRBattleUtility.Inst.RefItemParentTrans;

        //効果音用にフラグを持つ
        bool isSeFlag = false;

        //ターゲット全員にエフェクト作成
        for (int i = 0; i < TargetList.Count; ++i)
        {
            var playerCtrl = (DRPlayerCtrl)TargetList[i];
            // Players with no SP left get no effect, animation or drain.
            if (playerCtrl.NowSPValue <= 0)
            {
                continue;
            }

            //エフェクト作製
            var effect = DRUtility.Instantiate(RefEnemyDrainSpItemPf, parent);
            //プレイヤーに近づくエフェクト作成
            effect.GetComponent<DREnemyDrainSpItem>().Setup(SkillUser,playerCtrl.MyTransform);

            //被対象をヒットモーションに変更
            playerCtrl.AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillInfluenceDamage, false);

            //SPを減らす
            playerCtrl.SubNowSPValue(decreaseValue);

            //出現した瞬間にSEを鳴らす
            isSeFlag = true;
        }

        // The flag makes the SE play once per use rather than once per drained player, and only if
        // at least one player was drained.
        if (isSeFlag)
        {
            // SE
            SysGame.Sound.PlaySE("SE_Btl_Skill_ReduceSkillGauge", SkillUser.RefModelObject);
        }
    }

    void CreateDamageEffect()
    {
        string path = GetDamageEffectFilePath(SkillDecreaseData.EffectID);
        // The effect path comes from EffectID; if nothing loads from Resources, no damage effect
        // is shown.
        var effect = (GameObject)Resources.Load(path);
        if (effect == null)
        {
            return;
        }

        int layer = 11;
        for (int i = 0; i < _targetDamageList.Count; ++i)
        {
            var effectIns = Create(DrawPlace.Draw3D, effect, ((DRPlayerCtrl)_targetDamageList[i]).PlayerObjTrans, Side.Player);
            if (effectIns != null)
            {
                // Each instance is destroyed 3.0 after creation.
                Destroy(effectIns, 3.0f);
            }

            // Setting layer 11 keeps the effect on one layer.
            var particleSystems = effectIns != null ? effectIns.GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[0];
            foreach (var ps in particleSystems)
            {
                ps.gameObject.layer = layer;
            }
        }
    }

    /// <summary>
    /// ダメージ属性エフェクトを作成
    /// </summary>
    void CreateAttributeEffect()
    {
        // The attribute effect is loaded from the EffectID path; if it is missing, the method
        // returns before the SE plays.
        string path = GetAttributeEffectFilePath(SkillDecreaseData.EffectID);
        var effect = (GameObject)Resources.Load(path);
        if (effect == null)
        {
            return;
        }

        // ダメージ属性の大きさ調整
        float size = DRUtility.GetDamageAttributeEffectSize((SkillDecreaseData.EffectID == 0 ? DRConstant.DamageEffectLevel.L : (DRConstant.DamageEffectLevel)(SkillDecreaseData.EffectID / 100)));

        int layer = 11;
        for (int i = 0; i < _targetDamageList.Count; ++i)
        {
            var effectIns = Create(DrawPlace.Draw3D, effect, ((DRPlayerCtrl)_targetDamageList[i]).PlayerObjTrans, Side.Player);
            if (effectIns != null)
            {
                Destroy(effectIns, 3.0f);
            }

            if (effectIns != null)
            {
                var particleSystems = effectIns.GetComponentsInChildren<ParticleSystem>();
                foreach (var ps in particleSystems)
                {
                    // Each particle system's start size is scaled by the level size and its layer
                    // is set to 11.
                    ps.startSize = ps.startSize * size;
                    ps.gameObject.layer = layer;
                }

                Destroy(effectIns, 3.0f);
            }
        }

        // SE
        SysGame.Sound.PlaySE("SE_Btl_Skill_Atk", SkillUser.RefModelObject);
    }

    /// <summary>
    /// ダメージを与える
    /// </summary>
    private void Damage(int damage = 0)
    {
        //ダメージと状態異常判定取得
        _damageValue = DRDamageUtility.EnemySkillDamage(SkillDecreaseData, SkillUser.EnemyBattleInfo);

        //ダメージを与える
        if (DRPlayerManager.Inst.TakeDamage(SkillUser, _damageValue, true, DRConstant.AnimType.SkillInfluenceDamage, true, DRConstant.DamageSoundType.DefaultDamage))
        {
            // When TakeDamage returns true, the death reason and the user's number are logged
            // against the current wave.
            DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID,RequestActionLog.ReasonOFDeath.byShot);
            DRTemporaryGameData.DRActionLogData.SetKilledEnemy(DRPhaseManager.Inst.NowWaveData.ID, SkillUser.MyNumber);
        }
        else
        {   //死んでないなら差し込みモーションでもとに戻す
            // On a false result, the targets play the damage animation as an interrupting motion.
            PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluenceDamage, true);
        }

        // SE
        SysGame.Sound.PlaySE(GetSkillHitSE(SkillDecreaseData.EffectID, null), null);
    }

    /// <summary>
    /// スキルの処理
    /// </summary>
    protected override void Take()
    {
        //ドロップアイテムキャンセル
        ItemDropCancel();

        //スキルゲージ減少状態
        CreateEffect();

        //エフェクト作成
        CreateDamageEffect();
        CreateAttributeEffect();

        //カメラシェイク
        var shakeType = DRSkillBase.CameraShakeType.S;
        // Shakes the camera at type S with values 0.3 and 0.
        StartCameraShake(shakeType, 0.3f, 0f);

        //ダメージ直前のフェーズをスキップ
        SetWaitTime(WaitType.SkillEnd);

        //ダメージ処理作成
        Damage();

        //スキル終了状態へ
        ActTime = 0.0f;
        State = SkillEndState;
    }

    /// <summary>
    /// 硬直時間の設定
    /// </summary>
    /// <param name="type"></param>
    private void SetWaitTime(WaitType type)
    {
        switch (type)
        {
            case WaitType.InSkillEffect:            //スキルエフェクト開始後の硬直
                WaitTime = 0.8f;
                break;
            case WaitType.InDamageEffect:           //ダメージ与えるエフェクト後の硬直
                WaitTime = 0.5f;
                break;
            case WaitType.SkillEnd:                 //スキル終了時
                // Static skills end on the next update once Take has run; others wait 0.8.
                WaitTime = (IsStaticSkill ? 0.0f : 0.8f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="skill"></param>
    public override void Setting(DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic)
    {
        base.Setting(skill, user, isStatic);

        //スキルゲージ減少スキル情報
        SkillDecreaseData = skill as DRData.DRDataActiveSkillActionEnemyDecreaseSkill;
    }

    public override void Initialize(bool isResume = false)
    {
        // ターゲットの選択
        SelectTarget();

        // スキルのアニメーション
        PlayAnimation();

        SetWaitTime(WaitType.InSkillEffect);
    }
}
