/*
 * Drives a reinforcement-synthesis screen in two phases, chosen by ExeSynthetic. Before synthesis,
 * OnStartScene fills the material slots from DRTemporaryGameData, sums the experience the
 * materials would add, prices the synthesis and previews the result on a second gauge. The
 * synthesize button then passes through gold, skill-chance and rare-material checks before
 * StartReinforcedSynthetic sends the request. On success the result is stored and a direction
 * scene is pushed. When this scene starts again, Update animates the gauge from the old experience
 * to the new and plays level-up, skill-up and limit-break directions one at a time, after which
 * EndDirectionExpGauge restores the selection state.
 */
using System;
using System.Collections.Generic;
using DRData;

public class DRReinforcedSyntheticMaterialManager : UnityEngine.MonoBehaviour {
	//---------------------------------------------------------------------------------------------
	// Serializable
	//---------------------------------------------------------------------------------------------
	#region Serializable
	[System.Serializable]
	public class ExpGaugeData {
		/// <summary>
		/// ExpGaugeSlider shows UnitExp within the current level band. AfterExpGaugeSlider previews
		/// UnitAfterExp before synthesis and is hidden after it.
		/// </summary>
		public UISlider ExpGaugeSlider;
		public UISlider AfterExpGaugeSlider;
		
		/// <summary>
		/// Number of Update calls the experience animation takes. DirectionExpGauge maps the frame
		/// count 0..DirectionFrame onto 0..1 before evaluating DirectionAnimation, so 100 frames at
		/// 60 frames per second last about 1.7 seconds.
		/// </summary>
		public float DirectionFrame = 100.0f;
		/// <summary>
		/// Maps animation progress to the fraction of the gained experience shown. The default runs
		/// from (0,0) to (1,1), so the gauge lands exactly on UnitAfterExp when progress reaches 1.
		/// </summary>
		public UnityEngine.AnimationCurve DirectionAnimation = new UnityEngine.AnimationCurve(new UnityEngine.Keyframe(0.0f, 0.0f, 0.0f, 1.0f), new UnityEngine.Keyframe(1.0f, 1.0f, 1.0f, 0.0f));
	}
	[System.Serializable]
	public class BeforeSyntheticData {
		/// <summary>
		/// Root of the pre-synthesis UI. OnStartScene and MoveInBeforeSyntheticData switch it
		/// against AfterSyntheticDataObj.
		/// </summary>
		public UnityEngine.GameObject BeforeSyntheticDataObj;
		/// <summary>
		/// ReinforcedSyntheticMaterialObj and ButtonsObj must each carry a TweenPosition, which
		/// MoveInBeforeSyntheticData replays to slide them in.
		/// </summary>
		public UnityEngine.GameObject ReinforcedSyntheticMaterialObj;
		
		public UnityEngine.GameObject ButtonsObj;
	}
	[System.Serializable]
	public class AfterSyntheticData {
		public UnityEngine.GameObject AfterSyntheticDataObj;

		/// <summary>
		/// Prefabs instantiated under the matching demo parent when a level-up, skill-up or
		/// limit-break direction starts.
		/// </summary>
		public UnityEngine.GameObject LevelUpObj;
		public UnityEngine.GameObject SkillUpObj;
		public UnityEngine.GameObject LimitBreakObj;
		
		/// <summary>
		/// Shown after synthesis only while the pre-synthesis level is below the cap. It is hidden
		/// again when a skill-up or limit-break direction starts, and at the end of the direction.
		/// </summary>
		public UnityEngine.GameObject ButtonsObj;
		
		/// <summary>
		/// Each demo parent needs a TweenPosition, used as the exit move. Each collider object is
		/// enabled only while its direction runs and is disabled when that direction finishes.
		/// </summary>
		public UnityEngine.GameObject LevelUpDemoParentObj;
		public UnityEngine.GameObject LevelUpDemoColliderObj;
		
		public UnityEngine.GameObject SkillUpDemoParentObj;
		public UnityEngine.GameObject SkillUpDemoColliderObj;
		
		public UnityEngine.GameObject LimitBreakDemoParentObj;
		public UnityEngine.GameObject LimitBreakDemoColliderObj;
		
		/// <summary>
		/// Fades in and out around the swap of the base unit during a limit break. See
		/// StartLimitBreakEffect and OnFinishedScaleEffectTweenAlpha.
		/// </summary>
		public TweenAlpha LimitBreakEffectTweenAlpha;
		public TweenScale LimitBreakEffectTweenScale;
	}
	[System.Serializable]
	public class SkillLevelUpChanceData {
		/// <summary>
		/// Shown by CalculateSkillLevelUpProbability when at least one material can raise the skill
		/// level. The message background is resized to the label width.
		/// </summary>
		public UnityEngine.GameObject SkillLevelUpChanceCautionLabelObj;
		public UnityEngine.GameObject SkillLevelUpChanceObj;
		public UILabel SkillLevelUpChanceMessageLabel;
		public UISprite SkillLevelUpChanceMessageBackgroundSprite;
		
		/// <summary>
		/// Prefab instantiated by CreateSkillLevelUpChancePopUp. It must have a
		/// DRSkillLevelUpChancePopUp and a UIPanel component.
		/// </summary>
		public UnityEngine.GameObject SkillLevelUpChancePopUpObj;
	}
	#endregion
	//---------------------------------------------------------------------------------------------
	// メンバ変数
	//---------------------------------------------------------------------------------------------
	public List<DRSelectSyntheticMaterialUnitData> SyntheticMaterialUnitDataList = new List<DRSelectSyntheticMaterialUnitData>();
	
	/// <summary>
	/// Owns the base unit panel. This class drives it through calls such as
	/// SettingSelectLevelBaseUnitData and also writes directly to its experience and skill labels.
	/// </summary>
	public DRReinforcedSyntheticBaseUnitManager BaseUnitManager;
	/// <summary>
	/// Passed to each material slot on reset, and registered as the slide-fade target before the
	/// direction scene is pushed.
	/// </summary>
	public DRUIMoveSceneStart SlideFadeUIData;
	
	public ExpGaugeData RefExpGauge = new ExpGaugeData();
	
	/// <summary>
	/// Displays ReinforcedMoney. Its color is rewritten every frame by UpdateMoneyLabelTween.
	/// </summary>
	public UILabel RefMoneyLabel;
	public UnityEngine.GameObject RefSyntheticButtonObj;
	
	public BeforeSyntheticData RefBeforeSyntheticData;
	public AfterSyntheticData RefAfterSyntheticData;
	public SkillLevelUpChanceData RefSkillLevelUpChanceData;
	
	public UnityEngine.GameObject RefBackButtonObj;
	
	/// <summary>
	/// Event banner, refreshed by CheckSyntheticEvent on scene start and every ten seconds
	/// afterwards.
	/// </summary>
	public UnityEngine.GameObject RefSyntheticEventObj;
	public UILabel RefSyntheticEventCountDownLabel;
	public UISprite RefSyntheticEventSprite;

	/// <summary>
	/// Switches between the plain synthesize caption and a skill-check caption while a
	/// skill-level-up chance exists.
	/// </summary>
	public UILabel RefSyntheticButtonLabel;
	
	/// <summary>
	/// Seconds after a direction starts. Taps are accepted from LevelUpAnimationTime until
	/// LevelUpAnimationTime plus LevelUpAnimationEndTime, and at that upper bound the exit move
	/// starts on its own. With the defaults the window runs from 1 to 2 seconds.
	/// </summary>
	public float LevelUpAnimationTime = 1.0f;
	public float LevelUpAnimationEndTime = 1.0f;
	/// <summary>
	/// Local Y that a demo parent is returned to after its demo object is destroyed.
	/// </summary>
	public float LevelUpAnimationPosY = -100.0f;
	
	public DRSyntheticSceneTutorial Tutorial;
	
	/// <summary>
	/// Experience currently drawn on the gauge; the animation moves it from UnitBeforeExp to
	/// UnitAfterExp. The after-synthesis branch of OnStartScene reassigns neither it, UnitBeforeExp
	/// nor the level bounds, so the animation reads the values the before-synthesis branch left on
	/// this instance.
	/// </summary>
	private float UnitExp = 0.0f;
	/// <summary>
	/// Cumulative experience at which the displayed level starts and at which the next level
	/// starts, read from ExpsTable at Level and Level+1. Both equal UnitExp when the unit is at its
	/// level cap.
	/// </summary>
	private float UnitNextLevelFromExp = 0.0f;
	private float UnitNextLevelToExp = 0.0f;
	
