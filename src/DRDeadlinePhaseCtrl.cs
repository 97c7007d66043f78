/*
 * Runs the deadline penalty of a battle as a state machine of eight states indexed by
 * DRConstant.DeadlinePhaseState. OnEnable enters CheckType, broadcasts OnDeadlineStarted, and
 * records the deadline in the clear-condition manager and the action log. CheckType freezes enemy
 * shots and items and skips to Idle if no enemy has appeared. Otherwise DeadlineWordIn shows the
 * banner, EnemyAttack plays hit effects on the players, and PlayerDamagePop applies the clamped
 * wave damage. From there PlayerDead hands off to a continue phase, while PlayerMove pushes
 * enemies and background back and then either summons a boss helper through EnemyCallHelper or
 * finishes. Non-fatal finishes start the wait phase, save a Deadline resume point once tutorials
 * are done, broadcast OnDeadlineFinished and return to Idle.
 */
using DRData;
using UnityEngine;

public class DRDeadlinePhaseCtrl : DRPhaseCtrlBase
{
	[SerializeField]
	DRBackgroundMove RefBgMove;
	[SerializeField]
	GameObject RefEffectPf;

    /// <summary>
    /// PlayerDamagePop zeroes this label and then sets it to the clamped damage.
    /// </summary>
    public DRPlayerDamageLabel RefDamageLabel;
	
	DRStateMachine<DRDeadlinePhaseCtrl> StateMachine;
	/// <summary>
	/// Indexed by casting DeadlinePhaseState to int, so the order of the Add calls must match that
	/// enum's values.
	/// </summary>
	System.Collections.Generic.List<DRState<DRDeadlinePhaseCtrl>> StateList;

    void Awake()
    {
        // Called from both Awake and OnEnable; the null check turns the second call into a no-op.
        InitializeStateMachine();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        InitializeStateMachine();

        // ステート変更
        StateMachine.ChangeState(StateList[(int)DRConstant.DeadlinePhaseState.CheckType]);

        DRUtility.RootBroadcastMessage("OnDeadlineStarted", SendMessageOptions.DontRequireReceiver);

        DRBattleUtility.Inst.SpecialClearConditionManager.Deadline();
        DRTemporaryGameData.DRActionLogData.AddDeadLineCount(DRPhaseManager.Inst.NowWaveData.ID);

        DRPlayerManager.Inst.RefPlayerFaceIconCtrl.SetPhase(DRPlayerFaceIconCtrl.PhaseType.WaitPhase);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Hides the phase UI when the controller is disabled, whichever state last showed it.
        NGUITools.SetActive(RefPhaseUIObj, false);
    }

    protected override void Update()
    {
        StateMachine.Update();

        // フェーズチェンジ
        ChangeNextWaveState();
    }
	
	/// <summary>
	/// ステートマシーン初期化処理
	/// </summary>
	void InitializeStateMachine()
	{
		// 初回のみ
		if (this.StateMachine == null)
		{
			this.StateMachine = new DRStateMachine<DRDeadlinePhaseCtrl>(this);
			this.StateList = new System.Collections.Generic.List<DRState<DRDeadlinePhaseCtrl>>();

			this.StateList.Add(new DRStateIdle());
			this.StateList.Add(new DRStateCheckType());
			this.StateList.Add(new DRStateDeadlineWordIn());
			this.StateList.Add(new DRStateEnemyAttack());
			this.StateList.Add(new DRStatePlayerDamagePop());
			this.StateList.Add(new DRStatePlayerMove());
            this.StateList.Add(new DRStateEnemyCallHelper());
            this.StateList.Add(new DRStatePlayerDead());
		}
	}
	
	/// <summary>
	/// アイドルステート
	/// </summary>
	private class DRStateIdle : DRState<DRDeadlinePhaseCtrl>
	{
		public DRStateIdle() : base((int)DRConstant.DeadlinePhaseState.Idle, DRConstant.DeadlinePhaseState.Idle.ToString())
		{
		}

