/*
 * Tracks the hit combo each frame and turns combo counts into ranks, bonus item drops and UI
 * updates. Update only acts when the phase, time scales and player state allow. It then calls
 * CheckEnableHitCombo, which either resets everything once the shared gauge in DRHitComboUtility
 * is empty, or raises the rank from the count, drains the gauge and drops items flagged in
 * IsDropItem. NowHitCount and LastRank hold the values from the last pass, so only new hits and
 * new ranks trigger anything. AddDamageSkillCombo and Resume run the same rank step outside
 * Update.
 */
using UnityEngine;
using DRData;

public class DRHitComboManager : MonoBehaviour
{
    private enum DropGradeUpShotItemID
    {
        RankB = 11,
        RankA = 12,
        RankS = 13,
        RankSS = 14,
        RankSSS = 15,
    }

    private const int ComboRankCount = 5;   //5段階

    /// <summary>
    /// Rank thresholds: a count at or above entry i reaches rank i + 1. So 45 hits reach rank 2,
    /// because 20 and 40 are met and 60 is not.
    /// </summary>
    public readonly int[] ComboTargetCount = new int[] {20, 40, 60, 80, 100};  //各ランクの達成に必要なカウント数
    
    public readonly Color[] ComboLabelColor = new Color[] {
                                                           Color.white,
                                                           new Color(0.9f, 1.0f, 0.0f, 1.0f), 
                                                           Color.yellow,
                                                           new Color(1.0f, 0.75f, 0.0f, 1.0f),
                                                           new Color(1.0f, 0.5f, 0.0f, 1.0f), 
                                                           Color.red};
    /// <summary>
    /// Gauge drain factor indexed by rank value 0 to 5, hence six entries against five thresholds.
    /// </summary>
    public readonly float[] ComboBarSubSpeed = new float[] {0.005f, 0.007f, 0.008f, 0.01f, 0.015f, 0.02f};

    public GameObject RefItemDropEffectPf;

    public DRComboUIController UICtrl;
    //Bokkombo
    private int  NowHitCount;   //現在のヒットカウント
    /// <summary>
    /// While true, DecreaseGauge drains nothing.
    /// </summary>
    private bool GaugeStayValue = false;

    private bool[] IsClearComboCheck = new bool[ComboRankCount];
    /// <summary>
    /// Set by FireReady. OnFinishScene clears it, but the empty-gauge reset does not.
    /// </summary>
    private bool[] IsFireComboShot = new bool[ComboRankCount];
    /// <summary>
    /// Per-rank flags indexed by rank value minus 1. An IsDropItem entry marks a bonus drop still
    /// waiting for CheckGradeItemDrop.
    /// </summary>
    private bool[] IsDropItem = new bool[ComboRankCount];


    private DRData.EComboShotType NowRank;  // 現在のランク
    private DRData.EComboShotType LastRank; // 前回のランク(ドロップ回数を抑止する為に保持)


    private GameObject ItemDropEffect = null;

    public bool IsFireComboB
    {
        get
        {
            return IsFireComboShot[0];
        }
    }
    public bool IsFireComboA
    {
        get
        {
            return IsFireComboShot[1];
        }
    }
    public bool IsFireComboS
    {
        get
        {
            return IsFireComboShot[2];
        }
    }
    public bool IsFireComboSS
    {
        get
        {
            return IsFireComboShot[3];
        }
    }
    public bool IsFireComboSSS
    {
        get
        {
            return IsFireComboShot[4];
        }
    }
    /// <summary>
    /// Returns the live array, so callers read and can change the same flags.
    /// </summary>
    public bool[] IsFireComboArray
    {
        get
        {
            return IsFireComboShot;
        }
    }


    /// <summary>
    /// The single effect from the latest rank-up drop; the next drop despawns it first.
    /// </summary>
    private DRRecycleEffect Effect = null;

    private Transform _myTransform;

    #region Singleton
    public static DRHitComboManager Inst
    {
        get;
        private set;
    }
    #endregion

    /// <summary>
    /// Seconds left before the gauge starts draining. ResetGaugeStayTime sets it to 1 and
    /// DecreaseGauge counts it down.
    /// </summary>
    public float GaugeStayTime
    {
        get;
        private set;
    }
    /// <summary>
    /// ゲージ維持状態
    /// </summary>
    public bool IsGaugeStayValue
    {
        get
        {
            return GaugeStayValue;
        }
        set
        {
            GaugeStayValue = value;
        }
    }
    /// <summary>
    /// Set false by SetCheckFired and true by Fired or Initialize.
    /// </summary>
    public bool IsFired
    {
        get;
        private set;
    }
    public DRData.EComboShotType KeepFireType
    {
        get;
        private set;
    }

    private void Start()
    {
        // Inst is only assigned here, so it is null until Start runs.
        Inst = this;

        _myTransform = transform;
    }