	/// <summary>
	/// Start and end points of the experience animation. Before synthesis, UnitAfterExp is the
	/// predicted total; OnUnitsGrownSuccess replaces it with the server value.
	/// </summary>
	private float UnitBeforeExp = 0.0f;
	private float UnitAfterExp = 0.0f;
	
	/// <summary>
	/// Counts Update calls since the animation began. It is not reset on a level-up, so the curve
	/// continues across levels, and it returns to zero only in EndDirectionExpGauge.
	/// </summary>
	private float ExpGaugeNowDirectionFrame = 0.0f;
	/// <summary>
	/// True from a successful synthesis response until EndDirectionExpGauge. It selects the branch
	/// of OnStartScene and enables DirectionExpGauge.
	/// </summary>
	private bool ExeSynthetic = false;

	/// <summary>
	/// Gate set by FinishMoveBaseUnitData. The experience animation and the chain of directions
	/// wait until it is true.
	/// </summary>
	private bool MoveFinishUI = false;

	/// <summary>
	/// At most one of these three is true, because each Start method returns early if any of them
	/// is set.
	/// </summary>
	private bool NowLevelUpDirection = false;
	private bool NowSkillUpDirection = false;
	private bool NowLimitBreakDirection = false;
	/// <summary>
	/// Result of DRCommonUIUtility.CalculateSkillLevelUpProbability, passed to the chance pop-up.
	/// SkillLevelUpChanceNum counts the materials whose skill matches the base unit's skill.
	/// </summary>
	private float SkillLevelUpProbabilityValue = 0.0f;
	private int SkillLevelUpChanceNum = 0;

	/// <summary>
	/// Live demo instances. A direction is treated as finished once its object compares equal to
	/// null, which in Unity happens after Destroy.
	/// </summary>
	private UnityEngine.GameObject LevelUpDemoObj;
	private UnityEngine.GameObject SkillUpDemoObj;
	private UnityEngine.GameObject LimitBreakDemoObj;

	/// <summary>
	/// Server time at which the current direction started. All three directions share it, both for
	/// the tap window and for the automatic exit.
	/// </summary>
	private DateTime StartLevelUpAnimationTime;
	/// <summary>
	/// True once the exit move of the current direction has started, by tap or by timeout. While
	/// true, further taps and the timeout check do nothing; the next Start method resets it.
	/// </summary>
	private bool NowLevelUpEndMove = false;

	//---------------------------------------------------------------------------------------------
	// プロパティ
	//---------------------------------------------------------------------------------------------
	public bool IsTapUnitDetail {
		get;
		set;
	}

	/// <summary>
	/// Gold cost of the synthesis, looked up from CombineGoldTable by the base unit's level and
	/// compared with the player's gold.
	/// </summary>
	private int ReinforcedMoney = 0;
	//---------------------------------------------------------------------------------------------
	// ポップアップメッセージ用
	//---------------------------------------------------------------------------------------------
	public enum EMSPopUpPushButtonYesNo{
		None        = 0,
		Yes         = 1,
		No          = 2,
	}
	/// <summary>
	/// Records which button was pressed on the rare-material confirmation, so the action can run in
	/// the close callback after the pop-up is gone.
	/// </summary>
	private EMSPopUpPushButtonYesNo PushButtonYesNo;
	/// <summary>
	/// The settings object last added for each kind of pop-up, kept so the click handlers can pass
	/// it to DRPopUpUtility.Close.
	/// </summary>
	private DRCommonPopUpMessageBox.Settings YesNoPopUpSetting;
	private DRCommonPopUpMessageBox.Settings PopUpSetting;

	//=============================================================================================
	// イベント関数
	//=============================================================================================
	void Update() {
		// Runs every frame, but returns at once unless a synthesis result is being shown.
		DirectionExpGauge();
		
		UpdateMoneyLabelTween();
	}
	
	/// <summary>
	/// Entered on each start of this scene, both before synthesis and when returning from the
	/// direction scene.
	/// </summary>
	void OnStartScene() {
		// Refreshes the event banner first after 1 second and then every 10 seconds, until
		// OnFinishScene cancels it.
		base.InvokeRepeating("CheckSyntheticEvent", 1.0f, 10.0f);

		RefSyntheticButtonLabel.text = Localization.Get("Formation_Synthetic");

		// 合成の履歴
		if(!this.ExeSynthetic) {
			// ベースのユニットの現在の経験値を基準に保存
			UnitExp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Experience;

			int CurrentlyLevel = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Level;
			// ExpsTable is indexed by level: for a level 5 unit, the band runs from entry 5 to
			// entry 6.
			if(CurrentlyLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax) {
				UnitNextLevelFromExp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ExpsTable.ValueDict.DRGetValue(CurrentlyLevel, true);
				UnitNextLevelToExp   = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ExpsTable.ValueDict.DRGetValue(CurrentlyLevel+1, true);
			} else {
				UnitNextLevelFromExp = UnitExp;
				UnitNextLevelToExp = UnitExp;
			}

			// Before any material is counted, the preview equals the current experience.
			UnitBeforeExp = UnitExp;
			UnitAfterExp = UnitExp;

			// 資金の更新
			ReinforcedMoney = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.CombineGoldTable.ValueDict.DRGetValue(CurrentlyLevel, true);

			// 合成素材は表示する分だけ
			DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.RemoveAll((DRData.DRDataPlayerUnitInstance data) => {
				// Favorite units are dropped from the selection before the slots are filled and
				// experience is summed, so here they are never shown or counted.
				return data.Favorite == true;
			});

			// 合成素材の経験値を足した場合の総経験値
			bool IsAddPlusBtnObj = false;
			// Walks the slot widgets, not the material list. Slot i shows material i, and slots
			// past the end of the list stay empty.
			for(int i = 0; i < this.SyntheticMaterialUnitDataList.Count; ++i) {
				this.SyntheticMaterialUnitDataList[i].ResetUnitData(SlideFadeUIData);

				// With 2 materials and 5 slots, slot 2 shows the plus icon and slots 3 and 4 show
				// nothing.
				if(i >= DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count) {
					if(!IsAddPlusBtnObj) {
						SyntheticMaterialUnitDataList[i].RefPlusIconObj.SetActive(true);
						IsAddPlusBtnObj = true;
					} else {
						SyntheticMaterialUnitDataList[i].RefPlusIconObj.SetActive(false);
					}
					continue;
				}
				// A null entry leaves its slot reset and adds no experience.
				if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i] == null) {
					continue;
				}
				
				this.SyntheticMaterialUnitDataList[i].SetUpUnitData(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i]);
				