		public override void Enter(DRDeadlinePhaseCtrl owner)
		{
			base.Enter(owner);
            // Runs every time Idle is entered, which ends every path, including the no-enemy skip
            // from CheckType.
            DREnemyManager.Inst.OnDeadlineReturnToStartlineEnemyFinished();

        }
	}

	/// 判定ステート
	private class DRStateCheckType : DRState<DRDeadlinePhaseCtrl>
	{
		public DRStateCheckType() : base((int)DRConstant.DeadlinePhaseState.CheckType, DRConstant.DeadlinePhaseState.CheckType.ToString())
		{
		}

		public override void Enter(DRDeadlinePhaseCtrl owner)
		{
			base.Enter(owner);

			// 適当な徹底抗戦処理
			DRBattleUtility.Inst.ClearAllShots();

            // 敵の弾時間停止
            DRTime.SetTimeScale(DRTime.Group.EnemyShot, 0f);
            // アイテム時間停止
            DRTime.SetTimeScale(DRTime.Group.Item, 0f);
            DREnemyManager.Inst.SetDefaultFace(false);
            DREnemyBarrierManager.Inst.AllReset();
            // No enemy has appeared this wave, so the state goes straight to Idle and skips
            // banner, damage and movement.
            if (DREnemyManager.Inst.WaveInfo.AppearedCount <= 0)
            {
                owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.DeadlinePhaseState.Idle]);
                return;
            }