    /// <summary>
    /// ヒットコンボ更新
    /// </summary>
    private void Update()
    {
        if(DRPhaseManager.Inst == null) { return; }

        //アクティブPhase以外であれば処理しない
        if (!DRHitComboUtility.IsIgnoreFeverAttack && DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active) { return; }
        //ポーズ時か!
        if (!DRHitComboUtility.IsIgnoreFeverAttack)
        {
            // A stopped time scale in any one of the four groups counts as paused.
            if (DRTime.GetTimeScale(DRTime.Group.PlayerUnit) <= 0 ||
                DRTime.GetTimeScale(DRTime.Group.PlayerShot) <= 0 ||
                DRTime.GetTimeScale(DRTime.Group.EnemyUnit) <= 0 ||
                DRTime.GetTimeScale(DRTime.Group.EnemyShot) <= 0)
            {
                return;  //タイム進行してなかったら処理しない
            }
        }

        // A player who cannot shoot freezes the combo, unless fever attacks are ignored. With no
        // active player this check passes.
        if (DRPlayerManager.Inst.ActivePlayerCtrl != null &&
                                        !DRHitComboUtility.IsIgnoreFeverAttack && 
                                        !DRPlayerManager.Inst.ActivePlayerCtrl.GetCanUseShot()) { return;}

        // The gauge UI is refreshed only when the check passes, so on a frame with an empty gauge
        // the last shown value stays.
        if (!CheckEnableHitCombo()) { return; }

        UICtrl.SetComboGauge(DRHitComboUtility.HitGauge);
    }

    /// <summary>
    /// HitCombo管理スクリプトの初期設定
    /// </summary>
    private void OnStartScene()
    {
        Initialize();
    }
    /// <summary>
    /// シーン終了時の後処理
    /// </summary>
    private void OnFinishScene()
    {
        // Clears the shared gauge, count and fever flag and every per-rank flag, including the
        // fire flags that the empty-gauge reset keeps.
        DRHitComboUtility.ResetHitGauge();
        DRHitComboUtility.ResetComboCount();
        DRHitComboUtility.SetIgnoreFeverAttack(false);
        NowHitCount = 0;
        for (int i = 0; i < ComboRankCount; ++i)
        {
            IsClearComboCheck[i] = false;
            IsFireComboShot[i] = false;
            IsDropItem[i] = false;
        }
    }

    /// <summary>
    /// ステージクリア時のリザルト開始でコンボカウンタを整える
    /// </summary>
    public void OnResultStarted()
    {
        // The count is reset before the UI call, so StartSetCounter receives 0 and hides the
        // counter.
        DRHitComboUtility.ResetComboCount();
        DRHitComboUtility.SetIgnoreFeverAttack(false);
        UICtrl.StartSetCounter(DRHitComboUtility.HitComboCount);
    }

    /// <summary>
    /// コンボゲージの減少を、維持するカウント再設定
    /// </summary>
    public void ResetGaugeStayTime()
    {
        // Gives one second, in Time.deltaTime units, before the gauge drains again.
        GaugeStayTime = 1.0f;
    }

    public void FireReady(DRData.EComboShotType type)
    {
        // Expects a rank value of 1 to 5, which maps to index 0 to 4.
        IsFireComboShot[(int)type - 1] = true;
    }

    public void AddDamageSkillCombo()
    {
        // A zero count means there is nothing to show, and NowHitCount is left as it is.
        if( DRHitComboUtility.HitComboCount == 0) {
            return;
        }
        // NowHitCount is updated here, so the next Update sees no new hits for this count and
        // skips it. Unlike UpdateComboCount, no rank label is played.
        if( NowHitCount != DRHitComboUtility.HitComboCount ) {
            NowHitCount = DRHitComboUtility.HitComboCount;
            UICtrl.StartSetCounter(NowHitCount);

            int CurrentGradRank = (int)this.NowRank;
            // Climbs from the current rank only, so the rank never drops here. For example, count
            // 65 at rank 1 passes 40 and 60, stops at 80, and gives rank 3.
            for (int i = CurrentGradRank; i < ComboRankCount; i++)
            {
                if (DRHitComboUtility.HitComboCount >= this.ComboTargetCount[i])
                {
                    this.NowRank = (DRData.EComboShotType)(i + 1);
                }
                else
                {
                    break;
                }
            }

            /* ====== ランクの上昇がある場合、次のランクのボーナスアイテムを出現させる ====== */
            if (this.NowRank != this.LastRank)
            {
                CurrentGradRank = (int)this.NowRank;
                // Only the newly reached rank is flagged, so a jump from rank 0 to rank 3 drops
                // only the rank 3 item.
                this.IsDropItem[CurrentGradRank - 1] = true;
            }
            
            //発行済みを含めコンボ演出の実行/発行指示ドロップ
            CheckGradeItemDrop();    

            this.LastRank = this.NowRank;
        }
    }

