/*
 * Runs one enemy unit in battle. It holds the unit's HP, element and shields, picks battle
 * abilities from the HP-division table, runs the delayed-skill countdown and its icon, and turns
 * damage into HP-partition breaks, item drops, shootbacks and death. Init fills the data and
 * starts model loading. OnGenerateFinished then builds the model, shadow, HP slider and partition
 * lines and sets IsLoadedModel, which gates Update. Damage comes in through TakeDamage or
 * TakeDamageSkill, which both feed CheckHitPointPartition and, at zero HP, Dead. UseSkill,
 * IsWaitSkill and IsCanSetBattleAbility are shared state passed between the setup, install,
 * countdown, cancel and finish methods, and most effects go through the DREnemyManager,
 * DRPlayerManager and DRPhaseManager singletons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DRData;

/// <summary>
/// 敵キャラ基底クラス
/// </summary>
public class DREnemyCtrlBase : DRCharacterCtrlBase
{
    /// <summary>
    /// Only read while the tutorial is unfinished. When true, skill wait, skill finish and damage
    /// send root broadcast messages such as OnEnemySkillWaitEvent and OnEnemyTakeDamage. The
    /// OnEnemyDead broadcast in Dead does not check this flag.
    /// </summary>
    public bool IsEventCallBroadCast;
    /// <summary>
    /// When true, TakeDamage, TakeDamageSkill and DecelerationSkillTimer return before touching HP,
    /// drops or the skill timer.
    /// </summary>
    public bool IsInvincible;

    /// <summary>
    /// Backing fields for the two Ignore properties below. The drop flag makes Dead skip every
    /// death drop: the voluntary items, the unit drop and the item drop.
    /// </summary>
    private bool _ignoreDropWhenDead;
    private bool _ignorePlayDeadVoice;

    /// <summary>
    /// One slot per element, indexed by the element's integer value minus one. -1 means no shield
    /// and a value above 0 is that element's reduction ratio. Init creates six slots, so element
    /// values are expected to lie in 1..6.
    /// </summary>
    protected float[] ShieldReduceRatio;
    protected GameObject SkillCancelEffectObj;
    protected GameObject SkillCancelWordObj;

    public DREnemyBattleInfo        EnemyBattleInfo         { get; protected set; }                     // 敵情報
    public DRDataEnemyUnit          EnemyUnitData           { get; protected set; }
    public DREnemyInstanceData      InstanceData            { get; protected set; }                     // インスタンス固有データ
    
    public GameObject               RefSkillDelaySpriteObj  { get; set; }                               // 遅延スキル表示用スプライト
    public bool                     IsWaitSkill             { get; protected set; }                     // スキル使用待ち状態フラグ（true = スキル使用待ち中）
    public DRDataActiveSkillEnemy   UseSkill                { get; set; }                               // 使用するスキル
    public bool                     IsUseCounterSkill       { get; set; }
    
    public GameObject               RefHpSlider             { get; set; }                               // HPスライダーオブジェクト
    public int                      MaxHp                   { get; protected set; }                     // MaxHP
    
    /// <summary>
    /// Particle start size for the curse shootback burst that CreatePenaltyShootbacks plays at the
    /// collision position.
    /// </summary>
    private readonly float CurseShootbackEffectSize = 2f;    //弱体化:封印反撃エフェクトサイズ
    /// <summary>
    /// Counter (react) skills of the HP division currently in use. SetUseBattleAbilityList replaces
    /// this list and CheckInvocationPossibleReactSkill scans it. It becomes null when the division
    /// has no list.
    /// </summary>
    private List<DRDataEnemyReactSkill> EnemyCounterDataList = new List<DRDataEnemyReactSkill>();    // 選択しているバトルアビリティの反撃スキルの参照

    /// <summary>
    /// True while the damage flash coroutine runs. The skill-wait red pulse skips its colour writes
    /// while this is set, so the damage flash wins. NowDmgVtxColorScalar holds the grey level,
    /// which stays between 0.5 and 1.
    /// </summary>
    public bool IsWhileDispDmgVtx                           { get; protected set; }
    public float NowDmgVtxColorScalar                       { get; protected set; }

    /// <summary>
    /// True while the skill-wait red pulse coroutine runs. StartSkillWaitVirtexColor checks it so
    /// that only one pulse runs at a time; the scalar is the red channel, kept between 0.5 and 1.
    /// </summary>
    public bool IsSkillWaitDmgVtx                           { get; protected set; }
    public float NowSkillWaitColorScalar                    { get; protected set; }

    public bool IsCallSupportEnemy                          { get; protected set; }                     // 増援キャラを呼んだか判定

    public DRData.EElement          Element                 { get; protected set; }                     // 属性タイプ
    
    
    // ドロップ処理に使用する変数
    public List<DRTempData.DREnemyHitItemCtrlData> HitItemCtrlDatas { get; protected set; }            // HPに対するドロップアイテム配置データ 
    
    public bool IsCanDropUnit                               { get; set; }                               // ユニットドロップが可能な敵か判定用
    public bool IsCanDropItem                               { get; set; }                               // アイテムドロップが可能な敵か判定用

    public bool IsCanFever                                  { get; set; }                               // フィーバーモードに突入する敵か判定用
    public bool IsWhileFeverWait                            { get; set; }                               // 待機中にフィーバーの敵に設定される

    public bool IsCanCallHelper                             { get; set; }                               // ヘルパー敵を召喚するか判定用
    public bool IsWhileHelperWait                           { get; set; }                               // 待機中にヘルパーを呼ぶ敵に設定される

    public bool IsCoopMember                                { get; private set; }                       //　合体技のメンバーか
    public bool IsCoopParent                                { get; private set; }                       //　合体技の親か

    /// <summary>
    /// Filled by SetPlaceID from the local position and a radius.
    /// </summary>
    public int[] PlaceID                                    { get; private set; }                       // 自身がどの配置IDに存在するか

    /// <summary>
    /// 死亡アニメーションタイプ
    /// </summary>
    public DRConstant.AnimType DieAnimType { get; protected set; }

    public GameObject               RefModelObject          { get; protected set; }                     // モデルオブジェクト参照用

    /// <summary>
    /// Seconds left before the delayed skill fires, counted down by SubSkillDelay. Remaining time
    /// divided by SkillWaitTimeBase gives the icon fill ratio.
    /// </summary>
    public float                    SkillWaitTime           { get; protected set; }                     // 遅延スキル発動時間（秒）
    public float                    SkillWaitTimeBase       { get; protected set; }                     // 遅延スキル発動時間（秒）の最大値

    public bool IsIgnoreTimeScale { get; set; }  // オブジェクトグループの適応したTimeScaleの影響を無視するか

    /// <summary>
    /// フィーバーモードのオーラエフェクト
    /// </summary>
    public GameObject FeverAuraEffectObj { get; set; }

    public GameObject FeverSignEffectObj { get; set; }  // フィーバシグナルエフェクト

    /// <summary>
    /// M.O.A.D.攻撃のオーラエフェクト
    /// </summary>
    public DRRecycleEffect SpAttackAuraEffectObj { get; private set; }

    public float WaveAdvMoveTargetZ { get; set; }  // ウェーブを前進する移動先

    public DREnemySkillStart SkillStart { get; private set; }
    public DREnemySkillIconAnim SkillIconAnim { get; protected set; }

    public DREnemySkillPrevAction SkillPrevAct { get; private set; }            // M.O.A.D.攻撃の始動表現を行うコントローラ（この処理終了後にSkillStartへ渡す予定）

    /// <summary>
    /// Cleared once SetBattleAbility or SetupSkill has picked an ability.
    /// SetIsCanSetBattleAbility(true) sets it again when a skill finishes or an HP partition
    /// breaks.
    /// </summary>
    public bool IsCanSetBattleAbility { get; set; }
    public bool DisableSkill { get; set; }                                      //選択肢しているスキルを無効化するか（フィーバーモードで行動制限時にTrueにする）

    /// <summary>
    /// Key for this enemy in resume data, the action log and the manager's dead flags.
    /// </summary>
    public int MyNumber                                     { get; set; }

    public bool IsBossHelper { get; set; }
    public bool IsBossHelperMove { get; set; }
    public float DefaultPosX { get; protected set; }

    public DRShadow ShadowSyncPosition { get; private set; }

    public bool IsBoss { get; private set; }              // ボスの判定
    public bool IsFillUp { get; private set; }            // フィルアップ召喚敵の判定

    public bool IsLoadedModel { get; protected set; }                                       // モデルゲージ読み込み判定
    /// <summary>
    /// Damage thresholds, one per HP group, built in CreateHpPartition. Entry i is the damage taken
    /// since full HP at which group i begins, so entry 0 is 0.
    /// </summary>
    public int[] HitPointPartitionValueList { get; protected set; }                         // HitPoint区切り数値リスト
    /// <summary>
    /// Number of battle-ability entries in each HP group. Summing the first n entries gives the
    /// list index where group n starts.
    /// </summary>
    public int[] HPAbilityDivisionCountList { get; protected set; }                         // HPに対する履歴リスト
    /// <summary>
    /// Index of the HP group the enemy is in. -1 turns partitions off, and once it reaches
    /// LastHitPointPartition no further breaks are processed.
    /// </summary>
    public int NowHitPointPartition { get; protected set; }                                 // 現在のHitPoint区切り数値リスト番号
    public int LastHitPointPartition { get; protected set; }                                // 最後のHitPoint区切り数値

    /// <summary>
    /// Divider sprites on the HP bar, one fewer than the number of HP groups. Line i is hidden once
    /// group i is left.
    /// </summary>
    public GameObject[] HpPartitionLine { get; protected set; }                             // HPバーに表示する区切り線
    public DREnemyHpSlider HpSlider { get; private set; }

    public bool IsCoopBattleAbility { get; protected set; }                                 // 合体技をアビリティリストに設定しているか

    public DRConstant.EnemyBattleAbilityType UseBattleAbilityType { get; protected set; }         // 使用したバトルアビリティタイプ
    public List<DRShotCtrl> ShotCtrl { get; protected set; }                                // ショットコントローラー

    public TweenScale HpBreakTweenScale { get; protected set; }

    /// <summary>
    /// 敵が当たり判定を持っているか判定する(ture=当たり判定を持っている)
    /// </summary>
    public bool IsCollision { get; set; }

    public float CollisionCenterY { get; protected set; }
    public float CollisionCenterZ { get; protected set; }

    public List<DRData.DRDataBattleAbility> UseAbilityList { get; protected set; }    // バトルアビリティ候補リスト
    public List<DRData.DRDataGunSet> UseShootBackList { get; protected set; }         // 喰らい判定リスト

    public DREnemyBattleAbilityLotManager BattleAbilityLotManager { get; protected set; }

    /// <summary>
    /// Index into the HP-division list, chosen by SetUseBattleAbilityList. ResumeSkill reads it to
    /// find the division's penalty skill.
    /// </summary>
    public int UseBattleAbilityIndex { get; protected set; }    // 使用したバトルアビリティのインデックス (無効な値=-1)
    /// <summary>
    /// Set by SetBattleAbility(long). It is reset to -1 whenever ability selection is opened again.
    /// </summary>
    public long UseBattleAbilityID { get; protected set; }      // 使用したバトルアビリティのID (無効な値=-1)

    public float DefenceDownRatio { get; private set; }

    public bool IsCanSpecialAction { get; protected set; }                  // 派生スキルフラグ
    public bool IsSpecialActionEnemy { get; protected set; }                //　派生スキル持ち敵フラグ

    public bool IsMoleBehavior { get; protected set; }                      //ジェリー専用フラグ(モグラの行動中はTrue)

    public bool IsSkillServant { get; protected set; }                      //追尾投げナイフ専用フラグ

    /// <summary>
    /// Reads MyGameObject, which Start and OnGenerateFinished assign.
    /// </summary>
    public bool IsActiveSelf { get { return MyGameObject.activeSelf; } }    // GameObjectがActive状態か？

    public Vector3 CollisionPosition { get; protected set; }                // 判定座標(ワールド)

    public bool IsResumeSkillIconAmountPro { get { return IsResumeSkillIconAmount; } }  // EnemySkillIconAnim.csで使用。スキル復帰処理中か判定。

    /// <summary>
    /// Collision position saved by UpdateLastPosition. GetCollisionPosition interpolates from it
    /// toward the current CollisionPosition.
    /// </summary>
    public Vector3 LastPosition { get; private set; }

    /// <summary>
    /// Cached GetInstanceID result. Dead compares it with the penalty user's ID to decide whether
    /// this enemy owned the active penalty.
    /// </summary>
    public int MyInstanceID { get; private set; }                           //インスタンスID：判定高速化のため
    public string CounterTitleName { get; set; }    //反撃技名

    /// <summary>
    /// The four fields below are filled by TriggerEnter and reset by TriggerExit to the neutral
    /// values 1, 1 and 0.
    /// </summary>
    public bool IsInDamageAmplifyField { get; set; }
    public float DamageAmplifyFieldCoefficientAlpha { get; set; }
    public float DamageAmplifyFieldCoefficientBeta { get; set; }
    public int DamageAmplifyFieldOwnerID { get; set; }

    public bool IgnoreDropWhenDead
    {
        get { return _ignoreDropWhenDead; }
        set { _ignoreDropWhenDead = value; }
    }

    public bool IgnorePlayDeadVoice
    {
        get { return _ignorePlayDeadVoice; }
        set { _ignorePlayDeadVoice = value; }
    }

    /// <summary>
    /// True only during the phase manager's Active phase.
    /// </summary>
    public bool IsCanActiveMove { get { return DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active; } }

    /// <summary>
    /// TakeDamage does not clamp HP, so HP can go below 0; the check uses &lt;= so that any HP of 0
    /// or below counts as dying.
    /// </summary>
    public bool IsDying { get { return InstanceData.Hp <= 0; } }

    /// <summary>
    /// An enemy can join battle scheduling only when all of these hold: selection is open, skills
    /// are not disabled, it is alive, it is not a special-action enemy, it is not in mole
    /// behaviour, and neither an element-change object nor a skill-start object exists.
    /// </summary>
    public bool IsCanBattleSchedule
    {
        get
        {
            return IsCanSetBattleAbility && !DisableSkill && !IsDying && !IsSpecialActionEnemy && !IsMoleBehavior && SkillElementChange == null && SkillStart == null;
        }
    }

    public int GridPos { get; protected set; }

    /// <summary>
    /// Set while a target-flash coroutine (DamageSkillTargetFlashing or DamageAmplifyFieldFlashing)
    /// controls the vertex colour. Both pulse coroutines wait without writing colour until it
    /// clears.
    /// </summary>
    private bool IsDamageSkillTargetColor;      // ダメージスキルのターゲットである	
    // 点滅
    private GameObject ShadowObj;               // 影オブジェクト

    /// <summary>
    /// Set by ResumeSkill when a saved skill timer is restored. SetDelaySkill uses it once to draw
    /// the restored fill and to show the special-action icon again.
    /// </summary>
    private bool IsResumeSkillIconAmount;       // resume処理時に敵アイコンの処理を1度だけ行う


    /// <summary>
    /// 派生スキル表示用
    /// </summary>
    private DREnemySpecialActionIconCtrl SpecialActionAnimCtrl;
    /// <summary>
    /// 反撃スキル表示用
    /// </summary>
    private DREnemySpecialActionIconCtrl ReactSkillAnimCtrl;
    /// <summary>
    /// 危険マーク表示用
    /// </summary>
    private DREnemySpecialActionIconCtrl DangerIconCtrl;

    /// <summary>
    /// Its integer value is passed as the curse effect index in CreatePenaltyShootbacks.
    /// </summary>
    private enum CreateEffectType
    {
        ShootBack,
    }
    
    private Transform SkillIconTrans;
    /// <summary>
    /// Screen-space upward offset for the skill icon, set in OnGenerateFinished from the unit size.
    /// </summary>
    private float SkillIconAddPosY = 0;

    public DREnemySkillElementChange SkillElementChange { get; private set; }
    private GameObject MyGameObject;                                                        // GetComponent<GameObject>() にアクセスしないようにする
    // ===================================================================
    /// <summary>
    /// Start
    /// </summary>
    // -------------------------------------------------------------------
    protected virtual void Start()
    {
        // Caches the object, transform and instance ID. The CtrlsObj line expects the enemy to
        // already have a parent when Start runs.
        MyGameObject = gameObject;
        MyTransform = transform;
        CtrlsObj = MyTransform.parent.gameObject;
        MyInstanceID = MyGameObject.GetInstanceID();
    }


    // ===================================================================
    /// <summary>
    /// Update
    /// </summary>
    // -------------------------------------------------------------------
    protected override void Update()
    {
        // AnimCtrl is only created in OnGenerateFinished, which also sets IsLoadedModel, so
        // nothing below may run before the model exists.
        if (!IsLoadedModel)
        {
            return;
        }

        base.Update();

        //反撃スキル向きの調整
        UpdateRotationX();

        //スキルのスキップ処理
        switch (DREnemyManager.Inst.SkillTimeStopMode)
        {
            case DRConstant.EnemySkillTimeStopMode.NoStop:       // スキルを停止しない
                // In NoStop mode the animation follows the enemy time group. In any stop mode it
                // freezes, unless IsIgnoreTimeScale keeps this enemy at full speed.
                AnimCtrl.PlaySpeedScale = DRTime.GetTimeScale(DRTime.Group.EnemyUnit);
                break;
            default:                                             // それ以外
                AnimCtrl.PlaySpeedScale = IsIgnoreTimeScale ? 1f : 0f;
                break;
        }
    }
    
    // ===================================================================
    /// <summary>
    /// LateUpdate
    /// </summary>
    // -------------------------------------------------------------------
    private void LateUpdate()
    {
        // SkillIconTrans is only set in InitSkillDelay, so enemies without a skill icon skip this
        // block.
        if(SkillIconTrans != null && RefSkillDelaySpriteObj.activeSelf)
        {
            // Projects the enemy's position to the screen every frame so the icon follows it. The
            // position is raised by SkillIconAddPosY, and z is zeroed to keep the icon on the UI
            // plane.
            Vector3 pos = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, MyTransform.position);
            pos.y += SkillIconAddPosY;
            pos.z = 0f;
            SkillIconTrans.localPosition = pos;
        }
    }

    
    // ===================================================================
    /// <summary>
    /// OnDestroy
    /// </summary>
    // -------------------------------------------------------------------
    private void OnDestroy()
    {
        // The skill icon, HP slider, cancel objects and shadow are created under other parents.
        // They are not children of this object, so they have to be destroyed here.
        if( null != RefSkillDelaySpriteObj )
        {
            this.SkillIconTrans = null;
            Destroy(RefSkillDelaySpriteObj);
            RefSkillDelaySpriteObj = null;
        }
        if( null != RefHpSlider )
        {
            Destroy(RefHpSlider);
            RefHpSlider = null;
        }
        if (null != SkillCancelEffectObj)
        {
            Destroy(SkillCancelEffectObj);
            SkillCancelEffectObj = null;
        }

        if (null != SkillCancelWordObj)
        {
            Destroy(SkillCancelWordObj);
            SkillCancelWordObj = null;
        }

        if( null != ShadowObj )
        {
            Destroy(ShadowObj);
        }

        MyTransform = null;
        MyGameObject = null;
        StopAllCoroutines();
    }
    
    // ===================================================================
    /// <summary>
    /// 登場が開始された時の処理
    /// </summary>
    // -------------------------------------------------------------------
    public virtual void OnDeadlineStarted()
    {
    }

    
    // ===================================================================
    /// <summary>
    /// 待機状態に遷移した時の処理
    /// </summary>
    // -------------------------------------------------------------------
    public virtual void OnWaitStarted()
    {
        if( null == RefHpSlider )
        {
            return;
        }

        RefHpSlider.SetActive( true );
        // Fill is HP over MaxHp; for example, 300 of 1200 gives 0.25. AlwaysDisp keeps the bar
        // visible through the wait phase.
        HpSlider.RefreshHpSlider( (float)InstanceData.Hp / (float)MaxHp );
        HpSlider.AlwaysDisp = true;
        
    }

    
    // ===================================================================
    /// <summary>
    /// アクティブ（ショット中）状態に遷移した時の処理
    /// </summary>
    // -------------------------------------------------------------------
    public virtual void OnActiveStarted()
    {
        // Reverses OnWaitStarted for the shot phase. It relies on the slider that
        // OnGenerateFinished created.
        HpSlider.AlwaysDisp = false;
        RefHpSlider.SetActive( false );
    }

    
    // ===================================================================
    /// <summary>
    /// 侵攻が可能になった時の処理
    /// </summary>
    // -------------------------------------------------------------------
    public virtual void OnDeadlineDamageStart()
    {
    }


    // ===================================================================
    /// <summary>
    /// （攻撃フェイズにて）ショット攻撃を終了した際の処理
    /// </summary>
    // -------------------------------------------------------------------
    public virtual void OnFinishedAttackByAttackPhase()
    {
    }


	// ===================================================================
    /// <summary>
    /// 敵がプレイヤースキル使用時に発動できるスキルがあるかどうか(残り技かダメージ軽減)
    /// </summary>
    // -------------------------------------------------------------------
	public List<DRData.DRDataEnemyReactSkill> CheckInvocationPossibleReactSkill(
        DRData.DRDataActiveSkillPlayer playerSkillData,
        DRData.EElement playerUnitElement)
	{
        // Returns the counter skills that react to this player skill, in list order. An empty list
        // means none react. A player action flagged IsInvalidEnemyReact blocks the Always and
        // Element types entirely.
        // This cast assumes player skill actions are always DRDataActiveSkillActionPlayer.
        // ActiveSkillList may be null, and that case is handled below.
        var playerSkillList = (playerSkillData.Action as DRData.DRDataActiveSkillActionPlayer).ActiveSkillList;
        var enemyCounterSkill = new List<DRData.DRDataEnemyReactSkill>();

        // EnemyCounterDataList becomes null when the current HP division has no react skill list.
        if (EnemyCounterDataList == null)
        {
            return enemyCounterSkill;
        }

        for (var i = 0; i < EnemyCounterDataList.Count; ++i)
        {
            // Set when a Skill or SkillAndElement entry matches either the main player skill or
            // one of its sub-skills.
            var isExecCounterSkill = false;
            switch (EnemyCounterDataList[i].ReactType)
            {
                // Reacts to any player skill whose action is not flagged IsInvalidEnemyReact,
                // whatever its element or type.
                case DRData.DRDataEnemyReactSkill.EReactType.Always:
                    if (!playerSkillData.Action.IsInvalidEnemyReact)
                    {
                        enemyCounterSkill.Add(EnemyCounterDataList[i]);
                    }
                    break;
                // Reacts only when the acting unit's element equals the entry's element and the
                // action is not flagged.
                case DRData.DRDataEnemyReactSkill.EReactType.Element:
                    if (!playerSkillData.Action.IsInvalidEnemyReact && playerUnitElement == EnemyCounterDataList[i].PlayerUnitElementType)
                    {
                        enemyCounterSkill.Add(EnemyCounterDataList[i]);
                    }
                    break;
                // Matches when the main skill's type equals the entry's type. Otherwise each
                // sub-skill in ActiveSkillList is tried, skipping flagged ones. The sub-skill scan
                // checks only each sub-skill's own flag, so a flagged main action can still match
                // through an unflagged sub-skill.
                case DRData.DRDataEnemyReactSkill.EReactType.Skill:
                    if (!playerSkillData.Action.IsInvalidEnemyReact && playerSkillData.Type == EnemyCounterDataList[i].ActiveSkillPlayerType)
                    {
                        isExecCounterSkill = true;
                    }
                    if (playerSkillList != null && !isExecCounterSkill)
                    {
                        for (var j = 0; j < playerSkillList.Count; ++j)
                        {
                            if (playerSkillList[j].IsInvalidEnemyReact)
                            {
                                continue;
                            }
                            else if (playerSkillList[j].Type == EnemyCounterDataList[i].ActiveSkillPlayerType)
                            {
                                isExecCounterSkill = true;
                                break;
                            }
                        }
                    }

                    if (isExecCounterSkill)
                    {
                        enemyCounterSkill.Add(EnemyCounterDataList[i]);
                    }
                    break;
                // Same two-step match as Skill, except that the player unit's element must also
                // equal the entry's element on both paths.
                case DRData.DRDataEnemyReactSkill.EReactType.SkillAndElement:
                    if (!playerSkillData.Action.IsInvalidEnemyReact
                    && playerUnitElement == EnemyCounterDataList[i].PlayerUnitElementType
                    && playerSkillData.Type == EnemyCounterDataList[i].ActiveSkillPlayerType)
                    {
                        isExecCounterSkill = true;
                    }
                    if (playerSkillList != null && !isExecCounterSkill)
                    {
                        for (var j = 0; j < playerSkillList.Count; ++j)
                        {
                            if (playerSkillList[j].IsInvalidEnemyReact)
                            {
                                continue;
                            }
                            else if (playerUnitElement == EnemyCounterDataList[i].PlayerUnitElementType
                            && playerSkillList[j].Type == EnemyCounterDataList[i].ActiveSkillPlayerType)
                            {
                                isExecCounterSkill = true;
                                break;
                            }
                        }
                    }

                    if (isExecCounterSkill)
                    {
                        enemyCounterSkill.Add(EnemyCounterDataList[i]);
                    }
                    break;
            }
        }

        // Entries keep EnemyCounterDataList order, and each entry is added at most once.
        return enemyCounterSkill;
	}

    /// <summary>
    /// 遅延スキル発動時の処理
    /// </summary>
    public virtual void StartEnemySkill()
    {
        // Called by SubSkillDelay when the countdown reaches 0. With no skill selected there is
        // nothing to start.
        if( null == UseSkill )
        {
            return;
        }

        IsUseCounterSkill = false;

        // ウェーブ終了時にfever待機状態が残っていた場合
        if (IsWhileFeverWait)
        {
            // Fever and helper charges leave aura effects and looping sound, which are stopped
            // before the skill object takes over.
            DestroyEffect();
            SysGame.Sound.StopSE("SE_Btl_Enm_Fever_Charge", SysSound.FadeTimeType.None);
        }
        else if (IsWhileHelperWait)
        {
            DestroyEffect();
            SysGame.Sound.Stop("SE_Btl_Enm_Escape_Charge");
        }

        // A new DREnemySkillStart under the 2D skill parent runs the skill; while it exists,
        // IsCanBattleSchedule stays false. The third argument false marks a normal start rather
        // than a counter start.
        GameObject skillObj = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefEnemySkill, DRPlayerManager.Inst.RefSkill2DParent.transform);
        this.SkillStart = skillObj.GetComponent<DREnemySkillStart>();
        this.SkillStart.Setting(this.UseSkill, this, false);
        this.SkillStart.Initialize(false);

        // The wait ends here. UseSkill stays set until FinishEnemySkill clears it.
        IsWaitSkill = false;

        DRTemporaryGameData.DRActionLogData.AddEnemySkillHistory(DRPhaseManager.Inst.NowWaveData.ID, MyNumber, UseSkill.ID);
    }

    /// <summary>
    /// 反撃スキル発動時の処理
    /// </summary>
    public virtual void StartCounterSkill(DREnemyManager.SkillCounterEnemyData counterEnemyData)
    {
        // Unlike StartEnemySkill, this does not check UseSkill or clear IsWaitSkill, and it only
        // stops the charge sound without hiding the aura effects. The skill comes from the counter
        // data and is started with the counter flag set to true.
        IsUseCounterSkill = true;

        if( IsWhileFeverWait )
        {
            SysGame.Sound.StopSE("SE_Btl_Enm_Fever_Charge", SysSound.FadeTimeType.None);
        }
        else if( IsWhileHelperWait )
        {
            SysGame.Sound.Stop("SE_Btl_Enm_Escape_Charge");
        }

        GameObject skillObj = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefEnemySkill, DRPlayerManager.Inst.RefSkill2DParent.transform);
        this.SkillStart = skillObj.GetComponent<DREnemySkillStart>();
        this.SkillStart.Setting(counterEnemyData.counterData.ActiveSkillEnemy, this, true);
        this.SkillStart.Initialize(false);

        DRTemporaryGameData.DRActionLogData.AddEnemySkillHistory(DRPhaseManager.Inst.NowWaveData.ID, MyNumber, counterEnemyData.counterData.ActiveSkillEnemy.ID);
    }


    // ===================================================================
    /// <summary>
    /// 影スクリプトを付加
    /// </summary>
    // -------------------------------------------------------------------
    protected void SetShadowScript(GameObject enemyModelObj, GameObject ShadowPlane, float scaleSize)
    {
        // Puts the shadow plane at its parent's origin with uniform scale, then attaches a
        // DRShadow that follows a bone of the model.
        Transform shadow_tr = ShadowPlane.transform;
        shadow_tr.localPosition = Vector3.zero;
        shadow_tr.localScale = new Vector3( scaleSize, scaleSize, scaleSize );
        shadow_tr.localRotation = DRConstant.InitialShadowRotation;
        ShadowSyncPosition = ShadowPlane.gameObject.AddComponent<DRShadow>();

        // The two EvolutionSacrifice classes follow j_base; every other class follows j_cog.
        String shadowBoneName = EnemyUnitData.Class == DRData.EClass.EvolutionSacrificeC ||
                                EnemyUnitData.Class == DRData.EClass.EvolutionSacrificeD ?
                                "sk_root/j_base" : "sk_root/j_cog";
        ShadowSyncPosition.TargetBone = enemyModelObj.transform.FindChild(shadowBoneName).gameObject;
        ShadowSyncPosition.UnitSize = scaleSize;
    }


    // ===================================================================
    /// <summary>
    /// モデルオブジェクト生成完了時の処理
    /// </summary>
    // -------------------------------------------------------------------
    protected void OnGenerateFinished( GameObject enemyModelObj )
    {
        // Runs once the loader has built the model. It completes the setup that Init started and
        // ends by marking the enemy as loaded.
        RefModelObject = enemyModelObj;
        ModelTrans = RefModelObject.transform;
        ModelTrans.localPosition = new Vector3();
        ModelTrans.localRotation = DRConstant.InitialEnemyRotation;
        
        InitRenderer(RefModelObject);

        // ヒップのスケールによってHPバーのポジションが決まるため、
        // scaleSize は ShadowObj だけでなくモデル全体のスケーリングにも使用する

        float scaleSize = DRUtility.SizeToScale(EnemyUnitData.Size) * 1.7f;

        SetShadowObj( enemyModelObj );

        // The model uses the plain size scale. The shadow gets 1.7 times this value inside
        // SetShadowObj.
        scaleSize = DRUtility.SizeToScale(EnemyUnitData.Size);
        ModelTrans.localScale = new Vector3( scaleSize, scaleSize, scaleSize );
        ModelTrans.localRotation = DRConstant.EnemyRotation;
        ModelTrans.localPosition = Vector3.zero;

        // AnimCtrl is created here, after the model exists, which is why Update waits for
        // IsLoadedModel.
        AnimCtrl = new DRCharacterAnimationCtrl();
        AnimCtrl.Init( this );

        // HPスライダー生成
        CreateHpSlider();


        // HPスライダー生成時に HPゲージの目盛の長さ等 スライダー情報が決まる
        // そのため、スライダーの後に目盛のインスタンスを処理する
        CreateHpPartition();

		FacialAnimCtrl = new DRFacialAnimationCtrl();
        FacialAnimCtrl.Init(enemyModelObj.GetComponentInChildren<DRFacialAnimation>(), DRTime.Group.EnemyUnit);

        // Weapon types come from the character info that LoadCharacter passed to the same loader
        // component.
        DRCustomCharacterInfo customInfo = GetComponent<DRCustomCharacterLoader>().CharacterInfo;


        ShotWeaponType = customInfo.ShotWeaponType;
        AttackWeaponType = customInfo.AttackWeaponType;
        // For example, a size value of 1 gives (1+1)*30 = 60 units of screen offset above the
        // enemy.
        this.SkillIconAddPosY = ((int)EnemyUnitData.Size + 1) * 30;

        MyGameObject = gameObject;
        // Counts toward the managers' load progress. The enemy and its shadow are then left
        // inactive until something else activates them.
        IsLoadedModel = true;
        DREnemyManager.Inst.LoadedCount++;
        DRPhaseManager.Inst.AddLoadedValue(1.0f);
        NGUITools.SetActive(this.gameObject, false);

        ShadowSyncPosition.gameObject.SetActive( false );
    }
    
    // ===================================================================
    /// <summary>
    /// 各シーンの終了処理
    // -------------------------------------------------------------------
    protected override void OnFinishScene()
    {
        // Destroys the per-skill helper objects still alive at scene end, plus the special-action
        // and danger icons. Each reference is nulled so later null checks stay valid.
        ModelTrans = null;
        if (null != SkillStart)
        {
            GameObject.Destroy(this.SkillStart.gameObject);
            this.SkillStart = null;
        }
        if (null != SkillPrevAct)
        {
            GameObject.Destroy(this.SkillPrevAct.gameObject);
            this.SkillPrevAct = null;
        }

        if (null != SkillElementChange)
        {
            GameObject.Destroy(this.SkillElementChange.gameObject);
            this.SkillElementChange = null;
        }

        DestroySpecialActionIcon();
        DestroyDangerIcon();
    }

    
    // ===================================================================
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="enemyInfo">敵情報</param>
    /// <param name="parentTransform">親のトランスフォーム</param>
    // -------------------------------------------------------------------
    public virtual void Init(DREnemyBattleInfo enemyInfo, DRCharacterManager manager,int heightCount,int widthCount )
    {
        // HP starts at the battle info's HP, which also becomes MaxHp. OnGenerateFinished later
        // reads EnemyUnitData and EnemyBattleInfo set here.
        this.EnemyBattleInfo = enemyInfo;
        this.EnemyUnitData = enemyInfo.EnemyUnit;
        this.InstanceData = new DREnemyInstanceData( this.EnemyBattleInfo.HP );
        MaxHp = InstanceData.Hp;
        Manager = manager;
        //----------------------------
        // スキルで設定していたもの
        //----------------------------
        ShieldReduceRatio = new float[] { -1, -1, -1, -1, -1, -1 };
        // Clears skill-applied state: no shield (-1 in all six slots), no defence down and the
        // default die animation.
        DefenceDownRatio = 0f;
        DieAnimType = DRConstant.AnimType.ShotDie00;
        UseAbilityList = new List<DRDataBattleAbility>(); 
        UseShootBackList = new List<DRData.DRDataGunSet>();
        BattleAbilityLotManager = new DREnemyBattleAbilityLotManager();
        DisableSkill = false;
        Element = EnemyUnitData.Element;

        MyTransform = transform;

        // Drop, fever and helper abilities come straight from the battle info.
        IsCanDropUnit = !(enemyInfo.DropUnitType == DREnemyBattleInfo.EDropUnitType.None);
        IsCanDropItem = !(enemyInfo.dropItem == DREnemyBattleInfo.EDropItemType.None);
        IsCanFever = enemyInfo.TriggersFever;
        IsCanCallHelper = enemyInfo.TriggersHelperWave;

        //-----------------------------
        // ドロップアイテムコントローラー生成
        //-----------------------------
        InitHitItemCtrl();

        // Row-major grid index. With a column count of 3, row 1 column 2 gives 1*3+2 = 5.
        GridPos = heightCount * DRConstant.WaveColumnCount + widthCount;

        // Collision sizes depend only on unit size, so they can be set before the model loads.
        AttachDecisionData();

        IsBoss = enemyInfo.IsBoss;
        IsFillUp = enemyInfo.TriggersFillUpEnemy;
        // Starts model loading; OnGenerateFinished finishes the setup afterwards.
        LoadCharacter();
        // Starts at HP division 0, loading its abilities, shootback guns and react skills.
        SetUseBattleAbilityList(0);

        // Counter-capable units become special-action enemies. They get the danger icon,
        // CreateHpPartition skips them, and IsCanBattleSchedule excludes them.
        if (this.EnemyUnitData.IsCanCounter)
        {
            IsCanSpecialAction = true;
            IsSpecialActionEnemy = true;
            CreateDangerIcon();
        }

        IsMoleBehavior = false;
        IsSkillServant = false;
    }

    protected override void InitRenderer(GameObject refModelObj)
    {
        base.InitRenderer(refModelObj);

        SetShader("BRASALIO/Character/VertexColored");
    }

    /// <summary>
    /// WaveKindの状態によってウェーブのfeverに対する準備をする
    /// </summary>
    public void WaveStartSetting()
    {
        // Bonus-rare-monster waves always install a skill. Otherwise fever outranks a helper call,
        // and each is dropped once if the resume manager asks to cancel it.
        if (DRPhaseManager.Inst.NowWaveData.Type == EWaveType.BonusRareMonster)
        {
            InstallSkill();
        }
        else if (IsCanFever)
        {
            // The resume cancel flag is cleared here, so it affects only the first enemy that
            // reads it.
            if (DRBattleResumeManager.IsResumeCancelEnemyFeverSkill)
            {
                IsCanFever = false;
                DRBattleResumeManager.IsResumeCancelEnemyFeverSkill = false;
            }
            else
            {
                InstallSkill();
                IsWhileFeverWait = true;
            }
        }
        else if (IsCanCallHelper)
        {
            if (DRBattleResumeManager.IsResumeCancelEnemyHelperEscapeSkill)
            {
                IsCanCallHelper = false;
                DRBattleResumeManager.IsResumeCancelEnemyHelperEscapeSkill = false;
            }
            else
            {
                InstallSkill();
                IsWhileHelperWait = true;
            }
        }

		// Enemies with react skills, and bosses, are registered on the wave info so the manager
		// can find them.
		if (this.EnemyUnitData.BattleAbilityTable.HasReactSkill)
		{
			DREnemyManager.Inst.WaveInfo.SetCounterCtrl(this);
		}

        if (IsBoss) DREnemyManager.Inst.WaveInfo.SetBossCtrl(this);
    }
    
    /// <summary>
    /// バトルアビリティをセットする
    /// </summary>
    /// <returns>バトルアビリティ設定判定 (true = 設定成功  false = 設定失敗)</returns>
    public bool SetBattleAbility()
    {
        // Draws up to 20 abilities from the lot. A draw fails when its skill cannot be used or set
        // up. After 20 failures it returns false with nothing set.
        int retryCount = 20;

        while (retryCount > 0)
		{
            --retryCount;

            if (SetBattleAbility(BattleAbilityLotManager.DrawLot(UseAbilityList)))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 指定した種類のスキルの抽選を行う
    /// </summary>
    public void SetBattleAbility(DRData.EEnemySkillType Type)
    {
        // Same retry scheme limited to one skill type; the result is not reported.
        int retryCount = 20;

        while (retryCount > 0)
        {
            --retryCount;

            if (SetBattleAbility(BattleAbilityLotManager.DrawSelectTypeSkill(UseAbilityList, Type)))
            {
                break;
            }
        }
    }

    public bool SetCoopSkillBattleAbility()
    {
        // Prefers the first chainable skill still in the lot. The scan ends at a chainable skill
        // not in the lot, and any failure falls back to a random draw.
        for (int i = 0; i < UseAbilityList.Count; i++)
        {
            //合体できるスキルが抽選に入っていたら成功させる
            if (CheckIsCoopSkill(UseAbilityList[i].Skill))
            {
                if (!BattleAbilityLotManager.IsInLot(UseAbilityList, UseAbilityList[i].Skill.ID)) break;

                if (SetBattleAbility(UseAbilityList[i].ID)) return true;
            }
        }

        return SetBattleAbility();
    }

    /// <summary>
    /// 指定したバトルアビリティをセットする
    /// </summary>
    /// <param name="id">選択したバトルアビリティID</param>
    /// <returns>バトルアビリティ設定判定 (true = 設定成功  false = 設定失敗)</returns>
    public bool SetBattleAbility(long id)
    {
        // Only the first entry with this ID is used. An unusable skill or a failed SetupSkill
        // leaves the loop and returns false. Otherwise the result is true even if the entry had no
        // skill, shot or servant.
        for (int i = 0; i < UseAbilityList.Count; ++i)
        {
            if (UseAbilityList[i].ID != id)
            {
                continue;
            }

            // スキル使用を設定
            bool hasSkill = false;
            if (UseAbilityList[i].Skill != null)
            {
                if (!DRSkillUseCheck.EnemySkillCheck(UseAbilityList[i].Skill))
                {
                    break;
                }

                if (!SetupSkill(UseAbilityList[i]))
                {
                    break;
                }
                hasSkill = true;
            }


            // ショット設定
            bool hasShot = false;
            if (UseAbilityList[i].GunSet != null)
            {
                // Shots only apply to DRLesserEnemyCtrl; other subclasses ignore GunSet.
                var lesser = this as DRLesserEnemyCtrl;
                if (lesser != null)
                {
                    if (lesser.ChangeShot(UseAbilityList[i].GunSet))
                    {
                        lesser.Fire();
                        hasShot = true;
                    }
                }
            }
            
            // 召喚処理
            bool hasServant = false;
            // Only the first servant is started, after any running servant is stopped.
            if (UseAbilityList[i].ServantList != null && UseAbilityList[i].ServantList.Count > 0 && UseAbilityList[i].ServantList[0] != null)
            {
                DREnemyManager.Inst.ServantManager.StopServant();
                DREnemyManager.Inst.ServantManager.StartServant(UseAbilityList[i].ServantList[0], this);
                hasServant = true;
            }


            //設定したアビリティのタイプを記録しておく
            if (hasSkill)
            {
                // A skill outranks everything else. With no skill, shot or servant, the type stays
                // as SetIsCanSetBattleAbility(true) left it, normally None, and PlaySpecialAction
                // checks for that.
                UseBattleAbilityType = DRConstant.EnemyBattleAbilityType.Skill;
            }
            else if (hasShot && hasServant)
            {
                UseBattleAbilityType = DRConstant.EnemyBattleAbilityType.ShotAndServant;
            }
            else if (hasShot)
            {
                UseBattleAbilityType = DRConstant.EnemyBattleAbilityType.ShotOnly;
            }
            else if (hasServant)
            {
                UseBattleAbilityType = DRConstant.EnemyBattleAbilityType.ServantOnry;
            }

            // Locks further selection until SetIsCanSetBattleAbility(true) is called again.
            SetIsCanSetBattleAbility(false);

            // 今使用したIDを記録しておく
            UseBattleAbilityID = id;

            return true;
        }

        return false;
    }

    /// <summary>
    /// -1 turns off partition handling in both CheckHitPointPartition and ResumeHpPartition.
    /// </summary>
    public void DeleteHPPartition()
    {
        NowHitPointPartition = -1;
    }

    // スキルを発動させないようにする
    public void EnemyDisableSkill()
    {
        DisableSkill = true;
    }

    public void SetIsCanSetBattleAbility(bool canAbility)
    {
        IsCanSetBattleAbility = canAbility;
        // Opening selection clears the chosen type and ID (to None and -1) and re-arms special
        // actions. Closing it leaves them as they are.
        if (canAbility)
        {
            UseBattleAbilityType = DRConstant.EnemyBattleAbilityType.None;
            UseBattleAbilityID = -1;
            ResetSpecialActionFlag();
        }
    }

    /// <summary>
    /// スキル設置
    /// </summary>
    /// <returns>true = OK    false = NG</returns>
    protected bool SetupSkill(DRDataBattleAbility ability)
    {
        // Returns false when selection is locked, which makes SetBattleAbility(long) report
        // failure.
        if (!IsCanSetBattleAbility)
        {
            return false;
        }

        IsWaitSkill = true;

        // 合体技のメンバーかどうかをチェック
        List<DREnemyCtrlBase> skillUsers;
        // Chainable skills need partners. On resume, the saved member numbers (parent excluded)
        // rebuild the list; otherwise DRSkillUseCheck finds the partners. A null list cancels the
        // attempt.
        if (CheckIsCoopSkill(ability.Skill)) 
        {
            var skillActionData = ability.Skill.Action as DRDataActiveSkillActionEnemy;

            // 合体技の処理
            List<DREnemyCtrlBase> memberList = null;
            if (DRBattleResumeManager.IsResumeEnemyCoopSkill)
            {
                memberList = new List<DREnemyCtrlBase>();

                DREnemyManager enemyManager = DREnemyManager.Inst;
                for (int i = 0; i < enemyManager.WaveInfo.AppearedLesserInfos.Count; i++)
                {
                    // メンバー指定されていなければコンテニュー
                    if (!DRBattleResumeManager.EnemyData.IsCoopMember(enemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.MyNumber)) continue;

                    // 親IDだったらコンテニュー
                    if (DRBattleResumeManager.EnemyData.IsCoopParent(enemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.MyNumber)) continue;

                    memberList.Add(enemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl);
                }
            }
            else
            {
                memberList = DRSkillUseCheck.EnemyCoopCheck(skillActionData, this);
            }
            // Members are marked first, then this enemy as parent. Each member receives the
            // parent's skill and is locked, so it cannot pick its own ability while in the coop.
            if (memberList != null)
            {
                this.UseSkill = ability.Skill;

                // 仲間たちに通知する
                for (int i = 0; i < memberList.Count; i++)
                {
                    memberList[i].SelectCoopMember();
                }

                DREnemyManager.Inst.SetCoopMemberList(memberList);
                this.SelectCoopMember(true);

                // skillUsers lists the parent first and then the members; it is handed to the
                // manager below.
                skillUsers = new List<DREnemyCtrlBase>(); 
                skillUsers.Add(this);

                // スキル使用予定の主人が命ずる
                for (int member = 0; member < memberList.Count; member++)
                {
                    memberList[member].UseSkill = UseSkill;
                    memberList[member].SetIsCanSetBattleAbility(false);
                    memberList[member].UseBattleAbilityType = DRConstant.EnemyBattleAbilityType.Skill;

                    skillUsers.Add(memberList[member]);
                }
            }
            else
            {
                // 合体技ができなかったので、主人の合体技をキャンセル
                IsWaitSkill = false;
                // IsWaitSkill was set above, so it is cleared again before returning failure.
                return false;
            }
        }
        else
        {
            skillUsers = new List<DREnemyCtrlBase>();
            skillUsers.Add(this);
        }
        



        // スキル登録
        UseSkill = ability.Skill;
        // Solo and coop skills share the path from here on.
        SetIsCanSetBattleAbility(false);
        UseBattleAbilityType = DRConstant.EnemyBattleAbilityType.Skill;

        // スキル発動までの時間をセット
        SetSkillWaitTime( ability.SkillTime.HasValue ? ability.SkillTime.Value : 0.1f );

        // The manager receives 1 for Damage and SpecialAttack skills and 2 for any other type.
        int type = 1;
        if ((UseSkill.Type != DRData.EEnemySkillType.Damage) && (UseSkill.Type != DRData.EEnemySkillType.SpecialAttack)) type = 2;

        DREnemyManager.Inst.AddNewSkillUser(skillUsers, UseSkill.Name, type);

        // The red pulse keeps running for as long as UseSkill is non-null.
        StartSkillWaitVirtexColor();  // スキル発動待ち状態に敵モデルを光らせる

        if( DRTutorialUtility.IsEndAllTutorial() == false )
        {
            if (IsEventCallBroadCast == true)
            {
                DRUtility.RootBroadcastMessage("OnEnemySkillWaitEvent", SendMessageOptions.DontRequireReceiver);
            }
        }

        return true;
    }

    /// <summary>
    /// Used at wave start for skills that start waiting at once: fever skills from the wave data,
    /// and helper calls and bonus-rare skills taken from the first ability.
    /// </summary>
    public virtual void InstallSkill()
	{
        if(IsCanSetBattleAbility == false) return;

        // Requires the first ability to carry a skill, even on the fever path, which then uses the
        // wave's fever skill instead.
        if (UseAbilityList[0].Skill == null) return;

        if (DRTutorialUtility.IsEndAllTutorial() == false)
        {
            if (IsEventCallBroadCast == true)
            {
                DRUtility.RootBroadcastMessage("OnEnemySkillWaitEvent", SendMessageOptions.DontRequireReceiver);
            }
        }

		IsWaitSkill = true;

		bool isFirst = false;

        if (DRPhaseManager.Inst.NowWaveData.Type == EWaveType.BonusRareMonster)
        {
            if (UseAbilityList[0].Skill == null)
            {
                IsWaitSkill = false;
                return;
            }

            UseSkill = UseAbilityList[0].Skill;
            isFirst = true;
        }

        // The fever and helper paths clear their own flags, so each enemy installs them only once.
        // A missing fever skill cancels the wait.
        if (IsCanFever)
        {
            IsCanFever = false;

            DRDataActiveSkillEnemy feverSkill = null;
            // Only DRDataWaveBasic waves carry a fever skill; any other wave type leaves it null.
            DRDataWaveBasic waveData = DRPhaseManager.Inst.NowWaveData as DRDataWaveBasic;
            if (waveData != null)
			{
                feverSkill = waveData.FeverSkill;
            }

            if (feverSkill == null)
            {
                IsWaitSkill = false;
                return;
            }

            UseSkill = feverSkill;
            isFirst = true;
        }
        else if( IsCanCallHelper )
		{
            IsCanCallHelper = false;


            if (UseAbilityList[0].Skill == null)
            {
                IsWaitSkill = false;
                return;
            }

            UseSkill = UseAbilityList[0].Skill;
            isFirst = true;
        }

        // Every installed skill registers this enemy alone, with type 3, and takes its wait time
        // from the first ability (0.1 s when unset).
        if (isFirst)
        {
            // 待機時間を進める
            List<DREnemyCtrlBase> skillUsers = new List<DREnemyCtrlBase>();
            skillUsers.Add(this);
            DREnemyManager.Inst.AddNewSkillUser(skillUsers, UseSkill.Name, 3);

            SetSkillWaitTime(UseAbilityList[0].SkillTime.HasValue ? UseAbilityList[0].SkillTime.Value : 0.1f);
            StartSkillWaitVirtexColor();  // スキル発動待ち状態に敵モデルを光らせる

            SetIsCanSetBattleAbility(false);
            UseBattleAbilityType = DRConstant.EnemyBattleAbilityType.Skill;
            return;
        }


        if( UseSkill == null )
		{
            IsWaitSkill = false;
            return;
        }

    }
    

    /// <summary>
    /// スキル使用遅延
    /// </summary>
    public virtual void SubSkillDelay()
    {
        // Coop members never count down themselves, and any skill time stop mode freezes the
        // countdown.
        if (!IsWaitSkill) return;
        if (IsCoopMember) return;
        if (DREnemyManager.Inst.SkillTimeStopMode != DRConstant.EnemySkillTimeStopMode.NoStop) return;
        //--------------------
        // ゲージの更新
        //--------------------

        float slowDownRatio = SkillIconAnim.IsActiveTimerSlowDownMode() ? SkillIconAnim.GetTimerDeceleration() : 1f;
        // The enemy group's delta is scaled by the slow-down factor while one is active. For
        // example, a factor of 0.5 makes 1 s of play remove 0.5 s.
        SkillWaitTime -= DRTime.deltaTime[ (int)DRTime.Group.EnemyUnit ] * slowDownRatio;

        if (SkillWaitTime <= 0f)
        {
            SkillIconAnim.SetSubSpriteFillAmount( 0f );
            SkillWaitTime = 0f;
            StartEnemySkill();
            return;
        }

        // Fill is remaining over base; 2.5 s left of 5 s gives 0.5. SetSkillWaitTime keeps the
        // base above 0.
        float ratio = SkillWaitTime / SkillWaitTimeBase;
        SkillIconAnim.SetSubSpriteFillAmount( ratio );
    }

    /// <summary>
    /// 遅延時間増加
    /// </summary>
    /// <param name="addTime"></param>
    public void AddSkillDelayTime(float addTime)
    {
        // Both values grow together: extending 2.5 of 5 by 5 gives 7.5 of 10, so the fill moves
        // from 0.5 to 0.75.
        SkillWaitTime += addTime;
        SkillWaitTimeBase += addTime;
    }

    /// <summary>
    /// 遅延スキル設定
    /// </summary>
    public void SetDelaySkill()
    {
        // Shows the skill icon and styles it by role: coop member, fever charge, helper charge, or
        // a normal skill with extra special-attack effects.
        NGUITools.SetActive(RefSkillDelaySpriteObj, true);

        if (IsCoopMember)
        {
            SkillIconAnim.SetupCoopMember();
        }
        else
        {
            if (IsWhileFeverWait)
            {
                // Fever and helper charges share FeverAuraEffectObj and FeverSignEffectObj, which
                // DestroyEffect hides. Particle size scales with unit size.
                this.FeverAuraEffectObj = DRUtility.Instantiate(DREnemyManager.Inst.RefFeverAuraEffectPf, MyTransform);
                this.FeverAuraEffectObj.AddComponent<DRTimeControlledEffect>().TimeGroup = DRTime.Group.EnemyUnit;

                ParticleSystem[] particles = FeverAuraEffectObj.GetComponentsInChildren<ParticleSystem>();
                float auraSize = DRUtility.GetEnemyFeverAuraSize(EnemyUnitData.Size);
                foreach (ParticleSystem particle in particles)
                {
                    particle.startSize = auraSize;
                }

                FeverSignEffectObj = DRUtility.Instantiate(DREnemyManager.Inst.RefFeverSignEffectPf, MyTransform);
                FeverSignEffectObj.AddComponent<DRTimeControlledEffect>().TimeGroup = DRTime.Group.EnemyUnit;

                SysGame.Sound.PlayVoiceEnemy("VO_Enm_Skill_Charge", RefModelObject, EnemyUnitData, EnemyBattleInfo.EnemyUnit.SortOrder);
                if (DRTutorialUtility.IsEndAllTutorial() == false)
                {
                    DRUtility.RootBroadcastMessage("OnEnemyFeverSkillWaitStart", SendMessageOptions.DontRequireReceiver);
                }
                SysGame.Sound.PlaySE("SE_Btl_Enm_Fever_Charge", FeverAuraEffectObj);
                SkillIconAnim.SetupFever();
            }
            else if (IsWhileHelperWait)
            {
                this.FeverAuraEffectObj = DRUtility.Instantiate(DREnemyManager.Inst.RefFeverAuraEffectPf, MyTransform);
                this.FeverAuraEffectObj.AddComponent<DRTimeControlledEffect>().TimeGroup = DRTime.Group.EnemyUnit;

                ParticleSystem[] particles = FeverAuraEffectObj.GetComponentsInChildren<ParticleSystem>();
                float auraSize = DRUtility.GetEnemyFeverAuraSize(EnemyUnitData.Size);
                foreach (ParticleSystem particle in particles)
                {
                    particle.startSize = auraSize;
                }

                SysGame.Sound.PlayVoiceEnemy("VO_Enm_Skill_Charge", RefModelObject, EnemyUnitData, EnemyBattleInfo.EnemyUnit.SortOrder);
                FeverSignEffectObj = DRUtility.Instantiate(DREnemyManager.Inst.RefAddHelperSignEffectPf, MyTransform);
                FeverSignEffectObj.AddComponent<DRTimeControlledEffect>().TimeGroup = DRTime.Group.EnemyUnit;
                SysGame.Sound.PlaySE("SE_Btl_Enm_Escape_Charge", FeverAuraEffectObj);
                SkillIconAnim.SetupHelperEscape();
            }
            else
            {
                // Special attacks create the lead-in action object, a one-shot begin aura and a
                // looping aura. The looping aura is kept in SpAttackAuraEffectObj until
                // DestroyEffect despawns it.
                if (UseSkill.Type == DRData.EEnemySkillType.SpecialAttack)
                {
                    var obj = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefEnemySkillPrevAct, DRPlayerManager.Inst.RefSkill2DParent.transform);
                    this.SkillPrevAct = obj.GetComponent<DREnemySkillPrevAction>();
                    this.SkillPrevAct.Setting(UseSkill, this);
                    this.SkillPrevAct.Initialize(false);

                    float auraSize = DRUtility.GetEnemySpAttackAuraSize(EnemyUnitData.Size);

                    //始動エフェクトを生成
                    var auraBeginEffect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemySpAttackAuraBegin);
                    // The effect is tilted by 360 minus the enemy's X rotation.
                    auraBeginEffect.Setup(DRTime.Group.EnemyUnit, MyTransform, MyTransform.position, Quaternion.Euler(new Vector3(360 - DRConstant.EnemyRotation.eulerAngles.x, 0, 0)));
                    auraBeginEffect.SetLayer(11);
                    auraBeginEffect.SetParticleStartSize(auraSize);
                    auraBeginEffect.Play(false);

                    SysGame.Sound.PlaySE("SE_Btl_Enm_Skill_Invoke_Super", RefModelObject);

                    //ループエフェクトを生成
                    SpAttackAuraEffectObj = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemySpAttackAuraLoop);
                    SpAttackAuraEffectObj.Setup(DRTime.Group.EnemyUnit, MyTransform, MyTransform.position, Quaternion.Euler(new Vector3(360 - DRConstant.EnemyRotation.eulerAngles.x, 0, 0)));
                    SpAttackAuraEffectObj.SetLayer(11);
                    SpAttackAuraEffectObj.SetParticleStartSize(auraSize);
                    SpAttackAuraEffectObj.Play(false);
                }

                SysGame.Sound.PlayVoiceEnemy("VO_Enm_Skill_Charge", RefModelObject, EnemyUnitData, EnemyBattleInfo.EnemyUnit.SortOrder);
                SkillIconAnim.SetupSkill(UseSkill.Type, IsCoopParent);
            }

            // After a resume, the saved remaining time is shown instead of an empty gauge, and
            // special-action enemies get their icon back.
            if (IsResumeSkillIconAmount)
            {
                SkillIconAnim.SetSubSpriteFillAmount(SkillWaitTime / SkillWaitTimeBase);
                IsResumeSkillIconAmount = false;

                if (IsSpecialActionEnemy)
                {
                    IsCanSpecialAction = false;

                    CreateSpecialActionIcon();
                    SpecialActionAnimCtrl.Play();
                }
            }
            else
            {
                SkillIconAnim.SetSubSpriteFillAmount(0f);
            }
        }
        
    }

    /// <summary>
    /// 反撃の始動エフェクトを生成する
    /// </summary>
    public void CreateCounterEffect(DRData.DRDataActiveSkillEnemy skill)
    {
        // Builds the lead-in object and attack auras for a counter skill. Unlike SetDelaySkill,
        // these effects get no time group.
        var obj = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefEnemySkillPrevAct, DRPlayerManager.Inst.RefSkill2DParent.transform);
        this.SkillPrevAct = obj.GetComponent<DREnemySkillPrevAction>();
        this.SkillPrevAct.Setting(skill, this);
        this.SkillPrevAct.Initialize(false);

        float auraSize = DRUtility.GetEnemySpAttackAuraSize(EnemyUnitData.Size);

        var auraSkillAttackEffect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemySpAttackAuraAttack);
        auraSkillAttackEffect.Setup(null, MyTransform, MyTransform.position);
        auraSkillAttackEffect.SetLayer(11);
        auraSkillAttackEffect.SetParticleStartSize(auraSize);
        auraSkillAttackEffect.Play(false);

        var auraSkillAttackEffectColor = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemySpAttackAuraAttackColor);
        auraSkillAttackEffectColor.Setup(null, MyTransform, MyTransform.position);
        auraSkillAttackEffectColor.SetLayer(11);
        auraSkillAttackEffectColor.Play(false);

        SysGame.Sound.PlaySE("SE_Btl_Enm_Skill_Invoke_Super", RefModelObject);
    }

    /// <summary>
    /// プレイヤースキルをダメージ軽減して受けるか判定
    /// </summary>
    public bool GetIsShieldAttribute(DRData.EElement ele)
    {
        if (ShieldReduceRatio == null) return false;
        // A shield exists only when the slot holds a positive ratio; -1 and 0 both mean none.
        return ShieldReduceRatio[(int)ele - 1] > 0f;
    }

    /// <summary>
    /// Only one element can be shielded at a time. The target slot gets ratio and the rest go back
    /// to -1; element 3 with 0.5 gives {-1,-1,0.5,-1,-1,-1}.
    /// </summary>
    public void SetShield(DRData.EElement ele, float ratio)
    {
        if (ShieldReduceRatio == null) return;

        int targetElementIndex = (int)ele - 1;

        for (int i = 0; i < ShieldReduceRatio.Length; i++)
        {
            ShieldReduceRatio[i] = (i == targetElementIndex) ? ratio : -1;
        }
    }

    /// <summary>
    /// シールド属性のダメージ減少率を取得
    /// </summary>
    public float GetShieldReduceRatio(DRData.EElement ele)
    {
        // Returns -1 for an unshielded element, and 0 only when the array is missing.
        if (ShieldReduceRatio == null) return 0;
        return ShieldReduceRatio[(int)ele - 1];
    }

    public void SetDefenseDownRatio(float ratio)
    {
        DefenceDownRatio = ratio;
    }
    
    /// <summary>
    /// 合体技の仲間に選ばれた処理
    /// </summary>
    /// <param name="isParent"> trueの時は親に選ばれた</param>
    public void SelectCoopMember(bool isParent = false)
    {
        // The two flags exclude each other: the default call makes a member and true makes the
        // parent. Either way the enemy counts as waiting on a skill.
        this.IsCoopMember = !isParent;
        this.IsCoopParent = isParent;
        this.IsWaitSkill = true;
    }

    //合体技ゲージのリセット
    public void ResetCoopMenber(bool isUse)
    {
        // The parent, and members of a used coop, just end their gauge. Members of a cancelled
        // coop play the hit reaction, cancel animation and effect unless already dying. All coop
        // state is then cleared and selection reopened.
        if( IsCoopParent )
        {
            SkillIconAnim.PlayEndAnim( false );
        }
        else if( isUse )
        {
            SkillIconAnim.PlayEndAnim( false );
        }
        else
        {
            if( !this.IsDying )
            {
                AnimCtrl.PlayHighPriorityAnim( DRConstant.AnimType.SkillInfluenceDamage, false, -1 );
                SkillIconAnim.PlayCoopCancelAnim();
                CreateSkillCancelEffect();
            }
        }

        this.IsCoopMember = false;
        this.IsCoopParent = false;
        this.IsWaitSkill = false;
        this.SetIsCanSetBattleAbility(true);
        this.UseSkill = null;
    }
    
    /// <summary>
    /// 配置ポインターIDを登録(色判定のために使用)
    /// </summary>
    public void SetPlaceID()
    {
        // Small units use a fixed radius of 0.45 instead of SphereRadius.
        this.PlaceID = DRUtility.GetPlaceID(this.MyTransform.localPosition, EnemyUnitData.Size == DRData.EUnitSize.S ? 0.45f : this.SphereRadius);
    }

    /// <summary>
    /// スキル発動終了
    /// </summary>
    public void FinishEnemySkill(bool isUse = false)
    {
		if (DRTutorialUtility.IsEndAllTutorial() == false)
		{
			if (IsEventCallBroadCast == true)
			{
				DRUtility.RootBroadcastMessage("OnEnemySkillFinishedEvent", SendMessageOptions.DontRequireReceiver);
			}
		}

        // UseSkill is cleared first, which also ends the red pulse coroutine on its next frame,
        // and selection is reopened.
        IsWaitSkill = false;
        this.UseSkill = null;
        SetIsCanSetBattleAbility(true);
        
        DestroyEffect();

        // A parent resets the whole coop group through the manager; a member only removes itself
        // from the manager's member list.
        if (IsCoopParent)
        {
            ResetCoopMenber(isUse);
            DREnemyManager.Inst.ResetCoopSkillState(isUse);
        }
        else if( IsCoopMember )
        {
            DREnemyManager.Inst.CoopMemberList.Remove( this );
            IsCoopMember = false;
        }
    }

    /// <summary>
    /// スキルを中断をしないで、リセット
    /// </summary>
    public void SkillReset()
	{
        // Ends the skill as used through FinishEnemySkill(true), so no items drop and no cancel
        // effect plays. It then clears any fever or helper charge state.
        if (UseSkill == null) return;

        //----------------
        // ゲージを戻す
        //----------------
        SkillIconAnim.PlayEndAnim( false );

        //--------------------------
        // スキルの始動前処理の破棄
        //--------------------------
        FinishEnemySkill( true );
        //----------------------
        // 残り技エフェクトの破棄
        //----------------------
        if (IsWhileFeverWait)
        {
            IsWhileFeverWait = false;
            SysGame.Sound.StopSE("SE_Btl_Enm_Fever_Charge", SysSound.FadeTimeType.None);
        }
        if (IsWhileHelperWait)
        {
            IsWhileHelperWait = false;
            SysGame.Sound.StopSE("SE_Btl_Enm_Escape_Charge", SysSound.FadeTimeType.None);
        }
	}

	/// <summary>
    /// スキルをキャンセルされた時の処理
    /// </summary>
    /// <param name="causeShot">ショットでキャンセルされた場合の影響を与えたショット (必要に応じて補完処理を行うこと)</param>
    /// <param name="isBattleItemSkill">バトルアイテムスキルによる発動判定  TRUEの時は "causeSkillUser" 引数を解析しない</param>
    /// <param name="dropCount">ドロップする数。通常キャンセルは自動判定なので、0>で省略</param>
	public void SkillCancel(DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, bool isBattleItemSkill, int dropCount = 1, bool isCancelSkill = false)
	{
        // Without a skill there is nothing to cancel: nothing drops and no state changes.
        if (UseSkill == null) return;

		// DropsFeverSkillItem checks IsWhileFeverWait itself, so the flag is cleared only after
		// the call.
		if (this.IsWhileFeverWait)
		{
            DropsFeverSkillItem();
            IsWhileFeverWait = false;
            SysGame.Sound.StopSE("SE_Btl_Enm_Fever_Charge", SysSound.FadeTimeType.None);
		}

        if (this.IsWhileHelperWait)
        {
            IsWhileHelperWait = false;
            SysGame.Sound.StopSE("SE_Btl_Enm_Escape_Charge", SysSound.FadeTimeType.None);
        }

        //----------------------------
        // スキルアイテムを指定した数生成
        //----------------------------
        for (int i = 0; i < dropCount; i++)
        {
            // Drops run before FinishEnemySkill because DropSkillItem reads UseSkill, which
            // FinishEnemySkill nulls. A dropCount of 0 drops nothing, and isCancelSkill turns off
            // the utmost-skill item conversion.
            DropSkillItem(causeShot, causeSkillUser, isBattleItemSkill, !isCancelSkill);
        }

        FinishEnemySkill();

        //----------------------
        // スキルゲージの変化とモーションの再生
        //----------------------
        SkillIconAnim.PlayEndAnim( false );
        // With isCancelSkill set, the break effect uses the Battle time group instead of
        // PlayerUnit.
        CreateSkillCancelEffect(isCancelSkill);

        AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillInfluenceDamage, false, -1);
		// The crying face lasts as long as the damage animation just started.
		float time = AnimCtrl.RefAnim[ AnimCtrl.NowAnimName ].length;
		FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Cry, DRFacialAnimationCtrl.MostPriorityRank.High, time);

        // 最終面のためウェーブ移動をチェックする
        DREnemyManager.Inst.CheckWaveMove(false);

        if (!IsDying)
        {
            SysGame.Sound.PlayVoiceEnemy("VO_Enm_Dmg", RefModelObject, EnemyUnitData, EnemyBattleInfo.EnemyUnit.SortOrder);
        }
    }

    /// <summary>
    /// Restores the react icon sprite to pixel-perfect size and moves the icon back to the default
    /// layer.
    /// </summary>
    public void FinishReactSkill()
    {

        //スプライトサイズを元に戻す
        UISprite instantReactSkillIconSprite = ReactSkillAnimCtrl.GetIconSprite();
        if (instantReactSkillIconSprite != null)
        {
            instantReactSkillIconSprite.MakePixelPerfect();
        }

        //終了演出始動。演出終了時に殺す
        SwitchReactSkillIconLayer(false, false);
    }

    /// <summary>
    /// 行動始動
    /// </summary>
    /// <param name="cmdType">行動パターンID</param>
    public virtual DRCharacterCmdBase PushCmd(DRConstant.EnemyCmdType cmdType)
    {
        // The base version does nothing and returns null. Dead still calls it with Die before
        // anything else.
        return null;
    }


    public void ForceDead()
    {
        // Deals exactly the remaining HP with no cause object, so TakeDamage treats the kill as
        // fever for combo purposes. The number display is suppressed and the die animation comes
        // from unit size.
        TakeDamage(null, InstanceData.Hp, false, 0.1f, DRConstant.AttributeRelativeMeritsType.None, false, false, DRPlayerShotBase.GetDeathAnimation(EnemyUnitData.Size), true, true);
    }

    /// <summary>
    /// ダメージ
    /// </summary>
    /// <param name="damage">ダメージ</param>
    /// <param name="comboGauge">コンボゲージ</param>
    /// <param name="advantage">属性相性</param>
    /// <param name="isCleanHit">クリーンヒットか</param>
    /// <param name="dieAnimType">死亡アニメーション</param>
	public void TakeDamage(UnityEngine.Object causeObj, int damage, bool? isMinimumDamage, float comboGauge, DRConstant.AttributeRelativeMeritsType advantage, bool isCleanHit, bool isDamageAmplifyEnable, DRConstant.AnimType dieAnimType = DRConstant.AnimType.Natual, bool isSpecialAction = true, bool ignoreDisplayDamage = false )
    {
        // Dying or invincible enemies ignore damage entirely, including drops and combo timing.
        if (this.IsDying || IsInvincible)
        {
            return;
        }

        // HP is not clamped here, so it can go below 0.
        InstanceData.Hp -= damage;

        if (!ignoreDisplayDamage)
        {
            // Highlighting needs isMinimumDamage explicitly false plus either a clean hit or
            // amplification. A null or true value gives a normal-size number with a black outline.
            bool isIncludeHitPoint = isMinimumDamage.HasValue && !isMinimumDamage.Value;
            bool isHighlightDamage = (isCleanHit || isDamageAmplifyEnable) && isIncludeHitPoint;

            // Advantage uses the Critical number style, Disadvantage uses Resist, and anything
            // else uses Normal.
            DRObjectRecycleManager.EnemyDamageID damageID = DRObjectRecycleManager.EnemyDamageID.Normal;
            switch (advantage)
            {
                case DRConstant.AttributeRelativeMeritsType.None:
                default:
                    damageID = DRObjectRecycleManager.EnemyDamageID.Normal;
                    break;
                case DRConstant.AttributeRelativeMeritsType.Advantage:
                    damageID = DRObjectRecycleManager.EnemyDamageID.Critical;
                    break;
                case DRConstant.AttributeRelativeMeritsType.Disadvantage:
                    damageID = DRObjectRecycleManager.EnemyDamageID.Resist;
                    break;
            }

            DRRecycleEnemyDamage damageObj = DRObjectRecycleManager.Inst.GetEnemyDamageObject(damageID);
            damageObj.MyTransform.parent = DREnemyManager.Inst.RefDamageParentTrans;
            damageObj.MyTransform.localScale = isHighlightDamage ? DRConstant.CleanHitDamageObjectSize : Vector3.one;
            damageObj.MyTransform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, MyTransform.position);

            Color damageOutlineColor = Color.black;
            if (isHighlightDamage)
            {
                switch (advantage)
                {
                    case DRConstant.AttributeRelativeMeritsType.None:
                        damageOutlineColor = DRConstant.CleanHitOutLineNormalColor;
                        break;
                    case DRConstant.AttributeRelativeMeritsType.Advantage:
                        damageOutlineColor = DRConstant.CleanHitOutLineCriticalColor;
                        break;
                    case DRConstant.AttributeRelativeMeritsType.Disadvantage:
                        damageOutlineColor = DRConstant.CleanHitOutLineResistColor;
                        break;
                }
            }

            damageObj.Play(damage, damageOutlineColor, true);

            DispDamageVirtexColor();

            // Any displayed hit also shows the HP bar and starts the damage flash.
            RefHpSlider.SetActive(true);
            HpSlider.RefreshHpSlider((float)InstanceData.Hp / (float)MaxHp);
        }

        if( DRTutorialUtility.IsEndAllTutorial() == false )
        {
            if (IsEventCallBroadCast == true)
            {
				DRUtility.RootBroadcastMessage("OnEnemyTakeDamage", SendMessageOptions.DontRequireReceiver);
            }
        }

        DRHitComboManager.Inst.ResetGaugeStayTime();
        SpawnHitItem();

        // A null cause is treated as fever for partitions and the combo bonus. A cause that is not
        // a player shot gives a null shot with isFever false.
        DRPlayerShotBase ps = causeObj == null ? null : causeObj as DRPlayerShotBase;
        bool isFever = causeObj == null ? true : false;

        // Partitions are checked before the death check. A killing blow can therefore still break
        // remaining partitions and cancel the waiting skill before Dead runs.
        CheckHitPointPartition(ps, null, isFever, damage, false);

        if (this.IsDying)
        {
            //------------------------------
            // HP0となって、死亡したときの処理
            // 戦闘コンテンツの撃破コールバックを呼ぶ
            //------------------------------
			FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Cry, DRFacialAnimationCtrl.MostPriorityRank.High, 10f);

			// A kill counts one combo hit and creates shootbacks before Dead runs.
			DRHitComboUtility.CountUpHitCombo(1f);
            DRHitComboUtility.SetComboBonus(ps, null, Element, isFever);

            this.CreateShootbacks();
            if( dieAnimType != DRConstant.AnimType.Natual )
            {
                // Natual keeps the previously set DieAnimType.
                this.DieAnimType = dieAnimType;
            }
            // A boss kill removes the boss's servants and special shots. When the manager reports
            // no bosses left in the wave, every enemy in it is killed.
            if (IsBoss)
			{
				DREnemyManager.Inst.KillOwnersServants(this);
                DREnemyManager.Inst.KillOwnersSpecialShots(this);

                if (DREnemyManager.Inst.GetBossCountInWave() <= 0)
                {
                    DREnemyManager.Inst.KillAllEnemiesInWave();
                }
            }

            this.Dead(ps, null, false);
        }
        else
        {
            AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.ShotDamage, false, -1);
            FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Cry, 0.3f );

            //弱体殺しの派生スキル
            if (isSpecialAction)
            {
                // A surviving special-action enemy fires its special action on any hit that is not
                // elementally advantaged, unless isSpecialAction is false.
                if (IsSpecialActionEnemy && advantage != DRConstant.AttributeRelativeMeritsType.Advantage)
                {
                    PlaySpecialAction();
                }
            }
        } 
    }

    /// <summary>
    /// スキルダメージ
    /// </summary>
    /// <param name="damage">ダメージ</param>
    /// <param name="isBattleItemSkill">バトルアイテムのスキルか判定</param>
    /// <param name="dieAnimType">死亡アニメーション</param>
	public void TakeDamageSkill(int damage, bool isBattleItemSkill = false, DRConstant.AnimType dieAnimType = DRConstant.AnimType.Natual )
    {
        if (this.IsDying || IsInvincible)
        {
            return;
        }

        // Negative damage heals, with HP capped at MaxHp; 950 of 1000 hit by -100 ends at 1000.
        InstanceData.Hp -= damage;
        if (InstanceData.Hp > MaxHp)
        {
            InstanceData.Hp = MaxHp;
        }

        // While a counter is running, the number goes to the foreground panel and parent;
        // otherwise it goes to the default ones.
        UIPanel refUsingUIPanel = DREnemyManager.Inst.IsRunningCounter ? DRBattleUtility.Inst.Ref2DDefaultUIPanel : DRBattleUtility.Inst.Ref2DForegroundUIPanel;
        UIPanel refUnUsingUIPanel = DREnemyManager.Inst.IsRunningCounter ? DRBattleUtility.Inst.Ref2DForegroundUIPanel : DRBattleUtility.Inst.Ref2DDefaultUIPanel;

        Transform damageParentTrans = DREnemyManager.Inst.IsRunningCounter ? DRBattleUtility.Inst.RefTemp2DForegroundObj.transform : DREnemyManager.Inst.RefDamageParentTrans;

        DRRecycleEnemyDamage damageObj = DRObjectRecycleManager.Inst.GetEnemyDamageObject(DRObjectRecycleManager.EnemyDamageID.Normal);
        damageObj.MyTransform.parent = damageParentTrans;
        damageObj.MyTransform.localScale = Vector3.one;
        damageObj.MyTransform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, MyTransform.position);
        damageObj.Play(damage, Color.black, true);
        damageObj.SetLayer(damageParentTrans, refUsingUIPanel, refUnUsingUIPanel);

        // Damage of 0 still logs, broadcasts and plays the sound. Only damage above 0 shows the
        // crying face on survival.
        if( damage >= 0 )
        {
            DRTemporaryGameData.DRActionLogData.AddPlayerSkillDamage(DRPhaseManager.Inst.NowWaveData.ID, DRPlayerManager.Inst.ActivePlayerCtrl.NowSortOrder, damage);

			if (DRTutorialUtility.IsEndAllTutorial() == false)
			{
				if (IsEventCallBroadCast == true)
				{
					DRUtility.RootBroadcastMessage("OnEnemyTakeDamage", SendMessageOptions.DontRequireReceiver);
				}
			}
            //SE
            SysGame.Sound.PlaySE("SE_Btl_Enm_Damage", null);
        }

        RefHpSlider.gameObject.SetActive(true);
        HpSlider.RefreshHpSlider((float)InstanceData.Hp / (float)MaxHp);
        DRHitComboManager.Inst.ResetGaugeStayTime();
        SpawnHitItem();

        // Skill damage is credited to the active player unit and never counted as fever.
        CheckHitPointPartition(null, DRPlayerManager.Inst.ActivePlayerCtrl, false, damage, isBattleItemSkill);

        if (this.IsDying)
        {
			FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Cry, DRFacialAnimationCtrl.MostPriorityRank.High, 10f);

			this.CreateShootbacks();
            // Sets the hit gauge instead of counting a combo hit as TakeDamage does. Battle item
            // skills give no combo bonus.
            DRHitComboUtility.SetHitGaugeValue(1f);
            
            if (!isBattleItemSkill)
            {
                DRHitComboUtility.SetComboBonus(null, DRPlayerManager.Inst.ActivePlayerCtrl, Element);
            }
            if( dieAnimType != DRConstant.AnimType.Natual )
            {
                DieAnimType = dieAnimType;
            }
            if (IsBoss)
            {
                DREnemyManager.Inst.KillOwnersServants(this);
                DREnemyManager.Inst.KillOwnersSpecialShots(this);

                if (DREnemyManager.Inst.GetBossCountInWave() <= 0)
                {
                    DREnemyManager.Inst.KillAllEnemiesInWave();
                }
            }

            this.Dead(null, DRPlayerManager.Inst.ActivePlayerCtrl, isBattleItemSkill);
        }
        else if( damage > 0 )
        {
			FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Cry, 0.3f);
        }
    }

    /// <summary>
    /// スキルタイマーを減速させる
    /// </summary>
    /// <param name="playerCtrl">減速効果を保持しているユニット</param>
    public void DecelerationSkillTimer(DRPlayerCtrl playerCtrl)
    {
        if (this.IsDying || IsInvincible)
        {
            return;
        }

        if (SkillIconAnim == null)
        {
            return;
        }

        if (playerCtrl == null)
        {
            return;
        }

        // Only units whose utmost skill is the skill-timer-delay kind slow the timer; any other or
        // missing utmost skill returns.
        var utmostSkill = playerCtrl.UnitData.PlayerUnitBase.UtmostSkill != null ? playerCtrl.UnitData.PlayerUnitBase.UtmostSkill as DRDataUtmostSkillSkillTimerDelay : null;
        if (utmostSkill == null)
        {
            return;
        }

        SkillIconAnim.StartTimeDeceleration(utmostSkill.TimerDeceleration, utmostSkill.TimerDecelerationCounter);
    }

    /// <summary>
    /// ダメージを受けた時にモデルの点滅を開始
    /// </summary>
    public void DispDamageVirtexColor()
    {
        // One flash at a time: hits during a running flash do not restart it.
        if( IsWhileDispDmgVtx ) return;

        IsWhileDispDmgVtx = true;
        StartCoroutine("CoroutineDispDamageVirtexColor");
    }

    /// <summary>
    /// ダメージを受けた時にモデルの点滅を行う
    /// </summary>
    protected IEnumerator CoroutineDispDamageVirtexColor()
    {
        //モデルを点滅させる処理
        bool IsIncreasing = true;
        float CoroutineTime = 0f;
        // Runs for about 0.2 s of enemy time. The grey level moves 6 units per second between 0.5
        // and 1 and reverses at each end, so going from 0.5 to 1 takes about 0.083 s.
        Color DmgVtxColor = new Color(NowDmgVtxColorScalar, NowDmgVtxColorScalar, NowDmgVtxColorScalar, 1f);
        while (CoroutineTime < 0.2f)
        {
            // While a target flash controls the colour, this loop waits without adding to
            // CoroutineTime.
            while (IsDamageSkillTargetColor)
            {
                yield return null;
            }

            float deltaTime = DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
            NowDmgVtxColorScalar = IsIncreasing ? NowDmgVtxColorScalar + 6f * deltaTime : NowDmgVtxColorScalar - 6f * deltaTime;
            NowDmgVtxColorScalar = Mathf.Clamp(NowDmgVtxColorScalar, 0.5f, 1f);

            if (NowDmgVtxColorScalar <= 0.5f)
            {
                IsIncreasing = true;
            }
            else if (1f <= NowDmgVtxColorScalar)
            {
                IsIncreasing = false;
            }

            DmgVtxColor = new Color(NowDmgVtxColorScalar, NowDmgVtxColorScalar, NowDmgVtxColorScalar, 1f);
            SetMeshRenderVertexColor(DmgVtxColor);

            CoroutineTime += deltaTime;
            yield return null;
        }

        // Resets colour and flag at the end; the skill-wait pulse then resumes writing colour.
        ResetMeshRenderVertexColor();
        IsWhileDispDmgVtx = false;
    }

    /// <summary>
    /// スキル発動待機状態になったときのモデルの赤色点滅を開始
    /// </summary>
    public void StartSkillWaitVirtexColor()
    {
        if( IsSkillWaitDmgVtx ) return;

        IsSkillWaitDmgVtx = true;
        StartCoroutine("CoroutineSkillWaitVirtexColor");
    }

    /// <summary>
    /// スキル発動待機状態になったときのモデルを赤色に点滅させる処理
    /// </summary>
    protected IEnumerator CoroutineSkillWaitVirtexColor()
    {
        //モデルを点滅させる処理
        bool IsIncreasing = true;
        Color SkillVtxColor =new Color(NowSkillWaitColorScalar, 0.5f, 0.5f, 1f);
        // Runs until UseSkill is nulled. Only red changes, pulsing between 0.5 and 1 at the same
        // speed, and no colour is written while the damage flash is active.
        while( UseSkill != null )
        {
            while (IsDamageSkillTargetColor)
            {
                yield return null;
            }

            if( IsWhileDispDmgVtx == false )
            { 
                float deltaTime = DRTime.deltaTime[ (int)DRTime.Group.EnemyUnit ];
                NowSkillWaitColorScalar = IsIncreasing ? NowSkillWaitColorScalar + 6f * deltaTime : NowSkillWaitColorScalar - 6f * deltaTime;
                NowSkillWaitColorScalar = Mathf.Clamp(NowSkillWaitColorScalar, 0.5f, 1f);

                if (NowSkillWaitColorScalar <= 0.5f)
                {
                    IsIncreasing = true;
                }
                else if (1f <= NowSkillWaitColorScalar)
                {
                    IsIncreasing = false;
                }

                SkillVtxColor = new Color(NowSkillWaitColorScalar, 0.5f, 0.5f, 1f);
                SetMeshRenderVertexColor(SkillVtxColor);
            }

            yield return null;
            
        }

        ResetMeshRenderVertexColor();
        IsSkillWaitDmgVtx = false;
    }
    
    
    /// <summary>
    /// HPに対するアイテムドロップ処理
    /// </summary>
    protected void CheckHitPointPartition( DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, bool isFever, int damage, bool isBattleItemSkill )
    {
        // Skips when partitions are off (-1), when the last group is reached, or when the hit did
        // no damage (heals included).
        if( NowHitPointPartition < 0 ) return;
        if( NowHitPointPartition >= LastHitPointPartition ) return;
        if( damage <= 0 ) return;

        // For example, from group 0 a hit that passes two thresholds gives divisionNum 2. That
        // adds two combo hits but still only one break.
        int divisionNum = GetHitPointPartition(this.InstanceData.Hp);
        if (divisionNum > NowHitPointPartition)
        {
            for (int i = divisionNum - NowHitPointPartition, n = 0; n < i; ++n)
            {
                DRHitComboUtility.CountUpHitCombo(1f);

                if (!isBattleItemSkill)
                {
                    DRHitComboUtility.SetComboBonus(causeShot, causeSkillUser, Element, isFever );
                }
            }

            // Each call does one break, however many groups were crossed: shootbacks, an HP bar
            // pulse, and a cancel of any waiting skill with one drop.
            CreateShootbacks();

            // HP切り替わり時にHPゲージを光らせる処理
            HpBreakTweenScale.ResetToBeginning();
            HpBreakTweenScale.Play(true);

            SkillCancel(causeShot, causeSkillUser, isBattleItemSkill, 1, false);

            // Reinforcement and servant enemies only run ProcShotWhenBreak. Every other enemy
            // stops its shots, reopens selection and rolls a new ability set.
            if (this as DRReinforcementEnemyCtrl != null || this as DRServantEnemyCtrl != null)
            {
                ProcShotWhenBreak();
            }
            else
            {
                StopFire();
                if (ShotCtrl != null)
                {
                    ShotCtrl.Clear();
                }

                DREnemyManager enemyMgr = DREnemyManager.Inst;
                bool skillOwnerState = enemyMgr.ServantManager.enabled ?  enemyMgr.ServantManager.IsServantUser(this) : false;

                // Reopening selection also resets the recorded ability type and ID before servants
                // are stopped and abilities re-rolled.
                SetIsCanSetBattleAbility(true);

                if (skillOwnerState)
                {
                    enemyMgr.ServantManager.StopServant();
                }

                BattleAbilityLotManager.ChangeBattleAbility();

                // Sums the ability counts of the groups before divisionNum to find the new group's
                // first list index; counts {2,1} with divisionNum 1 give 2.
                // GetUseBattleAbilityIndex then picks one entry of that group by weight.
                int _divisionCount = 0;

                for (int n = 0; n < divisionNum; n++)
                {
                    _divisionCount += HPAbilityDivisionCountList[n];
                }

                _divisionCount = GetUseBattleAbilityIndex(divisionNum, _divisionCount);
                SetUseBattleAbilityList(_divisionCount);
                
                // Element change and penalty both follow the newly chosen division.
                PlayElementChangeSkill(_divisionCount);
                PlayPenaltySkill(_divisionCount);
            }
            
            if (IsBoss)
            {
                DREnemyManager.Inst.KillOwnersServants(this);
                DREnemyManager.Inst.KillOwnersSpecialShots(this);
            }

            // 区切り線破棄
            if ((divisionNum - 1) < HpPartitionLine.Length)
            {
                // Hides each divider passed, from the old group up to the new group minus one.
                for (int i = NowHitPointPartition; i < divisionNum; ++i)
                {
                    if (HpPartitionLine[i] != null)
                    {
                        HpPartitionLine[i].SetActive(false);
                    }
                }
            }

            NowHitPointPartition = divisionNum;
        }
    }


    /// <summary>
    /// Returns the highest group whose threshold the damage since full HP has reached. Thresholds
    /// {0,300,700} with HP 600 of 1000 give damage 400 and group 1. The Length-1 default stays only
    /// when even threshold 0 is missed, that is, when HP is above the battle info HP.
    /// </summary>
    protected int GetHitPointPartition(int hp)
	{
        int retVal = HitPointPartitionValueList.Length - 1;

        int damageValue = this.EnemyBattleInfo.HP - hp;
        for( int i = 0; i < HitPointPartitionValueList.Length; ++i )
		{
            if( damageValue >= HitPointPartitionValueList[ i ] )
            {
                retVal = i;
            }
		}

        return retVal;
	}


    /// <summary>
    /// スキル喰らいのアニメーション中か？
    /// </summary>
    /// <returns></returns>
    public bool IsWhileBreakDamageAnim()
    {
        if (this.AnimCtrl == null)
            return false;

        return AnimCtrl.CurrentType == DRConstant.AnimType.SkillInfluenceDamage;
    }


    /// <summary>
    /// ショット生成
    /// </summary>
    public void Fire()
	{
        if (this.ShotCtrl != null)
        {
            // Marks the shot that fires earliest for the rapid-shot action, then fires every
            // controller.
            SetEnableFirstShotAction();

            foreach( DRShotCtrl shotCtrl in this.ShotCtrl )
            {
                shotCtrl.Fire();
            }
        }
    }

    //ショットストップ
    public void StopFire()
    {
        if (this.ShotCtrl != null)
        {
            foreach (DRShotCtrl shotCtrl in this.ShotCtrl)
            {
                // Foretaste effects are removed before stopping so that none stays on screen.
                if(shotCtrl.IsShotForetasteTime)
                {
                    shotCtrl.DestroyEnemyForetasteEffect();
                }
                shotCtrl.StopFiring(true);
            }
        }
    }

    //最初に攻撃するショットを取得
    private int GetFirstFireShotIdx()
    {
        // Picks the smallest FirstFireDelay + ChargeTime. Ties keep the lower index, and an empty
        // list gives -1.
        float minFirstFireTime = 99999.9f;
        int retIdx = -1;

        for (int i = 0; i < ShotCtrl.Count; i++)
        {
            float firstFireTime = ShotCtrl[i].GunData.FirstFireDelay + ShotCtrl[i].GunData.ChargeTime;

            if (firstFireTime < minFirstFireTime)
            {
                minFirstFireTime = firstFireTime;
                retIdx = i;
            }
        }

        return retIdx;
    }

    //次に攻撃するショットだけにRaipUmのコルーチンが流れるように仕込む
    //RapidFireの終了は、ShotCtrlの方で行われる
    private void SetEnableFirstShotAction()
    {
        int firstFireShotIdx = GetFirstFireShotIdx();
        if (firstFireShotIdx == -1) return;
        if (firstFireShotIdx >= ShotCtrl.Count) return;


        ShotCtrl[firstFireShotIdx].IsEnbaleRapidShotAction = true;
    }
    
    /// <summary>
    /// 反撃判定を作成
    /// </summary>
    public virtual void CreateShootbacks()
    {
        //発光暗転演出中はショットを作成しない
        if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.FeverMode)
        {
            return;
        }

        //-------------------------
        // 判定作成
        //-------------------------
        if( this.ShotCtrl == null )
        {
            // New controllers are appended to ShotCtrl rather than replacing it: one per gun in
            // each shootback gun set, with null sets skipped.
            this.ShotCtrl = new List<DRShotCtrl>();
        }

        foreach( DRData.DRDataGunSet gunSet in UseShootBackList )
        {
            if( gunSet == null )
                continue;

            foreach( var Gun in gunSet.GunList )
            {
                DRShotCtrl shot = new DRShotCtrl();
                shot.InitializeControllerForShotBacks( this, Gun );

                // 管理リストに追加
                this.ShotCtrl.Add( shot );
            }
        }
    }

    /// <summary>
    /// 弱体の攻防形態の反撃判定を作成、付与
    /// </summary>
    public virtual void CreatePenaltyShootbacks()
    {
        //発光暗転演出中はショットを作成しない
        if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.FeverMode)
        {
            return;
        }

        //弱体の攻防形態の反撃判定を作成

        DRPlayerCtrl playerCtrl = DRPlayerManager.Inst.ActivePlayerCtrl;
        // Proceeds when the active player is a penalty target, or when no player is active. Only
        // curse penalties add guns, and they add to the ShotCtrl list that CreateShootbacks built
        // earlier in the same damage call.
        if (playerCtrl != null && !DRPlayerPenaltyManager.Inst.PenaltyTarget[playerCtrl.NowSortOrder]) return;

        DRDataEnemyPenaltySkill penaltySkill = DRPlayerPenaltyManager.Inst.ActivePenalty;
        if (penaltySkill == null) return;

        if (penaltySkill.PenaltyType == EPenaltyType.Curse)
        {
            DRDataEnemyPenaltySkillCurse penalty = penaltySkill as DRDataEnemyPenaltySkillCurse;
            foreach (DRData.DRDataGun Gun in penalty.GunSet.GunList)
            {
                DRShotCtrl shot = new DRShotCtrl();
                shot.InitializeControllerForShotBacks(this, Gun);

                // 管理リストに追加
                this.ShotCtrl.Add(shot);
           }

            // Plays the curse burst at this enemy's collision position under the shot effect
            // parent.
            DRRecycleEffect BreakCurseEffect = DRObjectRecycleManager.Inst.GetCurseEffect((int)CreateEffectType.ShootBack);
            BreakCurseEffect.Setup(DRTime.Group.EnemyShot, DRBattleUtility.Inst.RefShotEffectTrans, DRBattleUtility.Inst.RefShotEffectTrans.position);
            BreakCurseEffect.MyTransform.localPosition = CollisionPosition;
            BreakCurseEffect.EffectColor = DRConstant.PenaltyCurseShootbackEffectColor;
            BreakCurseEffect.SetParticleStartSize(CurseShootbackEffectSize);
            BreakCurseEffect.Play(false);
        }
    }

    /// <summary>
    /// 反撃スキルの標準位置を更新する
    /// </summary>
    public void UpdateRotationX()
    {
        if (this.IsDying) return;
        if (RefModelObject == null) return;

        // Maps depth z linearly to the X tilt: z = 9.5 gives InnerEnemyRotateX and z = 9.5 - 15.5
        // = -6 gives ThisSideEnemyRotateX. Values outside that range extrapolate.
        float backdistance = 15.5f;
        float MaxMove = DRConstant.InnerEnemyRotateX - DRConstant.ThisSideEnemyRotateX;
        float MoveRatio = MaxMove / backdistance;
        float MoveStart = DRConstant.InnerEnemyRotateX - (MoveRatio * 9.5f);

        float RotationMul = MoveRatio * this.MyTransform.localPosition.z + MoveStart;

        ModelTrans.localRotation = Quaternion.Euler(RotationMul, 180, ModelTrans.localRotation.z);
    }

    public void SetShadowObj(GameObject enemyModelObj)
    {
        float scaleSize = DRUtility.SizeToScale(EnemyUnitData.Size) * 1.7f;

        // The shadow is created only once per enemy, and only when a model exists.
        if (ShadowObj != null) return;
        if (enemyModelObj == null) return;

        ShadowObj = DRUtility.Instantiate(
            DRBattleUtility.Inst.RefUnitShadow,
            DRBattleUtility.Inst.RefEnemiesShadowParentTrans);

        SetShadowScript(enemyModelObj, ShadowObj, scaleSize);
    }

    /// <summary>
    /// ディフェンスラインへの移動が完了すると呼ばれる
    /// </summary>
    public virtual void OnDeadlineReturnToDefaultPosXFinished() { }

    /// <summary>
    /// 派生スキルを発動する
    /// </summary>
    public void PlaySpecialAction()
    {
        // Uses the first ability of the current list. The flag is cleared only when an ability
        // type was actually set, and ResetSpecialActionFlag re-arms it when selection reopens.
        if (!IsCanSpecialAction) return;

        SetBattleAbility(UseAbilityList[0].ID);
        DREnemyManager.Inst.SetSkillCounter();

        if (EnemyUnitData.IsForcedBattleSchedule)
        {
            DREnemyManager.Inst.TakeBattleSchedule();
        }

        if (UseBattleAbilityType == DRConstant.EnemyBattleAbilityType.None)
        {
            //以下処理の必要がない
            return;
        }

        CreateSpecialActionIcon();
        SpecialActionAnimCtrl.Play();
        IsCanSpecialAction = false;
    }

    //貫通ショット喰らい時の処理
    public void InvalidPenetratingShotIcon()
    {
        // Shows the special-action icon with Play(false) only when it is not already visible.
        if (SpecialActionAnimCtrl == null || !SpecialActionAnimCtrl.gameObject.activeSelf)
        {
            CreateSpecialActionIcon();
            SpecialActionAnimCtrl.Play(false);
        }
    }
    
    private void CreateSpecialActionIcon()
    {
        // The icon is created once and then reactivated and repositioned on later calls; the react
        // and danger icons below follow the same pattern.
        if (SpecialActionAnimCtrl == null)
        {
            var specialActionObj = DRUtility.Instantiate(DREnemyManager.Inst.RefSpecialActionIconPf, DRBattleUtility.Inst.RefTemp2DDefaultObj.transform);
            SpecialActionAnimCtrl = specialActionObj.GetComponent<DREnemySpecialActionIconCtrl>();
            SpecialActionAnimCtrl.Setup(this, DREnemySpecialActionIconCtrl.IconType.SpecialAction);
        }

        if (!SpecialActionAnimCtrl.gameObject.activeSelf)
        {
            SpecialActionAnimCtrl.gameObject.SetActive(true);
        }

        SpecialActionAnimCtrl.SetPosition();
    }

    /// <summary>
    /// 派生スキル表示処理を終了しRoot状態に戻る
    /// PlayPowerUpShotが再度実行された時にLotPowerUpBattleAbilityが再実行されない様にするため
    /// </summary>
    public void ResetSpecialActionFlag()
    {
        // Only special-action enemies have this flag; when selection reopens it is re-armed and
        // any visible icon is ended.
        if (!IsSpecialActionEnemy)
            return;

        IsCanSpecialAction = true;
        if (SpecialActionAnimCtrl != null && SpecialActionAnimCtrl.gameObject.activeSelf)
        {
            SpecialActionAnimCtrl.End();
        }
    }

    /// <summary>
    /// 派生スキル表示用のオブジェクトを破棄
    /// </summary>
    public void DestroySpecialActionIcon()
    {
        if (SpecialActionAnimCtrl != null)
        {
            Destroy(SpecialActionAnimCtrl.gameObject);
            SpecialActionAnimCtrl = null;
        }
    }
    
    /// <summary>
    /// Unlike the other icons, the react icon plays its animation every time it is shown.
    /// </summary>
    private void CreateReactSkillIcon()
    {
        if (ReactSkillAnimCtrl == null)
        {
            var reactSkillObj = DRUtility.Instantiate(DREnemyManager.Inst.RefReactSkillIconPf, DRBattleUtility.Inst.RefTemp2DDefaultObj.transform);
            ReactSkillAnimCtrl = reactSkillObj.GetComponent<DREnemySpecialActionIconCtrl>();
            ReactSkillAnimCtrl.Setup(this, DREnemySpecialActionIconCtrl.IconType.ReactSkill);
        }

        if (!ReactSkillAnimCtrl.gameObject.activeSelf)
        {
            ReactSkillAnimCtrl.gameObject.SetActive(true);
        }

        ReactSkillAnimCtrl.Play();
        ReactSkillAnimCtrl.SetPosition();
    }

    private void ResetReactSkillIcon()
    {
        if (ReactSkillAnimCtrl != null && ReactSkillAnimCtrl.gameObject.activeSelf)
        {
            ReactSkillAnimCtrl.End();
        }
    }

    private void CreateDangerIcon()
    {
        if (DangerIconCtrl == null)
        {
            var dangerIconObj = DRUtility.Instantiate(DREnemyManager.Inst.RefDangerIconPf, DRBattleUtility.Inst.RefTemp2DDefaultObj.transform);
            DangerIconCtrl = dangerIconObj.GetComponent<DREnemySpecialActionIconCtrl>();
            DangerIconCtrl.Setup(this, DREnemySpecialActionIconCtrl.IconType.Danger);
        }

        if (!DangerIconCtrl.gameObject.activeSelf)
        {
            DangerIconCtrl.gameObject.SetActive(true);
        }

        DangerIconCtrl.SetPosition();
    }

    public void DestroyDangerIcon()
    {
        if (DangerIconCtrl != null)
        {
            Destroy(DangerIconCtrl.gameObject);
            DangerIconCtrl = null;
        }
    }

    public void SetCollisionPosition()
    {
        Vector3 pos = MyTransform.localPosition;
        Vector3 frontVec = ModelTrans.forward;
        Vector3 upVec = ModelTrans.up;

        // Offsets the local position by CollisionCenterZ along the model's forward vector and by
        // CollisionCenterY along its up vector. At size scale 1 that is 0.6 backward and 0.4 up.
        pos.x += (frontVec.x * CollisionCenterZ) + (upVec.x * CollisionCenterY);
        pos.y += (frontVec.y * CollisionCenterZ) + (upVec.y * CollisionCenterY);
        pos.z += (frontVec.z * CollisionCenterZ) + (upVec.z * CollisionCenterY);

        CollisionPosition = pos;
    }

    public Vector3 GetCollisionPosition(float ratio)
    {
        Vector3 pos = CollisionPosition;

        // A ratio of 1 or more gives the current position. Smaller ratios interpolate from
        // LastPosition, so 0.5 gives the midpoint.
        if (ratio >= 1f) return pos;

        float x = (pos.x - LastPosition.x) * ratio;
        float y = (pos.y - LastPosition.y) * ratio;
        float z = (pos.z - LastPosition.z) * ratio;

        return LastPosition + new Vector3(x, y, z);
    }

    public void UpdateLastPosition()
    {
        LastPosition = CollisionPosition;
    }

    /// <summary>
    /// 敵にアイテムドロップによる HPの区切りを生成
    /// </summary>
    public void ResumeHpPartition()
    {
        // Restores partition state after a resume without any break side effects. Hit-item
        // thresholds above the current HP are marked spawned so they do not drop again.
        if (NowHitPointPartition < 0) return;
        if (NowHitPointPartition >= LastHitPointPartition) return;

        int divisionNum = GetHitPointPartition(InstanceData.Hp);
        if (divisionNum > NowHitPointPartition)
        {
            // 区切り線破棄
            if ((divisionNum - 1) < HpPartitionLine.Length)
            {
                for (int i = NowHitPointPartition; i < divisionNum; ++i)
                {
                    if (HpPartitionLine[i] != null)
                    {
                        HpPartitionLine[i].SetActive(false);
                    }
                }
            }

            NowHitPointPartition = divisionNum;
            if (HitItemCtrlDatas != null)
            {
                foreach (DRTempData.DREnemyHitItemCtrlData data in HitItemCtrlDatas)
                {
                    if (InstanceData.Hp < data.HPBySpawnTiming)
                    {
                        data.Spawned = true;
                    }
                }
            }
        }
    }

    public void ResumeSkill()
    {
        DRBattleResumeManager.EnemyResumeData enemyResumeData = DRBattleResumeManager.EnemyData;
        int index = enemyResumeData.GetIndex(MyNumber);

        // Enemies without saved data keep their freshly initialised state.
        if (index < 0) return;

        long abilityId = enemyResumeData.AbilityID[index];
        int abilityIndex = enemyResumeData.UseAbilityIndex[index];

        // The division must be restored before SetBattleAbility, which looks the ID up in
        // UseAbilityList.
        if (abilityIndex >= 0)
        {
            SetUseBattleAbilityList(abilityIndex);
        }

        if (abilityId > 0)
        {
            SetBattleAbility(abilityId);
        }

        // Element is stored as an int and changed only when it differs.
        int element = enemyResumeData.Element[index];
        if (element != (int)Element)
        {
            ChangeElement((DRData.EElement)element);
        }

        BattleAbilityLotManager.ResumeLot(
            enemyResumeData.LotAbilityIdArray[index],
            enemyResumeData.LotPriorityArray[index],
            enemyResumeData.LotCountArray[index]);

        // The saved remaining and base times replace the new countdown, and SetDelaySkill later
        // draws the stored fill.
        index = enemyResumeData.GetSkillIndex(MyNumber);
        if (index >= 0)
        {
            SkillWaitTime = enemyResumeData.EnemySkillData[index].SkillRemainTime;
            SkillWaitTimeBase = enemyResumeData.EnemySkillData[index].SkillBaseTime;

            IsResumeSkillIconAmount = true;
        }

        // The penalty skill is read from the restored division index.
        if (EnemyUnitData.BattleAbilityTable.HasPenaltySkill)
        {
            DRDataEnemyPenaltySkill penaltySkill = EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[UseBattleAbilityIndex].EnemyPenaltySkill;
            if (penaltySkill != null)
            {
                DREnemyManager.Inst.ResumePenaltySkill(this, penaltySkill);
            }
        }
    }

    public void ChangeElement(DRData.EElement element)
    {
        // Swaps the HP bar sprites to the new element and redraws the fill.
        if (this.Element != element)
        {
            this.Element = element;
            DRUtility.ChangeSlicedSpriteName(this.HpSlider.transform, element);
            this.HpSlider.RefreshHpSlider((float)this.InstanceData.Hp / (float)this.MaxHp);
        }
    }

    public void SetDefaultElement()
    {
        if (this.Element != this.EnemyUnitData.Element)
        {
            this.Element = EnemyUnitData.Element;
            DRUtility.ChangeSlicedSpriteName(this.HpSlider.transform, Element);
        }
    }

    //効果範囲トリガー処理
    public void TriggerEnter(DRUtmostSkillDamageAmplifyFieldCtrl damageAmplifyField)
    {
        damageAmplifyField.AddHitEnemy(this);
        IsInDamageAmplifyField = true;
        DamageAmplifyFieldCoefficientAlpha = damageAmplifyField.SkillData.CoefficientAlpha;
        DamageAmplifyFieldCoefficientBeta = damageAmplifyField.SkillData.CoefficientBeta;
        DamageAmplifyFieldOwnerID = damageAmplifyField.SkillOwner.GetInstanceID();
        // The flash coroutine is started by name so TriggerExit can stop it by the same name and
        // restore the default grey.
        StartCoroutine("DamageAmplifyFieldFlashing", DRData.EDamageLevel.Factor);
    }

    public void TriggerExit(DRUtmostSkillDamageAmplifyFieldCtrl damageAmplifyField)
    {
        damageAmplifyField.RemoveHitEnemy(this);
        IsInDamageAmplifyField = false;
        DamageAmplifyFieldCoefficientAlpha = 1f;
        DamageAmplifyFieldCoefficientBeta = 1f;
        DamageAmplifyFieldOwnerID = 0;
        StopCoroutine("DamageAmplifyFieldFlashing");
        ResetDamageAmplifyFieldFlashing();
    }

    /// <summary>
    /// 敵キャラの当たり判定を各パラメータに合わせて調整する
    /// </summary>
    protected void AttachDecisionData()
    {
        float scaleSize = DRUtility.SizeToScale(EnemyUnitData.Size);


        // For example, a size scale of 2 gives radius 1, a centre height of 0.8 and a depth offset
        // of -1.2.
        this.SphereRadius = 0.5f * scaleSize;
        this.CollisionCenterY =0.4f * scaleSize;
        this.CollisionCenterZ = -0.6f * scaleSize;
        this.IsCollision = true;
    }

    private void CreateHpSlider()
    {
        // The slider starts hidden with its break pulse disabled. OnWaitStarted and displayed
        // damage show it, and the element picks the bar sprites.
        GameObject hpSlider = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefHPSlider, DREnemyManager.Inst.RefHPSliderParentTrans);
        this.RefHpSlider = hpSlider;
        this.HpSlider = RefHpSlider.GetComponent<DREnemyHpSlider>();
        this.HpSlider.SettingSlider(this.RefModelObject, DRUtility.SizeToHpBarScale(EnemyUnitData.Size));
        DRUtility.ChangeSlicedSpriteName(this.HpSlider.transform, Element);
        HpBreakTweenScale = RefHpSlider.GetComponent<TweenScale>();
        HpBreakTweenScale.enabled = false;
        hpSlider.SetActive(false);
    }

    private void CreateHpPartition()
    {
        // -1 is kept for special-action enemies and for tables with one division or none.
        NowHitPointPartition = -1;

        // 派生スキル持ち敵の場合スキップする
        if (IsSpecialActionEnemy)
        {
            return;
        }
        // バトルアビリティが一つの敵はスキップ
        if (EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList == null || EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList.Count <= 1) return;

        int ListNum = EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList.Count;

        int count = 0;
        int divNum = -1;
        int[] divisionCountIndexes = new int[ListNum];    // 分割数のIndex値
        int[] divisionCounts = new int[ListNum];         // 分割されている数

        // Groups are runs of equal Numbering: Numbering {0,0,1} gives run starts {0,2} and counts
        // {2,1}. Numbering also indexes an array of list length, so values must stay below the
        // list length and each group must be contiguous.
        for (int i = 0; i < ListNum; ++i)
        {
            int tempDivNum = EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[ i ].Numbering;
            if (divNum != tempDivNum)
            {
                divNum = tempDivNum;
                divisionCountIndexes[ count ] = i;
                ++count;
            }
            ++divisionCounts[ tempDivNum ];
        }

        // count is the number of groups, so partitions stop once the last group is reached.
        LastHitPointPartition = count;

        // hpVal is 1% of HP. With 1000 HP and a first-group HPRatio of 0.4, the thresholds become
        // {0, 400}. Each group's ratio is read from its first entry, and the running total is
        // capped at full HP.
        float hpVal = EnemyBattleInfo.HP / 100f;

        HitPointPartitionValueList = new int[ count ];
        HPAbilityDivisionCountList = new int[count];

        float tempHit = 0f;
        for (int i = 0; i < count; ++i)
        {
            HitPointPartitionValueList[i] = (int)tempHit;
            tempHit += (EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[ divisionCountIndexes[ i ] ].HPRatio * 100 * hpVal);

            if( tempHit  > EnemyBattleInfo.HP )
            {
                tempHit = EnemyBattleInfo.HP;
            }

            HPAbilityDivisionCountList[i] = divisionCounts[i];
        }

        NowHitPointPartition = 0;

        Vector2 hpBarSize = DRUtility.SizeToHpBarScale(EnemyUnitData.Size);
        // One divider goes between each pair of groups, placed at the remaining HP percentage
        // relative to the bar centre. At 100 - 40 = 60 the line sits 10 steps right of centre,
        // where a step is (bar width - 7) / 100.
        float hpBarWidth = (hpBarSize.x - 7F) / 100;                    // hpバー変動幅（ピクセル / ％）
        HpPartitionLine = new GameObject[count - 1];
        float lineHp = 100;

        for (int i = 0; i < HpPartitionLine.Length; ++i )
        {
            lineHp -= (EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[ divisionCountIndexes[ i ]].HPRatio * 100);

            GameObject obj = DRUtility.Instantiate( DREnemyManager.Inst.RefHpPartitionLinePf, RefHpSlider.transform );
            Transform objTran = obj.transform;
            Vector3 localScale = objTran.localScale;
            localScale.y = hpBarSize.y * 0.6f;
            objTran.localScale = localScale;
            Vector3 objPos = objTran.localPosition;
            objPos.x = hpBarWidth * ( (int)lineHp - 50 );
            objTran.localPosition = objPos;

           HpPartitionLine[i] = obj;
        }
    }

    private List<DRDataDrop> FilterDropItems(List<DRDataDrop> dropItems)
    {
        // A null list gives a new empty list. Gate quests remove gold drops; otherwise the same
        // list instance is returned.
        if(dropItems==null){
            return new List<DRDataDrop>();
        }

        var isRewardQuest = DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Group.Type == EQuestType.Gate;
        if(isRewardQuest){
            return dropItems.FindAll(d=>d.Type!=EDropType.Gold);
        }else{
            return dropItems;
        }
    }

    protected void InitHitItemCtrl()
    {
        HitItemCtrlDatas = new List<DRTempData.DREnemyHitItemCtrlData>();

        if (EnemyUnitData.OnDamageDropList == null)
        {
            return;
        }
        var dropItems = FilterDropItems(EnemyUnitData.OnDamageDropList);
        // Spreads drops evenly over HP. With 3 items and 1000 HP, addRatio is 0.25 and the
        // thresholds are 250, 500 and 750; the last item has the highest threshold, so it drops
        // first.
        float addRatio = 1f / (dropItems.Count + 1);

        for (int i = 1; i <= dropItems.Count; ++i)
        {
            float HPBySpawnTiming = EnemyBattleInfo.HP * (addRatio * i);
            HitItemCtrlDatas.Add(new DRTempData.DREnemyHitItemCtrlData((int)HPBySpawnTiming, dropItems[ i - 1 ]));
        }
    }

    protected virtual void InitSkillDelay(DREnemyBattleInfo enemyInfo)
    {
        //スキル発動までの待機時間
        this.RefSkillDelaySpriteObj = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefSkillCounter, DREnemyManager.Inst.RefSkillCountersParentTrans);
        // Creates the hidden skill icon, keeps its transform for LateUpdate and takes its
        // animation component.
        this.SkillIconTrans = this.RefSkillDelaySpriteObj.transform;
        Vector3 iconPos = this.SkillIconTrans.localPosition;
        iconPos.z = 0F;
        this.SkillIconTrans.localPosition = iconPos;
        this.SkillIconSetUp();
        NGUITools.SetActive(this.RefSkillDelaySpriteObj, false);
    }

    protected void SpawnHitItem()
    {
        Transform itemTransform = DRBattleUtility.Inst.RefItemParentTrans;
        DRObjectRecycleManager objRecycleMgr = DRObjectRecycleManager.Inst;
        DREnemyManager enemyMgr = DREnemyManager.Inst;

        int hp = InstanceData.Hp;

        foreach (DRTempData.DREnemyHitItemCtrlData data in HitItemCtrlDatas)
        {
            if (data.Spawned) continue;

            // Each threshold fires once, when HP falls below it. Outside fever mode the drop goes
            // onto the manager's delay list; in fever mode it appears at once.
            if (hp < data.HPBySpawnTiming)
            {
                if (DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.FeverMode)
                {
                    enemyMgr.DelayDropItemList.Add(new DREnemyManager.DelayDropItemData(this, data.RefItemMaster));
                }
                else
                {
                    DRRecycleItem newDropItem = objRecycleMgr.GetItemObject();
                    newDropItem.MyTransform.parent = itemTransform;
                    newDropItem.InitSettingItem(this, data.RefItemMaster);
                }

                data.Spawned = true;
            }
        }
    }
    
    private List<DRData.DRDataDrop> GetDropItemList() 
	{

        List<DRData.DRDataDrop> dropItemList = new List<DRDataDrop>();
        // Death drops are the unit's own list plus the battle info's drop set, both filtered.
        dropItemList.AddRange(FilterDropItems(EnemyUnitData.OnDeathDropList));

        var dropCache = EnemyBattleInfo.DropSet;
        if(dropCache != null) {
            dropItemList.AddRange(FilterDropItems(dropCache.DropList));
        }

        // The as cast gives null for other phase controllers, which skips the fever bonus. In
        // fever mode the kill counter is raised; when it reaches 1, one fixed extra drop is added
        // and the counter reset to 0.
        DRFeverModePhaseCtrl mode = DRPhaseManager.Inst.NowPhaseCtrl as DRFeverModePhaseCtrl;
        if (mode)
        {
            ++mode.KillingCount;

            if (mode.KillingCount == 1)
            {
                var dropItem = DRData.DRDataManager.Instance.UnitManager.GetDrop(1006001);
                if (dropItem != null)
                {
                    dropItemList.Add(dropItem);
                }

                mode.KillingCount = 0;
            }
        }
        return dropItemList;
    }
    
	/// <summary>
	/// 必ずドロップするアイテム
	/// </summary>
	protected void DropVoluntarilyItems()
    {
        List<DRData.DRDataDrop> dropItemList = GetDropItemList();
        bool isFeverMode = (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.FeverMode);
        // Items spawn at once in fever mode or when no item is on the field; otherwise they are
        // queued. Boss helpers keep only health and skill drops.
        bool isItemEmpty = (DRBattleUtility.Inst.RefItemParentTrans.childCount <= 0);
        Transform itemTransform = DRBattleUtility.Inst.RefItemParentTrans;
        DRObjectRecycleManager objRecycleMgr = DRObjectRecycleManager.Inst;
        DREnemyManager enemyMgr = DREnemyManager.Inst;

		foreach (DRDataDrop drop in dropItemList)
		{
			// かぶり対応
			if (this.IsBossHelper)
			{
				switch (drop.Type)
				{
				case DRData.EDropType.Health:
				case DRData.EDropType.Skill:
					break;
				default:
					continue;
				}
			}


            if (!isFeverMode && !isItemEmpty)
            {
                enemyMgr.DelayDropItemList.Add(new DREnemyManager.DelayDropItemData(this, drop));
            }
            else
            {
                DRRecycleItem dropItem = objRecycleMgr.GetItemObject();
                dropItem.MyTransform.parent = itemTransform;
                dropItem.InitSettingItem(this, drop);
            }
        }
    }

    /// <summary>
    /// 獲得できるユニットを抽選によって決める処理
    /// </summary>
    protected void DropUnit()
    {
        // かぶり対応
        if (this.IsBossHelper)
        {
            return;
        }

        if (IsCanDropUnit)
        {
            DRBattleDropUnitData data = new DRBattleDropUnitData();

			data.UnitData = EnemyUnitData.OnDeathDropPlayerUnitMaster;
			// The Doped drop type sets IsDoping. Boss helpers never drop units or items.
			data.IsDoping = (EnemyBattleInfo.DropUnitType == DREnemyBattleInfo.EDropUnitType.Doped) ? true : false;

            DRRecycleItem dropItem = DRObjectRecycleManager.Inst.GetItemObject();
            dropItem.MyTransform.parent = DRBattleUtility.Inst.RefItemParentTrans;
            dropItem.InitSettingUnit(this, data);
        }
    }

    /// <summary>
    /// 獲得できるアイテムを抽選によって決める処理
    /// </summary>
    protected void DropItem()
    {
        // かぶり対応
		if (this.IsBossHelper)
		{
			return;
		}

        if (IsCanDropItem)
        {
            DRRecycleItem dropItem = DRObjectRecycleManager.Inst.GetItemObject();
            dropItem.MyTransform.parent = DRBattleUtility.Inst.RefItemParentTrans;
            
            // Equipment drops resolve the ID as equipment; every other type resolves it as a
            // reward set.
            if (EnemyBattleInfo.dropItem == DREnemyBattleInfo.EDropItemType.Equipment)
            {
                DRData.DRDataEquipment equipData = DRData.DRDataManager.Instance.EquipmentManager.GetEquipment(EnemyBattleInfo.dropItemID, false);
                dropItem.InitSettingEquipment(this, equipData);
            }
            else
            {
                DRData.DRDataRewardSet rewardSet = DRData.DRDataManager.Instance.EconomyManager.GetRewardSet(EnemyBattleInfo.dropItemID);
                dropItem.InitSettingRewardSet(this, rewardSet);
            }
        }
    }

    /// <summary>
    /// スキルアイテムをドロップ
    /// </summary>
    protected void DropSkillItem(DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, bool isBattleItemSkill, bool isCheckUtmostSkill)
    {
        bool isFeverMode = DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.FeverMode;

        // Support bonuses come from the shot's owner, or from the skill user unless the skill came
        // from a battle item.
        DRSupportSkillController supportSkillCtrl = null;
        if (causeShot != null && causeShot.Ctrl != null)
        {
            supportSkillCtrl = causeShot.Ctrl.SupportSkillCtrl;
        }
        else if (causeSkillUser != null && !isBattleItemSkill)
        {
            supportSkillCtrl = causeSkillUser.SupportSkillCtrl;
        }

        // Reads UseSkill, which is why callers drop skill items before FinishEnemySkill clears it.
        DRDataActiveSkillActionEnemy skillActionData = UseSkill.Action as DRDataActiveSkillActionEnemy;

        DRDataDropSet dropSet = skillActionData.DropSet;
        if (dropSet != null)
        {
            // Resource-shift conversion applies only when allowed, only to normal shots and only
            // outside fever mode. A drop matching the original item ID is replaced by the
            // converted item.
            DRDataUtmostSkillResourceShift utmostSkillData = isCheckUtmostSkill && causeShot != null && causeShot.IsNormalShot ? causeShot.Ctrl.UnitData.PlayerUnitBase.UtmostSkill as DRDataUtmostSkillResourceShift : null;

            Transform itemTransform = DRBattleUtility.Inst.RefItemParentTrans;
            DRObjectRecycleManager objRecycleMgr = DRObjectRecycleManager.Inst;
            DREnemyManager enemyMgr = DREnemyManager.Inst;

            int bonusSkillValue = supportSkillCtrl != null ? supportSkillCtrl.GetSkillResourceBonusValue(Element) : 0;

            DRDataDrop skillDropItem = null;

            foreach (DRDataDrop dropItem in dropSet.DropList)
            {
                // Remembers the first skill-type drop. After the loop it is queued bonusSkillValue
                // more times, always through the delay list; a bonus of 2 adds two extra skill
                // drops.
                if (skillDropItem == null)
                {
                    skillDropItem = dropItem.Type == EDropType.Skill ? dropItem : null;
                }

                // 挑発ボスのヘルパーの場合に、スキルと回復意外のドロップを無くす
                if (IsBossHelper)
                {
                    if( dropItem.Type != DRData.EDropType.Health && dropItem.Type != DRData.EDropType.Skill )
                    {
                        continue;
                    }
                }

                if (!isFeverMode)
                {
                    DRDataDrop realDropItem = utmostSkillData != null && utmostSkillData.OriginalEnemyDropItem.ID == dropItem.ID ? utmostSkillData.ConvertedEnemyDropItem : dropItem;
                    enemyMgr.DelayDropItemList.Add(new DREnemyManager.DelayDropItemData(this, realDropItem));
                }
                else
                {
                    DRRecycleItem item = objRecycleMgr.GetItemObject();
                    item.MyTransform.parent = itemTransform;
                    item.InitSettingItem(this, dropItem);
                }
            }

            if (skillDropItem != null)
            {
                for (int idx = 0; idx < bonusSkillValue; idx++)
                {
                    DRDataDrop realDropItem = utmostSkillData != null && utmostSkillData.OriginalEnemyDropItem.ID == skillDropItem.ID ? utmostSkillData.ConvertedEnemyDropItem : skillDropItem;
                    enemyMgr.DelayDropItemList.Add(new DREnemyManager.DelayDropItemData(this, realDropItem));
                }
            }
        }
    }

    /// <summary>
    /// skillキャンセル時のfeverアイテムドロップ
    /// </summary>
    protected void DropsFeverSkillItem()
    {
        if (IsWhileFeverWait)
        {
            // While player active time is paused, the drop waits in a coroutine until the pause
            // ends or the item time group is running.
            if (DRPlayerManager.Inst.PauseActiveTime)
            {
                StartCoroutine(WaitDropFeverSkillItem());
            }
            else
            {
                DropFeverSkillItem();
            }
        }
    }

    private void DropFeverSkillItem()
    {
        DRRecycleItem item = DRObjectRecycleManager.Inst.GetItemObject();
        item.MyTransform.parent = DRBattleUtility.Inst.RefItemParentTrans;
        item.InitSettingFever(this);
    }

    private IEnumerator WaitDropFeverSkillItem()
    {
        DRPlayerManager playerManager = DRPlayerManager.Inst;
        while (true)
        {
            if (!playerManager.PauseActiveTime)
            {
                break;
            }

            if (DRTime.GetTimeScale(DRTime.Group.Item) > 0f)
            {
                break;
            }

            yield return null;
        }

        DropFeverSkillItem();
    }

    protected int GetUseBattleAbilityIndex(int hpPart, int index)
    {
        // 強化抽選外部仕様
        if (EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList == null)
        {
            return index;
        }

        // index must point at a group start. A missing table or an out-of-range index returns it
        // unchanged.
        if (index < 0 || index >= EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList.Count)
        {
            return index;
        }

        // 重みの合計値を求める
        int weightTotal = 0;
        // Weighs the group's entries by TransformationWeight, with null counting as 0. Weights
        // {null,3,1} give a total of 4; a roll of 1-3 picks index+1 and a roll of 4 picks index+2.
        // If no weight is positive, index is returned.
        int divisionCount = HPAbilityDivisionCountList[hpPart];
        int?[] weight = new int?[divisionCount];//強化の重みの合計を出す
        int[] weightInt = new int[divisionCount];
        for (int i = 0; i < divisionCount; i++)
        {
            weight[i] = EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[index + i].TransformationWeight;

            if (weight[i] != null)
            {
                weightInt[i] = (int)weight[i];
            }
            else
            {
                weightInt[i] = 0;
            }

            weightTotal += weightInt[i];
        }

        int lot = 0;
        int weightSum = 0;

        // 乱数
        lot = UnityEngine.Random.Range(1, weightTotal + 1);

        // 抽選
        for (int i = 0; i < divisionCount; i++)
        {
            if (weightInt[i] > 0)
            {
                weightSum += weightInt[i];

                if (weightSum >= lot)
                {
                    return index + i;
                }
            }
        }

        return index;
    }

    protected void SetUseBattleAbilityList(int index)
    {
        // 強化抽選外部仕様
        if (EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList == null)
        {
            return;
        }

        // An out-of-range index leaves the current list untouched.
        if (index < 0 || index >= EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList.Count)
        {
            return;
        }

        // 合体技があるかどうか
        this.IsCoopBattleAbility = false;

        // バトルアビリティ取得
        this.UseAbilityList.Clear();
        // Copies the division's abilities. IsCoopBattleAbility becomes true if any of them has a
        // chainable skill.
        for (int i = 0; i < EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[index].AbilityList.Count; ++i)
        {
            this.UseAbilityList.Add(EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[index].AbilityList[i]);

            //合体技があるか
            if (!this.IsCoopBattleAbility)
            {
                this.IsCoopBattleAbility = CheckIsCoopSkill(EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[index].AbilityList[i].Skill);
            }
        }

        // 反撃判定取得
        this.UseShootBackList.Clear();
        // ShootBackGunSetList is indexed in step with the division list.
        this.UseShootBackList.Add(EnemyUnitData.BattleAbilityTable.ShootBackGunSetList[index]);
        UseBattleAbilityIndex = index;

		// The division's react skills also decide whether the react icon is shown or ended.
		EnemyCounterDataList = EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[UseBattleAbilityIndex].EnemyReactSkillList;
		if (EnemyCounterDataList != null && EnemyCounterDataList.Count > 0)
		{
			CreateReactSkillIcon();
		}
		else
		{
			ResetReactSkillIcon();
		}
	}
    
    protected void SkillIconSetUp()
	{
		DREnemySkillIconAnim anim = this.RefSkillDelaySpriteObj.GetComponent<DREnemySkillIconAnim>();
		SkillIconAnim = anim;
	}


    /// <summary>
    /// スキルブレーク時の処理
    /// </summary> 
    protected void CreateSkillCancelEffect(bool isCancelSkill = false)
    {
        // Shows a break effect at the enemy and a break word 20 units above its screen position.
        // With isCancelSkill the effect uses the Battle time group, otherwise PlayerUnit.
        DRRecycleEffect cancelEffect = DRObjectRecycleManager.Inst.GetCommonEffect(DRObjectRecycleManager.CommonEffectID.SkillBreakEffect);
        cancelEffect.Setup(isCancelSkill ? DRTime.Group.Battle : DRTime.Group.PlayerUnit, DRBattleUtility.Inst.RefShotHitParentTrans, MyTransform.position);
        cancelEffect.Play(false);

        DRRecycleEffect breakWord = DRObjectRecycleManager.Inst.GetCommonEffect(DRObjectRecycleManager.CommonEffectID.SkillBreakWord);
        breakWord.TimeGroup = DRTime.Group.PlayerUnit;
        breakWord.MyTransform.parent = DREnemyManager.Inst.RefDamageParentTrans;
        breakWord.MyTransform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, MyTransform.position) + Vector3.up * 20;
        breakWord.Play(false);

        // SkillStart の破棄は FinishSkill に任せる
        SysGame.Sound.PlaySE("SE_Btl_Enm_Cancel_Skill", cancelEffect.Effect);
        if (this.SkillStart != null && this.SkillStart.LabelComponent != null)
        {
            this.SkillStart.LabelComponent.SettingBreak();
        }
    }
   
    
    /// <summary>
    /// ボス行動予告モードの際にダメージスキルキャラを光らせる。
    /// </summary>
    public IEnumerator DamageSkillTargetFlashing(DRData.EDamageLevel level)
    {
        IsDamageSkillTargetColor = true;

        // None darkens the model and ends, leaving IsDamageSkillTargetColor set. Other levels
        // pulse between grey and red (Factor) or white, 0.2 s each way at Time.deltaTime speed.
        // The loop never ends by itself; after it is stopped, ResetDamageSkillTargetFlashing
        // clears the flag and restores grey.
        if (level == DRData.EDamageLevel.None)
        {
            SetMeshRenderVertexColor(new Color(0.2f, 0.2f, 0.2f, 1));
            yield break;
        }

        bool isAdd = false;
        float ratio = 0.0f;
        Color defaultColor = Color.gray;
        Color targetColor = level == DRData.EDamageLevel.Factor ? Color.red : Color.white;

        while (true)
        {
            if (isAdd)
            {
                ratio += Time.deltaTime * 5.0f;
                if (ratio >= 1.0f)
                {
                    isAdd = false;
                    ratio = 1.0f;
                }
            }
            else
            {
                ratio -= Time.deltaTime * 5.0f;
                if (ratio <= 0.0f)
                {
                    isAdd = true;
                    ratio = 0.0f;
                }
            }

            SetMeshRenderVertexColor((targetColor - defaultColor) * ratio + defaultColor);

            yield return null;
        }
    }

    public void ResetDamageSkillTargetFlashing()
    {
        IsDamageSkillTargetColor = false;
        SetMeshRenderVertexColor(new Color(0.5f,0.5f,0.5f,1f));
    }


    //効果範囲に入った時の色の点滅処理
    private IEnumerator DamageAmplifyFieldFlashing()
    {
        IsDamageSkillTargetColor = true;

        float ratio = 0.0f;

        Color targetColor = Color.black;
        Color defaultColor = Color.gray;

        while (true)
        {
            // Follows a shared tween value, lerping from grey toward black, so every enemy in a
            // field flashes in step.
            ratio = DRGlobalCalculateManager.Inst.RefNewIconHighSpeedSyncTweenAlpha.value;
            SetMeshRenderVertexColor((targetColor - defaultColor) * ratio + defaultColor);

            yield return null;

        }
    }

    private void ResetDamageAmplifyFieldFlashing()
    {
        IsDamageSkillTargetColor = false;
        SetMeshRenderVertexColor(new Color(0.5f, 0.5f, 0.5f, 1f));
    }


    protected void PlayElementChangeSkill(int index)
    {
        // 強化抽選外部仕様
        if (EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList == null)
        {
            return;
        }

        if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.FeverMode)
        {
            return;
        }

        // A null TransformationElement keeps the current element, so nothing is played. No element
        // change happens in fever mode.
        DRData.EElement element = EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[index].TransformationElement ?? Element;

        if (element != Element)
        {
            CreateElementChangeSkill(this, element);
        }
    }

    protected void PlayPenaltySkill(int index)
    {
        // 強化抽選外部仕様
        if (EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList == null)
        {
            return;
        }

        if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.FeverMode)
        {
            return;
        }

        if (!EnemyUnitData.BattleAbilityTable.HasPenaltySkill)
        {
            return;
        }


        DRDataEnemyPenaltySkill penaltySkill = EnemyUnitData.BattleAbilityTable.HPAbilityDivisionList[index].EnemyPenaltySkill;

        // With no active penalty, the division's penalty starts if it has one. With an active
        // penalty, it ends when the division has none, is replaced when the IDs differ, and is
        // kept when they match.
        if (DRPlayerPenaltyManager.Inst.ActivePenalty == null)
        {
            if (penaltySkill != null)
            {
                DREnemyManager.Inst.CreatePenaltySkill(this, penaltySkill);
            }
        }
        else
        {
            if (penaltySkill == null)
            {
                DREnemyManager.Inst.FinishPenaltySkill(this);
            }
            else if (DRPlayerPenaltyManager.Inst.ActivePenalty.ID != penaltySkill.ID)
            {
                DREnemyManager.Inst.CreatePenaltySkill(this, penaltySkill);
            }
        }
    }

    private void SetSkillWaitTime(float waitTime)
    {
        // 0 or less means fire at once: remaining 0 with base 1, which keeps later remaining/base
        // divisions away from zero.
        if (waitTime > 0)
        {
            this.SkillWaitTimeBase = this.SkillWaitTime = waitTime;
        }
        else
        {
            this.SkillWaitTimeBase = 1.0f;
            this.SkillWaitTime = 0.0f;
        }
    }

    protected void CreateElementChangeSkill(DREnemyCtrlBase user, DRData.EElement element)
    {
        // Only one element-change object exists at a time; an older one is destroyed first.
        if (SkillElementChange != null)
        {
            Destroy(this.SkillElementChange.gameObject);
            SkillElementChange = null;
        }

        GameObject skillObj = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefEnemySkillElementChange, DRPlayerManager.Inst.RefSkill2DParent.transform);
        this.SkillElementChange = skillObj.GetComponent<DREnemySkillElementChange>();
        this.SkillElementChange.Setting(user, element);
        this.SkillElementChange.Initialize(false);
    }
    

    /// <summary>
    /// HP取得ショット時に呼ばれる
    /// </summary>
    public virtual void ProcShotWhenBreak()
    {
        // do nothing
    }

	protected virtual void Dead( DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, bool isBattleItemSkill )
	{
		// Sends the Die command first. The tutorial OnEnemyDead broadcast below ignores
		// IsEventCallBroadCast.
		PushCmd( DRConstant.EnemyCmdType.Die );

		if( DRTutorialUtility.IsEndAllTutorial() == false )
		{
			DRUtility.RootBroadcastMessage("OnEnemyDead", SendMessageOptions.DontRequireReceiver);
		}

		//スキル初動エフェクトを削除
        if (IsWaitSkill)
        {
            // A waiting fever enemy drops the fever item. Any other waiting or selected skill
            // drops its skill items and plays the cancel effect. Only the waiting, non-fever path
            // also stops the helper charge sound.
            if (IsWhileFeverWait)
            {
                DropsFeverSkillItem();
                SysGame.Sound.StopSE("SE_Btl_Enm_Fever_Charge", SysSound.FadeTimeType.None);
            }
            else
            {
                // 使用スキルがあればドロップする
                if (UseSkill != null)
                {
                    DropSkillItem(causeShot, causeSkillUser, isBattleItemSkill, !isBattleItemSkill);
                    this.CreateSkillCancelEffect();
                    SysGame.Sound.StopSE("SE_Btl_Enm_Escape_Charge", SysSound.FadeTimeType.None);
                }
            }
        }
		else
        {
            // 使用スキルがあればドロップする
            if (UseSkill != null)
            {
                DropSkillItem(causeShot, causeSkillUser, isBattleItemSkill, !isBattleItemSkill);
                this.CreateSkillCancelEffect();
            }
        }

		if( SkillPrevAct != null )
		{
			Destroy( SkillPrevAct.gameObject );
			SkillPrevAct = null;
		}

        //----------------------
        // アイテムドロップ判定
        //----------------------
        // フィーバーによって敵モデルだけ削除されたときまでも大量にアイテム出現してしまうので、ドロップをキャンセルする
        if (!this.IgnoreDropWhenDead)
        {
            // Dead skips all of these drops when IgnoreDropWhenDead is set.
            this.DropVoluntarilyItems();

            this.DropUnit();
            this.DropItem();
        }

        DREnemyManager Mgr = DREnemyManager.Inst;
        DRPlayerPenaltyManager penaltyMgr = DRPlayerPenaltyManager.Inst;

        // Curse penalty guns join the shootbacks created by the caller. If this enemy owns the
        // active penalty, the penalty is ended.
        CreatePenaltyShootbacks();

        if (penaltyMgr.ActivePenalty != null && this.MyInstanceID == penaltyMgr.PenaltyUser.MyInstanceID)
        {
            DREnemyManager.Inst.FinishPenaltySkill(this);
        }


        // A dying coop parent resets its group as unused.
        if (this.IsCoopParent)
        {
            Mgr.ResetCoopSkillState(false);
        }

        // The enemy leaves the escape list and joins the dead list. Only non-boss enemies are
        // flagged dead by number.
        Mgr.WaveInfo.EscapeInfos.Remove(this);

        DestroyEffect();

        if (!this.IsBoss)
        {
            Mgr.SetIsDead(this.MyNumber, true);
        }

        Mgr.WaveInfo.DeadInfos.Add(this);
	}

    
    /// <summary>
    /// モデルなどの3Dデータを読み込む処理
    /// </summary>
    protected void LoadCharacter()
    {
        DRCustomCharacterLoader characterLoader = GetComponent<DRCustomCharacterLoader>();

        // The face texture uses the sort order only when the unit has a unique face texture;
        // otherwise -1 is passed.
        DRCustomCharacterInfo info = new DRCustomCharacterInfo(EnemyUnitData.Class
                                                        , EnemyUnitData.Element
                                                        , EnemyUnitData.Size
                                                        , EnemyUnitData.Rank
                                                        , EnemyUnitData.ModelBodyID
                                                        , EnemyUnitData.SkeletonID
                                                        , EnemyUnitData.IsUseUniqueModelFaceTexture ? EnemyUnitData.SortOrder : -1
                                                        , EnemyUnitData.SortOrder
                                                        , EnemyUnitData.SortOrder
                                                        , EnemyUnitData.IsModelCasting);

        characterLoader.Load(info);
        characterLoader.ReLoad();
        // LoadCount here and LoadedCount in OnGenerateFinished track load progress.
        DREnemyManager.Inst.LoadCount++;
    }

    
    /// <summary>
    /// 生成したエフェクトを削除する
    /// </summary>
    protected void DestroyEffect()
    {
        // Fever and helper effects are only deactivated. The special-attack aura is despawned and
        // its reference cleared.
        if (null != FeverAuraEffectObj)
        {
            FeverAuraEffectObj.SetActive(false);
        }

        if (null != FeverSignEffectObj)
        {
            FeverSignEffectObj.SetActive(false);
        }

        if (SpAttackAuraEffectObj != null)
        {
            SpAttackAuraEffectObj.Despawn();
            SpAttackAuraEffectObj = null;
        }
    }

    /// <summary>
    /// 合体技が発動できるタイミングで発動できるスキルのチェック処理
    /// </summary>
    protected bool CheckIsCoopSkill(DRData.DRDataActiveSkillEnemy skill)
    {
        if (skill == null)
        {
            return false;
        }

        // Only Damage, Recover and Shield skills can be chainable, each reading IsChainable from
        // its own action type. Any other type, or a null skill, is not chainable.
        switch (skill.Type)
        {
            case DRData.EEnemySkillType.Damage:
            {
                var skillActionData = skill.Action as DRDataActiveSkillActionEnemyDamage;
                return skillActionData.IsChainable;
            }
            case DRData.EEnemySkillType.Recover:
            {
                var skillActionData = skill.Action as DRDataActiveSkillActionEnemyHeal;
                return skillActionData.IsChainable;
            }
            case DRData.EEnemySkillType.Shield:
            {
                var skillActionData = skill.Action as DRDataActiveSkillActionEnemyShield;
                return skillActionData.IsChainable;
            }
        }

        return false;
    }


    /// <summary>
    /// 反撃スキルアイコンの表示レイヤーを切り替える
    /// </summary>
    public void SwitchReactSkillIconLayer(bool isForward, bool isAppeal)
    {
        // Acts only on a visible react icon. Forward moves it to the foreground parent and panel;
        // with isAppeal it stops the loop and starts the appeal, otherwise its scale is reset.
        if (ReactSkillAnimCtrl == null) return;

        if (!ReactSkillAnimCtrl.gameObject.activeSelf) return;

        UIPanel refUsingUIPanel = isForward ? DRBattleUtility.Inst.Ref2DDefaultUIPanel : DRBattleUtility.Inst.Ref2DForegroundUIPanel;
        UIPanel refUnUsingUIPanel = isForward ? DRBattleUtility.Inst.Ref2DForegroundUIPanel : DRBattleUtility.Inst.Ref2DDefaultUIPanel;
        Transform effectParentTrans = isForward ? DRBattleUtility.Inst.RefTemp2DForegroundObj.transform : DRBattleUtility.Inst.RefTemp2DDefaultObj.transform;
        DRBattleUtility.Inst.SetNGUIObjectLayer(ReactSkillAnimCtrl.gameObject, effectParentTrans, refUsingUIPanel, refUnUsingUIPanel);

        if (isForward && isAppeal)
        {
            ReactSkillAnimCtrl.StopLoop(new Vector3(52f, 52f, 1f));
            ReactSkillAnimCtrl.StartAppeal();
        }
        else
        {
            ReactSkillAnimCtrl.ResetScale(new Vector3(52f, 52f, 1f));
        }
    }
}