            // Both transitions are made from inside Enter.
            owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.DeadlinePhaseState.DeadlineWordIn]);
		}
	}
	
	/// デッドラインワードステート
	private class DRStateDeadlineWordIn : DRState<DRDeadlinePhaseCtrl>
	{
		private float WaitTime = 0f;
		
		public DRStateDeadlineWordIn() : base((int)DRConstant.DeadlinePhaseState.DeadlineWordIn, DRConstant.DeadlinePhaseState.DeadlineWordIn.ToString())
		{
		}

		public override void Enter(DRDeadlinePhaseCtrl owner)
		{
			base.Enter(owner);
			WaitTime = 0f;
			
			// Fades out the enemy fever BGM and plays the deadline SE while the phase UI is shown.
			SysGame.Sound.StopBGM("BGM_Battle_Fever_Enemy", SysSound.FadeTimeType.Middle);
			SysGame.Sound.PlaySE("SE_Btl_UI_Deadline");
            NGUITools.SetActive(owner.RefPhaseUIObj, true);
        }

		public override void Update(DRDeadlinePhaseCtrl owner)
		{
			base.Update(owner);
			
			this.WaitTime += Time.deltaTime;
			// Switches on the first update whose accumulated time reaches 0.2 s.
			if (this.WaitTime < 0.2f) return;
			
			owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.DeadlinePhaseState.EnemyAttack]);
		}
	}
	
	/// 敵攻撃ステート
	private class DRStateEnemyAttack : DRState<DRDeadlinePhaseCtrl>
	{
		private float WaitTime = 0f;
		
		public DRStateEnemyAttack() : base((int)DRConstant.DeadlinePhaseState.EnemyAttack, DRConstant.DeadlinePhaseState.EnemyAttack.ToString())
		{
		}

		public override void Enter(DRDeadlinePhaseCtrl owner)
		{
			base.Enter(owner);
			WaitTime = 0f;

			// Starts the enemies' deadline attack; effects and damage follow once 0.8 s have
			// passed in Update.
			DREnemyManager.Inst.OnDeadlineDamageStart();
		}

		public override void Update(DRDeadlinePhaseCtrl owner)
		{
			base.Update(owner);
			
			this.WaitTime += Time.deltaTime;
			if (this.WaitTime < 0.8f) return;

            // If the attack left no enemy alive, no hit effects are shown.
            if (DREnemyManager.Inst.AreAllEnemiesDead)
            {
                owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.DeadlinePhaseState.PlayerDamagePop]);
                return;
            }

            // デッドライン時の演出
            int[] appearedEnemyClassNum = new int[(int)DRConstant.EnemyRoll.Max];
            DREnemyManager instance = DREnemyManager.Inst;
            for (int k = 0; k < instance.WaveInfo.AppearedInfos.Count; k++)
            {
                if (instance.WaveInfo.AppearedInfos[k] == null) continue;
                switch(instance.WaveInfo.AppearedInfos[k].Ctrl.EnemyUnitData.Class)
                {
                    case EClass.Knight:
                        appearedEnemyClassNum[(int)DRConstant.EnemyRoll.BalancedAttacker]++;
                        break;
                    case EClass.Beast:
                    case EClass.Golem:
                        appearedEnemyClassNum[(int)DRConstant.EnemyRoll.SpeedAttacker]++;
                        break;
                    case EClass.Wizard:
                    case EClass.Dragon:
                        appearedEnemyClassNum[(int)DRConstant.EnemyRoll.MagicAttacker]++;
                        break;
                }
            }
            float totalEnemyNum = appearedEnemyClassNum[(int)DRConstant.EnemyRoll.BalancedAttacker]
                        + appearedEnemyClassNum[(int)DRConstant.EnemyRoll.SpeedAttacker]
                        + appearedEnemyClassNum[(int)DRConstant.EnemyRoll.MagicAttacker];
            // Six slots; after shuffling, numbers[i] picks both the pose entry and the player that
            // the i-th effect is placed from.
            int[] numbers = new int[] { 0, 1, 2, 3, 4, 5 };
            string hitStr = string.Empty;
            string hitPlusStr = string.Empty;
            float I_size = 1f;

            // Both the hit effect and the add-on effect use the "_04" suffix, and add-on particles
            // are scaled by the Super damage-level size.
            hitStr = "_04";
            hitPlusStr = "_04";
            // エフェクトサイズ
            I_size = DRUtility.GetDamageAttributeEffectSize(DRConstant.DamageEffectLevel.Super);


            //ランダムの場を作るための、全オブジェクト番号
            for (int i = 0; i < numbers.Length; i++)
            {

                // Swaps each position with a random position drawn from the whole array.
                int rand = UnityEngine.Random.Range(0, numbers.Length);
                int tmp = numbers[i];
                numbers[i] = numbers[rand];
                numbers[rand] = tmp;
            }


            // Splits the six slots by each role's share of the counted enemies. For example, 1
            // Knight and 4 Wizards give 1/5×6 = 1.2 balanced, 0 speed and 4/5×6 = 4.8 magic.
            float balancedNum = (appearedEnemyClassNum[(int)DRConstant.EnemyRoll.BalancedAttacker] / totalEnemyNum) * numbers.Length;
            float speedNum = (appearedEnemyClassNum[(int)DRConstant.EnemyRoll.SpeedAttacker] / totalEnemyNum) * numbers.Length;
            float magicNum = (appearedEnemyClassNum[(int)DRConstant.EnemyRoll.MagicAttacker] / totalEnemyNum) * numbers.Length;

            // もし0.0～1.0の間なら1を足す
            if (balancedNum < 1.0f && balancedNum > 0.0f)
            {
                balancedNum += 1.0f;
            }
            if (speedNum < 1.0f && speedNum > 0.0f)
            {
                speedNum += 1.0f;
            }
            if (magicNum < 1.0f && magicNum > 0.0f)
            {
                magicNum += 1.0f;
            }

            // 一番高い数値を覚えておく
            int max_role = (int)DRConstant.EnemyRoll.BalancedAttacker;
            float max_num = 0;
            if (max_num < balancedNum)
            {
                max_num = balancedNum;
                max_role = (int)DRConstant.EnemyRoll.BalancedAttacker;
            }

            if (max_num < speedNum)
            {
                max_num = speedNum;
                max_role = (int)DRConstant.EnemyRoll.SpeedAttacker;
            }

            if (max_num < magicNum)
            {
                max_num = magicNum;
                max_role = (int)DRConstant.EnemyRoll.MagicAttacker;
            }

            // キャラクター出現確定数計算
            int fill_up = 0;
            // Sum of the truncated shares; with 1.2 and 4.8 this is 1 + 4 = 5.
            fill_up += (int)balancedNum;
            fill_up += (int)speedNum;
            fill_up += (int)magicNum;

            // 余りが出た場合、一番高い数値に余った分をすべて乗せる
            if (fill_up < numbers.Length)
            {
                for (int i = 0; i < numbers.Length; i++)
                {
                    switch (max_role)
                    {
                        case (int)DRConstant.EnemyRoll.BalancedAttacker:
                            balancedNum += 1;
                            break;

                        case (int)DRConstant.EnemyRoll.SpeedAttacker:
                            speedNum += 1;
                            break;

                        case (int)DRConstant.EnemyRoll.MagicAttacker:
                            magicNum += 1;
                            break;
                    }
                    fill_up++;

                    if (fill_up == numbers.Length) break;
                }
            }

            // 確定 処理し易くする為にint
            appearedEnemyClassNum[(int)DRConstant.EnemyRoll.BalancedAttacker] = (int)balancedNum;
            appearedEnemyClassNum[(int)DRConstant.EnemyRoll.SpeedAttacker] = (int)speedNum;
            appearedEnemyClassNum[(int)DRConstant.EnemyRoll.MagicAttacker] = (int)magicNum;


            // 攻撃ポーズ
            string[] play_id = new string[(int)DRConstant.PlayerID.Max];
            // Assigns poses in Balanced, Speed, Magic order from the counts. For example, 1
            // balanced and 5 magic give one "_slash_xx" followed by "_magic_xx". Once the counts
            // run out, the else branch still yields "_magic_xx".
            for (int i = 0; i < play_id.Length; i++)
            {
                if (appearedEnemyClassNum[(int)DRConstant.EnemyRoll.BalancedAttacker] > 0)
                {
                    play_id[i] = "_slash_xx";
                    appearedEnemyClassNum[(int)DRConstant.EnemyRoll.BalancedAttacker]--;
                }
                else if (appearedEnemyClassNum[(int)DRConstant.EnemyRoll.SpeedAttacker] > 0)
                {
                    play_id[i] = "_blow_xx";
                    appearedEnemyClassNum[(int)DRConstant.EnemyRoll.SpeedAttacker]--;
                }
                else
                {
                    play_id[i] = "_magic_xx";
                    appearedEnemyClassNum[(int)DRConstant.EnemyRoll.MagicAttacker]--;
                }
            }

            string effectIdStr = "Effect/10_damge/eff_10_000";
            // Layer given to every particle object of both spawned effects.
            int LayerNum = 11;

            DRPlayerManager instancePlayer = DRPlayerManager.Inst;
            for (int i = 0; i < instancePlayer.RefPlayerCtrls.Length; i++)
            {
                // The path is the prefix plus pose plus suffix, such as
                // ".../eff_10_000_slash_xx_04". The effect keeps the chosen player's y, takes x =
                // -5 + 2i (i = 0, 1, 2 gives -5, -3, -1) and z = -9, and is destroyed after 2 s.
                GameObject loadFirstEffectObj = (GameObject)Resources.Load(effectIdStr + play_id[numbers[i]] + hitStr);
                GameObject viewEffObj = DRUtility.Instantiate(loadFirstEffectObj, DRBattleUtility.Inst.RefSkill3DParentObj.transform);
                Vector3 tmpEffectPos = instancePlayer.RefPlayerCtrls[numbers[i]].transform.localPosition;
                tmpEffectPos.x = -5f + i * 2;
                tmpEffectPos.z = -9f;
                viewEffObj.transform.localPosition = tmpEffectPos;
                ParticleSystem[] findEffectPSs = viewEffObj.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem fEffPs in findEffectPSs)
                {
                    fEffPs.gameObject.layer = LayerNum;
                }
                Destroy(viewEffObj, 2f);


                // The add-on effect sits at the same spot with each particle's start size
                // multiplied by I_size, and is also destroyed after 2 s.
                GameObject loadFirstPlusEffectObj = (GameObject)Resources.Load(effectIdStr + "_add_vd" + hitPlusStr);
                GameObject viewPlusEffObj = DRUtility.Instantiate(loadFirstPlusEffectObj, DRBattleUtility.Inst.RefSkill3DParentObj.transform);
                Vector3 tmpPlusEffectPos = instancePlayer.RefPlayerCtrls[numbers[i]].transform.localPosition;
                tmpPlusEffectPos.x = -5f + i * 2;
                tmpPlusEffectPos.z = -9f;
                viewPlusEffObj.transform.localPosition = tmpPlusEffectPos;
                ParticleSystem[] findPlusEffectPSs = viewPlusEffObj.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem fEffPs in findPlusEffectPSs)
                {
                    fEffPs.gameObject.layer = LayerNum;
                    fEffPs.startSize = fEffPs.startSize * I_size;
                }
                Destroy(viewPlusEffObj, 2f);
            }
			owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.DeadlinePhaseState.PlayerDamagePop]);
		}
	}

    /// プレイヤーダメージポップステート
    private class DRStatePlayerDamagePop : DRState<DRDeadlinePhaseCtrl>
    {
        public DRStatePlayerDamagePop() : base((int)DRConstant.DeadlinePhaseState.PlayerDamagePop, DRConstant.DeadlinePhaseState.PlayerDamagePop.ToString())
        {
        }

        public override void Enter(DRDeadlinePhaseCtrl owner)
        {
            base.Enter(owner);

            // 全滅した場合はダメージポップしない
            if (DREnemyManager.Inst.AreAllEnemiesDead)
            {
                // With every enemy dead, no damage is applied or shown, and the next state depends
                // only on current HP.
                var nextId = DRPlayerManager.Inst.PlayerHP <= 0 ? (int)DRConstant.DeadlinePhaseState.PlayerDead : (int)DRConstant.DeadlinePhaseState.PlayerMove;
                owner.StateMachine.ChangeState(owner.StateList[nextId]);
                return;
            }

            int damage = DRPhaseManager.Inst.NowWaveData.DeadlineDamage;
            
            // ダメージ算出
            damage = DRDamageUtility.DeadlineDamage(damage);
            
            // プレイヤーのダメージの上限、下限
            if (damage > DRConstant.MaxPlayerDamageValue){
                damage = DRConstant.MaxPlayerDamageValue;
            }
            else if(damage < -DRConstant.MaxPlayerDamageValue){
                damage = -(DRConstant.MaxPlayerDamageValue);
            }
            DRPlayerManager.Inst.OnDeadlineDamageStart(damage);
            
            owner.RefDamageLabel.SetDamageNumZero();
            owner.RefDamageLabel.SetDamage(damage);

            // HP at or below 0 after the damage leads to PlayerDead; otherwise the state is
            // PlayerMove.
            var nextStateId = DRPlayerManager.Inst.PlayerHP <= 0 ? (int)DRConstant.DeadlinePhaseState.PlayerDead : (int)DRConstant.DeadlinePhaseState.PlayerMove;
            owner.StateMachine.ChangeState(owner.StateList[nextStateId]);
        }
    }

    /// プレイヤー移動ステート
    private class DRStatePlayerMove : DRState<DRDeadlinePhaseCtrl>
    {
        private float WaitTime = 0f;
        /// <summary>
        /// Cached in Enter before the early return, so Update can use it on every path.
        /// </summary>
        private DREnemyManager EnemyManager;

        public DRStatePlayerMove() : base((int)DRConstant.DeadlinePhaseState.PlayerMove, DRConstant.DeadlinePhaseState.PlayerMove.ToString())
        {
        }

        public override void Enter(DRDeadlinePhaseCtrl owner)
        {
            base.Enter(owner);

            WaitTime = 0f;
            // Reset here because the state object is reused across deadlines.
            IsMoveCenter = true;
			
            EnemyManager = DREnemyManager.Inst;
            //もう、敵がいない場合は移動しない
            if(EnemyManager.AreAllEnemiesDead)
            {
                return;
            }
			
			// If UpEndCtrl is null, CheckWaveMove(true) runs before DeadlineBackValue reads it.
			// Enemies and background then move back by the same distance.
			if (DREnemyManager.Inst.UpEndCtrl == null)
			{
				DREnemyManager.Inst.CheckWaveMove(true);
			}
            float backMoveDistance = DRUtility.DeadlineBackValue(DREnemyManager.Inst.UpEndCtrl);
            EnemyManager.SetDeadLineMoveCmd(backMoveDistance);
            
            owner.RefBgMove.enabled = true;
            owner.RefBgMove.StartDeadLineMove(backMoveDistance);

            // マンゴを後ろへ下げる命令
            var pCtrl = DRPlayerManager.Inst;
            for (int i = 0; i < pCtrl.RefPlayerCtrls.Length; ++i)
            {
                // Null player entries are skipped.
                if (pCtrl.RefPlayerCtrls[i] == null) continue;
                pCtrl.RefPlayerCtrls[i].OnDeadlineDamageStart();
            }
			
			DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.L));					
			
			effectObj = DRUtility.Instantiate(owner.RefEffectPf, DRBattleUtility.Inst.RefDemoParent.transform);
		}

        /// <summary>
        /// Stays true until the 0.8 s step runs, so that step happens once per Enter.
        /// </summary>
        private bool IsMoveCenter = true;
        private GameObject effectObj;
        
        public override void Update(DRDeadlinePhaseCtrl owner)
        {
            base.Update(owner);
			
            // 全滅している
			if (EnemyManager.AreAllEnemiesDead)
			{
                if (effectObj != null) Destroy(effectObj);
                effectObj = null;

				DRPhaseManager.Inst.StartWaitPhase();

				// チュートリアル終了
				if(DRTutorialUtility.IsEndAllTutorial() == true)
				{
					// リトライ成功の記録更新
					DRBattleResumeManager.Save(DRConstant.BattleResumeType.Deadline);
				}

				DRUtility.RootBroadcastMessage("OnDeadlineFinished", SendMessageOptions.DontRequireReceiver);
				owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.DeadlinePhaseState.Idle]);
                NGUITools.SetActive(owner.RefPhaseUIObj, false);
                return;

			}
            this.WaitTime += Time.deltaTime;

            // 0.8秒待って、敵をスタート位置へ移動
            if(IsMoveCenter && this.WaitTime > 0.8f)
            {
                EnemyManager.SetDefaultPosMoveCmd();
                EnemyManager.FeverSkillEnd();

                IsMoveCenter = false;
            }
           
            // Finishing needs at least 2 s to have passed, and then waits while
            // IsMoveDeadlineDefaultPosX is true.
            if (this.WaitTime < 2f)return;
            
			if (EnemyManager.IsMoveDeadlineDefaultPosX) return;

			// 待ち時間少し取って終わる（格好つけ）
            // ヘルパーを召喚するか？
            // ボス生存 && 欠損補充(ヘルパー未召喚) && ボス配置場所へ戻った
            if(DRPhaseManager.Inst.NowWaveData.Type == EWaveType.Boss &&
                EnemyManager.WaveInfo.IsSurviveBoss &&
                EnemyManager.WaveInfo.IsFillUpEnemy &&
                EnemyManager.IsBossHelperPlace == true)
            {
                // ボスコントローラ
                for(int i = 0; i < EnemyManager.WaveInfo.BossInfos.Count; i++)
                {
                    if(EnemyManager.WaveInfo.BossInfos[i].IsFillUp)
                    {
                        // 援護エフェクト
                        EnemyManager.WaveInfo.BossInfos[i].AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillActionSupport, false);

                        SysGame.Sound.PlayVoiceEnemy("VO_Enm_ComeOn", EnemyManager.WaveInfo.BossInfos[i].RefModelObject, EnemyManager.WaveInfo.BossInfos[i].EnemyUnitData, EnemyManager.WaveInfo.BossInfos[i].EnemyBattleInfo.EnemyUnit.SortOrder);

                        GameObject gObj = DRUtility.Instantiate(EnemyManager.RefBossHelperEffectPf, DRBattleUtility.Inst.RefSkill3DParentObj.transform);
                        // 位置設定
                        gObj.transform.localPosition = EnemyManager.WaveInfo.BossInfos[i].transform.localPosition;
                        // 削除
                        Destroy(gObj, 3f);
                    }
                }
                // The phase UI is hidden here; the finish then happens in EnemyCallHelper once the
                // helper is created.
                NGUITools.SetActive(owner.RefPhaseUIObj, false);
                owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.DeadlinePhaseState.EnemyCallHelper]);
                return;
            }

            // 以下、ヘルパー召喚するかどうかの判定に漏れた場合

            if (effectObj != null) Destroy(effectObj);
            effectObj = null;

			DRPhaseManager.Inst.StartWaitPhase();

			// チュートリアル終了
			if(DRTutorialUtility.IsEndAllTutorial() == true)
			{
				// リトライ成功の記録更新
				DRBattleResumeManager.Save(DRConstant.BattleResumeType.Deadline);
			}

			DRUtility.RootBroadcastMessage("OnDeadlineFinished", SendMessageOptions.DontRequireReceiver);
			owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.DeadlinePhaseState.Idle]);
            NGUITools.SetActive(owner.RefPhaseUIObj, false);
        }
    }

    /// 敵ヘルパー呼ぶ対応ステート
    private class DRStateEnemyCallHelper : DRState<DRDeadlinePhaseCtrl>
    {
        private GameObject SupObj;

        public DRStateEnemyCallHelper() : base((int)DRConstant.DeadlinePhaseState.EnemyCallHelper, DRConstant.DeadlinePhaseState.EnemyCallHelper.ToString())
        {
        }

        public override void Enter(DRDeadlinePhaseCtrl owner)
        {
            base.Enter(owner);

            // Starts helper creation; Update polls IsCreateHelper until it turns false.
            DREnemyManager.Inst.CreateBossHelper();
        }

        public override void Update(DRDeadlinePhaseCtrl owner)
        {
            base.Update(owner);

            // 召喚終了判定
            if (!DREnemyManager.Inst.IsCreateHelper)
            {
                DRPhaseManager.Inst.StartWaitPhase();

                // チュートリアル終了
                if (DRTutorialUtility.IsEndAllTutorial() == true)
                {
                    // リトライ成功の記録更新
                    DRBattleResumeManager.Save(DRConstant.BattleResumeType.Deadline);
                }

                DRUtility.RootBroadcastMessage("OnDeadlineFinished", SendMessageOptions.DontRequireReceiver);
                owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.DeadlinePhaseState.Idle]);
            }
        }
    }

    /// プレイヤーが死んだステート
    private class DRStatePlayerDead : DRState<DRDeadlinePhaseCtrl>
    {
        private float WaitTime = 0f;

        public DRStatePlayerDead() : base((int)DRConstant.DeadlinePhaseState.PlayerDead, DRConstant.DeadlinePhaseState.PlayerDead.ToString())
        {
        }

        public override void Enter(DRDeadlinePhaseCtrl owner)
        {
            base.Enter(owner);
            WaitTime = 0f;

			for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++)
			{
				// Every player controller dies, and the camera shakes.
				DRPlayerManager.Inst.RefPlayerCtrls[i].Dead();
			}
			DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.L));					
        }

        public override void Update(DRDeadlinePhaseCtrl owner)
        {
            // コンテニューへ
            this.WaitTime += Time.deltaTime;

            // Waits 1.5 s before handing off to a continue phase.
            if (this.WaitTime < 1.5f)
            {
                return;
            }

            DRDataTutorial tutorial = DRDataManager.Instance.MiscManager.Tutorial;
            // The tutorial flag from the data manager selects either the normal continue phase or
            // the tutorial continue phase.
            if (tutorial.IsFinishedTutorial == true)   // チュートリアル終了
            {
                // ゲームオーバー
                DRPhaseManager.Inst.StartContinuePhase();
            }
            else
            {
                // チュートリアルゲームオーバー
                DRPhaseManager.Inst.StartTutorialContinuePhase();
            }
            owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.DeadlinePhaseState.Idle]);
            NGUITools.SetActive(owner.RefPhaseUIObj, false);
        }
    }
}