    // リジューム処理
    public void Resume()
    {
        // Restores count, gauge and stay time from saved player data. The rank is raised to match,
        // but no drop is flagged, so rank-up items are not dropped again.
        DRHitComboUtility.Resume(DRBattleResumeManager.PlayerData.ComboCount, DRBattleResumeManager.PlayerData.ComboRemainTime);
        this.GaugeStayTime = DRBattleResumeManager.PlayerData.ComboDecreaseStayTime;
        if (this.NowHitCount != DRHitComboUtility.HitComboCount)
        {
            NowHitCount = DRHitComboUtility.HitComboCount;
            UICtrl.StartSetCounter(NowHitCount);
            
            int CurrentGradRank = (int)this.NowRank;
            for (int i = CurrentGradRank; i < ComboRankCount; i++)
            {
                if (DRHitComboUtility.HitComboCount >= this.ComboTargetCount[i])
                {
                    this.NowRank = (DRData.EComboShotType)(i + 1);
                }
                else
                {
                    break;
                }
            }

            this.LastRank = this.NowRank;
            UICtrl.SetComboGauge(DRHitComboUtility.HitGauge);
        }
    }

    public void SetCheckFired(DRData.EComboShotType type)
    {
        KeepFireType = type;
        IsFired = false;
    }
    public void Fired()
    {
        IsFired = true;
    }

    public void Initialize()
    {
        // The count is reset before StartSetCounter, so the counter starts hidden and no effect is
        // spawned.
        DRHitComboUtility.ResetComboCount();
        DRHitComboUtility.SetIgnoreFeverAttack(false);
        UICtrl.Initialize();
        UICtrl.StartSetCounter(DRHitComboUtility.HitComboCount);
        IsFired = true;
    }
    public void PreRender()
    {
        // Shows the counter at 1 and the first rank label; the counter call also spawns one
        // effect.
        UICtrl.StartSetCounter(1);
        UICtrl.StartBokkombo(DRData.EComboShotType.B);
    }

    #region Private
    /// <summary>
    /// コンボ加算の処理を行うかのチェック
    /// </summary>
    private bool CheckEnableHitCombo()
    {
        // This reset runs on every frame the gauge stays at or below zero, not just once.
        if (DRHitComboUtility.HitGauge <= 0f)
        {
            OnComboGaugeBecomeEmpty();
            return false;
        }

        // Passes the rank from before this pass; UpdateComboCount raises NowRank itself.
        UpdateComboCount(DRHitComboUtility.HitComboCount, (int)NowRank);
        // The gauge drains only while enemies remain and a player is active.
        if (DREnemyManager.Inst != null && !DREnemyManager.Inst.AreAllEnemiesDead &&
            DRPlayerManager.Inst.ActivePlayerCtrl != null) 
        {
            DecreaseGauge(Time.deltaTime, (int)NowRank);
        }
        CheckGradeItemDrop();    //発行済みを含めコンボ演出の実行/発行指示ドロップ

        // Recorded last, so the next frame's UpdateComboCount reacts only to hits added after this
        // pass.
        NowHitCount = DRHitComboUtility.HitComboCount;  
        LastRank = NowRank;     //チェック用(コンボ数より次のランク判断がよほど遅くなければ常に更新可能)
        return true;
    }

    /// <summary>
    /// コンボゲージが無くなった場合の処理。
    /// </summary>
    private void OnComboGaugeBecomeEmpty()
    {
   		// The stop message is sent only while the tutorials are unfinished.
   		if( !DRTutorialUtility.IsEndAllTutorial() ) {
           DRUtility.RootBroadcastMessage("OnPlayerComboStop", SendMessageOptions.DontRequireReceiver);                
        }

        NowHitCount = 0;

        DRHitComboUtility.ResetComboCount();
        // Clears the check and drop flags but leaves IsFireComboShot as it is.
        for (int i = 0; i < ComboRankCount; ++i)
        {
            IsClearComboCheck[i] = false;
            IsDropItem[i] = false;
        }

        // Rank returns to 0, so the next climb starts from the first threshold.
        LastRank = NowRank = 0;
    }

    /// <summary>
    /// コンボカウンタ更新関連の処理を実行する実処理
    /// </summary>
    private void UpdateComboCount(int hitComboCount, int currentComboRank)
    {
        // With no new hits since the last pass, there is no counter update and no rank change.
        if (hitComboCount <= this.NowHitCount) { return; }
        UICtrl.StartSetCounter(hitComboCount);
        // At the top rank the counter still updates, but there is no higher rank to climb to.
        if (currentComboRank >= ComboRankCount) { return; }

        for (int i = currentComboRank; i < ComboRankCount; i++)
        {
            if (hitComboCount >= this.ComboTargetCount[i])
            {
                this.NowRank = (DRData.EComboShotType)(i + 1);
            }
            else
            {
                break;
            }
        }

        /* ====== ランクの上昇がある場合、次のランクのボーナスアイテムを出現させる ====== */
        if (this.NowRank != this.LastRank)
        {
            currentComboRank = (int)this.NowRank;
            this.IsDropItem[currentComboRank - 1] = true;
            // The label shows only the new rank; ranks skipped on the way get no label.
            UICtrl.StartBokkombo(this.NowRank);
        }
    }

