/*
 * Runs a scripted battle tutorial on top of a tutorial base class by switching battle state and
 * advancing the script when battle events arrive. Helper methods change input, unit gauges, enemy
 * invincibility, damage popup tweens and where the dialog arrow points. Each Wait or
 * SetTutorialEvent method arms a private flag. The matching public On handler clears that flag and
 * calls NextTutorial, so one arming advances the script once. A second group of NeedResetBy flags
 * sends a player mistake (timer over, enemy skill, combo stop, enemy fever) into the tutorial
 * continue phase, and OnTutorialContinueFinished undoes that lock and refills enemy HP.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DRData;

/// <summary>
/// Keeps references to the battle managers and many private one-shot flags. awakeFlg is set to true
/// in OnBattleStartStarted, before the check that decides whether a tutorial starts.
/// </summary>
public class DRBattleTutorial : DRTutorialStarter
{
	//awakeの処理が終了したかどうか
	public bool awakeFlg = false;

	//敵の出現マネージャー
	public DRIntroductionWaveManager	RefIntroductionWaveManager	= null;

	// プレイヤー管理クラスのリファレンス
	public DRPlayerManager	RefPlayerManager	= null;

	// 敵管理クラスのリファレンス
	public DREnemyManager	RefEnemyManager		= null;
	
	//WavePhaseCrtrlリファレンス
	public DRNextWavePhaseCtrl RefWavePhaseCtrl = null;

	//StandbyPhaseリファレンス
	public DRStandbyPhaseCtrl RefStandbyPhase = null;

	// 背景管理クラスのリファレンス
	public DRBGCtrl			RefBGCtrl			= null;

	// プレイヤースキルウィンドウビュー管理クラスのリファレンス
	public DRPlayerSkillWindow	RefPlayerSkillWindow	= null;

	// フェーズマネージャ管理クラスのリファレンス
	public DRPhaseManager	RefPhaseManager			= null;

	// ウェートアイコンオブジェクト
	public GameObject		RefUnitWaitCommand		= null;

	// ボス戦::敵撃破報酬コンボ管理クラスのリファレンス
	public DRHitComboManager	RefComboManager			= null;

	//キャラセレクト時のハイライト
	public GameObject		RefSelectHighlights			= null;

	//チュートリアルコンティニューのリファレンス
	public DRTutorialContinuePhaseCtrl	RefTutorialContinue	= null;

	/// <summary>
	/// Indexed by player slot in SetPlayerIconCopy. ActiveHelperUnit passes slot 5, so the list
	/// needs at least six entries when that method runs.
	/// </summary>
	public List<GameObject> RefUnitIcons = null;

	/// <summary>
	/// Its local position is added to each spawned icon copy whose local y is zero or above.
	/// </summary>
	public GameObject RefSpriteFace;

	/// <summary>
	/// Determines if is wait next phase animation start
	/// </summary>
	private bool IsWaitNextPhaseAnimationStart	= false;

	/// <summary>
	/// Determines if is wait standby phase finish
	/// </summary>
	private bool IsWaitStandbyPhaseFinish		= false;

	/// <summary>
	/// Determines if is wait deadline draw
	/// </summary>
	private bool IsWaitDeadlineDraw				= false;

	/// <summary>
	/// Determines if is wait deadline damage animation finish
	/// </summary>
	private bool IsWaitDeadlineDamageAnimationFinishe	= false;

	/// <summary>
	/// Determines if is wait deadline damage animation start
	/// </summary>
	private bool IsWaitDeadlineDamageAnimationStart	= false;

	/// <summary>
	/// Determines if is wait start wait phase 
	/// </summary>
	private bool IsWaitStartWaitPhase			= false;

	/// <summary>
	/// Determines if is wait enemy take damage 
	/// </summary>
	private bool IsWaitEnemyTakeDamage			= false;

	/// <summary>
	/// Determines if is wait enemy dead
	/// </summary>
	private bool IsWaitEnemyDead				= false;

	/// <summary>
	/// Determines if is wait enemy skill start
	/// </summary>
	private bool IsWaitEnemySkillStart			= false;
	
	/// <summary>
	/// Determines if is wait enemy skill finished
	/// </summary>
	private bool IsWaitEnemySkillFinished		= false;
	
	/// <summary>
	/// Determines if is check wait skill enemy dead
	/// </summary>
	private bool IsCheckWaitSkillEnemyDead		= false;

	/// <summary>
	/// Determines if is wait drop great shot item
	/// </summary>
	private bool IsWaitDropGreadShotItem		= false;

	/// <summary>
	/// Determines if is wait enemy fever skill wait
	/// </summary>
	private bool IsWaitEnemyFeverSkillWait		= false;

	/// <summary>
	/// Determines if is wait catched fever soul
	/// </summary>
	private bool IsWaitCaughtFeverSoul			= false;

	/// <summary>
	/// Determines if is wait catched recovery
	/// </summary>
	private bool IsWaitCaughtRecovery			= false;

	/// <summary>
	/// Determines if is wait catched sp
	/// </summary>
	private bool IsWaitCaughtSP					= false;

	/// <summary>
	/// Determines if is wait catched great shot item
	/// </summary>
	private bool IsWaitCaughtGreadShotItem		= false;

	/// <summary>
	/// Determines if need reset by attack timer over
	/// </summary>
	private bool bNeedResetbyAttackTimerOver	= false;

	/// <summary>
	/// Determines if need reset by use enemy skill
	/// </summary>
	private bool bNeedResetbyUseEnemySkill		= false;

	/// <summary>
	/// Determines if need reset by combo stop 
	/// </summary>
	private bool bNeedResetbyComboStop			= false;

	/// <summary>
	/// Determines if need reset by fever skill
	/// </summary>
	private bool bNeedResetbyFeverSkill			= false;

	/// <summary>
	/// Raises the start scene event
	/// </summary>
	public override void OnStartScene ()
	{
		base.OnStartScene ();

		// BG のダウンロードがまだ完了していなかったら取り消す
		if ( ! DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial )
		{
			// Background downloads stay stopped while the tutorial is unfinished. OnFinishScene is
			// where they are started again.
			DRBGResourceDownloadManager.Instance.StopDownload();
		}
	}

	/// <summary>
	/// Raises the finish scene event
	/// </summary>
	private void OnFinishScene()
	{
		DRDataTutorial	tutorialData	= DRDataManager.Instance.MiscManager.Tutorial;

		// チュートリアルが終わってなくて、Progress04でなければダウンロード開始
		if	(
				!	tutorialData.IsFinishedTutorial &&
				tutorialData.TutorialProgress != ETutorialProgress.Progress04
			)
		{
			// Restarts the download paused in OnStartScene, except at Progress04. Once the
			// tutorial is finished, OnStartScene did not stop the download, so nothing is
			// restarted here either.
			DRBGResourceDownloadManager.Instance.StartDownload();
		}
	}

	///OnBattleStartStarted
	private void OnBattleStartStarted() {
		// Marks that battle start was reached, whether or not a tutorial then runs.
		awakeFlg = true;

		// The tutorial script starts only when the utility reports that not all tutorials have
		// ended.
		if (!DRTutorialUtility.IsEndAllTutorial()) {
			StartTutorial();
		}
	}

	/// <summary>
	/// Ignores the tocuh introduction wave manager.
	/// </summary>
	private void IgnoreTocuhIntroductionWaveManager()
	{
		// With IgnoreAdvanceByTouch set to true, a touch does not advance the introduction wave
		// manager until EnableTocuhIntroductionWaveManager sets it back to false.
		RefIntroductionWaveManager.IgnoreAdvanceByTouch	= true;
	}

	/// <summary>
	/// Enables the tocuh introduction wave manager.
	/// </summary>
	private void EnableTocuhIntroductionWaveManager()
	{
		RefIntroductionWaveManager.IgnoreAdvanceByTouch	= false;
	}

	/// <summary>
	/// Waits the command enable.
	/// </summary>
	private void WaitCommandEnable()
	{
		// Shows the wait icon object. WaitCommandDisable hides it, and every reset route and
		// OnTutorialContinueStarted call that method.
		RefUnitWaitCommand.SetActive(true);
	}
	
	/// <summary>
	/// Waits the command disable.
	/// </summary>
	private void WaitCommandDisable()
	{
		RefUnitWaitCommand.SetActive(false);
	}

	/// <summary>
	/// Enables the player die.
	/// </summary>
	private void EnablePlayerDie()
	{
		RefPlayerManager.IsPlayerCanDie = true;
	}
	
	/// <summary>
	/// Disables the player die.
	/// </summary>
	private void DisablePlayerDie()
	{
		RefPlayerManager.IsPlayerCanDie = false;
	}

	/// <summary>
	/// Disables the restart tutorial data.
	/// </summary>
	private void DisableRestartTutorialData()
	{
		RefTutorialContinue.IsRestartTutorialData	= false;
	}

	/// <summary>
	/// Enables the retry re create wave.
	/// </summary>
	private void EnableRetryReCreateWave()
	{
		RefTutorialContinue.IsReCreateWave	= true;
	}
	
	/// <summary>
	/// Disables the retry re create wave.
	/// </summary>
	private void DisableRetryReCreateWave()
	{
		RefTutorialContinue.IsReCreateWave	= false;
	}
	
	/// <summary>
	/// Disables the combo gauge value
	/// </summary>
	private void DisableComboGaugeValue()
	{
		// The Disable method sets IsGaugeStayValue to true and the Enable method sets it to false.
		// Here "disable" means the combo gauge value is held in place.
		RefComboManager.IsGaugeStayValue	= true;
	}
	
	/// <summary>
	/// Enables the combo gauge value
	/// </summary>
	private void EnableComboGaugeValue()
	{
		RefComboManager.IsGaugeStayValue	= false;
	}

	/// <summary>
	/// キャラセレクトのハイライトを有効化
	/// </summary>
	private void EnableSelectHighLight()
	{
	}

	/// <summary>
	/// キャラセレクトのハイライトを無効化
	/// </summary>
	private void DisableSelectHighLight()
	{
	}

	/// <summary>
	/// ユーザ入力無効化
	/// </summary>
	private void DisableUserInput()
	{
		// Deactivates the whole gesture object rather than setting a flag, so gesture input is off
		// until EnableUserInput activates the object again.
		Gesture.gesture.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// ユーザ入力有効化
	/// </summary>
	private void EnableUserInput()
	{
		Gesture.gesture.gameObject.SetActive(true);
	}

	/// <summary>
	/// 一つ目のユニットを戦闘可能状態にします
	/// </summary>
	private void ActivePlayerUnit1()
	{
		// Flags the wave as a helper wave before any gauge changes. ActivePlayerUnit3, 4, 5 and
		// ActiveHelperUnit repeat this sequence with a different slot index.
		RefEnemyManager.IsHelperWave	= true;
		// Empties every unit's active gauge and copies each emptied value into that unit's slider,
		// so every bar matches its data at once.
		for	( int i = 0; i < RefPlayerManager.RefPlayerCtrls.Length; ++i )
		{
			RefPlayerManager.RefPlayerCtrls[i].VacateActiveGauge();
			RefPlayerManager.RefPlayerCtrls[i].RefActiveTimerSlider.GetComponent<UISlider>().value = RefPlayerManager.RefPlayerCtrls[i].ActiveTimeGauge;
		}
		// Slot 0 is refilled after the loop, so it is the only unit left ready. For example, with
		// five units, slots 1 to 4 stay empty. Refilling before the loop would be undone, because
		// the loop empties slot 0 too.
		RefPlayerManager.RefPlayerCtrls[0].ResetActiveGauge( false );
		RefPlayerManager.RefPlayerCtrls[0].RefActiveTimerSlider.GetComponent<UISlider>().value = RefPlayerManager.RefPlayerCtrls[0].ActiveTimeGauge;
		// Spawns a highlight copy of slot 0's unit icon.
		SetPlayerIconCopy(0);
	}
	/// <summary>
	/// 三つ目のユニットを戦闘可能状態にします
	/// </summary>
	private void ActivePlayerUnit3()
	{
		RefEnemyManager.IsHelperWave	= true;
		for	( int i = 0; i < RefPlayerManager.RefPlayerCtrls.Length; ++i )
		{
			RefPlayerManager.RefPlayerCtrls[i].VacateActiveGauge();
			RefPlayerManager.RefPlayerCtrls[i].RefActiveTimerSlider.GetComponent<UISlider>().value = RefPlayerManager.RefPlayerCtrls[i].ActiveTimeGauge;
		}
		// Slot index 2, the third unit, is refilled after the loop for the same reason as in
		// ActivePlayerUnit1.
		RefPlayerManager.RefPlayerCtrls[2].ResetActiveGauge( false );
		// The slider takes unit 2's own refilled gauge value.
		RefPlayerManager.RefPlayerCtrls[2].RefActiveTimerSlider.GetComponent<UISlider>().value = RefPlayerManager.RefPlayerCtrls[2].ActiveTimeGauge;
		SetPlayerIconCopy(2);
	}
	/// <summary>
	/// 四つ目のユニットを戦闘可能状態にします
	/// </summary>
	private void ActivePlayerUnit4()
	{
		RefEnemyManager.IsHelperWave	= true;
		for	( int i = 0; i < RefPlayerManager.RefPlayerCtrls.Length; ++i )
		{
			RefPlayerManager.RefPlayerCtrls[i].VacateActiveGauge();
			RefPlayerManager.RefPlayerCtrls[i].RefActiveTimerSlider.GetComponent<UISlider>().value = RefPlayerManager.RefPlayerCtrls[i].ActiveTimeGauge;
		}
		// Slot index 3, the fourth unit. The index must be below both RefPlayerCtrls.Length and
		// the RefUnitIcons count.
		RefPlayerManager.RefPlayerCtrls[3].ResetActiveGauge( false );
		RefPlayerManager.RefPlayerCtrls[3].RefActiveTimerSlider.GetComponent<UISlider>().value = RefPlayerManager.RefPlayerCtrls[3].ActiveTimeGauge;
		SetPlayerIconCopy(3);
	}
	/// <summary>
	/// 五つ目のユニットを戦闘可能状態にします
	/// </summary>
	private void ActivePlayerUnit5()
	{
		RefEnemyManager.IsHelperWave	= true;
		for	( int i = 0; i < RefPlayerManager.RefPlayerCtrls.Length; ++i )
		{
			RefPlayerManager.RefPlayerCtrls[i].VacateActiveGauge();
			RefPlayerManager.RefPlayerCtrls[i].RefActiveTimerSlider.GetComponent<UISlider>().value = RefPlayerManager.RefPlayerCtrls[i].ActiveTimeGauge;
		}
		// Slot index 4, the fifth unit.
		RefPlayerManager.RefPlayerCtrls[4].ResetActiveGauge( false );
		RefPlayerManager.RefPlayerCtrls[4].RefActiveTimerSlider.GetComponent<UISlider>().value = RefPlayerManager.RefPlayerCtrls[4].ActiveTimeGauge;
		SetPlayerIconCopy(4);
	}

	/// <summary>
	/// アタックボタン決定可能にします
	/// </summary>
	private void ValidPlayerUnitAttackButton()
	{
		// Clearing IsInvalidAttack lets the attack button be confirmed again.
		// InvalidPlayerUnitAttackButton sets it back.
		RefPlayerManager.IsInvalidAttack = false;
	}
	/// <summary>
	/// アタックボタン決定不能可能にします
	/// </summary>
	private void InvalidPlayerUnitAttackButton()
	{
		RefPlayerManager.IsInvalidAttack = true;
	}

	/// <summary>
	/// Spawns a deco copy of the slot's icon and offsets it only when its local y is zero or above.
	/// For example, a copy at (0, 0, 0) with the face sprite at (40, 12, 0) ends at (40, 12, 0),
	/// while a copy at y = -5 stays where it spawned.
	/// </summary>
	private void SetPlayerIconCopy(int PlayerIndex)
	{
		GameObject spawnObj = DRTutorialUtility.CreateSpawnDecoObj(RefUnitIcons[PlayerIndex]);
		if(spawnObj.transform.localPosition.y >= 0)
		{
			spawnObj.transform.localPosition += RefSpriteFace.transform.localPosition;
		}
	}

	/// <summary>
	/// ターン移行します
	/// </summary>
	private void SelectPlayerPhase()
	{
		// Ends the current unit's attack so the battle moves on to the next turn.
		RefPlayerManager.EndCurrentUnitAttack();
	}

	/// <summary>
	/// 選択主人公のゲージをすべて消費し待機状態にします
	/// </summary>
	private void SelectHeroActivaGaugeHeal()
	{
		// No unit may be selected at this point, so the refill happens only when ActivePlayerCtrl
		// exists.
		if	( RefPlayerManager.ActivePlayerCtrl != null )
		{
			RefPlayerManager.ActivePlayerCtrl.ResetActiveGauge( false );
		}
	}

	private void SelectHeroShotCountReset()
	{
		// The as cast yields null for any command that is not an attack command, and then no fire
		// count changes. Otherwise every shot controller of that command has its fire count reset
		// to zero.
		DRPlayerActivePhaseAttackCmd	command	= RefPlayerManager.ActivePlayerCtrl.NowCmd as DRPlayerActivePhaseAttackCmd;
		if ( command )
		{
			for	( int i = 0; i < command.ShotCtrlList.Count; i++ )
			{
				command.ShotCtrlList[i].ResetFireCount( 0 );
			}
		}
	}

	
	/// <summary>
	/// 主人公たちのゲージをすべて消費し待機状態にします
	/// </summary>
	private void AllHeroActivaGaugeHeal()
	{
		// Refills the active gauge of every unit. The Active* methods instead empty all gauges and
		// refill only one.
		for( int i = 0; i < RefPlayerManager.RefPlayerCtrls.Length; ++i )
		{
			RefPlayerManager.RefPlayerCtrls[i].ResetActiveGauge( false );
		}
	}

	/// <summary>
	/// スキルゲージを強制的に満タンにします
	/// </summary>
	private void ForcePlayerSkillGaugeMax()
	{
		// Every unit gets a full skill gauge except the last slot. That slot is full only at
		// Progress03 and otherwise set five short. For example, with SkillGaugeMax 100 outside
		// Progress03, the last unit gets 95 and the others get 100.
		for( int i = 0; i < RefPlayerManager.RefPlayerCtrls.Length; ++i )
		{
			if	( i == RefPlayerManager.RefPlayerCtrls.Length - 1 )
			{
				if	( DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress == ETutorialProgress.Progress03 )
				{
					RefPlayerManager.RefPlayerCtrls[i].NowSPValue = RefPlayerManager.RefPlayerCtrls[i].UnitData.SkillGaugeMax;
				}
				else
				{
					RefPlayerManager.RefPlayerCtrls[i].NowSPValue = RefPlayerManager.RefPlayerCtrls[i].UnitData.SkillGaugeMax - 5;
				}
			}
			else
			{
				RefPlayerManager.RefPlayerCtrls[i].NowSPValue = RefPlayerManager.RefPlayerCtrls[i].UnitData.SkillGaugeMax;
			}
		}
	}

	/// <summary>
	/// ヘルパーユニットのスキルゲージを強制的に空にします
	/// </summary>
	private void ForceHelperSkillGaugeNone()
	{
	}

	/// <summary>
	/// ヘルパーユニットを戦闘可能状態にします
	/// </summary>
	private void ActiveHelperUnit()
	{
		// Same pattern as ActivePlayerUnit1 but with slot 5, the sixth controller, so
		// RefPlayerCtrls needs at least six entries.
		RefEnemyManager.IsHelperWave	= true;
		for	( int i = 0; i < RefPlayerManager.RefPlayerCtrls.Length; ++i )
		{
			RefPlayerManager.RefPlayerCtrls[i].VacateActiveGauge();
			RefPlayerManager.RefPlayerCtrls[i].RefActiveTimerSlider.GetComponent<UISlider>().value = RefPlayerManager.RefPlayerCtrls[i].ActiveTimeGauge;
		}
		RefPlayerManager.RefPlayerCtrls[5].ResetActiveGauge( false );
		RefPlayerManager.RefPlayerCtrls[5].RefActiveTimerSlider.GetComponent<UISlider>().value = RefPlayerManager.RefPlayerCtrls[5].ActiveTimeGauge;
		SetPlayerIconCopy(5);
	}

	/// <summary>
	/// ダイアログの矢印を射撃の上に映るように設定をする
	/// </summary>
	private void SetFocusArrowShot()
	{
		// Targets shot transform 0. The transform is not null-checked, unlike the item variants.
		Transform		spawnPosition		= DRBattleUtility.Inst.GetShotTransform( 0 ); 		
		DRTutorialData	tutorialData		= RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();

		if	( tutorialData )
		{
			// Projects the shot's world position to the screen through the 3D battle camera, then
			// unprojects that screen point through the tutorial camera. This gives a position in
			// the tutorial camera's space that appears over the shot.
			Vector3			shot2DCommonUIPosition	= DRPhaseManager.Inst.Ref3DCamera.WorldToScreenPoint( spawnPosition.position );
			Vector3			spawnPos				= DRTutorialUtility.GetTutorialCamera().ScreenToWorldPoint( shot2DCommonUIPosition );
			
			//スクリーン座標に再変換する
			shot2DCommonUIPosition	= DRTutorialUtility.GetTutorialCamera().WorldToScreenPoint( spawnPos );
			// Edits only the first conversation entry of the current tutorial step. bArrowWorldPos
			// marks FocusArrowPos as a world position, and the arrow is offset 150 on x.
			tutorialData.ConversationDataList[0].FocusArrowPos					= spawnPos;
			tutorialData.ConversationDataList[0].bArrowWorldPos					= true;
			tutorialData.ConversationDataList[0].FocusArrowLocalOffset.x		= 150f;
		}
	}

	/// <summary>
	/// ダイアログの矢印を強化アイテムの上に表示する
	/// </summary>
	private void SetFocusArrowItem()
	{
		Transform		spawnPosition	= DRBattleUtility.Inst.GetItemTransform( 0 );
		DRTutorialData	tutorialData	= RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
		
		// Needs both the tutorial data and item transform 0. If no item exists, the focus data
		// keeps its previous values.
		if	( tutorialData && spawnPosition )
		{
			Vector3		itemPosition	= DRPhaseManager.Inst.Ref3DCamera.WorldToScreenPoint( spawnPosition.position ); 
			Vector3		spawnPos		= DRTutorialUtility.GetTutorialCamera().ScreenToWorldPoint( itemPosition );
			
			//スクリーン座標に再変換する
			itemPosition			= DRTutorialUtility.GetTutorialCamera().WorldToScreenPoint( spawnPos );
			// Puts the arrow and a 100 by 100 focus frame at the item. The arrow is offset 110 on
			// y, and bArrowWorldPosFrame marks the frame position as world space.
			tutorialData.ConversationDataList[0].FocusArrowPos				= spawnPos;
			tutorialData.ConversationDataList[0].FocusArrowLocalOffset.y	= 110f;
			tutorialData.ConversationDataList[0].bArrowWorldPos				= true;
			tutorialData.ConversationDataList[0].FocusFramePos				= spawnPos;
			tutorialData.ConversationDataList[0].FocusFrameSize.x			= 100f;
			tutorialData.ConversationDataList[0].FocusFrameSize.y			= 100f;
			tutorialData.ConversationDataList[0].bArrowWorldPosFrame		= true;
		}
	}

	/// <summary>
	/// ダイアログの矢印を回復アイテムの上に映るように設定をする
	/// </summary>
	private void SetFocusArrowItemRecovery()
	{
		//回復アイテム小を取得する
		Transform spawnPosition = DRBattleUtility.Inst.GetItemTransformbyType( DRConstant.ItemType.RecoverResourceSmall );
		// The small recovery item is preferred and the large one is the fallback. If neither
		// exists, spawnPosition stays null and the focus data is left unchanged.
		if ( spawnPosition == null )
		{
			//回復アイテム小がないとき回復アイテム大を取得する
			spawnPosition = DRBattleUtility.Inst.GetItemTransformbyType( DRConstant.ItemType.RecoverResourceLarge );
		}

		DRTutorialData	tutorialData		= RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
		
		if	( tutorialData && spawnPosition )
		{
			Vector3		itemPosition	= DRPhaseManager.Inst.Ref3DCamera.WorldToScreenPoint( spawnPosition.position ); 
			Vector3		spawnPos		= DRTutorialUtility.GetTutorialCamera().ScreenToWorldPoint( itemPosition );
			
			//スクリーン座標に再変換する
			itemPosition			= DRTutorialUtility.GetTutorialCamera().WorldToScreenPoint( spawnPos );
			// Same arrow and frame setup as SetFocusArrowItem, but the arrow is offset 80 on y
			// instead of 110.
			tutorialData.ConversationDataList[0].FocusArrowPos				= spawnPos;
			tutorialData.ConversationDataList[0].bArrowWorldPos				= true;
			tutorialData.ConversationDataList[0].FocusArrowLocalOffset.y	= 80f;
			tutorialData.ConversationDataList[0].FocusFramePos				= spawnPos;
			tutorialData.ConversationDataList[0].FocusFrameSize.x			= 100f;
			tutorialData.ConversationDataList[0].FocusFrameSize.y			= 100f;
			tutorialData.ConversationDataList[0].bArrowWorldPosFrame		= true;
		}
	}

	/// <summary>
	/// ダイアログの矢印をSP回復アイテムの上に映るように設定をする
	/// </summary>
	private void SetFocusArrowItemSP()
	{
		//SP回復アイテムを取得する
		Transform spawnPosition = DRBattleUtility.Inst.GetItemTransformbyType( DRConstant.ItemType.SkillResource );
		// When no SP item is present, the guard below skips the update.
		DRTutorialData	tutorialData		= RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
		
		if	( tutorialData && spawnPosition )
		{
			Vector3		itemPosition	= DRPhaseManager.Inst.Ref3DCamera.WorldToScreenPoint( spawnPosition.position ); 
			Vector3		spawnPos		= DRTutorialUtility.GetTutorialCamera().ScreenToWorldPoint( itemPosition );
			
			//スクリーン座標に再変換する
			itemPosition			= DRTutorialUtility.GetTutorialCamera().WorldToScreenPoint( spawnPos );
			tutorialData.ConversationDataList[0].FocusArrowPos				= spawnPos;
			tutorialData.ConversationDataList[0].bArrowWorldPos				= true;
			tutorialData.ConversationDataList[0].FocusArrowLocalOffset.y	= 80f;
			tutorialData.ConversationDataList[0].FocusFramePos				= spawnPos;
			tutorialData.ConversationDataList[0].FocusFrameSize.x			= 100f;
			tutorialData.ConversationDataList[0].FocusFrameSize.y			= 100f;
			tutorialData.ConversationDataList[0].bArrowWorldPosFrame		= true;
		}
	}

	/// <summary>
	/// ダイアログの矢印を必殺技の上に映るように設定をする
	/// </summary>
	private void SetFocusArrowGreadShot()
	{
		Transform		spawnPosition		= DRBattleUtility.Inst.GetGreadShot(); 		
		DRTutorialData	tutorialData		= RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
		
		// Sets only the arrow for the great shot, offset 75 on y, with no focus frame.
		if	( tutorialData && spawnPosition )
		{
			Vector3			shot2DCommonUIPosition	= DRPhaseManager.Inst.Ref3DCamera.WorldToScreenPoint( spawnPosition.position );
			Vector3			spawnPos				= DRTutorialUtility.GetTutorialCamera().ScreenToWorldPoint( shot2DCommonUIPosition );
			
			//スクリーン座標に再変換する
			shot2DCommonUIPosition	= DRTutorialUtility.GetTutorialCamera().WorldToScreenPoint( spawnPos );
			tutorialData.ConversationDataList[0].FocusArrowPos					= spawnPos;
			tutorialData.ConversationDataList[0].bArrowWorldPos					= true;
			tutorialData.ConversationDataList[0].FocusArrowLocalOffset.y		= 75f;
		}
	}

	/// <summary>
	/// ダイアログの矢印を必殺技アイテムの上に映るように設定をする
	/// </summary>
	private void SetFocusArrowGreadShotItem()
	{
		Transform		spawnPosition		= DRBattleUtility.Inst.GetGreadShotItem(); 		
		DRTutorialData	tutorialData		= RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
		
		if	( tutorialData && spawnPosition )
		{
			Vector3			itemPosition	= DRPhaseManager.Inst.Ref3DCamera.WorldToScreenPoint( spawnPosition.position );
			Vector3			spawnPos		= DRTutorialUtility.GetTutorialCamera().ScreenToWorldPoint( itemPosition );
			
			//スクリーン座標に再変換する
			itemPosition						= DRTutorialUtility.GetTutorialCamera().WorldToScreenPoint( spawnPos );
			tutorialData.ConversationDataList[0].FocusArrowPos				= spawnPos;
			tutorialData.ConversationDataList[0].bArrowWorldPos				= true;
			// The offset is -75 on y, opposite in sign to the positive offsets the other item
			// arrows use.
			tutorialData.ConversationDataList[0].FocusArrowLocalOffset.y	= -75f;
			tutorialData.ConversationDataList[0].FocusFramePos				= spawnPos;
			tutorialData.ConversationDataList[0].FocusFrameSize.x			= 100f;
			tutorialData.ConversationDataList[0].FocusFrameSize.y			= 100f;
			tutorialData.ConversationDataList[0].bArrowWorldPosFrame		= true;
		}
	}

	/// <summary>
	/// ダメージポップアップにダイアログの矢印をあわせる
	/// </summary>
	private void SetFocusDamagePopUp()
	{
		// Returns before GetChild(0) when no damage popups exist.
		if	( RefEnemyManager.RefDamageParentTrans.childCount <= 0 )
		{
			return;
		}

		// 二つ以上あったとしても先頭だけ見ておけばいいでしょう
		// うん特に問題はありませんね
		Transform	damageTransform	= RefEnemyManager.RefDamageParentTrans.GetChild(0);
		UILabel		damageLabel		= damageTransform.GetComponentInChildren<UILabel>();
		if ( damageLabel )
		{
			// Depth 10 and an alpha of 1 make the first popup's label draw fully opaque. The skill
			// counter sprites use the same depth of 10.
			damageLabel.depth	= 10;
			damageLabel.color	= new Color( damageLabel.color.r, damageLabel.color.g, damageLabel.color.b, 1.0f );
		}

		DRTutorialData	tutorialData		= RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
		
		if	( tutorialData )
		{
			// Damage popups live in the 2D common UI, so they are projected with the 2D UI camera
			// instead of the 3D camera.
			Vector3			damage2DCommonUIPosition		= DRPhaseManager.Inst.Ref2DCommonUICamera.WorldToScreenPoint( damageTransform.position );
			Vector3			spawnPos						= DRTutorialUtility.GetTutorialCamera().ScreenToWorldPoint( damage2DCommonUIPosition );
			
			//スクリーン座標に再変換する
			damage2DCommonUIPosition			= DRTutorialUtility.GetTutorialCamera().WorldToScreenPoint( spawnPos );
			// The popup object itself becomes FocusButtonObj, and the arrow is offset 100 on y.
			tutorialData.ConversationDataList[0].FocusButtonObj				= damageTransform.gameObject;
			tutorialData.ConversationDataList[0].FocusArrowPos				= spawnPos;
			tutorialData.ConversationDataList[0].bArrowWorldPos				= true;
			tutorialData.ConversationDataList[0].FocusArrowLocalOffset.y	= 100f;
		}
	}

	/// <summary>
	/// スキルカウンターにダイアログの矢印をあわせる
	/// </summary>
	private void SetFocusEnemySkillCounter()
	{
		// Returns when there are no skill counters to point at.
		if	( RefEnemyManager.RefSkillCountersParentTrans.childCount <= 0 )
		{
			return;
		}

		Transform skillCounter= null;
		// Picks the first active counter. If none is active, the loop ends holding the last child.
		for ( int i = 0 ; i < RefEnemyManager.RefSkillCountersParentTrans.childCount ; ++i )
		{
			skillCounter = RefEnemyManager.RefSkillCountersParentTrans.GetChild(i);
			if(skillCounter.gameObject.activeSelf) break;
		}

		if ( skillCounter == null )
		{
			return;
		}

		UISlider uiSlider = skillCounter.GetComponentInChildren<UISlider>();
		UISprite[] uiSprites = skillCounter.GetComponentsInChildren<UISprite>();
		// Raises every sprite under the counter to depth 10.
		for(int i = 0 ; i < uiSprites.Length ; ++i)
		{
			if(uiSprites[i])
			{
				uiSprites[i].depth = 10;
			}
		}

		// 時間を直接指定したくないので
		if ( uiSlider )
		{
			uiSlider.value = 0.75f;
		}
		
		DRTutorialData	tutorialData		= RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
		
		if	( tutorialData )
		{
			Vector3			damage2DCommonUIPosition		= DRPhaseManager.Inst.Ref2DCommonUICamera.WorldToScreenPoint( skillCounter.position );
			Vector3			spawnPos						= DRTutorialUtility.GetTutorialCamera().ScreenToWorldPoint( damage2DCommonUIPosition );
			
			//スクリーン座標に再変換する
			damage2DCommonUIPosition			= DRTutorialUtility.GetTutorialCamera().WorldToScreenPoint( spawnPos );
			// Makes the counter the focus object and places the arrow 60 on y from it.
			tutorialData.ConversationDataList[0].FocusButtonObj				= skillCounter.gameObject;
			tutorialData.ConversationDataList[0].FocusArrowPos				= spawnPos;
			tutorialData.ConversationDataList[0].bArrowWorldPos				= true;
			tutorialData.ConversationDataList[0].FocusArrowLocalOffset.y	= 60f;
		}
	}
	
	/// <summary>
	/// 敵のフィーバー頭上アイコンにダイアログの矢印をあわせる
	/// </summary>
	private void SetFocusEnemyFeverIcon()
	{
		// Uses the same counter search as SetFocusEnemySkillCounter but only moves the arrow. It
		// does not change depth, the slider or FocusButtonObj.
		if	( RefEnemyManager.RefSkillCountersParentTrans.childCount <= 0 )
		{
			return;
		}
		
		Transform skillCounter= null;
		for ( int i = 0 ; i < RefEnemyManager.RefSkillCountersParentTrans.childCount ; ++i )
		{
			skillCounter = RefEnemyManager.RefSkillCountersParentTrans.GetChild(i);
			if(skillCounter.gameObject.activeSelf) break;
		}

		if ( skillCounter == null )
		{
			return;
		}

		DRTutorialData	tutorialData		= RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
		
		if	( tutorialData )
		{
			Vector3			damage2DCommonUIPosition		= DRPhaseManager.Inst.Ref2DCommonUICamera.WorldToScreenPoint( skillCounter.position );
			Vector3			spawnPos						= DRTutorialUtility.GetTutorialCamera().ScreenToWorldPoint( damage2DCommonUIPosition );
			
			//スクリーン座標に再変換する
			damage2DCommonUIPosition			= DRTutorialUtility.GetTutorialCamera().WorldToScreenPoint( spawnPos );
			tutorialData.ConversationDataList[0].FocusArrowPos				= spawnPos;
			tutorialData.ConversationDataList[0].bArrowWorldPos				= true;
			tutorialData.ConversationDataList[0].FocusArrowLocalOffset.y	= 60f;
		}
	}

	/// <summary>
	/// ダメージポップアップを止めます
	/// </summary>
	private void StopDamagePopUpTween()
	{
		// Disables the alpha and position tweens found anywhere under each popup, so the popups
		// freeze in place.
		foreach	( Transform child in RefEnemyManager.RefDamageParentTrans )
		{
			TweenAlpha		tween	= child.GetComponentInChildren<TweenAlpha>();
			if ( tween )
			{
				tween.enabled	= false;
			}

			TweenPosition	tweenPosition	= child.GetComponentInChildren<TweenPosition>();
			if ( tweenPosition )
			{
				tweenPosition.enabled	= false;
			}
		}
	}
	
	/// <summary>
	/// ダメージポップアップを再生する
	/// </summary>
	private void PlayDamagePopUpTween()
	{
		// Re-enables the TweenAlpha and TweenPosition found on each popup child's own object.
		foreach	( Transform child in RefEnemyManager.RefDamageParentTrans )
		{
			TweenAlpha		tween	= child.GetComponent<TweenAlpha>();
			if ( tween )
			{
				tween.enabled	= true;
			}
			
			TweenPosition	tweenPosition	= child.GetComponent<TweenPosition>();
			if ( tweenPosition )
			{
				tweenPosition.enabled	= true;
			}
		}
	}

	/// <summary>
	/// 敵がスキルを使用する演出を行う
	/// </summary>
	private void EnemyUsePreSkill()
	{
		// Runs once per appeared enemy but does not use the index. Each pass plays the skill user
		// animation and removes the newest skill user.
		for ( int i = 0 ; i < RefEnemyManager.WaveInfo.AppearedInfos.Count ; ++i )
		{
			RefEnemyManager.SkillUserPlayAnim();
			RefEnemyManager.RemoveNewSkillUser();
		}
	}

	/// <summary>
	/// 敵がスキルを使用する演出を行う
	/// </summary>
	private void EnemySkillStart()
	{
		for ( int i = 0 ; i < RefEnemyManager.WaveInfo.AppearedInfos.Count ; ++i )
		{
			// Lets each enemy accept a battle ability, sets one, plays the skill user animation,
			// removes the newest skill user, and calls CheckWaveMove with false.
			RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.SetIsCanSetBattleAbility( true );
			RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.SetBattleAbility();
			RefEnemyManager.SkillUserPlayAnim();
			RefEnemyManager.RemoveNewSkillUser();
			RefEnemyManager.CheckWaveMove(false);
		}
	}
	
	/// <summary>
	/// 敵がスキルを使用する演出を行う
	/// </summary>
	private void EnemyDamageSkillStart()
	{
		for ( int i = 0 ; i < RefEnemyManager.WaveInfo.AppearedInfos.Count ; ++i )
		{
			RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.SetIsCanSetBattleAbility( true );
			// Same sequence as EnemySkillStart, with the ability type forced to Damage.
			RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.SetBattleAbility( EEnemySkillType.Damage );
			RefEnemyManager.SkillUserPlayAnim();
			RefEnemyManager.RemoveNewSkillUser();
			RefEnemyManager.CheckWaveMove(false);
		}
	}
	
	/// <summary>
	/// 敵がスキルを使用する演出を行う
	/// </summary>
	private void EnemyRecoverSkillStart()
	{
		for ( int i = 0 ; i < RefEnemyManager.WaveInfo.AppearedInfos.Count ; ++i )
		{
			// Each enemy loses 1 HP before the Recover ability is set. For example, an enemy at
			// 500 HP drops to 499.
			RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.InstanceData.Hp -= 1;
			RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.SetIsCanSetBattleAbility( true );
			RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.SetBattleAbility( EEnemySkillType.Recover );
			RefEnemyManager.SkillUserPlayAnim();
			RefEnemyManager.RemoveNewSkillUser();
			RefEnemyManager.CheckWaveMove(false);
		}
	}
		
	/// <summary>
	/// 敵のHPの段数表示を削除します
	/// </summary>
	private void DeleteEnemyHPPartition()
	{
		for ( int i = 0 ; i < RefEnemyManager.WaveInfo.AppearedInfos.Count ; ++i )
		{
			// Removes the HP partition display from each appeared enemy.
			RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.DeleteHPPartition();
		}
	}
	
	/// <summary>
	/// 敵のスキルをすべて完了します
	/// </summary>
	private void DisableEnemySkill()
	{
		for ( int i = 0 ; i < RefEnemyManager.WaveInfo.AppearedInfos.Count ; ++i )
		{
			RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.EnemyDisableSkill();
		}
	}

	/// <summary>
	/// 敵キャラクターのインビジを効かす
	/// </summary>
	private void EnableEnemysInvisible()
	{
		for ( int i = 0 ; i < RefEnemyManager.WaveInfo.AppearedInfos.Count ; ++i )
		{
			// Sets IsInvincible on each appeared enemy. Every reset route calls this, and
			// OnTutorialContinueFinished clears it again.
			RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.IsInvincible = true;
		}
	}

	/// <summary>
	/// 敵キャラクターのインビジを解除する
	/// </summary>
	private void DisableEnemysInvisible()
	{
		for ( int i = 0 ; i < RefEnemyManager.WaveInfo.AppearedInfos.Count ; ++i )
		{
			RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.IsInvincible = false;	
		}
	}

	/// <summary>
	/// サポート敵キャラクターのインビジを効かす
	/// </summary>
	private void EnableSupportEnemyInvisible()
	{
		// Needs WaveInfo, AppearedSupportInfo and its Ctrl to exist already.
		// WaitEnableSupportEnemyInvisible waits for them instead.
		RefEnemyManager.WaveInfo.AppearedSupportInfo.Ctrl.IsInvincible = true;
	}
	
	/// <summary>
	/// サポート敵キャラクターのインビジを効かす
	/// </summary>
	private void WaitEnableSupportEnemyInvisible()
	{
		// Started by its string name so DisableSupportEnemyInvisible can stop it with
		// StopCoroutine using the same string.
		StartCoroutine( "EnableSupportEnemyInvisibleCoroutine" );
	}

	IEnumerator EnableSupportEnemyInvisibleCoroutine()
	{
		// サポートAppearedコントローラーがNULLだと落ちるから回避する
		while	( RefEnemyManager.WaveInfo == null || RefEnemyManager.WaveInfo.AppearedSupportInfo == null || RefEnemyManager.WaveInfo.AppearedSupportInfo.Ctrl == null )
		{
			yield return new WaitForEndOfFrame();
		}

		RefEnemyManager.WaveInfo.AppearedSupportInfo.Ctrl.IsInvincible = true;
	}

	/// <summary>
	/// サポート敵キャラクターのインビジを解除する
	/// </summary>
	private void DisableSupportEnemyInvisible()
	{
		// Stops a coroutine that is still waiting, so it cannot set invincibility after this
		// method has cleared it.
		StopCoroutine( "EnableSupportEnemyInvisibleCoroutine" );
		// Clears invincibility only when the whole support chain exists. Otherwise the method just
		// stops the coroutine.
		if	( RefEnemyManager.WaveInfo != null && RefEnemyManager.WaveInfo.AppearedSupportInfo != null && RefEnemyManager.WaveInfo.AppearedSupportInfo.Ctrl != null )
		{
			RefEnemyManager.WaveInfo.AppearedSupportInfo.Ctrl.IsInvincible = false;	
		}
	}

	/// <summary>
	/// 敵キャラクターのインビジを効かす
	/// </summary>
	private void EnableNoFeverEnemysInvisible()
	{
		for ( int i = 0 ; i < RefEnemyManager.WaveInfo.AppearedInfos.Count ; ++i )
		{
			// フィーバー発動待機中の敵はインビジを有効にしない
			if	( ! RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.IsWhileFeverWait )
			{
				RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.IsInvincible = true;
			}
		}
	}

	/// <summary>
	/// 敵のスキル攻撃終了を有効化
	/// </summary>
	private void EnableCheckWaitSkillEnemyDead()
	{
		// Arms the flag that OnEnemyDead consumes and turns on IsEventCallBroadCast for each
		// appeared enemy.
		IsCheckWaitSkillEnemyDead = true;
		SetEnemysCallEvent( true );
	}

	/// <summary>
	/// 敵のスキル攻撃終了を無効化
	/// </summary>
	private void DisableCheckWaitSkillEnemyDead()
	{
		// Only turns broadcasting off. IsCheckWaitSkillEnemyDead keeps whatever value it has.
		SetEnemysCallEvent( false );
	}

	/// <summary>
	/// 敵のスキル攻撃開始待機処理を設定
	/// </summary>
	private void SetTutorialEventEnemySkillWait()
	{
		// Arms the flag that OnEnemySkillWaitEvent consumes and turns broadcasting on.
		IsWaitEnemySkillStart = true;
		SetEnemysCallEvent( true );
	}

	/// <summary>
	/// 敵のスキル攻撃開始待機処理を無効化
	/// </summary>
	private void ReSetTutorialEventEnemySkillWait()
	{
		// Turns broadcasting off but leaves IsWaitEnemySkillStart armed.
		SetEnemysCallEvent( false );
	}
	
	/// <summary>
	/// 敵のスキル攻撃開始待機処理を再有効化
	/// </summary>
	private void ReSetTutorialEventEnemySkillStart()
	{
		// Does the same as ReSetTutorialEventEnemySkillWait: broadcasting off, no flag change.
		SetEnemysCallEvent( false );
	}
	
	/// <summary>
	/// 敵のスキル攻撃終了処理を設定
	/// </summary>
	private void SetTutorialEventEnemySkillFinished()
	{
		// Arms the flag that OnEnemySkillFinishedEvent consumes and turns broadcasting on.
		IsWaitEnemySkillFinished = true;
		SetEnemysCallEvent( true );
	}
	
	/// <summary>
	/// 敵のスキル攻撃終了処理を再設定
	/// </summary>
	private void ReSetTutorialEventEnemySkillFinished()
	{
		SetEnemysCallEvent( false );
	}

	/// <summary>
	/// 敵がダメージを受けた処理を設定
	/// </summary>
	private void SetTutorialEventEnemyTakeDamage()
	{
		// Arms the flag that OnEnemyTakeDamage consumes and turns broadcasting on.
		IsWaitEnemyTakeDamage = true;
		SetEnemysCallEvent( true );
	}
	
	/// <summary>
	/// 敵がダメージを受けた処理を再設定
	/// </summary>
	private void ReSetTutorialEventEnemyTakeDamage()
	{
		SetEnemysCallEvent( false );
	}

	/// <summary>
	/// 敵の死亡処理を設定
	/// </summary>
	private void SetTutorialEventEnemyDead()
	{
		// Arms the flag that OnEnemyDead consumes and turns broadcasting on.
		IsWaitEnemyDead = true;
		SetEnemysCallEvent( true );
	}
	
	/// <summary>
	/// 敵の死亡処理を再設定
	/// </summary>
	private void ReSetTutorialEventEnemyDead()
	{
		SetEnemysCallEvent( false );
	}

	/// <summary>
	/// 次フェーズへマップ移動演出判定
	/// </summary>
	private void WaitNextPhaseMapAnimationStart()
	{
		// Armed here and consumed by OnNextPhaseStartMapMove.
		IsWaitNextPhaseAnimationStart	= true;
	}

	/// <summary>
	/// スタンバイフェーズを待機する
	/// </summary>
	private void WaitStandbyPhaseFinished()
	{
		// Armed here and consumed by OnStandbyFinished.
		IsWaitStandbyPhaseFinish		= true;
	}
	
	// =========================

	/// <summary>
	/// リーサル描画を待機する設定にする判定
	/// </summary>
	private void WaitDeadlineDraw()
	{
		// Sets the background controller's deadline draw event flag along with the local flag.
		// OnDeadlineDraw clears both.
		RefBGCtrl.bDeadLineDrawCallEvent	= true;
		IsWaitDeadlineDraw					= true;
	}

	/// <summary>
	/// リーサル演出開始を待機する
	/// </summary>
	private void WaitDeadlineDamageAnimationStart()
	{
		// Armed here and consumed by OnDeadlineStarted.
		IsWaitDeadlineDamageAnimationStart	= true;
	}
		
	/// <summary>
	/// リーサル演出終了を待機する
	/// </summary>
	private void WaitDeadlineDamageAnimationFinishe()
	{
		// Armed here and consumed by OnDeadlineFinished.
		IsWaitDeadlineDamageAnimationFinishe	= true;
	}
	
	/// <summary>
	/// プレイヤー待機フェーズを待機する
	/// </summary>
	private void WaitStartWaitPhase()
	{
		// Armed here and consumed by OnWaitStarted.
		IsWaitStartWaitPhase		= true;
	}

	/// <summary>
	/// 必殺技アイテムドロップを待機する
	/// </summary>
	private void WaitDropGreadShotItem()
	{
		// Armed here and consumed by OnDropGreadShot.
		IsWaitDropGreadShotItem		= true;
	}
	
	/// <summary>
	/// 敵のフィーバー準備開始を待機する
	/// </summary>
	private void WaitEnemyFeverSkillWait()
	{
		// Armed here and consumed by OnEnemyFeverSkillWaitStart.
		IsWaitEnemyFeverSkillWait	= true;
	}

	/// <summary>
	/// フィーバーソウルの吸収開始を待機する
	/// </summary>
	private void WaitCaughtFeverSoul()
	{
		// Armed here and consumed by OnFeverSoulCaught.
		IsWaitCaughtFeverSoul	= true;
	}

	
	/// <summary>
	/// 補給ゲージ吸収開始を待機する
	/// </summary>
	private void WaitCaughtRecovery()
	{
		// Armed here and consumed by OnCatchRecovery.
		IsWaitCaughtRecovery	= true;
	}
	
	/// <summary>
	/// SPゲージ吸収開始を待機する
	/// </summary>
	private void WaitCaughtSP()
	{
		// Armed here and consumed by OnCatchSP.
		IsWaitCaughtSP	= true;
	}
	
	/// <summary>
	/// 必殺技ゲージ吸収開始を待機する
	/// </summary>
	private void WaitCaughtGreadShotItem()
	{
		// Armed here and consumed by OnCatchGreadShot.
		IsWaitCaughtGreadShotItem	= true;
	}
	
	// =========================

	/// <summary>
	/// 次フェーズマップ移動イベント
	/// </summary>
	public void OnNextPhaseStartMapMove()
	{
		if	( IsWaitNextPhaseAnimationStart )
		{
			// The flag is cleared before NextTutorial. If the next step arms this same wait again,
			// that new arming is kept. A call that arrives while the flag is not armed does
			// nothing.
			IsWaitNextPhaseAnimationStart	= false;
			NextTutorial();
		}
	}
	
	/// <summary>
	/// スタンバイフェーズ終了イベント
	/// </summary>
	public void OnStandbyFinished()
	{
		if	( IsWaitStandbyPhaseFinish )
		{
			IsWaitStandbyPhaseFinish	= false;
			NextTutorial();
		}
	}
		
	/// <summary>
	/// リーサル描画イベント
	/// </summary>
	public void OnDeadlineDraw()
	{
		if	( IsWaitDeadlineDraw )
		{
			// Also turns off the background controller's event flag that WaitDeadlineDraw set.
			RefBGCtrl.bDeadLineDrawCallEvent	= false;
			IsWaitDeadlineDraw		= false;
			NextTutorial();
		}
	}

	/// <summary>
	/// リーサル演出開始イベント
	/// </summary>
	public void OnDeadlineStarted()
	{
		if	( IsWaitDeadlineDamageAnimationStart )
		{
			IsWaitDeadlineDamageAnimationStart	= false;
			NextTutorial();
		}
	}
	
	/// <summary>
	/// リーサル演出終了イベント
	/// </summary>
	public void OnDeadlineFinished()
	{
		if	( IsWaitDeadlineDamageAnimationFinishe )
		{
			IsWaitDeadlineDamageAnimationFinishe	= false;
			NextTutorial();
		}
	}
		
	/// <summary>
	/// プレイヤー待機開始イベント
	/// </summary>
	public void OnWaitStarted()
	{
		if	( IsWaitStartWaitPhase )
		{
			IsWaitStartWaitPhase		= false;
			NextTutorial();
		}
	}
		
	/// <summary>
	/// 敵死亡イベント
	/// </summary>
	public void OnEnemyDead()
	{
		// The two flags are checked separately. If both are armed, one enemy death calls
		// NextTutorial twice.
		if	( IsWaitEnemyDead )
		{
			IsWaitEnemyDead = false;
			NextTutorial();
		}

		if	( IsCheckWaitSkillEnemyDead )
		{
			IsCheckWaitSkillEnemyDead = false;
			NextTutorial();
		}


	}

	/// <summary>
	/// 敵ダメージイベント
	/// </summary>
	public void OnEnemyTakeDamage()
	{
		if	( IsWaitEnemyTakeDamage )
		{
			IsWaitEnemyTakeDamage = false;
			NextTutorial();
		}
	}

	/// <summary>
	/// 敵スキルの攻撃演出待機イベント
	/// </summary>
	public void OnEnemySkillWaitEvent()
	{
		if	( IsWaitEnemySkillStart )
		{
			IsWaitEnemySkillStart = false;
			NextTutorial();
		}
	}
	
	/// <summary>
	/// 敵スキルの攻撃終了イベント
	/// </summary>
	public void OnEnemySkillFinishedEvent()
	{
		if	( IsWaitEnemySkillFinished )
		{
			IsWaitEnemySkillFinished = false;
			NextTutorial();
		}
	}
	
	/// <summary>
	/// 必殺技アイテムドロップイベント
	/// </summary>
	public void OnDropGreadShot()
	{
		if	( IsWaitDropGreadShotItem )
		{
			IsWaitDropGreadShotItem = false;
			NextTutorial();
		}
	}

	/// <summary>
	/// 敵フィーバースタート待機イベント
	/// </summary>
	public void OnEnemyFeverSkillWaitStart()
	{
		if	( IsWaitEnemyFeverSkillWait )
		{
			IsWaitEnemyFeverSkillWait = false;
			NextTutorial();
		}
	}
	
	/// <summary>
	/// フィーバーソウル吸収開始イベント
	/// </summary>
	public void OnFeverSoulCaught()
	{
		if	( IsWaitCaughtFeverSoul )
		{
			IsWaitCaughtFeverSoul	= false;
			NextTutorial();
		}
	}

	/// <summary>
	/// 時間切れリセットフラグをたてる処理
	/// </summary>
	public void NeedResetByAttackTimeOver()
	{
		// Only records the need for a reset. OnAttackTimeOver acts on it when the timer runs out.
		bNeedResetbyAttackTimerOver = true;
	}
	
	/// <summary>
	/// 敵のスキルでリセットフラグをたてる処理
	/// </summary>
	public void NeedResetByUseEnemySkill()
	{
		bNeedResetbyUseEnemySkill = true;
	}

	/// <summary>
	/// コンボ中断でリセットフラグをたてる処理
	/// </summary>
	public void NeedResetByComboStop()
	{
		bNeedResetbyComboStop = true;
	}

	/// <summary>
	/// フィーバー中断リセットフラグをたてる処理
	/// </summary>
	public void NeedResetByFeverSkill()
	{
		bNeedResetbyFeverSkill = true;
	}

	/// <summary>
	/// リセット関係の時間切れや敵のスキルなどのフラグを解除し、リセットのフェーズになるのを防止する
	/// </summary>
	public void UnnecessaryReset()
	{
		// Clears all four reset flags, so none of the reset routes fires until a NeedResetBy
		// method arms one again.
		bNeedResetbyAttackTimerOver	= false;
		bNeedResetbyUseEnemySkill	= false;
		bNeedResetbyFeverSkill		= false;
		bNeedResetbyComboStop		= false;

    }

	/// <summary>
	/// ヒール開始イベント
	/// </summary>
	public void OnCatchRecovery()
	{
		if	( IsWaitCaughtRecovery )
		{
			IsWaitCaughtRecovery	= false;
			NextTutorial();
		}
	}
	
	/// <summary>
	/// SP開始イベント
	/// </summary>
	public void OnCatchSP()
	{
		if	( IsWaitCaughtSP )
		{
			IsWaitCaughtSP	= false;
			NextTutorial();
		}
	}
	
	/// <summary>
	/// 必殺技開始イベント
	/// </summary>
	public void OnCatchGreadShot()
	{
		if	( IsWaitCaughtGreadShotItem )
		{
			IsWaitCaughtGreadShotItem	= false;
			NextTutorial();
		}
	}
	
	/// <summary>
	/// 時間切れルート
	/// </summary>
	public void OnAttackTimeOver()
	{
		if	( bNeedResetbyAttackTimerOver )
		{
			// The reset route makes enemies invincible and hides the wait icon. It clears the flag
			// so the route runs once, starts the continue phase, turns the input mask off and
			// deactivates gesture input.
			EnableEnemysInvisible();
			WaitCommandDisable();
			bNeedResetbyAttackTimerOver		= false;
			RefPhaseManager.StartTutorialContinuePhase();
			DRTutorialUtility.SwitchInputMask( false );
			DisableUserInput();
		}
	}

	/// <summary>
	/// 敵のスキルルート
	/// </summary>
	public void OnEnemyStartSkillEvent()
	{
		if	( bNeedResetbyUseEnemySkill )
		{
			EnableEnemysInvisible();
			WaitCommandDisable();
			bNeedResetbyUseEnemySkill		= false;
			RefPhaseManager.StartTutorialContinuePhase();
			DRTutorialUtility.SwitchInputMask( false );
			DisableUserInput();
			
			// The loop runs once, so only the first lesser enemy's skill is finished. The list
			// must have at least one entry.
			for ( int i = 0 ; i < 1 ; ++i )
			{
				RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.FinishEnemySkill( false );
			}
		}
	}
	
	/// <summary>
	/// プレイヤーのコンボが途切れたルート
	/// </summary>
	public void OnPlayerComboStop()
	{
		if	( bNeedResetbyComboStop )
		{
			EnableEnemysInvisible();
			WaitCommandDisable();
			bNeedResetbyComboStop		= false;
			RefPhaseManager.StartTutorialContinuePhase();
			DRTutorialUtility.SwitchInputMask( false );
			DisableUserInput();
			
			// Same single-pass loop as the enemy skill route: only the first lesser enemy's skill
			// is finished.
			for ( int i = 0 ; i < 1 ; ++i )
			{
				RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.FinishEnemySkill( false );
			}
		}
	}

	/// <summary>
	/// 敵のスキル開始イベント
	/// </summary>
	public void OnEnemyUseFeverSkill()
	{
		if	( bNeedResetbyFeverSkill )
		{
			EnableEnemysInvisible();
			WaitCommandDisable();
			bNeedResetbyFeverSkill		= false;
			RefPhaseManager.StartTutorialContinuePhase();
			DRTutorialUtility.SwitchInputMask( false );
			DisableUserInput();
			// Also ends the enemy fever and fades out that fever BGM with the Middle fade time.
			RefEnemyManager.FeverSkillEnd();
			SysGame.Sound.StopBGM("BGM_Battle_Fever_Enemy",SysSound.FadeTimeType.Middle);
		}
	}

	/// <summary>
	/// チュートリアルリセット開始
	/// </summary>
	public void OnTutorialContinueStarted()
	{
		// Hides the wait icon, switches the input mask on and keeps gesture input off while the
		// continue phase plays.
		WaitCommandDisable();
		DRTutorialUtility.SwitchInputMask( true );
		DisableUserInput();
	}
	
	/// <summary>
	/// チュートリアルリセット終了
	/// </summary>
	public void OnTutorialContinueFinished()
	{
		// Reverses the reset lock: input mask on, gesture input on, and enemy invincibility
		// removed.
		DRTutorialUtility.SwitchInputMask( true );
		EnableUserInput();
		DisableEnemysInvisible();

		//敵のHPを全回復する
		if(RefEnemyManager.WaveInfo != null)
		{
			// Restores each lesser enemy's HP to its MaxHp. This is skipped when WaveInfo is null.
			for ( int i = 0 ; i < RefEnemyManager.WaveInfo.AppearedLesserInfos.Count ; ++i )
			{
				RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.InstanceData.Hp = RefEnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl.MaxHp;
			}

		}
		
		// Replays the skill user animation once per appeared enemy through EnemyUsePreSkill.
		EnemyUsePreSkill();
	}

	/// <summary>
	/// フィーバー表示矢印を表示
	/// </summary>
	public void EnableBattleTutorialFeverArrow()
	{
		DRTutorialUtility.CreateBattleFeverArrow();
	}
	
	/// <summary>
	/// フィーバー表示矢印を無効化
	/// </summary>
	public void DisableBattleTutorialFeverArrow()
	{
		DRTutorialUtility.RemoveBattleFeverArrow();
	}

	//GPGS達成
	public void UnlockAchievementClearBattleFirstTime()
	{
		// Unlocks the FerverFirstTime achievement through DRGpgsUtility.
		DRGpgsUtility.Inst.UnlockAchievement(DRConstant.GpgsAchievementId.FerverFirstTime);
	}

	// Private Method ==========
	/// <summary>
	/// オンオフ切り替え
	/// </summary>
	/// <param name='bEnable'>
	/// 切り替えるBool値
	/// </param>
	private void SetEnemysCallEvent(bool bEnable)
	{
		// Sets IsEventCallBroadCast on each appeared enemy. WaveInfo must be non-null when this is
		// called.
		for ( int i = 0 ; i < RefEnemyManager.WaveInfo.AppearedInfos.Count ; ++i )
		{
			RefEnemyManager.WaveInfo.AppearedInfos[i].Ctrl.IsEventCallBroadCast = bEnable;
		}
	}
	
	private void WaitUnitsOffsetPosStart()
	{
		// Started by its string name. No method in this class stops it.
		StartCoroutine("WaitUnitsOffsetPos");
	}

	private IEnumerator WaitUnitsOffsetPos()
	{
		// Polls unit slot 0 every 0.1 seconds and advances the tutorial once it is idle. If that
		// unit never becomes idle, the tutorial stays on this step.
		while(!RefPlayerManager.RefPlayerCtrls[0].IsIdle)
		{
			yield return new WaitForSeconds(0.1f);
		}

		NextTutorial();
	}

}
