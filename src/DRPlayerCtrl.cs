/*
 * Drives one player-side unit in battle: it picks the unit's data, loads its model, moves it
 * between lanes, runs its shot timer and special-skill points, and updates its face icon and
 * effects. Setup in OnStartScene is handed to DRMultiThreadUtility. Two coroutines then wait for
 * IsSetNewUnitData and for the leader skill to be ready before they build the skill gauge and the
 * timer. Update does nothing until OnGenerateFinished has set Model. Every behaviour runs as a
 * command component: PushCmd pops the current command, enables the new one, pushes it on CmdList
 * and starts it. The shot timer is a 0–1 gauge backed by seconds left and a maximum, and each
 * frame ChangeActiveTimerState and CalculationActiveTime move it between draining, refilling and
 * waiting.
 */
using UnityEngine;
using System.Collections;
using DRData;
using System.Collections.Generic;
using System.Text;
using System;

// 指揮官操作キャラクタークラス
public class DRPlayerCtrl : DRCharacterCtrlBase
{
    /// <summary>
    /// アクティブタイマー状態
    /// </summary>
    public enum EActiveTimerState
    {
        /// <summary>
        /// CalculationActiveTime does nothing for Pending. Consume drains the timer while this unit
        /// is the active player, Recover refills it at the cooldown-based speed, and SmallRecover
        /// refills it at _smallRecoverActiveTimeSpeed.
        /// </summary>
        Pending,
        Consume,
        Recover,
        SmallRecover,
    }

    /// <summary>
    /// アクティブタイマーの回復状態
    /// </summary>
    public enum EActiveTimerRecoverState
    {
        /// <summary>
        /// Stop leaves the state choice to the gauge value; Progress makes ChangeActiveTimerState
        /// pick Recover whenever this unit is not the active player.
        /// </summary>
        Stop,
        Progress,
    }

    /// <summary>
    /// Lane moves use the regular speed; only GoToSkillTriggerPosition uses the faster skill speed.
    /// </summary>
    protected const float autoMoveSpeedRegular = 10f;
    protected const float autoMoveSpeedSkill = 15f;

    #region プロパティ
    public float StartPosX { get; protected set; }
    public int NowSortOrder { get; set; }
    public DRDataPlayerUnitInstance UnitData { get; protected set; }
    public DRDataActiveSkillPlayer SkillData { get; protected set; }
    public DRPlayerSkillGuage PlayerSkillGuage { get; protected set; }
    public float NowSPValue
    {
        get
        {
            return _nowSpValue;
        }
        set
        {
            // Negative values are stored as 0, so subtracting more SP than is held leaves 0 rather
            // than a debt.
            _nowSpValue = value < 0.0f ? 0.0f : value;
        }
    }
    public bool IsShotChange { get; set; }
    public float StunDuration { get; set; }
    public bool IsSkillTriggerMoveEnd { get; set; }
    public DRPlayerActionSelect RefActSelect { get; protected set; }
    public List<DRDataGun> ChangeGunDataList { get; protected set; }
    public bool IsFeverMoveHeadUnit { get; set; }
    public bool IsFeverAttack { get; set; }
    public bool IsFeverFinishedReturnToPosition { get; set; }
    public bool IsFirstShotEnd { get; set; }
    public GameObject Model { get; protected set; }
    public bool IsWhileDispSelectableEffect { get; protected set; }
    public bool IgnoreShotActive { get; set; }
    public float IgnoreShotElapsedTime { get; set; }
    public GameObject ShadowObject
    {
        get
        {
            return RefShadowObj;
        }
    }
    public bool IsLoadedModel { get; set; }
    public bool IsLoadedSummonPrefab { get; set; }
    public Stack<List<DRDataGunSet>> NowGunSetLists { get; set; }
    public bool IsCollision { get; set; }
    public bool IsSetNewUnitData { get; private set; }
    public Transform PlayerObjTrans { get; private set; }
    public Transform FaceObjTrans { get; private set; }
    public Vector3 CollisionPosition { get; protected set; }
    public DRPlayerSkillWindow PlayerSkillWindow { get; private set; }
    public bool IsFieldShot { get; set; }
    public DRSupportSkillController SupportSkillCtrl { get; private set; }
    
    /// <summary>
    /// アクティブタイマーのゲージが枯渇した区切りからの残りの合計時間を取得する
    /// </summary>
    public float ActiveTimeGauge
    {
        get
        {
            return _activeTimeGauge;
        }
    }
    /// <summary>
    /// キャラクターのアクティブ全ターンの経過時間を取得する
    /// </summary>
    public float LeftActiveTime
    {
        get
        {
            // Seconds already used of the current maximum, e.g. max 3 with 1 left gives 2.
            return _activeTimeMax - _activeTimeRemaining;
        }
    }
    /// <summary>
    /// アクティブタイマーの回復状態
    /// </summary>
    public EActiveTimerRecoverState ActiveTimeRecoverState
    {
        get
        {
            return _activeTimeRecoverState;
        }
    }
    /// <summary>
    /// 通常のアクティブ時間の長さを返す
    /// </summary>
    public float UsualActiveTimeMax
    {
        get
        {
            return _usualActiveTimeMax;
        }
    }
    /// <summary>
    /// アクティブタイマーが枯渇した区切りからの残りの合計時間を取得する
    /// </summary>
    public float SyncTime
    {
        get
        {
            return _activeTimeRemaining;
        }
    }
    /// <summary>
    /// ショットを消費してアクティブタイマーを進めることが出来るか
    /// </summary>
    public bool IsCanCalcActiveTime
    {
        // The timer drains only when all three hold: the unit has reached its forward spot, the
        // current attack command allows shooting, and that attack command is the current command.
        // CalcConsumeActiveTime checks this every frame.
        get { return IsArivedForwerdZPos && GetCanUseShot() && NowCmdType == DRConstant.PlayerCmdType.ActivePhaseAttack; }
    }
    /// <summary>
    /// 初期配置場所まで到着しているのか
    /// </summary>
    public bool IsArivedForwerdZPos { get; set; }
    public bool IsIdle {
        get
        {
            return NowCmdType == DRConstant.PlayerCmdType.Idle;
        }
    }
    /// <summary>
    /// 死亡しているかどうか
    /// </summary>
    public bool IsDying { get { return DRPlayerManager.Inst.PlayerHP <= 0; } }
    /// <summary>
    /// Cost of the special skill after skill level and leader-skill reduction, read by CanUseSkill,
    /// UpdateAuraEffect and StartPlayerSkill.
    /// </summary>
    public int UseSkillGaugeRequired {
        get
        {
            int reduction = ReceivedLeaderSkillEffect.SkillRequireReduction;
            // Each skill level above 1 takes one point off, e.g. GaugeRequired 10, SkillLevel 3
            // and reduction 1 give 10 - 2 - 1 = 7.
            return SkillData.GaugeRequired.Value - (UnitData.SkillLevel - 1) - reduction;
        }
    }
    /// <summary>
    /// フィーバー攻撃時の当たり判定の大きさ
    /// </summary>
    public float FeverCollisionRadius { get; set; }

    /// <summary>
    /// 手持ちのユニットが保持しているリーダースキルが受けている恩恵
    /// </summary>
    public DRLeaderSkillSingleEffect ReceivedLeaderSkillEffect { get; set; }
    #endregion

    #region メンバ
    #region シーンオブジェクト
    public GameObject RefPlayerObj;
    public GameObject RefFaceObj;
    [SerializeField]
    UITexture RefFaceTexture;
    public GameObject RefPlayerUnitButtonObj;
    public GameObject RefFeverAuraObj;        // フィーバー
    public GameObject RefSkillActiveEffectObj;        // SP表示
    public GameObject RefShadowObj;
    [SerializeField]
    protected GameObject RefPlayerManagerObj;
    [SerializeField]
    protected GameObject RefSkillObj;
    public DRPlayerLevelLabelCtrl RefLevelLabelCtrl;
    /// <summary>
    /// アクティブタイマーのゲージ用スライダー
    /// </summary>
    public UISlider RefActiveTimerSlider;
    #endregion

    #region コマンド
    [SerializeField]
    protected DRPlayerCmdBase CmdIdle;
    [SerializeField]
    protected DRPlayerCmdBase CmdMove;
    [SerializeField]
    protected DRPlayerCmdBase CmdMoveRotate;
    [SerializeField]
    protected DRPlayerCmdBase CmdActivePhaseAttack;
    [SerializeField]
    protected DRPlayerCmdBase CmdFinishedActive;
    [SerializeField]
    protected DRPlayerCmdBase CmdNextWaveMove;
    [SerializeField]
    protected DRPlayerCmdBase CmdSkillTriggerMove;
    [SerializeField]
    protected DRPlayerCmdBase CmdFeverAttackMove;
    [SerializeField]
    protected DRPlayerCmdBase CmdDeadLineMove;
    [SerializeField]
    protected DRPlayerCmdBase CmdQuestEndMove;
    [SerializeField]
    protected DRPlayerCmdBase CmdDead;
    #endregion
    #endregion