    private void DecreaseGauge(float deltaTime, int currentComboRank)
    {
        if (IsGaugeStayValue) { return; }
        // dt is the part of this frame left after the stay time runs out. It is negative while the
        // gauge is still holding.
        var dt = deltaTime - this.GaugeStayTime;
        this.GaugeStayTime -= deltaTime;

        if (dt > 0f)
        {
            this.GaugeStayTime = 0f;
            // The count is capped at the last threshold of 100. Example: stay time 0.01, frame
            // 0.016, count 45, rank 2 gives dt = 0.006 and sub = 0.006 × (0.01 + 45 × 0.008) ×
            // magni ≈ 0.00222 × magni.
            var count = DRHitComboUtility.HitComboCount > this.ComboTargetCount[ComboRankCount - 1] ? this.ComboTargetCount[ComboRankCount - 1] : DRHitComboUtility.HitComboCount;
            // Relies on an active player, which the caller checks before draining.
            var magni = DRPlayerManager.Inst.ActivePlayerCtrl.SupportSkillCtrl.GetComboGaugeDecrementRate();
            var sub = dt * (0.01f + count * this.ComboBarSubSpeed[currentComboRank]) * magni;
            DRHitComboUtility.CalculateHitGaugeValue(-sub);
        }
    }

    /// <summary>
    /// ランク上昇時のボーナスアイテムドロップの実処理。
    /// </summary>
    private void CheckGradeItemDrop()
    {
        // Each flagged rank's flag is cleared before its drop, so each flag yields one drop.
        for (int i = 0; i < ComboRankCount; ++i)
        {
            if (!IsDropItem[i]) { continue; }
            IsDropItem[i] = false;   // 一旦発行予定のドロップを無効化する

            //>ランクを上昇させるドロップ
            DropGradeUpShotItem((DRData.EComboShotType)(i + 1));
        }
    }

    /// <summary>
    /// コンボランク上昇時にボーナスアイテムをドロップ処理
    /// </summary>
    /// <param name="grade">新ランク</param>
    protected void DropGradeUpShotItem(DRData.EComboShotType grade)
    {
        long itemID;

        // Each rank picks its own drop id; any value not listed, SSS included, takes the default
        // one.
        switch (grade)
        {
            case DRData.EComboShotType.B:
                itemID = 5011001L;
                break;
            case DRData.EComboShotType.A:
                itemID = 5012001L;
                break;
            case DRData.EComboShotType.S:
                itemID = 5013001L;
                break;
            case DRData.EComboShotType.SS:
                itemID = 5014001L;
                break;
            default:
                itemID = 5015001L;
                break;
        }
        /* ====== ランク毎のクエストアイテムIDを取得 ====== */
        DRData.DRDataDrop spcItem = DRData.DRDataManager.Instance.UnitManager.GetDrop(itemID);

        /* ====== アイテムの生成/ドロップ処理 ====== */
        DRRecycleItem item = DRObjectRecycleManager.Inst.GetItemObject();
        item.MyTransform.parent = DRBattleUtility.Inst.RefItemParentTrans;
        // The item is placed at a fixed local position under the shared item parent.
        item.MyTransform.localPosition = new Vector3(-11.0f, 0.0f, 9.0f);
        item.InitSettingItem(null, spcItem);

        if (!DRTutorialUtility.IsEndAllTutorial())
        {
            DRUtility.RootBroadcastMessage("OnDropGreadShot", SendMessageOptions.DontRequireReceiver);
        }


        // Only one rank-up effect exists at a time, since the previous one is despawned before the
        // next is taken.
        if(Effect != null) {
        			Effect.Despawn();
					Effect = null;
		}
        Effect = DRObjectRecycleManager.Inst.GetComboShotEffect(
                    grade == DRData.EComboShotType.SSS ?
                                             DRObjectRecycleManager.ComboShotEffectID.ChargeMaxEffect : 
                                             DRObjectRecycleManager.ComboShotEffectID.ChargeEffect);

        Effect.Setup( DRTime.Group.Other,
                              _myTransform,
                              _myTransform.position );
        // Raised 15 units on local y after Setup places it at this object.
        Effect.MyTransform.localPosition += Vector3.up * 15.0f;
        Effect.MyTransform.localScale = Vector3.one;
        Effect.Play( false );
    }

    #endregion
}