				// A material's experience is its CombineExperience, multiplied by the same-element
				// factor when its element equals the base unit's, then by a per-pair correction
				// when the table lists one.
				float NowCombineExperience = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].CombineExperience;

				if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Element == DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].Element) {
					NowCombineExperience *= DRDataManager.Instance.ParameterManager.CombineParameters.ReinforceSameElementFactor;
				}
				
				// The correction table is looked up by the material's base ID and then keyed by
				// the base unit's PlayerUnitBase. A missing entry at either step leaves the value
				// unchanged.
				DRData.DRDataGrowthUpExpCorrectionUnit CorrectionUnit = DRDataManager.Instance.UnitManager.GetGrowthUpExpCorrectionUnitDict(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].PlayerUnitBase.ID);
				DRData.DRDataDictionary<DRData.DRDataPlayerUnitBase, float> CorrectionDictionary = ((CorrectionUnit != null) ? CorrectionUnit.UnitCorrectionDict : null);
				if((CorrectionDictionary != null) && (CorrectionDictionary.ContainsKey(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase))) {
					NowCombineExperience *= CorrectionDictionary[DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase];
				}

				// Each material's share is truncated to an integer before it is added: 100
				// experience with factors 1.5 and 1.25 gives 187.5 and adds 187.
				UnitAfterExp += (int)NowCombineExperience;
			}

			// 表示物切り替え
			RefExpGauge.AfterExpGaugeSlider.gameObject.SetActive(true);
			// Before synthesis, the preview gauge and the pre-synthesis panel are visible and the
			// limit-break effect is hidden.
			RefBeforeSyntheticData.BeforeSyntheticDataObj.SetActive(true);
			RefAfterSyntheticData.AfterSyntheticDataObj.SetActive(false);
			RefAfterSyntheticData.LimitBreakEffectTweenAlpha.gameObject.SetActive(false);

			string ReinforcedMoneyText = string.Empty;
			if(ReinforcedMoney > DRDataManager.Instance.EconomyManager.Gold) {
				ReinforcedMoneyText = ReinforcedMoney.ToString();
			} else {
				ReinforcedMoneyText = ReinforcedMoney.ToString();
				// When the player can afford the cost, the label is made fully opaque and white.
				// UpdateMoneyLabelTween recolors it every frame afterwards.
				RefMoneyLabel.alpha = 1.0f;
				RefMoneyLabel.color = UnityEngine.Color.white;
			}
			RefMoneyLabel.text = ReinforcedMoneyText;

			// Grays out the synthesize button when no material is selected.
			CheckSyntheticButtonEnable();
			
			// UI初期設定
			BaseUnitManager.InitializeReinforcedSyntheticBaseUnit();
			BaseUnitManager.AddExpData();
			BaseUnitManager.AfterSynthesisUnitData();

			// These snapshots of level, skill level and limit-break count are the before values
			// that the directions compare against the server result. They must be set before the
			// gauge calls below, which read ReinforcedSyntheticBaseUnitLevel.
			DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel = CurrentlyLevel;
			DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitSkillLevel = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.SkillLevel;
			DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLimitBreakNum = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase.OverRank;

			SetAfterExpGaugeValue(UnitNextLevelFromExp, UnitNextLevelToExp, this.UnitAfterExp);
			
			// Refreshes the banner now, rather than waiting for the first repeating call one
			// second later.
			CheckSyntheticEvent();
			CalculateSkillLevelUpProbability();
		} else {
			// After synthesis the preview gauge is emptied and hidden. The main gauge keeps the
			// pre-synthesis UnitExp and bounds until the animation moves them.
			SetAfterExpGaugeValue(0.0f, 1.0f, 0.0f);
			
			// 表示物切り替え
			RefExpGauge.AfterExpGaugeSlider.gameObject.SetActive(false);
			RefBeforeSyntheticData.BeforeSyntheticDataObj.SetActive(false);
			RefAfterSyntheticData.AfterSyntheticDataObj.SetActive(true);

			// Buttons
			bool IsBelowMaxLevel = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax;
			// Uses the pre-synthesis level snapshot, so the buttons stay hidden for a unit that
			// was already at its cap.
			this.RefAfterSyntheticData.ButtonsObj.SetActive(IsBelowMaxLevel);
			TweenPosition ButtonsObjTweenPosition = RefAfterSyntheticData.ButtonsObj.GetComponent<TweenPosition>();
			// Replays the slide-in of the buttons from its start position.
			ButtonsObjTweenPosition.ResetToBeginning();
			ButtonsObjTweenPosition.Play(true);
			
			// 演出
			this.NowLevelUpDirection = false;
			// Colliders stay off until a direction instantiates its demo.
			RefAfterSyntheticData.LevelUpDemoColliderObj.SetActive(false);
			RefAfterSyntheticData.SkillUpDemoColliderObj.SetActive(false);
			RefAfterSyntheticData.LimitBreakDemoColliderObj.SetActive(false);
			
			// UI設定
			BaseUnitManager.ExeSynthesisAfterUnitData();

			// 戻るボタンを触れないようにする
			DRSharedUIUtility.SetIsEnableUpsideTapRange(false);
			// Back navigation stays blocked until EndDirectionExpGauge enables these three
			// controls again.
			DRSharedUIUtility.SetSharedBottomButtonEnable(false);
			RefBackButtonObj.GetComponent<UnityEngine.BoxCollider2D>().enabled = false;
			
			// スキルレベルアップ確率
			RefSkillLevelUpChanceData.SkillLevelUpChanceObj.SetActive(false);
			// Clears the skill-chance UI, because the selection it was based on has been consumed
			// by the synthesis.
			RefSkillLevelUpChanceData.SkillLevelUpChanceCautionLabelObj.SetActive(false);
			SkillLevelUpProbabilityValue = 0.0f;
			SkillLevelUpChanceNum = 0;
		}

		// Runs on both branches. After synthesis it draws the pre-synthesis experience as the
		// starting point of the animation.
		SetExpGaugeValue(UnitNextLevelFromExp, UnitNextLevelToExp, UnitExp);
		// The animation waits for FinishMoveBaseUnitData to set this flag again.
		MoveFinishUI = false;
	}

	void OnFinishScene() {
		// Stops the repeating banner refresh started in OnStartScene.
		if(IsInvoking("CheckSyntheticEvent")) {
			CancelInvoke("CheckSyntheticEvent");	
		}
	}
	
	//---------------------------------------------------------------------------------------------
	// ボタンイベント
	//---------------------------------------------------------------------------------------------
	public void OnSelectedUnitResetButtonClick() {
		// Clears every selected material, then recomputes the chance. With an empty list the
		// chance UI stays hidden.
		ResetReinforcedMaterialUnitData();
		CalculateSkillLevelUpProbability();
	}
	
	public void OnSelectedUnitSyntheticButtonClick() {
		// Checks run in order. With too little gold a message is shown and nothing else happens.
		// With a skill-level-up chance, a pop-up is shown whose close callback calls RunSynthetic
		// unless cancelled. Otherwise RunSynthetic runs directly.
		if(ReinforcedMoney > DRDataManager.Instance.EconomyManager.Gold) {
			string message = Localization.Get("Formation_Reinforced_InsufficientGoldPopUp_Message");
			string closeButtonText = Localization.Get("Common_Close");
			CreateMessagePopUp(string.Empty, message, closeButtonText, OnMessagePopUpCloseButtonClick, OnMessagePopUpClose);
			return;
		}
		if(SkillLevelUpChanceNum > 0) {
			CreateSkillLevelUpChancePopUp();
			return;
		}
		
		RunSynthetic();
	}
	
	public void OnSkipButtonClick() {
		// StartSkillUpDirection returns early while a level-up demo is running. In that case the
		// chain in DirectionExpGauge starts it later, once all directions are idle.
		if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitSkillLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel) {
			StartSkillUpDirection();
		}
		// Ends a running level-up at once. FinishLevelUpDirection increments the stored level,
		// which the assignment further down then overwrites with the server level.
		if(LevelUpDemoObj != null) {
			UnityEngine.Object.Destroy(LevelUpDemoObj);
			RefAfterSyntheticData.LevelUpDemoParentObj.transform.localPosition = new UnityEngine.Vector3(0.0f, LevelUpAnimationPosY, 0.0f);
			FinishLevelUpDirection();
		}
	
		// With UnitExp at UnitAfterExp, the next DirectionExpGauge call skips the gauge animation
		// and moves on to the remaining skill-up, limit-break or end steps.
		UnitExp = UnitAfterExp;
		// Snaps the display to the server result. The level and experience bounds come from
		// ReinforcedSyntheticAfterBaseUnitData, which always holds the post-synthesis unit.
		int BeforeLevel  = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticAfterBaseUnitData.Level;
		UnitNextLevelFromExp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticAfterBaseUnitData.ExpsTable.ValueDict.DRGetValue(BeforeLevel, true);
		UnitNextLevelToExp   = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticAfterBaseUnitData.ExpsTable.ValueDict.DRGetValue(BeforeLevel+1, true);
		
		// Skipping may pass several levels at once, so the stored level jumps straight to the
		// result instead of being incremented per level.
		DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel = BeforeLevel;
		SetExpGaugeValue(UnitNextLevelFromExp, UnitNextLevelToExp, UnitExp);
		BaseUnitManager.SettingSelectLevelBaseUnitData(BeforeLevel);

		// At the cap the next-level label shows 0. Below it, the label shows the remaining
		// experience floored: a band ending at 600 with UnitExp 450.5 gives 149.
		if(BeforeLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax) {
			// 次のレベルまでの経験値
			int ExpDiff = UnityEngine.Mathf.FloorToInt(UnitNextLevelToExp - UnitExp);
			BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.NextExpLabel.text = ExpDiff.ToString();
		} else {
			BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.NextExpLabel.text = 0.ToString();
		}
	}
	
	//---------------------------------------------------------------------------------------------
	// 移動演出終了
	//---------------------------------------------------------------------------------------------
	public void MoveInBeforeSyntheticData() {
		// 合成素材のリセット
		DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Clear();
		// Called from EndDirectionExpGauge, among others. The selection list has just been
		// cleared, so every slot is reset to empty.
		for(int i = 0; i < SyntheticMaterialUnitDataList.Count; ++i) {
			SyntheticMaterialUnitDataList[i].ResetUnitData(SlideFadeUIData);
		}
		
		// サブメニュー
		TweenPosition EXPGaugeTween = RefBeforeSyntheticData.ReinforcedSyntheticMaterialObj.GetComponent<TweenPosition>();
		// Enabling the tween before ResetToBeginning and Play restarts the slide-in even if the
		// tween was disabled after an earlier run.
		EXPGaugeTween.enabled = true;
		EXPGaugeTween.ResetToBeginning();
		EXPGaugeTween.Play(true);

		TweenPosition ButtonsTween = RefBeforeSyntheticData.ButtonsObj.GetComponent<TweenPosition>();
		ButtonsTween.enabled = true;
		ButtonsTween.ResetToBeginning();
		ButtonsTween.Play(true);
		
		// 表示物切り替え
		RefBeforeSyntheticData.BeforeSyntheticDataObj.SetActive(true);
		RefAfterSyntheticData.AfterSyntheticDataObj.SetActive(false);

		CheckSyntheticEvent();

		CheckSyntheticButtonEnable();
	}

	public void FinishMoveBaseUnitData() {
		// Lets DirectionExpGauge begin. After a synthesis, Update shows nothing until this is
		// called.
		MoveFinishUI = true;
	}

	//---------------------------------------------------------------------------------------------
	// 演出関連
	//---------------------------------------------------------------------------------------------
	private void FinishLevelUpDirection() {
		// Commits one level. The stored level is raised first because the bounds below are read
		// for the new level: from 5 to 6, the band becomes ExpsTable[6] to ExpsTable[7].
		DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel++;

		NowLevelUpDirection = false;
		UnitNextLevelFromExp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ExpsTable.ValueDict.DRGetValue(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel, true);
		UnitNextLevelToExp   = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ExpsTable.ValueDict.DRGetValue(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel+1, true);
		// Redraws the gauge inside the new band, so the animation resumes from a partial fill
		// instead of a full bar.
		SetExpGaugeValue(UnitNextLevelFromExp, UnitNextLevelToExp, UnitExp);

		RefAfterSyntheticData.LevelUpDemoColliderObj.SetActive(false);
		TweenPosition LevelUpDemoTween = RefAfterSyntheticData.LevelUpDemoParentObj.GetComponent<TweenPosition>();
		// Disables the exit tween so it is not left running when the next direction starts.
		LevelUpDemoTween.enabled = false;
		
		// At the cap, the next-level label keeps the 0 written at the moment of the level-up.
		if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax) {
			// 次のレベルまでの経験値
			int ExpDiff = UnityEngine.Mathf.FloorToInt(UnitNextLevelToExp - UnitExp);
			BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.NextExpLabel.text = ExpDiff.ToString();
		}
	}

	private void FinishSkillUpDirection() {
		// Clears the pending skill-up, so the chain in DirectionExpGauge moves on to the limit
		// break or the end.
		DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitSkillLevel = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel;
		NowSkillUpDirection = false;
		
		RefAfterSyntheticData.SkillUpDemoColliderObj.SetActive(false);
		TweenPosition SkillUpDemoTween = RefAfterSyntheticData.SkillUpDemoParentObj.GetComponent<TweenPosition>();
		SkillUpDemoTween.enabled = false;
		
		BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.NextSkillLevelObj.SetActive(false);
		// At the cap, the level number is cleared and the max label is shown instead.
		if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.SkillLevelMax) {
			BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.SkillLevelNameLabel.text = Localization.Get("Formation_UnitData_SkillLv");
			BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.SkillLevelLabel.text = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel.ToString();
		} else {
			BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.SkillLevelNameLabel.text = Localization.Get("Formation_UnitData_SkillLvMax");
			BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.SkillLevelLabel.text = string.Empty;
		}
	}

	private void FinishLimitBreakDirection() {
		// Making the count equal to the after value stops the chain from starting the limit-break
		// direction again.
		DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLimitBreakNum = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterLimitBreakNum;
		NowLimitBreakDirection = false;

		RefAfterSyntheticData.LimitBreakDemoColliderObj.SetActive(false);
		TweenPosition LimitBreakDemoTween = RefAfterSyntheticData.LimitBreakDemoParentObj.GetComponent<TweenPosition>();
		LimitBreakDemoTween.enabled = false;
	}
	
	public void OnInsufficientPopUpButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType) {
		// Only records the choice and closes the pop-up; the work happens in
		// OnInsufficientPopUpClose once the pop-up is gone. Button1 is Yes and Button2 is No,
		// which RunSynthetic also assigns to the back key.
		switch(buttonType) {
		case DRCommonPopUpUIBase.EButtonType.Button1:
			PushButtonYesNo = EMSPopUpPushButtonYesNo.Yes;
			DRPopUpUtility.Close(YesNoPopUpSetting);
			break;
		case DRCommonPopUpUIBase.EButtonType.Button2:
			PushButtonYesNo = EMSPopUpPushButtonYesNo.No;
			DRPopUpUtility.Close(YesNoPopUpSetting);
			break;
		}
	}
	
	public void OnInsufficientPopUpClose() {
		// Only Yes starts the request. No and None close without any action.
		switch(PushButtonYesNo) {
		case EMSPopUpPushButtonYesNo.Yes: StartReinforcedSynthetic(); break;
		case EMSPopUpPushButtonYesNo.No:  break;
		default: break;
		}
	}
	
	//=============================================================================================
	// Network
	//=============================================================================================
	private void OnUnitsGrownSuccess(DRPutUnitsGrownNetworkCtrl.Result result) {
		// Stores the server result as the after values that the directions compare with the
		// snapshots taken in OnStartScene.
		DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticAfterBaseUnitData = result.Unit;
		DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel = result.Unit.SkillLevel;
		DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterLimitBreakNum = result.Unit.PlayerUnitBase.OverRank;
		DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticStatus = result.Status;
		// The end point of the animation is the server's experience, not the client-side preview.
		UnitAfterExp = result.Unit.Experience;
		// Arms the after-synthesis branch for the next OnStartScene and makes the animation wait
		// for FinishMoveBaseUnitData again.
		ExeSynthetic = true;
		MoveFinishUI = false;
		
		// While the tutorial is unfinished, the base unit data is replaced with the result at
		// once. Within this class, the other replacement happens in
		// OnFinishedScaleEffectTweenAlpha.
		if(!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial) {
			DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData = result.Unit;
		}
		
		// Sets the slide-fade target and loads the unit materials for the reinforce direction
		// before pushing that scene.
		DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);
		DRSyntheticDirectionMaterialData.LoadUnitMaterials(DRSyntheticDirectionMaterialData.LoadType.Reinforce);
		DRSceneTransCtrl.Inst.PushScene("ReinforcedSyntheticDirectionScene", DRFadeManager.FadeType.DarkFadeLong, true, false);
	}
	
	/// <summary>
	/// Allows one tap per direction: NowLevelUpEndMove is set when the exit move starts and reset
	/// only by the next Start method.
	/// </summary>
	public void OnLevelUpDemoClick() {
		// すでにタップしていたら弾く
		if(NowLevelUpEndMove == true) {
			return;
		}

		// The parent is moved to Y -100 on every call that passes the guard, even when the tap
		// falls outside the window and nothing else happens.
		RefAfterSyntheticData.LevelUpDemoParentObj.transform.localPosition = new UnityEngine.Vector3(0.0f, -100.0f, 0.0f);
		// With the defaults, a tap 1.4 seconds after the start falls in [1, 2) and starts the exit
		// move; a tap at 0.5 seconds does not.
		TimeSpan TapTime = DRServerTime.Time - StartLevelUpAnimationTime;
		if((TapTime.TotalSeconds >= this.LevelUpAnimationTime) && (TapTime.TotalSeconds < this.LevelUpAnimationTime+this.LevelUpAnimationEndTime)) {
			TweenPosition TweenObj = RefAfterSyntheticData.LevelUpDemoParentObj.GetComponent<TweenPosition>();
			// Clears the finish message of the tween, so the exit move calls nothing by name when
			// it ends.
			TweenObj.eventReceiver = null;
			TweenObj.callWhenFinished = string.Empty;
			TweenObj.ResetToBeginning();
			TweenObj.Play(true);
			NowLevelUpEndMove = true;
		}
	}

	/// <summary>
	/// Shares NowLevelUpEndMove and StartLevelUpAnimationTime with the level-up direction. Only one
	/// direction runs at a time, so the values belong to whichever one is active.
	/// </summary>
	public void OnSkillUpDemoClick() {
		// すでにタップしていたら弾く
		if(NowLevelUpEndMove == true) {
			return;
		}

		RefAfterSyntheticData.SkillUpDemoParentObj.transform.localPosition = new UnityEngine.Vector3(0.0f, -100.0f, 0.0f);
		TimeSpan TapTime = DRServerTime.Time - StartLevelUpAnimationTime;
		if((TapTime.TotalSeconds >= this.LevelUpAnimationTime) && (TapTime.TotalSeconds < this.LevelUpAnimationTime+this.LevelUpAnimationEndTime)) {
			TweenPosition TweenObj = RefAfterSyntheticData.SkillUpDemoParentObj.GetComponent<TweenPosition>();
			TweenObj.eventReceiver = null;
			TweenObj.callWhenFinished = string.Empty;
			TweenObj.ResetToBeginning();
			TweenObj.Play(true);
			NowLevelUpEndMove = true;
		}
	}

	/// <summary>
	/// Uses the same tap window and one-tap rule as OnLevelUpDemoClick, applied to the limit-break
	/// demo.
	/// </summary>
	public void OnLimitBreakDemoClick() {
		// すでにタップしていたら弾く
		if(NowLevelUpEndMove == true) {
			return;
		}

		RefAfterSyntheticData.LimitBreakDemoParentObj.transform.localPosition = new UnityEngine.Vector3(0.0f, -100.0f, 0.0f);
		TimeSpan TapTime = DRServerTime.Time - StartLevelUpAnimationTime;
		if((TapTime.TotalSeconds >= this.LevelUpAnimationTime) && (TapTime.TotalSeconds < this.LevelUpAnimationTime+this.LevelUpAnimationEndTime)) {
			TweenPosition TweenObj = RefAfterSyntheticData.LimitBreakDemoParentObj.GetComponent<TweenPosition>();
			TweenObj.eventReceiver = null;
			TweenObj.callWhenFinished = string.Empty;
			TweenObj.ResetToBeginning();
			TweenObj.Play(true);
			NowLevelUpEndMove = true;
		}
	}
	
	/// <summary>
	/// Destroying the demo object is what ends the level-up direction: DirectionExpGauge then sees
	/// LevelUpDemoObj as null and calls FinishLevelUpDirection.
	/// </summary>
	public void FinishLevelUpDemoMove() {
		UnityEngine.Object.Destroy(LevelUpDemoObj);
		RefAfterSyntheticData.LevelUpDemoParentObj.transform.localPosition = new UnityEngine.Vector3(0.0f, LevelUpAnimationPosY, 0.0f);
	}

	/// <summary>
	/// Same for the skill-up demo; FinishSkillUpDirection follows on the next check.
	/// </summary>
	public void FinishSkillUpDemoMove() {
		UnityEngine.Object.Destroy(SkillUpDemoObj);
		RefAfterSyntheticData.SkillUpDemoParentObj.transform.localPosition = new UnityEngine.Vector3(0.0f, LevelUpAnimationPosY, 0.0f);
	}

	public void FinishLimitBreakDemoMove() {
		UnityEngine.Object.Destroy(LimitBreakDemoObj);
		RefAfterSyntheticData.LimitBreakDemoParentObj.transform.localPosition = new UnityEngine.Vector3(0.0f, LevelUpAnimationPosY, 0.0f);
	}

	#region Message PopUp
	/// <summary>
	/// Closes the single-button message. Its close callback, OnMessagePopUpClose, does nothing.
	/// </summary>
	public void OnMessagePopUpCloseButtonClick(DRCommonPopUpFrameBase popupBox,
	                                               DRCommonPopUpUIBase.EButtonType buttonType) {
		DRPopUpUtility.Close(PopUpSetting);
	}
	public void OnMessagePopUpClose() {
	}
	#endregion

	//=============================================================================================
	// 自作関数
	//=============================================================================================
	#region 自作関数
	/// <summary>
	/// スキルレベル上昇確率計算
	/// </summary>
	private void CalculateSkillLevelUpProbability() {
		// Counts the selected materials that can raise the base unit's skill level and, if any
		// can, shows the chance UI with the computed probability. The UI is hidden and the count
		// cleared first, so each early return leaves nothing shown.
		RefSkillLevelUpChanceData.SkillLevelUpChanceObj.SetActive(false);
		RefSkillLevelUpChanceData.SkillLevelUpChanceCautionLabelObj.SetActive(false);
		SkillLevelUpChanceNum = 0;
		
		// A base unit already at its skill cap gets no chance UI.
		if(BaseUnitManager.GetSelectUnitData().SkillLevel >= BaseUnitManager.GetSelectUnitData().SkillLevelMax){
			return;
		}
		
		List<DRData.DRDataPlayerUnitInstance> MaterialUnitList = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList;
		if(MaterialUnitList.Count <= 0) {
			return;
		}
		
		DRData.DRDataPlayerUnitInstance BaseUnitData = BaseUnitManager.GetSelectUnitData();
		// Without an active skill on the base unit, no material can match.
		if(BaseUnitData.ActiveSkill == null) {
			return;
		}
		
		long CompareSkillID = BaseUnitData.ActiveSkill.ID;
		for(int i = 0; i < MaterialUnitList.Count; ++i) {
			// Wildcard materials skip every test below and always count.
			if(MaterialUnitList[i].PlayerUnitBase.SkillCompositionIsWildcard == false) {
				if(MaterialUnitList[i].ActiveSkill == null) {
					continue;
				}
				// If either skill lacks a group ID, the skill IDs must be equal: a base skill 10
				// and a material skill 11 with no groups do not count.
				if((!BaseUnitData.ActiveSkill.UnitSkillGroupID.HasValue) || 
				   (!MaterialUnitList[i].ActiveSkill.UnitSkillGroupID.HasValue)) {
					if(CompareSkillID != MaterialUnitList[i].ActiveSkill.ID) {
						continue;
					}
				}
				// If both skills have group IDs, only the groups are compared, so skills 10 and 11
				// in the same group count.
				if(BaseUnitData.ActiveSkill.UnitSkillGroupID.HasValue) {
					if(MaterialUnitList[i].ActiveSkill.UnitSkillGroupID.HasValue) {
						if(BaseUnitData.ActiveSkill.UnitSkillGroupID.Value != MaterialUnitList[i].ActiveSkill.UnitSkillGroupID.Value) {
							continue;
						}
					}
				}
			}
			SkillLevelUpChanceNum++;
		}
		if(SkillLevelUpChanceNum <= 0) {
			return;
		}
		
		// The probability is computed over the whole material list, not only over the matching
		// materials.
		SkillLevelUpProbabilityValue = DRCommonUIUtility.CalculateSkillLevelUpProbability(BaseUnitData, MaterialUnitList, BaseUnitData.SkillLevel);
		RefSkillLevelUpChanceData.SkillLevelUpChanceObj.SetActive(true);
		RefSkillLevelUpChanceData.SkillLevelUpChanceCautionLabelObj.SetActive(true);
		RefSkillLevelUpChanceData.SkillLevelUpChanceMessageLabel.gameObject.SetActive(true);
		RefSkillLevelUpChanceData.SkillLevelUpChanceMessageLabel.text = string.Format(Localization.Get("Formation_Reinforced_SkillLvUpChance_Message"), SkillLevelUpChanceNum.ToString());
		int width = RefSkillLevelUpChanceData.SkillLevelUpChanceMessageLabel.width;
		// The background width follows the label: a 200-pixel label gets a 238 by 28 background.
		RefSkillLevelUpChanceData.SkillLevelUpChanceMessageBackgroundSprite.SetDimensions(width+38, 28);
		// The caption changes because the synthesize button now opens the chance pop-up first.
		// ResetReinforcedMaterialUnitData restores the plain caption.
		RefSyntheticButtonLabel.text = Localization.Get("Formation_Reinforced_SkillLv_Check");
	}

	/// <summary>
	/// 合成素材をリセット
	/// </summary>
	void ResetReinforcedMaterialUnitData() {
		// Returns the screen to an empty selection: clears the materials, resets the preview to
		// the current experience, recomputes the price and refreshes the base unit panel.
		RefSyntheticButtonLabel.text = Localization.Get("Formation_Synthetic");
		
		// 合成素材のリセット
		DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Clear();
		for(int i = 0; i < SyntheticMaterialUnitDataList.Count; ++i) {
			SyntheticMaterialUnitDataList[i].ResetUnitData(SlideFadeUIData);
			// After a reset, only the first slot shows the plus icon.
			bool IsOn = (i == 0);
			SyntheticMaterialUnitDataList[i].RefPlusIconObj.SetActive(IsOn);
		}
		
		// 経験値のリセット
		this.UnitAfterExp = this.UnitExp;
		// With no materials the preview equals the current experience, so the after gauge matches
		// the main gauge.
		SetAfterExpGaugeValue(UnitNextLevelFromExp, UnitNextLevelToExp, this.UnitAfterExp);
		
		// ボタン切り替え
		CheckSyntheticButtonEnable();
		
		// 資金の更新
		ReinforcedMoney = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.CombineGoldTable.ValueDict.DRGetValue(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel, true);
		
		// The price uses the stored level snapshot, so after a synthesis it reflects the level
		// reached in the direction. When the cost exceeds the gold, the text is wrapped in NGUI
		// color markup for red.
		string ReinforcedMoneyText = string.Empty;
		if(ReinforcedMoney > DRDataManager.Instance.EconomyManager.Gold) {
			ReinforcedMoneyText = "[c][FF0000]" + ReinforcedMoney.ToString() + "[-][/c]";
		} else {
			ReinforcedMoneyText = ReinforcedMoney.ToString();
			RefMoneyLabel.alpha = 1.0f;
		}
		RefMoneyLabel.text = ReinforcedMoneyText;
		
		// UI初期設定
		BaseUnitManager.AddExpData();
		BaseUnitManager.AfterSynthesisUnitData();
	}
	
	/// <summary>
	/// 強化合成
	/// </summary>
	private void StartReinforcedSynthetic() {
		// 縦スクロール位置保存のリセット
		DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
		
		// ユニットの合成
		DRPutUnitsGrownNetworkCtrl NetworkCtrler = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUnitsGrown, false, false) as DRPutUnitsGrownNetworkCtrl;
		// Collects the base unit ID and the ID of every selected material, in list order, for the
		// request.
		long BaseUnitDataID = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ID;
		List<long> DeleteMaterialUnitID = new List<long>();
		for(int i = 0; i < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count; ++i) {
			DeleteMaterialUnitID.Add(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].ID);
		}
		
		// Only a success handler is set; on success, OnUnitsGrownSuccess takes over.
		DRNetworkEvent<DRPutUnitsGrownNetworkCtrl.Result> CallBack = new DRNetworkEvent<DRPutUnitsGrownNetworkCtrl.Result>();
		CallBack.OnSuccess = OnUnitsGrownSuccess;
		NetworkCtrler.Init(BaseUnitDataID, DeleteMaterialUnitID, CallBack);
	}
	
	//---------------------------------------------------------------------------------------------
	//	ゲージ処理
	//---------------------------------------------------------------------------------------------
	private void SetExpGaugeValue(float fromExp, float toExp, float valueExp) {
		// InverseLerp clamps to 0..1: in a band from 300 to 600, 450 experience fills half the
		// gauge, and anything past 600 fills it completely. At the stored level cap the gauge is
		// left empty.
		if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax) {
			float ExpRatio = UnityEngine.Mathf.InverseLerp(fromExp, toExp, valueExp);
			RefExpGauge.ExpGaugeSlider.value = ExpRatio;
		} else {
			RefExpGauge.ExpGaugeSlider.value = 0.0f;
		}
	}

	private void SetAfterExpGaugeValue(float fromExp, float toExp, float valueExp) {
		// Same mapping for the preview gauge, so a preview beyond the next level shows a full bar.
		if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax) {
			float ExpRatio = UnityEngine.Mathf.InverseLerp(fromExp, toExp, valueExp);
			RefExpGauge.AfterExpGaugeSlider.value = ExpRatio;
		} else {
			RefExpGauge.AfterExpGaugeSlider.value = 0.0f;
		}
	}

	/// <summary>
	/// Per-frame state machine for the post-synthesis display. While no direction is active, it
	/// advances the gauge or starts the next pending direction. While one is active, it times the
	/// exit move and finishes the direction once its demo object is gone.
	/// </summary>
	private void DirectionExpGauge() {
		// 演出開始有効かチェック
		if(!this.ExeSynthetic) {
			return;
		}

		if((!NowLevelUpDirection) && (!NowSkillUpDirection) && (!NowLimitBreakDirection)) {
			// 演出が終了している
			if(!this.MoveFinishUI) {
				return;
			}

			// The gauge animates only while experience remains to show and the level is below the
			// cap. Otherwise the pending directions are chained at once.
			if((this.UnitExp < UnitAfterExp) && (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax)) {
				// 経験値演出
				this.ExpGaugeNowDirectionFrame++;
				
				// カーブ計算
				float ExpCurveValue = RefExpGauge.DirectionAnimation.Evaluate(UnityEngine.Mathf.InverseLerp(0.0f, RefExpGauge.DirectionFrame, this.ExpGaugeNowDirectionFrame));
				UnitExp = UnitBeforeExp + (UnitAfterExp - UnitBeforeExp) * ExpCurveValue;
				
				// SE
				SysGame.Sound.PlaySE("SE_UI_Count");
				
				bool IsLevelUp = false;
				// Crossing the upper bound of the band fills the gauge and starts the level-up
				// direction. The direction flag sends later frames to the other branch, pausing
				// the gauge until FinishLevelUpDirection moves the band up.
				if(UnitExp >= UnitNextLevelToExp) {
					SetExpGaugeValue(0.0f, 1.0f, 1.0f);
					StartLevelUpDirection();
					IsLevelUp = true;
					BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.NextExpLabel.text = 0.ToString();

					// The add label shows the experience still to come past the new level's start:
					// a total of 700 past a 600 bound shows +100. When none is left, the label is
					// hidden.
					int AfterExpDiffLevelUp = UnityEngine.Mathf.FloorToInt(UnitAfterExp - UnitNextLevelToExp);
					if(AfterExpDiffLevelUp > 0) {
						BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.GetComponent<UILabel>().text = "+" + AfterExpDiffLevelUp.ToString();
					} else {
						BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.SetActive(false);
					}
				} else {
					SetExpGaugeValue(UnitNextLevelFromExp, UnitNextLevelToExp, UnitExp);

					// 次のレベルまでの経験値
					int ExpDiff = UnityEngine.Mathf.FloorToInt(UnitNextLevelToExp - UnitExp);
					BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.NextExpLabel.text = ExpDiff.ToString();

					int AfterExpDiff = UnityEngine.Mathf.FloorToInt(UnitAfterExp - UnitExp);
					if(AfterExpDiff > 0) {
						BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.GetComponent<UILabel>().text = "+" + AfterExpDiff.ToString();
					} else {
						BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.SetActive(false);	
					}
				}
				
				// 終了チェック
				if((this.UnitExp >= UnitAfterExp) || (this.ExpGaugeNowDirectionFrame >= RefExpGauge.DirectionFrame)) {
					// A level-up frame never ends the animation. Once the level-up finishes, the
					// next idle frame either resumes the gauge or, with nothing left, chains to
					// the remaining directions.
					if(!IsLevelUp) {
						// The chain runs skill-up, then limit break, then EndDirectionExpGauge.
						// Each Finish method clears its condition, so the next frame moves on.
						if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitSkillLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel) {
							StartSkillUpDirection();
						} else if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLimitBreakNum < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterLimitBreakNum) {
							StartLimitBreakDirection();
						} else {
							EndDirectionExpGauge();
						}
					}
				}
			} else {
				// レベルは上がらないが、経験値の合成は行われる
				if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitSkillLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel) {
					StartSkillUpDirection();
				} else if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLimitBreakNum < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterLimitBreakNum) {
					StartLimitBreakDirection();
				} else {
					EndDirectionExpGauge();
				}
			}
		} else {
			// レベルアップ演出が終了しているかチェックする
			if(NowLevelUpDirection) {
				// Without a tap, the exit move starts once the whole window has passed (2 seconds
				// with the defaults). The tween's finish message is cleared, as in the tap
				// handlers.
				if(!NowLevelUpEndMove) {
					if((DRServerTime.Time - StartLevelUpAnimationTime).TotalSeconds >= (LevelUpAnimationTime+LevelUpAnimationEndTime)) {
						TweenPosition TweenObj = RefAfterSyntheticData.LevelUpDemoParentObj.GetComponent<TweenPosition>();
						TweenObj.eventReceiver = null;
						TweenObj.callWhenFinished = string.Empty;
						TweenObj.ResetToBeginning();
						TweenObj.Play(true);
						NowLevelUpEndMove = true;
					}
				}
				// Destroy takes effect at the end of the frame, so the finish is seen one Update
				// after the demo object is destroyed.
				if(LevelUpDemoObj == null) {
					// level up direction finish
					FinishLevelUpDirection();
				}
			}
			
			// スキルアップ演出が終了しているかチェックする
			if(NowSkillUpDirection) {
				if(!NowLevelUpEndMove) {
					if((DRServerTime.Time - StartLevelUpAnimationTime).TotalSeconds >= (LevelUpAnimationTime+LevelUpAnimationEndTime)) {
						TweenPosition TweenObj = RefAfterSyntheticData.SkillUpDemoParentObj.GetComponent<TweenPosition>();
						TweenObj.eventReceiver = null;
						TweenObj.callWhenFinished = string.Empty;
						TweenObj.ResetToBeginning();
						TweenObj.Play(true);
						NowLevelUpEndMove = true;
					}
				}
				// Same timing for the skill-up demo; finishing it commits the new skill level.
				if(SkillUpDemoObj == null) {
					// skill up direction finish
					FinishSkillUpDirection();
				}
			}
			
			// 限界突破演出が終了しているかチェックする
			if(NowLimitBreakDirection) {
				if(!NowLevelUpEndMove) {
					if((DRServerTime.Time - StartLevelUpAnimationTime).TotalSeconds >= (LevelUpAnimationTime+LevelUpAnimationEndTime)) {
						TweenPosition TweenObj = RefAfterSyntheticData.LimitBreakDemoParentObj.GetComponent<TweenPosition>();
						TweenObj.eventReceiver = null;
						TweenObj.callWhenFinished = string.Empty;
						TweenObj.ResetToBeginning();
						TweenObj.Play(true);
						NowLevelUpEndMove = true;
					}
				}
				// Same for the limit break. The base unit swap happens separately, in the effect
				// tween callback.
				if(LimitBreakDemoObj == null) {
					// limit break up direction finish
					FinishLimitBreakDirection();
				}
			}
		}
	}
	
	/// <summary>
	/// Closes the post-synthesis display and returns to selection. It commits the final experience,
	/// clears the flags and frame counter, re-enables back navigation, notifies the tutorial,
	/// slides the selection panel in and resets the materials and price.
	/// </summary>
	void EndDirectionExpGauge() {
		// 経験値演出の終了時のみはもう一度代入
		this.UnitExp = UnitAfterExp;
		
		// Buttons
		this.RefAfterSyntheticData.ButtonsObj.SetActive(false);
		
		// Clearing ExeSynthetic stops DirectionExpGauge from running again and makes the next
		// OnStartScene take the selection branch.
		this.ExeSynthetic = false;
		this.MoveFinishUI = false;
		this.ExpGaugeNowDirectionFrame = 0.0f;
		
		// 戻るボタン触れるようにする
		DRSharedUIUtility.SetIsEnableUpsideTapRange(true);
		DRSharedUIUtility.SetSharedBottomButtonEnable(true);
		RefBackButtonObj.GetComponent<UnityEngine.BoxCollider2D>().enabled = true;

		this.Tutorial.OnEndDirectExpGauge();
		
		// MoveInBeforeSyntheticData clears the selection first. ResetReinforcedMaterialUnitData
		// then rebuilds the preview and price from the final UnitExp set above.
		MoveInBeforeSyntheticData();

		ResetReinforcedMaterialUnitData();
	}
	
	void StartLevelUpDirection() {
		// Only one direction runs at a time; a call made during another direction is ignored, not
		// queued.
		if(NowLevelUpDirection || NowSkillUpDirection || this.NowLimitBreakDirection) {
			return;
		}
		NowLevelUpDirection = true;
		NowLevelUpEndMove = false;
		// The lifetime of the demo object defines the direction. FinishLevelUpDemoMove or
		// OnSkipButtonClick destroys it.
		LevelUpDemoObj = DRUtility.Instantiate(RefAfterSyntheticData.LevelUpObj, RefAfterSyntheticData.LevelUpDemoParentObj.transform);
		RefAfterSyntheticData.LevelUpDemoColliderObj.SetActive(true);
		
		// アニメーションの開始時間の取得
		StartLevelUpAnimationTime = DRServerTime.Time;
		
		// Shows the base unit at the level being reached, one above the stored level;
		// FinishLevelUpDirection commits that level afterwards.
		BaseUnitManager.SettingSelectLevelBaseUnitData(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel+1);
			
		SysGame.Sound.PlaySE("SE_UI_Unit_LevelUp");
	}

	/// <summary>
	/// Follows the same start pattern as StartLevelUpDirection, and also sets the skill labels to
	/// show the step to the new skill level.
	/// </summary>
	void StartSkillUpDirection() {
		if(this.NowLevelUpDirection || this.NowSkillUpDirection || this.NowLimitBreakDirection) {
			return;
		}
		this.NowSkillUpDirection = true;
		this.NowLevelUpEndMove = false;
		this.SkillUpDemoObj = DRUtility.Instantiate(RefAfterSyntheticData.SkillUpObj, RefAfterSyntheticData.SkillUpDemoParentObj.transform);
		this.RefAfterSyntheticData.SkillUpDemoColliderObj.SetActive(true);
		
		// アニメーションの開始時間の取得
		this.StartLevelUpAnimationTime = DRServerTime.Time;
			
		SysGame.Sound.PlaySE("SE_UI_Unit_SkillUp");
	
		// 進化ボタンを外す
		this.RefAfterSyntheticData.ButtonsObj.SetActive(false);
		
		// スキルレベル更新
		if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitSkillLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.SkillLevelMax) {
			// When the old skill level is below the cap, the next-level part shows the new level,
			// or a max text if the new level is the cap. When the old level is already at the cap,
			// only the max label remains.
			BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.NextSkillLevelObj.SetActive(true);
			BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.SkillLevelNameLabel.text = Localization.Get("Formation_UnitData_SkillLv");
			if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.SkillLevelMax) {
				BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.NextSkillLevelLabel.text = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel.ToString();
			} else {
				BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.NextSkillLevelLabel.text = Localization.Get("Formation_UnitData_NextSkillLvMax");
			}
		} else {
			BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.NextSkillLevelObj.SetActive(false);
			BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.SkillLevelNameLabel.text = Localization.Get("Formation_UnitData_SkillLvMax");
			BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.NextSkillLevelLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Starts the limit-break direction and its flash effect. Unlike the other two directions, it
	/// also swaps the displayed base unit partway through the effect.
	/// </summary>
	public void StartLimitBreakDirection() {
		if(this.NowLevelUpDirection || this.NowSkillUpDirection || this.NowLimitBreakDirection) {
			return;
		}

		this.NowLimitBreakDirection = true;
		this.NowLevelUpEndMove = false;
		this.LimitBreakDemoObj = DRUtility.Instantiate(RefAfterSyntheticData.LimitBreakObj, RefAfterSyntheticData.LimitBreakDemoParentObj.transform);
		this.RefAfterSyntheticData.LimitBreakDemoColliderObj.SetActive(true);
		
		// アニメーションの開始時間の取得
		this.StartLevelUpAnimationTime = DRServerTime.Time;
		
		SysGame.Sound.PlaySE("SE_UI_Unit_SkillUp");
		
		// 進化ボタンを外す
		this.RefAfterSyntheticData.ButtonsObj.SetActive(false);
		
		// Shows the effect and resets it to unit scale before the fade-in starts.
		RefAfterSyntheticData.LimitBreakEffectTweenAlpha.gameObject.SetActive(true);
		RefAfterSyntheticData.LimitBreakEffectTweenAlpha.transform.localScale = UnityEngine.Vector3.one;
		StartLimitBreakEffect();
	}
	
	/// <summary>
	/// 含有レア度がある場合のYesNoポップアップ表示
	/// </summary>
	private void CreateContainRarePopUp(string Title, string Message, 
	                                        string Button1Text,
	                                        string Button2text,
	                                        DRCommonPopUpUIBase.EBackKeyButtonType backButtonType,
	                                        DRCommonPopUpFrameBase.OnClickDelegateType ClickDelg,
	                                        DRCommonPopUpUIBase.OnCloseDelegateType CloseDelg) {
		// Builds a two-button pop-up. Its settings are kept in YesNoPopUpSetting so that
		// OnInsufficientPopUpButtonClick can close it.
		var YesNoPopUpSettings                  = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		YesNoPopUpSettings.NumberOfButtons      = DRCommonPopUpUIBase.EButtonNumber.Two;
		YesNoPopUpSettings.Title                = Title;
		YesNoPopUpSettings.Message              = Message;
		YesNoPopUpSettings.Button1Text          = Button1Text;
		YesNoPopUpSettings.Button1Style         = DRCommonPopUpFrameBase.EButtonStyle.Green;
		YesNoPopUpSettings.Button2Text          = Button2text;
		YesNoPopUpSettings.Button2Style         = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		YesNoPopUpSettings.BackButtonType       = backButtonType;
		YesNoPopUpSettings.OnClickDelegate      = ClickDelg;
		YesNoPopUpSettings.OnCloseDelegate      = CloseDelg;
		YesNoPopUpSettings.PriorityLevel        = DRCommonPopUpUIBase.EPriorityLevel.System;
		
		YesNoPopUpSetting = YesNoPopUpSettings;
		DRPopUpUtility.Add(YesNoPopUpSettings);
	}

	/// <summary>
	/// Builds a one-button message whose back key acts as its only button. Its settings are kept in
	/// PopUpSetting for closing.
	/// </summary>
	private void CreateMessagePopUp(string Title, string Message, string Button1Text,
	                                DRCommonPopUpFrameBase.OnClickDelegateType ClickDelg,
	                                DRCommonPopUpUIBase.OnCloseDelegateType CloseDelg) {
		var MessagePopUpSettings                  = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		MessagePopUpSettings.NumberOfButtons      = DRCommonPopUpUIBase.EButtonNumber.One;
		MessagePopUpSettings.Title                = Title;
		MessagePopUpSettings.Message              = Message;
		MessagePopUpSettings.Button1Text          = Button1Text;
		MessagePopUpSettings.Button1Style         = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		MessagePopUpSettings.BackButtonType       = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		MessagePopUpSettings.OnClickDelegate      = ClickDelg;
		MessagePopUpSettings.OnCloseDelegate      = CloseDelg;
		MessagePopUpSettings.PriorityLevel        = DRCommonPopUpUIBase.EPriorityLevel.System;
		
		PopUpSetting = MessagePopUpSettings;
		DRPopUpUtility.Add(MessagePopUpSettings);
	}

	/// <summary>
	/// Grays out and disables the synthesize button when the selection list is empty; with at least
	/// one material, the button is enabled.
	/// </summary>
	void CheckSyntheticButtonEnable() {
		// 合成素材が存在しない場合はfalse
		bool hasNoMaterial = false;
		if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count <= 0) {
			hasNoMaterial = true;
		}

		DRCommonUIUtility.ChangeButtonGrayOut(hasNoMaterial, !hasNoMaterial, RefSyntheticButtonObj);
	}

	/// <summary>
	/// Runs every frame. While the cost exceeds the gold, the money label follows a shared color
	/// tween; otherwise it is white. Nothing changes while DRGlobalCalculateManager has no
	/// instance.
	/// </summary>
	void UpdateMoneyLabelTween() {
		if(DRGlobalCalculateManager.Inst == null) {
			return;
		}

		if(ReinforcedMoney > DRDataManager.Instance.EconomyManager.Gold) {
			RefMoneyLabel.color = DRGlobalCalculateManager.Inst.RefInsufficientMoneySyncTweenColor.value;
		} else {
			RefMoneyLabel.color = UnityEngine.Color.white;
		}
	}

	/// <summary>
	/// Shows or hides the composition event banner and its remaining-time text.
	/// </summary>
	void CheckSyntheticEvent() {
		if(DRDataManager.Instance.MiscManager.ActiveCompositionEvent == null) {
			this.RefSyntheticEventObj.SetActive(false);
			return;
		}
		this.RefSyntheticEventObj.SetActive(true);
		
		// An event of type None hides the banner again. The other listed types set their sprite
		// and countdown color, and unlisted types keep the previous ones.
		switch(DRDataManager.Instance.MiscManager.ActiveCompositionEvent.EventType) {
		case ECompositionEventType.None:
			this.RefSyntheticEventObj.SetActive(false);
			break;
		case ECompositionEventType.SkillLevel:
			this.RefSyntheticEventSprite.spriteName = "Card_Txt_SkillUp";
			this.RefSyntheticEventSprite.MakePixelPerfect();
			this.RefSyntheticEventCountDownLabel.color = new UnityEngine.Color(0.0f, 40.0f / 255.0f, 1.0f * 173.0f / 255.0f, 1.0f);
			break;
		case ECompositionEventType.Experience:
			this.RefSyntheticEventSprite.spriteName = "Card_Txt_SuccessRate";
			this.RefSyntheticEventSprite.MakePixelPerfect();
			this.RefSyntheticEventCountDownLabel.color = new UnityEngine.Color(1.0f, 1.0f * 66.0f / 255.0f, 0.0f, 1.0f);
			break;
		}
		
		// Shows the largest nonzero unit: 1 day 5 hours shows 1 day, 3 hours 20 minutes shows 3
		// hours, and 45 minutes shows 45 minutes.
		TimeSpan RestTime = DRDataManager.Instance.MiscManager.ActiveCompositionEvent.DateRange.EndDate - DRServerTime.Time;
		if(RestTime.Days > 0) {
			this.RefSyntheticEventCountDownLabel.text = string.Format(Localization.Get("Formation_Event_RemainingTimeDay"), RestTime.Days.ToString());
		} else {
			if(RestTime.Hours > 0) {
				this.RefSyntheticEventCountDownLabel.text = string.Format(Localization.Get("Formation_Event_RemainingTimeHour"), RestTime.Hours.ToString());
			} else {
				this.RefSyntheticEventCountDownLabel.text = string.Format(Localization.Get("Formation_Event_RemainingTimeMinute"), RestTime.Minutes.ToString());
			}
		}
	}

	/// <summary>
	/// Opens the skill-level-up chance pop-up. When it closes without the cancel flag, the
	/// synthesis continues through RunSynthetic, so the rare-material check can still follow.
	/// </summary>
	void CreateSkillLevelUpChancePopUp() {
		UnityEngine.GameObject PopUpObj = DRUtility.Instantiate(RefSkillLevelUpChanceData.SkillLevelUpChancePopUpObj, base.gameObject.transform);
		DRSkillLevelUpChancePopUp PopUpData = PopUpObj.GetComponent<DRSkillLevelUpChancePopUp>();
		
		var Settings                 = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		Settings.Panel		         = PopUpObj.GetComponent<UIPanel>();
		Settings.CenterPanel         = false;
		Settings.UseDarkFade         = true;
		Settings.PriorityLevel       = DRCommonPopUpUIBase.EPriorityLevel.Game;
		Settings.OnCloseDelegate     = () => { if(PopUpData.IsCancelSynthetic == false) { RunSynthetic(); } };

		PopUpData.Settings = Settings;
		PopUpData.Initialize(SkillLevelUpChanceNum, SkillLevelUpProbabilityValue,
			BaseUnitManager.GetSelectUnitData(),
			DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList);

		DRPopUpUtility.Add(Settings);
	}
	
	/// <summary>
	/// Last client-side check before the request. If any selected material has Rank 3 or higher, a
	/// confirmation is shown and the request waits for Yes; otherwise the request is sent at once.
	/// </summary>
	void RunSynthetic() {
		// 含まれるレア度をチェックする
		bool IsContainRare = false;
		for(int i=0; i<DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count; ++i) {
			if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].Rank >= 3) {
				IsContainRare = true;
			}
		}
		// ポップアップ表示
		if(!IsContainRare) {
			StartReinforcedSynthetic();
			return;
		} else {
			string title = Localization.Get("Formation_Reinforced_ContainRare_PopUpTitle");
			string message = Localization.Get("Formation_Reinforced_ContainRare_PopUpMessage");
			string yesButtonText = Localization.Get("Formation_Reinforced_ContainRare_PopUpBtn_Yes");
			string noButtonText = Localization.Get("Formation_Reinforced_ContainRare_PopUpBtn_No");
			CreateContainRarePopUp(title, message, yesButtonText, noButtonText, DRCommonPopUpUIBase.EBackKeyButtonType.Button2, OnInsufficientPopUpButtonClick, OnInsufficientPopUpClose);
		}
	}

	/// <summary>
	/// Fades the limit-break effect in over 0.2 seconds. When the fade ends,
	/// OnFinishedScaleEffectTweenAlpha is called on this object by name.
	/// </summary>
	public void StartLimitBreakEffect() {
		this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.duration = 0.2f;
		this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.from = 0.0f;
		this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.to = 1.0f;
		this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.eventReceiver = this.gameObject;
		this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.callWhenFinished = "OnFinishedScaleEffectTweenAlpha";
		this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.ResetToBeginning();
		this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.Play(true);
	}

	/// <summary>
	/// At full opacity, swaps the stored base unit for the server result and rebuilds its panel, so
	/// the change happens while the effect is fully opaque. It then fades out over 0.3 seconds with
	/// no callback and plays the scale tween.
	/// </summary>
	public void OnFinishedScaleEffectTweenAlpha() {
		DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticAfterBaseUnitData;
		this.BaseUnitManager.InitializeReinforcedSyntheticBaseUnit();
		
		this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.duration = 0.3f;
		this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.from = 1.0f;
		this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.to = 0.0f;
		this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.eventReceiver = this.gameObject;
		this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.callWhenFinished = string.Empty;
		this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.ResetToBeginning();
		this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.Play(true);

		this.RefAfterSyntheticData.LimitBreakEffectTweenScale.ResetToBeginning();
		this.RefAfterSyntheticData.LimitBreakEffectTweenScale.Play(true);
	}
	#endregion
}