    #region プライベートメンバ
    protected DRConstant.PlayerCmdType NowCmdType;
    private TweenColor FaceIconTweenColor;
    private TweenScale FaceIconTweenScale;
    private DRPlayerActivePhaseAttackCmd PlayerActivePhaseAttackCmd;
    private GameObject UIActiveSlider;
    private TweenAlpha UIActiveTimeAlpha;
    private DRPlayerSkillStart _nowSkill;
    private Transform ButtonTrans;
    private DRPlayerShadow _shadowComponent;
    /// <summary>
    /// アクティブタイマーのゲージの値
    /// </summary>
    private float _activeTimeGauge;
    /// <summary>
    /// アクティブタイマーの状態
    /// </summary>
    private EActiveTimerState _activeTimerState;
    /// <summary>
    /// アクティブタイマーの回復状態
    /// </summary>
    private EActiveTimerRecoverState _activeTimeRecoverState;
    /// <summary>
    /// アクティブタイマーの残り時間
    /// </summary>
    private float _activeTimeRemaining;
    /// <summary>
    /// アクティブタイマーの閾値
    /// </summary>
    private float _activeTimeMax;
    /// <summary>
    /// 通常のアクティブタイマーの閾値
    /// </summary>
    private float _usualActiveTimeMax;
    /// <summary>
    /// ショットを変更する際のアクティブタイマーの閾値
    /// </summary>
    private float _shotChangeActiveTimeMax;
    /// <summary>
    /// クリティカルでショットを変更する時の閾値
    /// </summary>
    private float _criticalShotChangeActiveTimeMax;
    /// <summary>
    /// アクティブタイマーの回復速度
    /// </summary>
    private float _recoverActiveTimeSpeed;
    /// <summary>
    /// 小回復速度
    /// </summary>
    private float _smallRecoverActiveTimeSpeed;
    /// <summary>
    /// 記憶用アクティブタイマー残り時間
    /// </summary>
    private float _memActiveTimeRemaining;
    /// <summary>
    /// 現在の必殺SP量
    /// </summary>
    private float _nowSpValue;
    #endregion

    #region 関数
    #region MonoBehaviour関数
    /// <summary>
    /// シーン開始時の処理
    /// </summary>
    protected override void OnStartScene()
    {
        base.OnStartScene();
        IsLoadedModel = false;
        IsLoadedSummonPrefab = false;
        ModelTrans = null;
        // The cached transforms and the skill window are fetched only once, so a second scene
        // start reuses them.
        if (PlayerObjTrans == null)
        {
            PlayerObjTrans = RefPlayerObj.transform;
        }
        if (FaceObjTrans == null)
        {
            FaceObjTrans = RefFaceObj.transform;
        }
        if (ButtonTrans == null)
        {
            ButtonTrans = RefPlayerUnitButtonObj.transform;
        }
        if (PlayerSkillWindow == null)
        {
            PlayerSkillWindow = RefSkillObj.GetComponent<DRPlayerSkillWindow>();
        }
        // Setup that needs unit data goes into one action. InitUnitData must run first, because
        // SkillData, the summon check, LoadCharacter and the timer maxima all read UnitData.
        DRMultiThreadUtility.AddAction(() => {
            Manager = RefPlayerManagerObj.GetComponent<DRPlayerManager>();
            CmdList = new Stack<DRCharacterCmdBase>();
            InitUnitData(); //UnitDataを設定する
                            // フェイスアイコン
            DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, UnitData, RefFaceTexture);
            RefFaceTexture.enabled = false;
            RefFaceTexture.enabled = true;
            SupportSkillCtrl = new DRSupportSkillController(this);
            SkillData = UnitData.ActiveSkill;
            NowSPValue = 0.0f;
            PlayerSkillGuage = RefFaceObj.GetComponent<DRPlayerSkillGuage>();
            FaceIconTweenScale = RefFaceObj.GetComponentInChildren<TweenScale>();
            FaceIconTweenColor = RefFaceObj.GetComponentInChildren<TweenColor>();
            // InitSp only polls here and waits for IsSetNewUnitData and the leader skill before it
            // sizes the gauge.
            StartCoroutine(InitSp());
            StartPosX = PlayerObjTrans.localPosition.x;
            RefActSelect = RefPlayerUnitButtonObj.GetComponent<DRPlayerActionSelect>();
            RefActSelect.Enabled = false;
            IsCollision = false;
            IsFieldShot = false;
            StunDuration = 0.0f;
            IsSkillTriggerMoveEnd = false;
            ChangeGunDataList = new List<DRDataGun>();
            IsFeverFinishedReturnToPosition = false;
            IsFirstShotEnd = false;
            // The saved value must parse as a boolean string. bool.Parse throws FormatException on
            // any other text. True selects the horizontal timer, and a missing key also defaults
            // to horizontal.
            if (DRPlayerPrefs.HasKey(DRCommonUIUtility.ShotTimerTypeSaveKey))
            {
                bool isHorizontalTimer = bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.ShotTimerTypeSaveKey));
                DRConstant.ImproveSideActiveGauge = !isHorizontalTimer;
                DRConstant.ImproveSideActiveGaugeHorizontal = isHorizontalTimer;
            }
            else
            {
                DRConstant.ImproveSideActiveGauge = false;
                DRConstant.ImproveSideActiveGaugeHorizontal = true;
            }
            // The timer maxima are computed at once inside the coroutine, and the recovery speed
            // waits for the leader skill.
            StartCoroutine(InitializeActiveTimer());
            UIActiveTimeAlpha = RefActiveTimerSlider.GetComponentInChildren<TweenAlpha>();
            // プレイヤーユニットの位置
            Vector3 pos = MyTransform.localPosition;
            // Units start behind the field at z -16. AdvMoveStartPoint later walks them forward
            // from there to -9.
            pos.z = -16f;
            MyTransform.localPosition = pos;
            // プレイヤーユニットの向き
            MyTransform.localRotation = Quaternion.identity;
            LoadCharacter();
            // Set to true first, then cleared again only for a damage skill that summons, until
            // the summon prefab's load callback sets it back.
            IsLoadedSummonPrefab = true;
            // 招来ユニットを持っている場合は、招来ユニットのアセットバンドルを読み込む
            if(UnitData.ActiveSkill != null)
            {
                if(UnitData.ActiveSkill.Type == EPlayerSkillType.Damage)
                {
                    DRDataActiveSkillActionPlayerDamage action = (DRDataActiveSkillActionPlayerDamage)UnitData.ActiveSkill.Action;
                    if (action.IsSummon)
                    {
                        IsLoadedSummonPrefab = false;
                        // The summon ID is zero-padded to four digits, so ID 12 becomes "0012".
                        DRAssetBundlePrefabStockManager.Inst.AddSummonPrefab(new StringBuilder(action.SummonID.Value.ToString("D4"))
                                                                            , () => { IsLoadedSummonPrefab = true; });
                    }
                }
            }
            RefFeverAuraObj.SetActive(false);
            // アクション用
            PlayerActivePhaseAttackCmd = null;
            RefLevelLabelCtrl.InitializeLevelLabel(NowSortOrder);
        }, true);
    }

    /// <summary>
    /// シーン終了時の処理
    /// </summary>
    protected override void OnFinishScene()
    {
        base.OnFinishScene();
        ModelTrans = null;
        // Pushing Idle pops whatever command was running before the loop below empties the stack,
        // so every command is popped through PopCmd.
        PushCmd(DRConstant.PlayerCmdType.Idle);
        if (CmdList != null)
        {
            while (CmdList.Count > 0)
            {
                PopCmd();
            }
        }
        // 所定の位置まで戻す（次回のロビーからバトルの途中でキャラが残らないように）
        MyTransform.localPosition = new Vector3(DRConstant.PlayerUnitPosX[NowSortOrder],
            MyTransform.localPosition.y, -16f);
        RefShadowObj.transform.parent = MyTransform;
        // Coroutines are stopped before the model and skill objects are destroyed, so InitSp, the
        // timer init and combo waits do not touch them afterwards.
        StopAllCoroutines();
        Destroy(Model);
        Model = null;
        // The face icon tint is returned to its starting colour, because FadeIn/FadeOut may have
        // left it part-way.
        FaceIconTweenColor.ResetToBeginning();
        FaceIconTweenColor.value = FaceIconTweenColor.from;
        if (_nowSkill != null)
        {
            Destroy(_nowSkill);
            _nowSkill = null;
        }
        if(SupportSkillCtrl != null)
        {
            SupportSkillCtrl.Dispose();
            SupportSkillCtrl = null;
        }
        NowSPValue = 0;
        IsLoadedModel = false;
        IsLoadedSummonPrefab = false;
        // Clearing this makes InitSp wait again on the next scene start until InitUnitData runs.
        IsSetNewUnitData = false;
        IsCollision = false;
        // The cached materials belong to the model just destroyed, so SetRenderVertexAlpha must
        // not reach them.
        CachedSharedMaterials.Clear();   
    }

    /// <summary>
    /// 毎フレーム更新処理
    /// </summary>
    protected override void Update()
    {
        base.Update();
        // Model is set only in OnGenerateFinished, so timer, commands and effects stay idle while
        // the character is loading.
        if (Model == null)
        {
            return;
        }
        // アクティブタイマー更新
        UpdateActiveTimer();
        // The stack is never left empty once loaded: an Idle command is pushed whenever every
        // command has been popped.
        if (CmdList != null && CmdList.Count <= 0)
        {
            PushCmd(DRConstant.PlayerCmdType.Idle);
        }
        // 必殺OKエフェクト
        UpdateAuraEffect();
        // ボタンの表示位置をGenPosからずらす
        Vector3 localPosition = ButtonTrans.localPosition;
        // The button's x is forced to the icon slot for this sort order every frame, whatever
        // moved it.
        localPosition.x = DRConstant.PlayerFaceIconPosX[NowSortOrder];
        ButtonTrans.localPosition = localPosition;
        // Animation speed follows the PlayerUnit time group, so slowing that group slows this
        // unit's animations too.
        AnimCtrl.PlaySpeedScale = DRTime.GetTimeScale(DRTime.Group.PlayerUnit);
    }

    #region アクティブフェイズ
    /// <summary>
    /// アクティブフェイズ開始
    /// </summary>
    public void OnActiveStarted()
    {

    }
    /// <summary>
    /// 小休止フェイズ開始
    /// </summary>
    public void OnIntervalStarted()
    {
        // Each phase-start handler below calls the same method, which sets the timer to Pending.
        // The next update that DRBattleUtility allows recomputes the state, so this lasts only
        // until then.
        FinishActiveTimerWhenActivePhase();
    }
    /// <summary>
    /// 大休止フェイズ開始
    /// </summary>
    public void OnWaitStarted()
    {
        FinishActiveTimerWhenActivePhase();
    }
    /// <summary>
    /// フィーバータイムフェイズ開始
    /// </summary>
    public void OnFeverModeStarted()
    {
        FinishActiveTimerWhenActivePhase();
    }
    /// <summary>
    /// コンティニューフェイズ開始
    /// </summary>
    public void OnContinueStarted()
    {
        FinishActiveTimerWhenActivePhase();
    }
    /// <summary>
    /// チュートリアルコンティニューフェイズ開始
    /// </summary>
    public void OnTutorialContinueStarted()
    {
        FinishActiveTimerWhenActivePhase();
    }
    /// <summary>
    /// ネクストウエーブフェイズ開始
    /// </summary>
    public void OnNextWaveStarted()
    {
        FinishActiveTimerWhenActivePhase();
    }
    /// <summary>
    /// デッドラインフェイズ開始
    /// </summary>
    public void OnDeadlineStarted()
    {
        // Sends the unit back to its slot at the back line before the timer is stopped.
        ReturnToBasePos(DRConstant.UnitMoveLineType.Prescribed);
        FinishActiveTimerWhenActivePhase();
    }

    public void OnDeadlineFinished()
    {
        GoToPrescribedLine();
    }
    #endregion
    #endregion

    #region 読込完了処理(シーン内のインスタンスにアクセス出来るようにしている)
    protected void OnGenerateFinished(GameObject playerModelObj)
    {
        // Called with the loaded model object. Until this runs, Model is null and Update returns
        // early.
        Model = playerModelObj;
        ModelTrans = Model.transform;
        ModelTrans.localPosition = Vector3.zero;
        ModelTrans.localRotation = DRConstant.InitialPlayerRotation;
        SphereRadius = DRDataManager.Instance.ParameterManager.BattleParameters.PlayerCollisionRadius;
        // Fever hits use four times the normal radius, e.g. 0.5 becomes 2.0.
        FeverCollisionRadius = SphereRadius * 4; //フィーバー攻撃の範囲
        AnimCtrl = new DRCharacterAnimationCtrl();
        AnimCtrl.Init(this);
        InitRenderer(gameObject.GetComponent<DRCustomCharacterLoader>().Character);
        RefShadowObj.SetActive(true);
        _shadowComponent = RefShadowObj.GetComponent<DRPlayerShadow>();
        // An existing shadow component is reused; one is added only when the shadow object has
        // none.
        if (_shadowComponent == null)
        {
            _shadowComponent = RefShadowObj.AddComponent<DRPlayerShadow>();
        }
        _shadowComponent.Initialize(this);
        FacialAnimCtrl = new DRFacialAnimationCtrl();
        FacialAnimCtrl.Init(playerModelObj.GetComponentInChildren<DRFacialAnimation>(), DRTime.Group.PlayerUnit);
        DRCustomCharacterInfo ccInfo = GetComponent<DRCustomCharacterLoader>().CharacterInfo;
        ShotWeaponType = ccInfo.ShotWeaponType;
        AttackWeaponType = ccInfo.AttackWeaponType;
        IsLoadedModel = true;  //キャラクターのロード完了
        // Reports one unit of loading progress to the phase manager per loaded character.
        DRPhaseManager.Inst.AddLoadedValue(1.0f);
    }
    #endregion
    
    #region 状態遷移
    /// <summary>
    /// 移動状態に遷移する(スタート地点)
    /// </summary>
    public void AdvMoveStartPoint(float Speed, System.Action callWhenFinished = null)
    {
        // 初期場所まで進んでくる処理
        DRPlayerMoveCmd cmd = PushCmd(DRConstant.PlayerCmdType.Move) as DRPlayerMoveCmd;
        // The move always starts from z -16 whatever the current z, and ends at z -9 with x and y
        // unchanged.
        Vector3 currentPosition = MyTransform.localPosition;
        currentPosition.z = -16f;
        Vector3 targetPosition = new Vector3(currentPosition.x, currentPosition.y,
            -9f);
        cmd.Init(Speed, currentPosition, targetPosition, callWhenFinished);
    }

    /// <summary>
    /// ロビーからバトルに移行したときのユニットを定位置まで移動したコールバック
    /// </summary>
    public void OnFinishedBattleStartPlayersAdvMove()
    {
        // Removes the finished move command. Only the object named Player00 tells the manager, so
        // the manager is called once for the whole party.
        PopCmd();
        //監督のみ特殊な処理を行うため分けている
        if (RefPlayerObj.name == "Player00")
        {
            DRPlayerManager manager = Manager as DRPlayerManager;
            manager.OnFinishedBattleStartPlayersAdvMove();
        }
    }

    /// <summary>
    /// 次バトルの移動状態に遷移する
    /// </summary>
    /// <param name="isUseMoveWaveVoice">メンバーチェンジボイスを使用するのか(ウェーブ計算が必要)</param>
    public void NextWavePlayerAdvMoveEndPoint(bool isUseMoveWaveVoice)
    {
        // Walks forward to z 15 at speed 7 with x and y kept. The voice flag goes straight to the
        // command.
        DRPlayerNextWaveMoveCmd cmd = PushCmd(DRConstant.PlayerCmdType.NextWaveMove) as DRPlayerNextWaveMoveCmd;
        Vector3 currentPosition = PlayerObjTrans.localPosition;
        Vector3 targetPosition = new Vector3(currentPosition.x, currentPosition.y,
            15f);
        cmd.Init(7f
            , currentPosition, targetPosition, null, isUseMoveWaveVoice);
    }

    public void OnFinishedGoReturn()
    {
    }

    /// <summary>
    /// デッドラインダメージ状態開始
    /// </summary>
    public void OnDeadlineDamageStart()
    {
        StartCoroutine(DeadlineDamageExecute());
    }

    /// <summary>
    /// Runs the deadline move command and polls once per frame until the stack is empty or another
    /// command is on top.
    /// </summary>
    IEnumerator DeadlineDamageExecute()
    {
        PushCmd(DRConstant.PlayerCmdType.DeadLineMove);
        while (true)
        {
            if (CmdList.Count <= 0 || CmdList.Peek() as DRPlayerDeadLineMoveCmd == null)
            {
                break;
            }
            yield return 0;
        }
        // The finished deadline command is popped, then Idle is pushed, and PushCmd pops once more
        // before pushing.
        PopCmd();
        PushCmd(DRConstant.PlayerCmdType.Idle);
    }
    #endregion

    #region その他処理
    /// <summary>
    /// ショット攻撃が可能か設定(キャラクタースワップによる停止制御)
    /// アクティブシーケンスの開始初期化用
    /// アクティブフェイズ開始
    /// 代表初期化
    /// キャラクターグループの初期化
    /// </summary>
    /// <param name="playerObj"></param>
    public void OnPlayerActivePhaseShotChangeStart(GameObject playerObj)
    {
        // アクティブタイマーを変更前のタイマーを保存
        SaveNowActiveTime();
        // アクティブタイマー初期化
        ResetActiveGauge(true);
        // Order matters here. ResetActiveGauge(true) sets max and remaining to the plain
        // shot-change value. ChangeActiveTimerMax may then switch the max to the critical value.
        // ConvertActiveGaugeToTimeRemaining makes remaining match the chosen max, e.g. 3 s plain
        // and 5 s critical leave max and remaining at 5.
        ChangeActiveTimerMax(true);
        ConvertActiveGaugeToTimeRemaining();
        // The attack command is pushed only if it is not already running, so an ongoing attack
        // command is not restarted.
        if(NowCmdType != DRConstant.PlayerCmdType.ActivePhaseAttack)
        {
            PushCmd(DRConstant.PlayerCmdType.ActivePhaseAttack);
        }
        SetCanUseShot(true);  
    }

    //ショット攻撃の可否を判定(キャラクタースワップによる停止制御)
    public void SetCanUseShot(bool canUseShot)
    {
        // The attack-command reference is non-null only while ActivePhaseAttack is the current
        // command, so outside that phase this does nothing.
        if (PlayerActivePhaseAttackCmd != null)
        {
            PlayerActivePhaseAttackCmd.CanUseShot = canUseShot;
        }
    }

    //ショット攻撃の可否を取得(キャラクタースワップによる停止制御)
    public bool GetCanUseShot()
    {
        // An empty command stack counts as unable to shoot.
        if(CmdList.Count <= 0)
        {
            return false;
        }
        bool canUseShot = false;
        if (PlayerActivePhaseAttackCmd != null)
        {
            canUseShot = PlayerActivePhaseAttackCmd.CanUseShot;
        }
        return canUseShot;
    }

    //攻撃を受けてスタン
    public void Stun(float stunDuration)
    {
        // A unit whose timer is already empty cannot be stunned.
        if (ActiveTimeGauge <= 0.0f)
        {
            return;
        }
        StunDuration = stunDuration;
        if (PlayerActivePhaseAttackCmd != null)
        {
            // The stun flag lives on the attack command, so it is lost when another command
            // replaces it.
            PlayerActivePhaseAttackCmd.IsStunned = true;
        }
        FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Cry, 0.3f);
    }

    //スタン中か
    public bool GetIsStunned()
    {
        if (PlayerActivePhaseAttackCmd != null)
        {
            return PlayerActivePhaseAttackCmd.IsStunned;
        }
        return false;
    }

    /// <summary>
    /// 初期化処理を行う(一時移動を除く)
    /// </summary>
    public void Init(DRPlayerManager manager)
    {
        Manager = manager;
    }
    #endregion

    #region アクセサ
    public override bool IsPlayer()
    {
        return true;
    }
    #endregion

    #region 移動

    /// <summary>
    /// Moves to this unit's slot x at the front line z -7. FadeInFaceIconColor is passed as the
    /// finish callback; the string parameter is not used.
    /// </summary>
    public void MoveToFrontline(string callWhenFinished = "")
    {
        DRPlayerMoveCmd cmd = PushCmd(DRConstant.PlayerCmdType.Move) as DRPlayerMoveCmd;
        Vector3 currentPosition = PlayerObjTrans.localPosition;
        Vector3 targetPosition = new Vector3(DRConstant.PlayerUnitPosX[NowSortOrder],
            currentPosition.y, -7f);
        cmd.Init(autoMoveSpeedRegular, currentPosition, targetPosition, FadeInFaceIconColor);
    }

    /// <summary>
    /// Same as MoveToFrontline but to the back line z -9, with the caller's callback.
    /// </summary>
    public void MoveToBackline(System.Action callWhenFinished = null)
    {
        DRPlayerMoveCmd cmd = PushCmd(DRConstant.PlayerCmdType.Move) as DRPlayerMoveCmd;
        Vector3 currentPosition = PlayerObjTrans.localPosition;
        Vector3 targetPosition = new Vector3(DRConstant.PlayerUnitPosX[NowSortOrder],
            currentPosition.y, -9f);
        cmd.Init(autoMoveSpeedRegular, currentPosition, targetPosition, callWhenFinished);
    }

    /// <summary>
    /// Enters the attack command unless it is already current, so dragging in the wait phase does
    /// not restart it.
    /// </summary>
    public void DragMoveByWaitPhase()
    {
        if (NowCmdType != DRConstant.PlayerCmdType.ActivePhaseAttack)
        {
            PushCmd(DRConstant.PlayerCmdType.ActivePhaseAttack);
        }
    }

    /// <summary>
    /// フィーバー攻撃
    /// </summary>
    public void FeverAttackMove()
    {
        PushCmd(DRConstant.PlayerCmdType.FeverAttackMove);
    }

    /// <summary>
    /// 基準位置に戻る
    /// </summary>
    public void ReturnToBasePos(DRConstant.UnitMoveLineType targetLine = default(DRConstant.UnitMoveLineType))
    {
        Vector3 nowPos = PlayerObjTrans.localPosition;
        DRPlayerFinishedActiveCmd cmd = PushCmd(DRConstant.PlayerCmdType.FinishedActive) as DRPlayerFinishedActiveCmd;
        // A line type not matched below leaves targetZ at 0.
        float targetZ = 0.0f;
        switch (targetLine)
        {
            case DRConstant.UnitMoveLineType.Prescribed: //規定ライン（現在バックラインのみと同義）
                targetZ = GetBackTargetPosZ();
                break;
            case DRConstant.UnitMoveLineType.Foreground: //前線ライン
                targetZ = -7f;
                break;
            case DRConstant.UnitMoveLineType.Back: //バックライン
                targetZ = -9f;
                break;
        }
        Vector3 from = nowPos;
        Vector3 to = new Vector3(DRConstant.PlayerUnitPosX[NowSortOrder], nowPos.y, targetZ);
        cmd.UnitInit(autoMoveSpeedRegular, from, to);
        // The face icon shrinks at the same time as the return move starts.
        FaceIconScaleDown();
    }

    //ドラッグ移動をやめて定位置移動に変更するとき
    public void GoReturnByActivePhase()
    {
        // Unlike the other returns, this one goes to StartPosX, the x recorded at start or by
        // RefreshStartPosX, not the sorted slot x.
        Vector3 from = PlayerObjTrans.localPosition;
        DRPlayerMoveCmd cmd = PushCmd(DRConstant.PlayerCmdType.Move) as DRPlayerMoveCmd;
        Vector3 currentPosition = from;
        Vector3 targetPosition = new Vector3(StartPosX, from.y, GetBackTargetPosZ());

        cmd.Init(autoMoveSpeedRegular, currentPosition, targetPosition, OnFinishedGoReturn);
    }

    /// <summary>
    /// ターン開始時に選択されているキャラの初期化処理
    /// </summary>
    public void ActivePhaseActivePlayerStartInit()
    {
        // The selected unit's face icon is moved to z -10 and enlarged. ActivePhaseActivePlayerEnd
        // moves it to z 10 and shrinks it.
        FaceIconZMove(-10f);
        FaceIconScaleUp();
    }

    /// <summary>
    /// ターン開始時に非選択のキャラの初期化処理
    /// </summary>
    public void ActivePhaseNonActivePlayerStartInit()
    {
    }

    /// <summary>
    /// ターン終了時に選択されているキャラの終了処理
    /// </summary>
    public void ActivePhaseActivePlayerEnd()
    {
        FaceIconZMove(10f);
        FaceIconScaleDown();
    }

    public void ActivePhaseNonActivePlayerEnd()
    {
        FadeInFaceIconColor();
    }

    public void RefreshStartPosX()
    {
        StartPosX = PlayerObjTrans.localPosition.x;
    }

    /// <summary>
    /// 顔アイコンの色をフェード(色の暗さ)
    /// </summary>
    public void FadeInFaceIconColor()
    {
        // Playing the colour tween backward darkens the icon; FadeOutFaceIconColor plays it
        // forward to restore the colour.
        FaceIconTweenColor.Play(false);
    }

    /// <summary>
    /// 顔アイコンの色を同位位置まで戻す
    /// </summary>
    public void FadeOutFaceIconColor()
    {
        FaceIconTweenColor.Play(true);
    }

    /// <summary>
    /// 顔アイコンのZ座標を移動させる
    /// </summary>
    public void FaceIconZMove(float zPos)
    {
        Vector3 pos = FaceObjTrans.localPosition;
        pos.z = zPos;
        FaceObjTrans.localPosition = pos;
    }

    /// <summary>
    /// 顔アイコンを拡大させる
    /// </summary>
    public void FaceIconScaleUp()
    {
        FaceIconTweenScale.Play(true);
    }

    /// <summary>
    /// 顔アイコンを縮小させる
    /// </summary>
    public void FaceIconScaleDown()
    {
        FaceIconTweenScale.Play(false);
    }
    #endregion
    
    #region スキル
    public void PlayerSkillWindowOpen()
    {
        // Both skill windows first call the manager's SwitchBlackOutCurtain(false), then show the
        // skill object and initialise it for this unit, with or without an item.
        DRPlayerManager.Inst.SwitchBlackOutCurtain(false);
        RefSkillObj.SetActive(true);
        PlayerSkillWindow.Init(RefPlayerObj, this);
    }

    public void BattleItemSkillWindowOpen(DRBattleItemCtrl battleItemCtrl)
    {
        DRPlayerManager.Inst.SwitchBlackOutCurtain(false);
        RefSkillObj.SetActive(true);
        PlayerSkillWindow.Init(RefPlayerObj, this, battleItemCtrl);
    }

    public bool CanUseSkill()
    {
        if(SkillData == null)
        {
            return false;
        }
        // 必殺使用可能かのチェック
        bool canUseSkill = Mathf.FloorToInt(NowSPValue) >= UseSkillGaugeRequired && !DRPlayerManager.Inst.CatchedFever;
        // Also blocked while stunned and once every enemy is dead.
        return (SkillData != null && canUseSkill && !GetIsStunned() && !DREnemyManager.Inst.AreAllEnemiesDead);
    }

    public void StartPlayerSkill(DRDataActiveSkillPlayer activeSkill)
    {
        if(SkillData == null)
        {
            return;
        }
        //100％消費しないバグ対応(マスタにより必殺スキルが必要SPを変更したときに使用前のPt数が受け継がれる仕様のため)
        if (DRConstant.DebugPlayerConsumeSkillGauge)
        {
            NowSPValue -= UseSkillGaugeRequired;
        }
        PlayerSkillGuage.SwitchSkillCountMaxUI(false);
        PlayerSkillGuage.RefreshNowSkillCount();
        GameObject playerSkillObj = DRUtility.Instantiate(DRPlayerManager.Inst.RefPrefPlayerSkill,
                                                        DRPlayerManager.Inst.RefSkill2DParent.transform);
        // _nowSkill is kept so that ChangeActiveTimerMax can read IsCritical and OnFinishScene can
        // destroy it.
        _nowSkill = playerSkillObj.GetComponent<DRPlayerSkillStart>();
        _nowSkill.Setting(activeSkill, this);
        DRBattleUtility.Inst.SpecialClearConditionManager.Skill();
        // Logs the wave ID, this unit's sort order and the skill ID in the action history.
        DRTemporaryGameData.DRActionLogData.AddPlayerSkillHistory(DRPhaseManager.Inst.NowWaveData.ID, NowSortOrder, activeSkill.ID);
    }

    public void StartBattleItemSkill(DRBattleItemCtrl battleItemCtrl)
    {
        // An item skill still needs the unit to have an active skill, and exits without using the
        // item if it has none.
        if (SkillData == null)
        {
            return;
        }
        battleItemCtrl.ConsumeOneItem();
        // 演出
        GameObject playerSkillObj = DRUtility.Instantiate(DRPlayerManager.Inst.RefPrefPlayerSkill,
                                                        DRPlayerManager.Inst.RefSkill2DParent.transform);
        _nowSkill = playerSkillObj.GetComponent<DRPlayerSkillStart>();
        _nowSkill.Setting(battleItemCtrl.BattleItemData, this);
        DRBattleUtility.Inst.SpecialClearConditionManager.BattleItem();
    }
    #endregion

    #region フィーバー

    public void GoToTargetLine(float targetPosZ, System.Action callWhenFinished = null, bool ignoreZPosCheck = false)
    {
        //すでにそこにいる場合動かない
        if (!ignoreZPosCheck)
        {
            // Exact float compare on z: a unit already exactly on the target z is left alone
            // unless ignoreZPosCheck forces the move.
            if (MyTransform.localPosition.z == targetPosZ)
            {
                return;
            }
        }
        //移動する
        MoveTargetLine(targetPosZ, autoMoveSpeedRegular, callWhenFinished);
    }

    /// <summary>
    /// フィーバー復帰
    /// </summary>
    public void ReturnFromFever()
    {
        Transform playerTrans = PlayerObjTrans;
        DRPlayerMoveRotateCmd cmd = PushCmd(DRConstant.PlayerCmdType.MoveRotate) as DRPlayerMoveRotateCmd;
        Vector3 from = playerTrans.localPosition;
        Vector3 to = new Vector3(DRConstant.PlayerUnitPosX[NowSortOrder], from.y, -7f);
        // 自動移動で現在地から移動したい位置(to)へのベクトルを計算
        Vector3 fromTo;
        fromTo.x = to.x - from.x;
        fromTo.y = 0.0f;
        fromTo.z = to.z - from.z;
        fromTo.Normalize();
        // ユニットの現在向いている方向
        Vector3 nowDir = Quaternion.Inverse(DRConstant.InitialPlayerRotation) * playerTrans.forward;
        nowDir.y = 0.0f;
        nowDir.Normalize();
        // toへの向きが現在向いている方向からどれだけの角度回転しているか求める
        // 回転方向を自動移動のベクトルから判定して右回転左回転を割り出す
        float angle = DRUtility.ClockwiseAngleBetweenVectors(nowDir, fromTo, Vector3.up);
        // The clockwise angle is applied about the unit's up axis on top of its current rotation,
        // giving the facing toward the slot.
        Quaternion toRotate = playerTrans.localRotation * Quaternion.AngleAxis(angle, DRConstant.PlayerAxisUp);

        // OnFeverFinishedReturnPosition is the finish callback, and it raises
        // IsFeverFinishedReturnToPosition.
        cmd.Init(from, to, autoMoveSpeedRegular, toRotate, 360.0f,
                Quaternion.identity, 360.0f, OnFeverFinishedReturnPosition, gameObject);
    }

    /// <summary>
    /// キャラクターの元の位置に戻る
    /// </summary>
    public void GoToPrescribedLine()
    {
        float posZ = GetBackTargetPosZ();
        if (MyTransform.localPosition.z == posZ)
        {
            return;
        }
        MoveTargetLine(posZ, autoMoveSpeedRegular);
    }

    /// <summary>
    /// 必殺を打ったときの初期位置までユニットを移動
    /// </summary>
    public void GoToSkillTriggerPosition()
    {
        IsSkillTriggerMoveEnd = false;
        Vector3 from = PlayerObjTrans.localPosition;
        DRPlayerSkillTriggerMoveCmd cmd = PushCmd(DRConstant.PlayerCmdType.SkillTriggerMove) as DRPlayerSkillTriggerMoveCmd;
        Vector3 targetPos = from;
        float targetPosX = DRConstant.PlayerUnitCenterPosX;
        Vector3 to = new Vector3(targetPosX, from.y, -7f);
        // The skill move goes from the current spot to the shared centre x at the front line z -7,
        // at the faster skill speed.
        cmd.UnitInit(autoMoveSpeedSkill, targetPos, to);
        DRPlayerManager.Inst.RefActiveSliderCtrl.Show(false);
    }

    public void SetRenderVertexAlpha(float alpha)
    {
        // Only alpha is replaced on each cached material; the red, green and blue parts are kept.
        for(int i = 0, max = CachedSharedMaterials.Count; i < max; ++i)
        {
            Color materialColor = CachedSharedMaterials[i].color;
            CachedSharedMaterials[i].color = new Color(materialColor.r, materialColor.g, materialColor.b, alpha);
        }
    }

    public void OnFeverFinishedReturnPosition()
    {
        IsFeverFinishedReturnToPosition = true;
    }
    #endregion

    #region コンボ
    public void StartComboShot(DRData.EComboShotType comboType, float comboGetEffectLifeTime)
    {
        // The combo fires later, from the coroutine, once the pickup effect time has run out and
        // the attack phase can shoot.
        StartCoroutine(StartComboShotCoroutine(comboType, comboGetEffectLifeTime));
    }

    public void SetShotChangeData(List<DRData.DRDataGun> gunData)
    {
        // A null list leaves the previous change list as it is. Otherwise the existing list is
        // cleared and refilled, so anyone holding it sees the new guns.
        if (gunData == null)
        {
            return;
        }
        ChangeGunDataList.Clear();
        for (int i = 0; i < gunData.Count; ++i)
        {
            ChangeGunDataList.Add(gunData[i]);
        }
    }

    #endregion

    /// <summary>
    /// 選択可能演出を行う(選択可能なユニットを明るくする)
    /// </summary>
    /// <param name="disp"></param>
    public void SetDispSelectableEffect(bool disp)
    {
        // Only a full gauge can show the selectable look; for example, a gauge of 0.5 always turns
        // it off.
        if(disp && ActiveTimeGauge < 1.0f)
        {
            disp = false;
        }
        IsWhileDispSelectableEffect = disp;
        //アルファ値を反映させる
        ResetMeshRenderVertexColor();
    }

    public void SetDispActiveTimeAlpha(bool disp)
    {
        // Unity's object bool check makes this return when the tween was never found or has been
        // destroyed.
        if(!UIActiveTimeAlpha)
        {
            return;
        }
        // The timer fade stays hidden while recovering and on the unit currently in control.
        if(_activeTimeRecoverState == EActiveTimerRecoverState.Progress)
        {
            disp = false;
        }
        if(this == DRPlayerManager.Inst.ActivePlayerCtrl)
        {
            disp = false;
        }
        if (disp)
        {
            UIActiveTimeAlpha.enabled = disp;
            // Showing restarts the tween from its start each time; hiding only disables it where
            // it stands.
            UIActiveTimeAlpha.ResetToBeginning();
            UIActiveTimeAlpha.Play(disp);
        }
        else
        {
            UIActiveTimeAlpha.enabled = disp;
        }
    }

    /// <summary>
    /// 死ぬ
    /// </summary>
    public void Dead()
    {
        PushCmd(DRConstant.PlayerCmdType.Dead);
        NGUITools.SetActive(RefShadowObj, false);
    }

    /// <summary>
    /// 選択可能にする
    /// </summary>
    public void MakeSelectable()
    {
        // A full reset of the gauge comes first, so the selectable effect below passes its
        // gauge-of-1 check.
        ResetActiveGauge(false);
        SetDispSelectableEffect(true);
        FadeInFaceIconColor();
    }

    /// <summary>
    /// 演出用の移動を設定する
    /// </summary>
    /// <param name="turnStartTime"></param>
    /// <param name="turnEndTime"></param>
    /// <param name="animStartTime"></param>
    /// <param name="toPos"></param>
    public void SetQuestEndDemoMoveCmd(float turnStartTime, float turnEndTime, float animStartTime, Vector3 toPos, float rotationY)
    {
        Vector3 from = PlayerObjTrans.localPosition;
        DRPlayerQuestEndMoveCmd cmd = PushCmd(DRConstant.PlayerCmdType.QuestEndMove) as DRPlayerQuestEndMoveCmd;
        // toPos is an offset added to the current position, not an absolute target.
        Vector3 to = from + toPos;
        cmd.Init(turnStartTime, turnEndTime, animStartTime, from, to, rotationY);
    }
    #endregion

    #region プライベート関数
    /// <summary>
    /// オブジェクトの子要素のレイヤーを再帰的に設定する
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="layer"></param>
    public void SetLayer(GameObject obj, int layer)
    {
        // Only descendants get the layer; obj's own layer is left unchanged. Children are handled
        // depth first.
        Transform childTransform = obj.transform;
        for (int i = 0; i < childTransform.childCount; i++)
        {
            GameObject child = childTransform.GetChild(i).gameObject;
            child.layer = layer;
            SetLayer(child, layer);
        }
    }

    /// <summary>
    /// SPの量を減らす
    /// </summary>
    /// <param name="val"></param>
    public void SubNowSPValue(float val)
    {
        NowSPValue -= val;
        if (NowSPValue <= 0.0f)
        {
            NowSPValue = 0;
        }
    }

    /// <summary>
    /// キャラクターの当たり判定の位置
    /// </summary>
    public void SetCollisionPosition()
    {
        // The hit centre is the unit's position moved along the model's forward and up axes. For
        // example, forward (0,0,1), up (0,1,0), centre Z 0.3 and centre Y 1.2 give an offset of
        // (0, 1.2, 0.3).
        Vector3 worldPos = MyTransform.localPosition;
        Vector3 forward = ModelTrans.forward;
        Vector3 up = ModelTrans.up;
        float collisionCenterY = DRDataManager.Instance.ParameterManager.BattleParameters.PlayerCollisionCenterY;
        float collisionCenterZ = DRDataManager.Instance.ParameterManager.BattleParameters.PlayerCollisionCenterZ;
        worldPos.x += (forward.x * collisionCenterZ) + (up.x * collisionCenterY);
        worldPos.y += (forward.y * collisionCenterZ) + (up.y * collisionCenterY);
        worldPos.z += (forward.z * collisionCenterZ) + (up.z * collisionCenterY);
        CollisionPosition = worldPos;
    }

    /// <summary>
    /// プレイヤーのユニットデータをセットする
    /// </summary>
    protected void InitUnitData()
    {
        DRDataManager dm = DRDataManager.Instance;
        string playerObjName = RefPlayerObj.name;
        // Parses the object name from index 7 to the end as the slot, e.g. "Player03" gives 3. A
        // name without digits there makes int.Parse throw.
        int playerNum = int.Parse(playerObjName.Substring(7));
        // Slots above 4 take the helper's unit. If none is chosen, they fall back to the first
        // party unit after the tutorial, or to the leader of other player 2 before it.
        if(4 < playerNum) //後衛指揮官(ヘルプ指揮官)の場合
        {
            UnitData = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData;
            if(UnitData == null)
            {
                //他プレイヤーの場合&&チュートリアルをクリアした場合
                if (dm.MiscManager.Tutorial.IsFinishedTutorial)
                {
                    UnitData = dm.UnitManager.PlayerMainParty.PlayerUnitList[0];
                }
                //他プレイヤーの場合&&チュートリアルをこれからプレイする場合
                else
                {
                    DRData.DRDataPlayer otherPlayer = dm.UserManager.GetOtherPlayer(2L);
                    UnitData = otherPlayer.LeaderUnit;
                }
            }
        }
        else
        {
            UnitData = dm.UnitManager.PlayerMainParty.PlayerUnitList[playerNum];
        }
        // Marks the data as ready; InitSp is polling for this flag.
        IsSetNewUnitData = true;
    }

    /// <summary>
    /// キューに積まれたコマンドをポップして、新たなコマンドを登録する
    /// </summary>
    /// <param name="cmdType"></param>
    /// <returns></returns>
    protected DRCharacterCmdBase PushCmd(DRConstant.PlayerCmdType cmdType)
    {
        // The running command is always popped first, even when cmdType matches no case and null
        // is returned.
        PopCmd();
        DRPlayerCmdBase setCmd = null;
        switch (cmdType)
        {
            case DRConstant.PlayerCmdType.Idle:
                CmdIdle.enabled = true;
                setCmd = CmdIdle;
                break;
            case DRConstant.PlayerCmdType.Move:
                CmdMove.enabled = true;
                setCmd = CmdMove;
                break;
            case DRConstant.PlayerCmdType.MoveRotate:
                CmdMoveRotate.enabled = true;
                setCmd = CmdMoveRotate;
                break;
            case DRConstant.PlayerCmdType.ActivePhaseAttack:
                CmdActivePhaseAttack.enabled = true;
                setCmd = CmdActivePhaseAttack;
                break;
            case DRConstant.PlayerCmdType.FinishedActive:
                CmdFinishedActive.enabled = true;
                setCmd = CmdFinishedActive;
                break;
            case DRConstant.PlayerCmdType.NextWaveMove:
                CmdNextWaveMove.enabled = true;
                setCmd = CmdNextWaveMove;
                break;
            case DRConstant.PlayerCmdType.SkillTriggerMove:
                CmdSkillTriggerMove.enabled = true;
                setCmd = CmdSkillTriggerMove;
                break;
            case DRConstant.PlayerCmdType.FeverAttackMove:
                CmdFeverAttackMove.enabled = true;
                setCmd = CmdFeverAttackMove;
                break;
            case DRConstant.PlayerCmdType.DeadLineMove:
                CmdDeadLineMove.enabled = true;
                setCmd = CmdDeadLineMove;
                break;
            case DRConstant.PlayerCmdType.QuestEndMove:
                CmdQuestEndMove.enabled = true;
                setCmd = CmdQuestEndMove;
                break;
            case DRConstant.PlayerCmdType.Dead:
                CmdDead.enabled = true;
                setCmd = CmdDead;
                break;
        }
        if (setCmd != null)
        {
            NowCmdType = cmdType;
            // The attack-command reference is kept only while the attack command is current. Shot,
            // stun and combo calls depend on it being null at other times.
            PlayerActivePhaseAttackCmd = cmdType == DRConstant.PlayerCmdType.ActivePhaseAttack ? setCmd as DRPlayerActivePhaseAttackCmd : null;
            CmdList.Push(setCmd);
            // The command is pushed before OnStartCmd, so the starting command already sees itself
            // on CmdList.
            setCmd.OnStartCmd(this);
        }
        return setCmd;
    }

    protected override void InitRenderer(GameObject refModelObj)
    {
        base.InitRenderer(refModelObj);
        SetShader("BRASALIO/Character/VertexColoredAlpha");
    }

    private float GetBackTargetPosZ()
    {
        // The back line, z -9, serves as the prescribed line for returns and deadline moves.
        return -9f;
    }

    /// <summary>
    /// 指定の位置まで移動する
    /// </summary>
    /// <param name="posZ"></param>
    private void MoveTargetLine(float posZ, float speed, System.Action callWhenFinished = null)
    {
        DRPlayerMoveCmd cmd = PushCmd(DRConstant.PlayerCmdType.Move) as DRPlayerMoveCmd;
        Vector3 from = PlayerObjTrans.localPosition;
        // The unit always goes to its slot x for its sort order, whatever its current x.
        Vector3 to = new Vector3(DRConstant.PlayerUnitPosX[NowSortOrder], from.y, posZ);
        cmd.Init(speed, from, to, callWhenFinished);
    }

    /// <summary>
    /// 必殺OKオーラ更新
    /// </summary>
    private void UpdateAuraEffect()
    {
        if (DRPhaseManager.Inst == null)
        {
            return;
        }
        if (SkillData == null) //チュートリアルの仕様で追加
        {
            return;
        }
        if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Result) //リザルトフェイズは処理しない
        {
            return;
        }
        // 必殺
        if (Mathf.FloorToInt(NowSPValue) >= UseSkillGaugeRequired && DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Continue)
        {
            RefSkillActiveEffectObj.SetActive(true);
        }
        else
        {
            RefSkillActiveEffectObj.SetActive(false);
        }
        // フィーバー
        if (DRPlayerManager.Inst.CatchedFever)
        {
            RefFeverAuraObj.SetActive(true);
        }
        else
        {
            RefFeverAuraObj.SetActive(false);
        }
    }

    private void LoadCharacter()
    {
        // CustomCharacterの初期化
        DRCustomCharacterInfo info = new DRCustomCharacterInfo(UnitData.Class, UnitData.Element, EUnitSize.M, UnitData.Rank
                , UnitData.ModelBodyID, UnitData.SkeletonID, UnitData.IsUseUniqueModelFaceTexture ? UnitData.SortOrder : -1, UnitData.SortOrder
                , UnitData.SortOrder, UnitData.IsModelCasting);
        DRCustomCharacterLoader loader = gameObject.GetComponent<DRCustomCharacterLoader>();
        // Load receives the build info, then ReLoad triggers the build. Model is set only when
        // OnGenerateFinished runs.
        loader.Load(info);
        // ロード
        loader.ReLoad();
    }

    protected IEnumerator InitSp()
    {
        // Waits frame by frame until InitUnitData has run; the leader-skill wait follows, because
        // the reduction comes from ReceivedLeaderSkillEffect.
        while (!IsSetNewUnitData)
        {
            yield return 0;
        }
        int SPMax = 0;
        while (true)
        {
            if (!DRPlayerManager.Inst.IsInitLeaderSkill)
            {
                yield return 0;
                continue;
            }
            int reduction = ReceivedLeaderSkillEffect.SkillRequireReduction;
            // Same reductions as UseSkillGaugeRequired but from SkillGaugeMax, e.g. max 10, level
            // 2 and reduction 0 give 9.
            SPMax = UnitData.SkillGaugeMax - (UnitData.SkillLevel - 1) - reduction;
            break;
        }
        PlayerSkillGuage.InitializeSkillGuageData(this, SPMax);
    }

    IEnumerator StartComboShotCoroutine(DRData.EComboShotType comboType, float comboGetEffectLifeTime)
    {
        // One frame is skipped first, so the first countdown step happens on the next frame.
        yield return 0;
        float effectLifeTime = comboGetEffectLifeTime;
        DREnemyManager enemyManager = DREnemyManager.Inst;
        while (true)
        {
            effectLifeTime -= DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];
            // The loop ends only once the pickup effect time has run out and, in that same frame,
            // the timer is not paused, the phase is Active, no static enemy skill is running, at
            // least one enemy has appeared or escaped, and the attack command is current.
            if (!DRPlayerManager.Inst.PauseActiveTime
               && DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active
               && !enemyManager.IsUseStaticSkill
               && (enemyManager.WaveInfo.AppearedCount + enemyManager.WaveInfo.EscapeInfos.Count) > 0
               && NowCmdType == DRConstant.PlayerCmdType.ActivePhaseAttack
               && effectLifeTime < 0.0f)
            {
                break;
            }
            yield return 0;
        }

        // チェックの最大数 大きいものからやるための配列の順序
        int shotType = -1;
        // Scans from the highest index down, so only the largest pending combo fires, as combo
        // type index + 1.
        for (int i = DRHitComboManager.Inst.IsFireComboArray.Length - 1; i >= 0; --i)
        {
            if (DRHitComboManager.Inst.IsFireComboArray[i])
            {
                // The attack-command reference is non-null here because the loop just checked that
                // the attack command is current.
                PlayerActivePhaseAttackCmd.StartComboShot((DRData.EComboShotType)(1 + i));
                DRHitComboManager.Inst.SetCheckFired((DRData.EComboShotType)(1 + i));
                shotType = i;
                break;
            }
        }

        // 消してない奴はまとめて消す
        if (shotType != -1)
        {
            // Clears the fired index and every lower one, e.g. flags [true, false, true] fire type
            // 3 and clear all three. With no flag set, nothing is cleared.
            for (int i = shotType; i >= 0; --i)
            {
                DRHitComboManager.Inst.IsFireComboArray[i] = false;
            }
        }
    }
    #endregion

    #region アクティブシーンオブジェクトコントロール機能
    /// <summary>
    /// アクティブタイマー初期化処理
    /// </summary>
    /// <returns></returns>
    IEnumerator InitializeActiveTimer()
    {
        _activeTimerState = EActiveTimerState.Pending;
        // The three maxima are worked out at once from UnitData, which InitUnitData has already
        // set. Without a shot-change skill, both shot-change values are -1.
        _usualActiveTimeMax = CalculationMaxActiveTime();
        _shotChangeActiveTimeMax = CalculationMaxActiveTimeForShotChange(false);
        _criticalShotChangeActiveTimeMax = CalculationMaxActiveTimeForShotChange(true);
        _activeTimeMax = _usualActiveTimeMax;
        // -1 is the "nothing saved" marker that ResetActiveTimeFromChangeShot checks.
        _memActiveTimeRemaining = -1f;
        _smallRecoverActiveTimeSpeed = 0;
        // The recovery speed uses the leader skill's wait reduction, so it waits until the manager
        // reports leader skills as initialised.
        while (!DRPlayerManager.Inst.IsInitLeaderSkill)
        {
            yield return 0;
        }
        InitializeRecoverActiveTimeSpeed();
        ResetActiveGauge();
    }

    /// <summary>
    /// 回復速度を求める
    /// </summary>
    void InitializeRecoverActiveTimeSpeed()
    {
        DRData.DRDataGunSet gunSet = UnitData.GunSetWithEquipmentData;
        float cooldownTime = 0f;
        // Technical quests use the technical cooldown; every other routine type uses the normal
        // one.
        switch (DRPhaseManager.Inst.QuestData.RoutineType)
        {
            case EQuestRoutineType.Normal:
                cooldownTime = gunSet.NormalAttackCooldownTime;
                break;
            case EQuestRoutineType.Technical:
                cooldownTime = gunSet.TechnicalAttackCooldownTime;
                break;
            default:
                cooldownTime = gunSet.NormalAttackCooldownTime;
                break;
        }
        float coolTime = cooldownTime * ReceivedLeaderSkillEffect.WaitTimeReduction;
        // Recovery adds max/coolTime seconds per second, so an empty gauge refills in coolTime
        // seconds. For example, max 3, cooldown 6 and reduction 1 give a speed of 0.5, so the
        // gauge is full after 6 s.
        _recoverActiveTimeSpeed = _usualActiveTimeMax / coolTime;
    }
    
    /// <summary>
    /// アクティブタイマーの状態を変更
    /// </summary>
    void ChangeActiveTimerState()
    {
        // Checked in priority order: the unit in control always drains, a unit marked as
        // recovering refills, and a full idle unit waits; anything else uses the small recovery.
        if (DRPlayerManager.Inst.ActivePlayerCtrl == this)
        {
            _activeTimerState = EActiveTimerState.Consume;
        }
        else if (_activeTimeRecoverState == EActiveTimerRecoverState.Progress)
        {
            _activeTimerState = EActiveTimerState.Recover;
        }
        else if (1.0f <= _activeTimeGauge)
        {
            _activeTimerState = EActiveTimerState.Pending;
        }
        else
        {
            _activeTimerState = EActiveTimerState.SmallRecover;
        }
    }

    /// <summary>
    /// アクティブフェイズ開始時にアクティブタイマーを終了する
    /// アクティブフェイズ開始時は回復処理を行わないため
    /// </summary>
    void FinishActiveTimerWhenActivePhase()
    {
        _activeTimerState = EActiveTimerState.Pending;
    }

    /// <summary>
    /// アクティブタイマーを更新する
    /// </summary>
    void UpdateActiveTimer()
    {
        // States and gauge values are frozen on frames where the battle utility does not allow
        // timer updates.
        if (DRBattleUtility.Inst.IsCanUpdateActiveTimer)
        {
            // アクティブタイマーの状態更新
            ChangeActiveTimerState();
            // アクティブタイマーの計算
            CalculationActiveTime();
        }
    }
    #region アクティブタイマー ゲージ計算
    /// <summary>
    /// アクティブタイマーを計算
    /// </summary>
    void CalculationActiveTime()
    {
        switch (_activeTimerState)
        {
            case EActiveTimerState.Consume: // アクティブタイマー消費
                CalcConsumeActiveTime();
                break;

            case EActiveTimerState.Recover: //アクティブタイマー回復
                CalcRecoverActiveTime();
                break;

            case EActiveTimerState.SmallRecover: //マイナス状態のゲージを0に戻す
                CalcSmallRecoverActiveTime();
                break;
        }
    }

    /// <summary>
    /// アクティブタイマー消費ゲージ計算
    /// </summary>
    void CalcConsumeActiveTime()
    {
        // Time is subtracted only when shooting is allowed, so a unit still walking in or blocked
        // from shooting keeps its time.
        if (IsCanCalcActiveTime)
        {
            _activeTimeRemaining -= DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];
        }
        // アクティブゲージ計算 残時間 ÷ 上限
        if(0 < _activeTimeRemaining)
        {
            _activeTimeGauge = _activeTimeRemaining / _activeTimeMax;
        }
        else
        {
            _activeTimeGauge = 0.0f;
        }
        // アクティブタイマー
        RefActiveTimerSlider.value = ActiveTimeGauge;
        // アクティブゲージ終了判定
        if (ActiveTimeGauge <= 0.0f // ゲージが0
            && IsFirstShotEnd
            )
        {
            FinishActiveTimeGauge();
        }
    }

    /// <summary>
    /// アクティブタイマー回復ゲージ計算
    /// </summary>
    void CalcRecoverActiveTime()
    {
        // Adds recovery time scaled by the PlayerUnit time group.
        _activeTimeRemaining += DRTime.deltaTime[(int)DRTime.Group.PlayerUnit] * _recoverActiveTimeSpeed;
        Mathf.Clamp(_activeTimeRemaining, 0.0f, _activeTimeMax);
        _activeTimeGauge = _activeTimeRemaining / _activeTimeMax;
        RefActiveTimerSlider.value = ActiveTimeGauge;
        // アクティブタイマー回復終了判定
        if (1.0f <= ActiveTimeGauge)
        {
            ResetActiveGauge();
            MakeSelectable();
        }
    }

    /// <summary>
    /// 急速なアクティブタイマー回復ゲージを計算
    /// </summary>
    void CalcSmallRecoverActiveTime()
    {
        _activeTimeRemaining += DRTime.deltaTime[(int)DRTime.Group.PlayerUnit] * _smallRecoverActiveTimeSpeed;
        // アクティブタイマー超過時補正
        if(_activeTimeMax < _activeTimeRemaining)
        {
            // The small recovery is capped at the maximum, so the gauge cannot go above 1 on this
            // path.
            _activeTimeRemaining = _activeTimeMax;
        }
        // アクティブゲージ計算 残時間 ÷ 上限
        if (0 < _activeTimeRemaining)
        {
            _activeTimeGauge = _activeTimeRemaining / _activeTimeMax;
        }
        else
        {
            _activeTimeGauge = 0.0f;
        }
        // アクティブタイマー
        RefActiveTimerSlider.value = ActiveTimeGauge;
    }

    /// <summary>
    /// リロードにかかる秒数を計測
    /// </summary>
    /// <param name="GunData"></param>
    /// <returns></returns>
    float CalculateShootingTime(DRData.DRDataGun GunData)
    {
        // Time for one gun is the first delay plus, per fire, the charge and the gaps between
        // bursts, plus the gaps between fires. For example, delay 0.5, charge 0.2, burst gap 0.1
        // with 3 bursts, 2 fires and a fire gap of 1.0 give 0.5 + 0.4 × 2 + 1.0 = 2.3. A null fire
        // count makes both fire terms 0.
        float shootingTime = GunData.FirstFireDelay;
        // 全ヒット時間を計算
        shootingTime += (GunData.ChargeTime + GunData.BurstInterval * (GunData.BurstCount - 1))
                             * (GunData.FireCount ?? 0)
                             + GunData.FireInterval * ((GunData.FireCount - 1) ?? 0);

        float laserDuration = 0.0f;
        if (GunData.Shot.Type == EShotType.Laser)
        {
            DRData.DRDataShotLaser laser = GunData.Shot as DRData.DRDataShotLaser;
            if (laser != null)
            {
                laserDuration = laser.Duration;
            }
        }

        // A fixed extension is always added, plus the beam time for laser shots.
        return shootingTime + DRConstant.ActiveTimeExtension + laserDuration;
    }

    /// <summary>
    /// ショット変更時のアクティブゲージの最大時間計算
    /// </summary>
    /// <returns></returns>
    public float CalculationMaxActiveTimeForShotChange(bool super)
    {
        // -1 marks a unit with no shot-change skill. InitializeActiveTimer stores it as the
        // shot-change maximum.
        if(UnitData.ActiveSkill == null || UnitData.ActiveSkill.Type != DRData.EPlayerSkillType.ShotChange)
        {
            return -1;
        }
        DRData.DRDataActiveSkillActionPlayerShotChange action = null;
        // The critical version reads SuperAction; the plain version reads Action.
        if (!super)
        {
            action = UnitData.ActiveSkill.Action as DRData.DRDataActiveSkillActionPlayerShotChange;
        }
        else
        {
            action = UnitData.ActiveSkill.SuperAction as DRData.DRDataActiveSkillActionPlayerShotChange;
        }
        // リロードに一番時間のかかる武器の時間を取得
        List<DRData.DRDataGun> GunDataList = action.GunSet.GunList;
        float activeTimeMax = 0.0f;
        foreach (DRData.DRDataGun GunData in GunDataList)
        {
            // これら武器のリロードはゲージにカウントしない
            if (GunData.Shot.Type == DRData.EShotType.Field ||
                GunData.Shot.Type == DRData.EShotType.Option ||
                GunData.Shot.Type == DRData.EShotType.BulletTime)
            {
                continue;
            }
            // ヒット時間を計算
            float shootingTime = CalculateShootingTime(GunData);
            // 一番ヒット時間がかかるものを記録
            if (activeTimeMax < shootingTime)
            {
                activeTimeMax = shootingTime;
            }
        }
        return activeTimeMax;
    }

    /// <summary>
    /// 通常時のアクティブゲージの最大時間計算
    /// </summary>
    /// <returns></returns>
    public float CalculationMaxActiveTime()
    {
        DRData.DRDataGunSet gunSet = UnitData.GunSetWithEquipmentData;
        // リロードに一番時間のかかる武器の時間を取得
        List<DRData.DRDataGun> GunDataList = gunSet.GunList;
        float activeTimeMax = 0.0f;
        // Unlike the shot-change version, every gun in the equipped set counts here, whatever its
        // shot type.
        foreach (DRData.DRDataGun GunData in GunDataList)
        {
            // ヒット時間を計算
            float shootingTime = CalculateShootingTime(GunData);
            // 一番ヒット時間がかかるものを記録
            if (activeTimeMax < shootingTime)
            {
                activeTimeMax = shootingTime;
            }
        }
        return activeTimeMax;
    }

    /// <summary>
    /// アクティブタイマー初期化処理
    /// </summary>
    void ConvertActiveGaugeToTimeRemaining()
    {
        // Scales the current fraction to seconds, e.g. gauge 0.4 with max 5 gives 2.
        _activeTimeRemaining = _activeTimeMax * ActiveTimeGauge;
    }
    #endregion
    /// <summary>
    /// アクティブゲージの限界値を変更する
    /// </summary>
    void ChangeActiveTimerMax(bool shotChange)
    {
        if (!shotChange)
        {
            _activeTimeMax = _usualActiveTimeMax;
        }
        else
        {
            // The plain shot-change maximum is used only for a running non-critical skill; with no
            // skill held, the critical maximum is chosen.
            if (_nowSkill != null && !_nowSkill.IsCritical)
            {
                _activeTimeMax = _shotChangeActiveTimeMax;
            }
            else
            {
                _activeTimeMax = _criticalShotChangeActiveTimeMax;
            }
        }
    }

    /// <summary>
    /// 変更前のタイマーを保存しておく処理
    /// </summary>
    void SaveNowActiveTime()
    {
        _memActiveTimeRemaining = _activeTimeRemaining;
    }

    /// <summary>
    /// ショット変更の効果が切れたらタイマーを戻す
    /// </summary>
    public void ResetActiveTimeFromChangeShot()
    {
        // Nothing to restore unless a value was saved; -1 means none.
        if(_memActiveTimeRemaining < 0)
        {
            return;
        }
        // MakeSelectable first resets to the usual maximum, then the saved seconds replace the
        // full value, e.g. 1.5 s saved against a 3 s maximum gives a gauge of 0.5.
        MakeSelectable();
        _activeTimeRemaining = _memActiveTimeRemaining;
        if(_activeTimeRemaining != 0)
        {
            _activeTimeGauge = _activeTimeRemaining / _activeTimeMax;
        }
        else
        {
            _activeTimeGauge = 0.0f;
        }
        // With a gauge below 1, this call turns the selectable look off again.
        SetDispSelectableEffect(true);
        FadeInFaceIconColor();
        // The saved value is cleared, so a later empty gauge goes to VacateActiveGauge instead.
        _memActiveTimeRemaining = -1.0f;
    }

    /// <summary>
    /// アクティブタイマー初期化処理
    /// </summary>
    public void ResetActiveGauge(bool shotChange = false)
    {
        _activeTimeGauge = 1.0f;
        // Max and remaining are both set to the chosen maximum, so the gauge starts full.
        _activeTimeMax = shotChange ? _shotChangeActiveTimeMax : _usualActiveTimeMax;
        _activeTimeRemaining = shotChange ? _shotChangeActiveTimeMax : _usualActiveTimeMax;
        _activeTimerState = EActiveTimerState.Pending;
        _activeTimeRecoverState = EActiveTimerRecoverState.Stop;
        //この指揮官が選択されているときしかショットを初期化しない
        if(DRPlayerManager.Inst.ActivePlayerCtrl != this)
        {
            return;
        }
        if(NowCmdType != DRConstant.PlayerCmdType.ActivePhaseAttack)
        {
            return;
        }
        DRPlayerActivePhaseAttackCmd cmd = NowCmd as DRPlayerActivePhaseAttackCmd;
        if (cmd)
        {
            foreach (DRShotCtrl shotCtrl in cmd.ShotCtrlList)
            {
                // Missing shot controllers, or ones without a state machine, are skipped.
                if (shotCtrl == null || shotCtrl.StateMachine == null)
                {
                    continue;
                }
                shotCtrl.StateMachine.InitShotTimeline(shotCtrl);
            }
        }
    }

    /// <summary>
    /// 空き缶アクティブゲージ設定
    /// 中央ボタンを押下していない状態を処理する
    /// </summary>
    public void VacateActiveGauge()
    {
        _activeTimeGauge = 0.0f;
        _activeTimeRemaining = 0.0f;
        _activeTimerState = EActiveTimerState.Pending;
        // Progress makes ChangeActiveTimerState pick Recover as soon as this unit stops being the
        // active player.
        _activeTimeRecoverState = EActiveTimerRecoverState.Progress;
    }

    /// <summary>
    /// アクティブゲージ復帰
    /// 中央ボタンを押下していない状態を処理する
    /// </summary>
    public void ResumeActiveGauge(float activeGauge, bool isAct)
    {
        _activeTimeGauge = activeGauge;
        // Max is reset to the usual value, and remaining is then rescaled from the given fraction,
        // e.g. 0.4 with a usual max of 5 gives 2 s.
        _activeTimeMax = _usualActiveTimeMax;
        _activeTimeRemaining = _usualActiveTimeMax;
        _activeTimerState = EActiveTimerState.Pending;
        // isAct keeps the unit ready and not recovering; otherwise it is put into recovery with
        // its icon colour restored and the selectable look hidden.
        _activeTimeRecoverState = isAct ? EActiveTimerRecoverState.Stop : EActiveTimerRecoverState.Progress;
        ConvertActiveGaugeToTimeRemaining();
        if (isAct)
        {
            SetDispSelectableEffect(true);
        }
        else
        {
            FadeOutFaceIconColor();
            SetDispSelectableEffect(false);
        }
    }

    /// <summary>
    /// ダメージを与えたときタイマー減少
    /// </summary>
    /// <param name="damage"></param>
    public void TakeDamageActiveTime(float damage)
    {
        // The new value is clamped between 0 and the usual maximum. A negative amount adds time,
        // and the gauge is divided by the current maximum, which can differ during a shot change.
        _activeTimeRemaining = Mathf.Clamp(_activeTimeRemaining - damage, 0.0f, _usualActiveTimeMax);
        _activeTimeGauge = _activeTimeRemaining / _activeTimeMax;
        RefActiveTimerSlider.value = ActiveTimeGauge;
        // Reaching the usual maximum runs one recovery step, which resets the gauge and makes the
        // unit selectable when the maximum in force is the usual one.
        if ( _activeTimeRemaining >= _usualActiveTimeMax)
        {
            CalcRecoverActiveTime();
        }
    }

    //ショットが終了した時の確認用
    public void CheckShotEnd()
    {
        if (ActiveTimeGauge <= 0.0f)
        {
           FinishActiveTimeGauge();
        }
    }

    //ゲージが0になったときの処理
    void FinishActiveTimeGauge()
    {
        // Only a positive saved value is restored; a saved 0 empties the gauge and starts recovery
        // instead.
        if (0 < _memActiveTimeRemaining)
        {
            ResetActiveTimeFromChangeShot();
        }
        else
        {
            VacateActiveGauge();
        }
        DRPlayerManager.Inst.PlayChangeUnitSpriteMove();
        // The OnAttackTimeOver message is sent to roots only while tutorials remain unfinished.
        if (!DRTutorialUtility.IsEndAllTutorial())
        {
            DRUtility.RootBroadcastMessage("OnAttackTimeOver", SendMessageOptions.DontRequireReceiver);
        }
        //チュートリアルからのコール時はActiveではないため必要
        DRActivePhaseCtrl phase = DRPhaseManager.Inst.NowPhaseCtrl as DRActivePhaseCtrl;
        // Unit selection is triggered only when the current phase controller is the active-phase
        // controller.
        if (phase)
        {
            phase.ActivePlayerSelect();
        }
        DRPlayerManager.Inst.RefActiveSliderCtrl.Show(false);
        // Cleared so that the next turn's gauge cannot end again until a new first shot has ended.
        IsFirstShotEnd = false;
    }
    #endregion
}
