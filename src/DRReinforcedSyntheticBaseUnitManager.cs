/*
 * Fills in and refreshes the base-unit panel of the reinforced-synthesis screen from
 * DRTemporaryGameData.ReinforcedSyntheticData. InitializeReinforcedSyntheticBaseUnit caches the
 * base unit in SelectBaseUnitData and writes its icon, level, stats, shot, EXP and skill labels.
 * SettingSelectLevelBaseUnitData redraws the stats for a chosen level, AfterSynthesisUnitData
 * previews the level and stats the queued materials would give, and ExeSynthesisAfterUnitData
 * shows the unit's current values against the level kept in ReinforcedSyntheticBaseUnitLevel.
 * Update drives a press-and-hold timer that opens the unit detail scene and keeps the equipment
 * icon's alpha in step with a shared tween. The IsChangingScene flag blocks a second scene push
 * once either the tap or the hold path has started a transition.
 */
using System;
using DRData;
using UnityEngine;

public class DRReinforcedSyntheticBaseUnitManager : MonoBehaviour
{
	#region << インスペクタから設定するデータ >>

	/// <summary>
	/// Handed to DRFadeUtility.SetSlideFadeTargetData in ChangeScene just before the slide-fade
	/// scene push.
	/// </summary>
	public DRUIMoveSceneStart SlideFadeUIData;

	/// <summary>
	/// Each of these serializable groups holds inspector-assigned widgets for one part of the
	/// panel; they are created here so the fields are never null even before the inspector fills
	/// them.
	/// </summary>
	public BaseUnitIconData ReinforcedSyntheticBaseUnitIconData = new BaseUnitIconData();

	public BaseUnitLevelData ReinforcedSyntheticBaseUnitLevelData = new BaseUnitLevelData();
	public BaseUnitHpData ReinforcedSyntheticBaseUnitHpData = new BaseUnitHpData();
	public BaseUnitAttackPowerData ReinforcedSyntheticBaseUnitAttackPowerData = new BaseUnitAttackPowerData();
	public BaseUnitRecoveryData ReinforcedSyntheticBaseUnitRecoveryData = new BaseUnitRecoveryData();
	public BaseUnitShotData ReinforcedSyntheticBaseUnitShotData = new BaseUnitShotData();
	public BaseUnitExpData ReinforcedSyntheticBaseUnitExpData = new BaseUnitExpData();
	public BaseUnitSkillData ReinforcedSyntheticBaseUnitSkillData = new BaseUnitSkillData();

	#endregion

	#region << プロパティ >>

	public bool IsTapUnitDetail { get; set; }
	#endregion

	#region << Private変数 >>

	/// <summary>
	/// Set by OnUnitSelectButtonPress and cleared by a click or a completed hold; while it is true,
	/// UnitButtonKeepPress adds frame time to WaitCounter.
	/// </summary>
	private bool IsWaitStartButtonPress;
	/// <summary>
	/// Seconds the unit button has been held; reset to zero on every frame when no press is
	/// pending, so each hold starts counting from zero.
	/// </summary>
	private float WaitCounter;
	/// <summary>
	/// Once true, ChangeScene returns at once; only OnEnable sets it back to false.
	/// </summary>
	private bool IsChangingScene;
	/// <summary>
	/// Cached base unit; stays null until InitializeReinforcedSyntheticBaseUnit or
	/// SettingSelectLevelBaseUnitData reads non-null data, and AfterSynthesisUnitLevel needs it
	/// set.
	/// </summary>
	private DRDataPlayerUnitInstance SelectBaseUnitData;

	#endregion

	#region << [UNITY] MonoBehaviour Function >>

	// Update is called once per frame
	void Update()
	{
		// The hold timer runs before the icon alpha update, so a hold that reaches its limit this
		// frame starts the scene change in the same frame.
		UnitButtonKeepPress();
		UpdateEquipmentIconTween();
	}

	/// <summary>
	/// Clears the hold and transition state each time the object is enabled, so a panel shown again
	/// after a scene change can start a new transition.
	/// </summary>
	void OnEnable()
	{
		IsWaitStartButtonPress = false;
		WaitCounter = 0f;
		IsChangingScene = false;
	}

	void OnDisable()
	{
	}

	#endregion

	#region << その他関数 >>

	private void OnStartScene()
	{
	}

	/// <summary>
	/// Reads the base unit from the shared synthesis data and writes every label of the panel;
	/// returns early with the panel untouched when no base unit is set.
	/// </summary>
	public void InitializeReinforcedSyntheticBaseUnit()
	{
		SelectBaseUnitData = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData;

		if (SelectBaseUnitData == null) {
			return;
		}

		// 顔画像設定
		UITexture unitIconTexture = ReinforcedSyntheticBaseUnitIconData.UnitIconObj.GetComponent<UITexture>();
		// Loads the face texture from an asset bundle into the icon's UITexture without blocking,
		// so the image can appear after the rest of the labels.
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, SelectBaseUnitData.PlayerUnitBase, unitIconTexture);

		// 装備スプライト設定
		ReinforcedSyntheticBaseUnitIconData.UnitEquipmentSprite.gameObject.SetActive(SelectBaseUnitData.UserEquipment == null ? false : true);
		// 限界突破スプライト設定
		bool isLimitBreak = false;
		int limitBreakNum = 0;

		// An OverRank above zero shows the limit-break sprite with that count, for example
		// OverRank 2 shows it with 2; a rank of 0 passes false and 0.
		isLimitBreak = SelectBaseUnitData != null && SelectBaseUnitData.PlayerUnitBase.OverRank > 0;
		limitBreakNum = SelectBaseUnitData != null ? SelectBaseUnitData.PlayerUnitBase.OverRank : 0;

		DRCommonUIUtility.LimitBreakIcon(this.ReinforcedSyntheticBaseUnitIconData.UnitLimitBreakSprite, isLimitBreak, limitBreakNum);
		
		// レベルラベル設定
		ReinforcedSyntheticBaseUnitLevelData.LevelLabel.text = SelectBaseUnitData.Level.ToString();
		// The max level is formatted into the localized "Formation_Unit_MaxLevel" text instead of
		// being written as a bare number.
		ReinforcedSyntheticBaseUnitLevelData.MaxLevelLabel.text = Localization.Format("Formation_Unit_MaxLevel", SelectBaseUnitData.LevelMax); // 最大レベル

		// Hpラベル設定
		ReinforcedSyntheticBaseUnitHpData.HpLabel.text = SelectBaseUnitData.HP.ToString();
		
		// 攻撃力ラベル設定
		ReinforcedSyntheticBaseUnitAttackPowerData.AttackPowerLabel.text = SelectBaseUnitData.Attack.ToString();
		
		// 回復ラベル設定
		ReinforcedSyntheticBaseUnitRecoveryData.RecoveryLabel.text = SelectBaseUnitData.Recovery.ToString();

		// ショットラベル設定
		ReinforcedSyntheticBaseUnitShotData.ShotLabel.gameObject.transform.localPosition = new Vector3(0, 0, -50);
		// Moves the shot label back to its rest position and stops any running scroll before the
		// new text goes in, so a scroll left over from a longer description does not carry on.
		ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.enabled = false;
		ReinforcedSyntheticBaseUnitShotData.ShotLabel.text = SelectBaseUnitData.GunSet != null ? SelectBaseUnitData.GunSet.Description : Localization.Get("Common_None");
		// A description 355 or more wide starts the marquee loop; 355 is also the start offset of
		// the fast tween, so the text re-enters from that edge.
		if (this.ReinforcedSyntheticBaseUnitShotData.ShotLabel.width >= 355)
		{
			this.SlowTweenMoveShotNameLable();
		}

		// EXPゲージ設定
		if (SelectBaseUnitData.Level < SelectBaseUnitData.LevelMax) {
			// Remaining EXP to the next level is the cumulative requirement of Level + 1 minus the
			// current Experience, for example 600 - 450 = 150.
			int nextLevelNeedExp =
				SelectBaseUnitData.ExpsTable.ValueDict.DRGetValue(SelectBaseUnitData.Level + 1) - SelectBaseUnitData.Experience;
			ReinforcedSyntheticBaseUnitExpData.NextExpLabel.text = nextLevelNeedExp.ToString();
			
			// AddExpData decides on its own whether the "+N" label is shown.
			AddExpData();

			// Below max level, the max-level markers are hidden and the four stat labels go back
			// to white, undoing any max-level styling left from an earlier unit.
			ReinforcedSyntheticBaseUnitExpData.LevelMaxGaugeLabelObj.SetActive(false);
			ReinforcedSyntheticBaseUnitLevelData.LevelMaxLabelObj.SetActive(false);
			ReinforcedSyntheticBaseUnitHpData.HpMaxLabelObj.SetActive(false);
			ReinforcedSyntheticBaseUnitAttackPowerData.AttackMaxLabelObj.SetActive(false);
			ReinforcedSyntheticBaseUnitRecoveryData.RecoveryMaxLabelObj.SetActive(false);
			ReinforcedSyntheticBaseUnitLevelData.LevelLabel.color = new Color(1.0f, 1.0f, 1.0f);
			ReinforcedSyntheticBaseUnitHpData.HpLabel.color = new Color(1.0f, 1.0f, 1.0f);
			ReinforcedSyntheticBaseUnitAttackPowerData.AttackPowerLabel.color = new Color(1.0f, 1.0f, 1.0f);
			ReinforcedSyntheticBaseUnitRecoveryData.RecoveryLabel.color = new Color(1.0f, 1.0f, 1.0f);
		}
		else {
			// At max level there is no next level to reach, so the EXP label shows 0, the "+N"
			// label is hidden and the labels get the max-level tint.
			ReinforcedSyntheticBaseUnitExpData.NextExpLabel.text = "0";
			ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.SetActive(false);
			ReinforcedSyntheticBaseUnitExpData.LevelMaxGaugeLabelObj.SetActive(true);
			ReinforcedSyntheticBaseUnitLevelData.LevelMaxLabelObj.SetActive(true);
			ReinforcedSyntheticBaseUnitHpData.HpMaxLabelObj.SetActive(true);
			ReinforcedSyntheticBaseUnitAttackPowerData.AttackMaxLabelObj.SetActive(true);
			ReinforcedSyntheticBaseUnitRecoveryData.RecoveryMaxLabelObj.SetActive(true);
			ReinforcedSyntheticBaseUnitLevelData.LevelLabel.color = new Color(1.0f, 0.9254902f, 0.2666667f);
			ReinforcedSyntheticBaseUnitHpData.HpLabel.color = new Color(1.0f, 0.9254902f, 0.2666667f);
			ReinforcedSyntheticBaseUnitAttackPowerData.AttackPowerLabel.color = new Color(1.0f, 0.9254902f, 0.2666667f);
			ReinforcedSyntheticBaseUnitRecoveryData.RecoveryLabel.color = new Color(1.0f, 0.9254902f, 0.2666667f);

		}

		// スキルレベルラベル設定
		if (SelectBaseUnitData.SkillLevel < SelectBaseUnitData.SkillLevelMax) {
			ReinforcedSyntheticBaseUnitSkillData.SkillLevelNameLabel.text =
				SelectBaseUnitData.ActiveSkill != null ? Localization.Get("Formation_UnitData_SkillLv") : string.Empty;
			ReinforcedSyntheticBaseUnitSkillData.SkillLevelLabel.text =
				SelectBaseUnitData.ActiveSkill != null ? SelectBaseUnitData.SkillLevel.ToString() : string.Empty;
	    }
	    else {
			ReinforcedSyntheticBaseUnitSkillData.SkillLevelNameLabel.text =
				SelectBaseUnitData.ActiveSkill != null ? Localization.Get("Formation_UnitData_SkillLvMax") : string.Empty;
			ReinforcedSyntheticBaseUnitSkillData.SkillLevelLabel.text = string.Empty;
	    }

		// スキル名ラベル設定
		ReinforcedSyntheticBaseUnitSkillData.SkillNameLabel.text =
			SelectBaseUnitData.ActiveSkill != null ? SelectBaseUnitData.ActiveSkill.Name : string.Empty;
	}

	/// <summary>
	/// Redraws level, stats, shot and EXP for a chosen level rather than the unit's current one,
	/// and returns early when the shared data has no base unit.
	/// </summary>
	public void SettingSelectLevelBaseUnitData(int selectLevel)
	{
		SelectBaseUnitData = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData;

		if (SelectBaseUnitData == null) {
			return;
		}

		// Equipment bonuses count as 0 when the unit has nothing equipped, so the stat sums below
		// still work.
		int equipmentHp = SelectBaseUnitData.UserEquipment != null ? SelectBaseUnitData.UserEquipment.MasterEquipMent.Hp : 0;
		int equipmentAttack = SelectBaseUnitData.UserEquipment != null ? SelectBaseUnitData.UserEquipment.MasterEquipMent.Attack : 0;
		int equipmentRecovery = SelectBaseUnitData.UserEquipment != null ? SelectBaseUnitData.UserEquipment.MasterEquipMent.RecoveryCapacity : 0;

		// Any level below LevelMax uses the normal white styling; a level equal to or above
		// LevelMax switches to the max-level styling and hides the "next" arrows.
		if (selectLevel < SelectBaseUnitData.LevelMax) {
			// レベルラベル設定
			ReinforcedSyntheticBaseUnitLevelData.LevelLabel.text = selectLevel.ToString();
			ReinforcedSyntheticBaseUnitLevelData.MaxLevelLabel.text = Localization.Format("Formation_Unit_MaxLevel", SelectBaseUnitData.LevelMax); // 最大レベル

			// Hpラベル設定
			int nHp = SelectBaseUnitData.HPBase + SelectBaseUnitData.HPTable.ValueDict.DRGetValue(selectLevel) + equipmentHp;
			ReinforcedSyntheticBaseUnitHpData.HpLabel.text = nHp.ToString();

			// 攻撃力ラベル設定
			int nAttack = SelectBaseUnitData.AttackBase + SelectBaseUnitData.AttackTable.ValueDict.DRGetValue(selectLevel) + equipmentAttack;
			ReinforcedSyntheticBaseUnitAttackPowerData.AttackPowerLabel.text = nAttack.ToString();

			// 回復ラベル設定
			int nRecovery = SelectBaseUnitData.RecoveryBase + SelectBaseUnitData.RecoveryTable.ValueDict.DRGetValue(selectLevel) + equipmentRecovery;
			ReinforcedSyntheticBaseUnitRecoveryData.RecoveryLabel.text = nRecovery.ToString();

			// ショットラベル設定
			ReinforcedSyntheticBaseUnitShotData.ShotLabel.text = SelectBaseUnitData.GunSet != null ? SelectBaseUnitData.GunSet.Description : Localization.Get("Common_None");

			// EXPゲージ設定
			int nLevelExp =
				SelectBaseUnitData.ExpsTable.ValueDict.DRGetValue(selectLevel + 1) - SelectBaseUnitData.ExpsTable.ValueDict.DRGetValue(selectLevel);
			ReinforcedSyntheticBaseUnitExpData.NextExpLabel.text = nLevelExp.ToString();

			ReinforcedSyntheticBaseUnitLevelData.LevelLabel.color = new Color(1.0f, 1.0f, 1.0f);
			ReinforcedSyntheticBaseUnitHpData.HpLabel.color = new Color(1.0f, 1.0f, 1.0f);
			ReinforcedSyntheticBaseUnitAttackPowerData.AttackPowerLabel.color = new Color(1.0f, 1.0f, 1.0f);
			ReinforcedSyntheticBaseUnitRecoveryData.RecoveryLabel.color = new Color(1.0f, 1.0f, 1.0f);

			ReinforcedSyntheticBaseUnitExpData.LevelMaxGaugeLabelObj.SetActive(false);
			ReinforcedSyntheticBaseUnitLevelData.LevelMaxLabelObj.SetActive(false);
			ReinforcedSyntheticBaseUnitHpData.HpMaxLabelObj.SetActive(false);
			ReinforcedSyntheticBaseUnitAttackPowerData.AttackMaxLabelObj.SetActive(false);
			ReinforcedSyntheticBaseUnitRecoveryData.RecoveryMaxLabelObj.SetActive(false);
		}
		else {
			// レベルラベル設定
			ReinforcedSyntheticBaseUnitLevelData.LevelLabel.text = selectLevel.ToString();
			ReinforcedSyntheticBaseUnitLevelData.MaxLevelLabel.text = Localization.Format("Formation_Unit_MaxLevel", SelectBaseUnitData.LevelMax); // 最大レベル

			// Hpラベル設定
			int nHp = SelectBaseUnitData.HPBase + SelectBaseUnitData.HPTable.ValueDict.DRGetValue(selectLevel) + equipmentHp;
			ReinforcedSyntheticBaseUnitHpData.HpLabel.text = nHp.ToString();

			// 攻撃力ラベル設定
			int nAttack = SelectBaseUnitData.AttackBase + SelectBaseUnitData.AttackTable.ValueDict.DRGetValue(selectLevel) + equipmentAttack;
			ReinforcedSyntheticBaseUnitAttackPowerData.AttackPowerLabel.text = nAttack.ToString();

			// 回復ラベル設定
			int nRecovery = SelectBaseUnitData.RecoveryBase + SelectBaseUnitData.RecoveryTable.ValueDict.DRGetValue(selectLevel) + equipmentRecovery;
			ReinforcedSyntheticBaseUnitRecoveryData.RecoveryLabel.text = nRecovery.ToString();
			
			// ショットラベル設定
			ReinforcedSyntheticBaseUnitShotData.ShotLabel.text = SelectBaseUnitData.GunSet != null ? SelectBaseUnitData.GunSet.Description : Localization.Get("Common_None");
			
			// EXPゲージ設定
			ReinforcedSyntheticBaseUnitExpData.NextExpLabel.text = "0";
			ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.SetActive(false);

			// Hides the level-up preview arrows, since no level follows the max.
			ReinforcedSyntheticBaseUnitLevelData.NextLevelObj.SetActive(false);
			ReinforcedSyntheticBaseUnitHpData.NextHpObj.SetActive(false);
			ReinforcedSyntheticBaseUnitAttackPowerData.NextAttackPowerObj.SetActive(false);
			ReinforcedSyntheticBaseUnitRecoveryData.NextRecoveryObj.SetActive(false);

			ReinforcedSyntheticBaseUnitExpData.LevelMaxGaugeLabelObj.SetActive(true);
			ReinforcedSyntheticBaseUnitLevelData.LevelMaxLabelObj.SetActive(true);
			ReinforcedSyntheticBaseUnitHpData.HpMaxLabelObj.SetActive(true);
			ReinforcedSyntheticBaseUnitAttackPowerData.AttackMaxLabelObj.SetActive(true);
			ReinforcedSyntheticBaseUnitRecoveryData.RecoveryMaxLabelObj.SetActive(true);

			ReinforcedSyntheticBaseUnitLevelData.LevelLabel.color = new Color(1.0f, 0.9254902f, 0.2666667f);
			ReinforcedSyntheticBaseUnitHpData.HpLabel.color = new Color(1.0f, 0.9254902f, 0.2666667f);
			ReinforcedSyntheticBaseUnitAttackPowerData.AttackPowerLabel.color = new Color(1.0f, 0.9254902f, 0.2666667f);
			ReinforcedSyntheticBaseUnitRecoveryData.RecoveryLabel.color = new Color(1.0f, 0.9254902f, 0.2666667f);
		}
	}

	/// <summary>
	/// Only arms the hold timer; the scene change happens in UnitButtonKeepPress once the hold
	/// lasts past DRConstant.KeepPressing.
	/// </summary>
	public void OnUnitSelectButtonPress()
	{
		IsWaitStartButtonPress = true;
	}

	/// <summary>
	/// A tap plays the button sound, sets up the unit select screen to choose a new base unit,
	/// passing this scene's name and a localization key, and moves there.
	/// </summary>
	public void OnUnitSelectButtonClick()
	{
		SysGame.Sound.PlaySE("SE_Cmn_Button_Unit");

		DRUnitSelectUIUtility.SetUpUnitSelectUI(
			DRUnitSelectUIUtility.UITypeID.BaseUnitSelect,
			DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticBase,
			"ReinforcedSyntheticScene",
			"Formation_UnitSelect_Base"
		);

		// If a long hold has already started the unit detail transition, IsChangingScene is set
		// and this push is skipped, but the flags below are still written.
		ChangeScene("UnitSelectScene");
		IsWaitStartButtonPress = false;
		IsChangingScene = true;
		// Clears the stored UnitDetail scroll data before the scene is left.
		DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
	}

	/// <summary>
	/// 純粋に追加される経験値計算を行う.
	/// label.text に設定する.
	/// </summary>
	public void AddExpData()
	{
		// Adds up the EXP from every queued material and shows it as "+N" next to the gauge.
		int wholeAdditionalExp = 0;
		for (int i = 0; i < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count; i++) {
			float additionalExp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].CombineExperience;
			// A material that shares the base unit's element has its EXP multiplied by
			// ReinforceSameElementFactor.
			if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Element == DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].Element) {
				additionalExp *= DRDataManager.Instance.ParameterManager.CombineParameters.ReinforceSameElementFactor;
			}

			// Looks up a correction table for the material's base ID; when that table has an entry
			// for the base unit's PlayerUnitBase, the EXP is multiplied by that entry as well.
			DRDataGrowthUpExpCorrectionUnit expCorrectionUnit = DRDataManager.Instance.UnitManager.GetGrowthUpExpCorrectionUnitDict(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].PlayerUnitBase.ID);
			DRDataDictionary<DRDataPlayerUnitBase, float> correctionDict = expCorrectionUnit != null ? expCorrectionUnit.UnitCorrectionDict : null;

			if (correctionDict != null && correctionDict.ContainsKey(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase)) {
				additionalExp *= correctionDict[DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase];
			}
			// Fractions are dropped for each material before summing, for example 100 × 1.5 × 1.15
			// = 172.5 adds 172.
			wholeAdditionalExp += (int)additionalExp;
		}

		// The label is shown only when the total is positive and the base unit can still level up;
		// an empty material list gives 0 and hides it.
		if (wholeAdditionalExp > 0 && (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Level < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax)) {
			ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.SetActive(true);
			ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.GetComponent<UILabel>().text = "+" + wholeAdditionalExp.ToString();
		}
		else {
			ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.SetActive(false);
		}
	}

	/// <summary>
	/// Previews the level and stats the queued materials would give, filling the "next" labels;
	/// when the unit is already at max, all preview arrows are hidden.
	/// </summary>
	public void AfterSynthesisUnitData()
	{
		// レベルMAX時は予想されるステータス演出は行わない
		if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Level < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax) {
			bool isLevelUp = false;
			int level = AfterSynthesisUnitLevel();
			// The arrows appear only when at least one material is queued and the predicted level
			// is above the current one; the labels are written in either case.
			if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count > 0 && level > DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Level) {
				isLevelUp = true;
			}
			int equipmentHp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.UserEquipment != null ? DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.UserEquipment.MasterEquipMent.Hp : 0;
			int equipmentAttack = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.UserEquipment != null ? DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.UserEquipment.MasterEquipMent.Attack : 0;
			int equipmentRecovery = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.UserEquipment != null ? DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.UserEquipment.MasterEquipMent.RecoveryCapacity : 0;

			ReinforcedSyntheticBaseUnitLevelData.NextLevelObj.SetActive(isLevelUp);
			ReinforcedSyntheticBaseUnitLevelData.NextLevelLabel.text = level.ToString();
			DRDataGrowthUpTable hpTable = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.HPTable;
			ReinforcedSyntheticBaseUnitHpData.NextHpObj.SetActive(isLevelUp);
			// Predicted stats use the same sum as the normal display, base plus table value at the
			// predicted level plus equipment, but with the level from AfterSynthesisUnitLevel.
			int nextHp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.HPBase;
			nextHp += hpTable.ValueDict.DRGetValue(level);
			ReinforcedSyntheticBaseUnitHpData.NextHpLabel.text = (nextHp + equipmentHp).ToString();

			DRDataGrowthUpTable attackTable = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.AttackTable;
			ReinforcedSyntheticBaseUnitAttackPowerData.NextAttackPowerObj.SetActive(isLevelUp);
			int nextAttack = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.AttackBase;
			nextAttack += attackTable.ValueDict.DRGetValue(level);
			ReinforcedSyntheticBaseUnitAttackPowerData.NextAttackPowerLabel.text = (nextAttack + equipmentAttack).ToString();

			DRDataGrowthUpTable recoveryTable = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.RecoveryTable;
			ReinforcedSyntheticBaseUnitRecoveryData.NextRecoveryObj.SetActive(isLevelUp);
			int nextRecovery = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.RecoveryBase;
			nextRecovery += recoveryTable.ValueDict.DRGetValue(level);
			ReinforcedSyntheticBaseUnitRecoveryData.NextRecoveryLabel.text = (nextRecovery + equipmentRecovery).ToString();
		}
		// レベルMAXの場合は演出を行わない
		else {
			ReinforcedSyntheticBaseUnitLevelData.NextLevelObj.SetActive(false);
			ReinforcedSyntheticBaseUnitHpData.NextHpObj.SetActive(false);
			ReinforcedSyntheticBaseUnitAttackPowerData.NextAttackPowerObj.SetActive(false);
			ReinforcedSyntheticBaseUnitRecoveryData.NextRecoveryObj.SetActive(false);
		}
	}

	/// <summary>
	/// Compares ReinforcedSyntheticBaseUnitLevel with the unit's current Level and shows the
	/// current level, HP, Attack and Recovery in the "next" labels; the arrows appear only when
	/// Level is higher than the stored level.
	/// </summary>
	public void ExeSynthesisAfterUnitData()
	{
		// The max check uses the stored level, so a unit that has just reached LevelMax still has
		// its new values shown.
		if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax) {
			bool isLevelUp = false;
			if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Level > DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel) {
				isLevelUp = true;
			}
			ReinforcedSyntheticBaseUnitLevelData.NextLevelObj.SetActive(isLevelUp);
			ReinforcedSyntheticBaseUnitLevelData.NextLevelLabel.text = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Level.ToString();
			ReinforcedSyntheticBaseUnitHpData.NextHpObj.SetActive(isLevelUp);
			ReinforcedSyntheticBaseUnitHpData.NextHpLabel.text = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.HP.ToString();
			ReinforcedSyntheticBaseUnitAttackPowerData.NextAttackPowerObj.SetActive(isLevelUp);
			ReinforcedSyntheticBaseUnitAttackPowerData.NextAttackPowerLabel.text = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Attack.ToString();
			ReinforcedSyntheticBaseUnitRecoveryData.NextRecoveryObj.SetActive(isLevelUp);
			ReinforcedSyntheticBaseUnitRecoveryData.NextRecoveryLabel.text = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Recovery.ToString();
		}
		// レベルMAXの場合は演出を行わない
		else {
			ReinforcedSyntheticBaseUnitLevelData.NextLevelObj.SetActive(false);
			ReinforcedSyntheticBaseUnitHpData.NextHpObj.SetActive(false);
			ReinforcedSyntheticBaseUnitAttackPowerData.NextAttackPowerObj.SetActive(false);
			ReinforcedSyntheticBaseUnitRecoveryData.NextRecoveryObj.SetActive(false);
		}
	}

	/// <summary>
	/// Returns null until one of the two setup methods has found a base unit.
	/// </summary>
	public DRDataPlayerUnitInstance GetSelectUnitData()
	{
		return this.SelectBaseUnitData;
	}

	/// <summary>
	/// Predicts the level after synthesis by adding the material EXP to Experience and walking the
	/// cumulative EXP table upward; SelectBaseUnitData must already be set.
	/// </summary>
	private int AfterSynthesisUnitLevel()
	{
		int afterLevel = SelectBaseUnitData.Level;
		int wholeAdditionalExp = 0;
		// Same EXP total as AddExpData: element factor, then per-unit correction, then truncation
		// for each material.
		for (int i = 0; i < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count; i++) {
			float additionalExp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].CombineExperience;
			if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Element == DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].Element) {
				additionalExp *= DRDataManager.Instance.ParameterManager.CombineParameters.ReinforceSameElementFactor;
			}

			DRDataGrowthUpExpCorrectionUnit expCorrectionUnit = DRDataManager.Instance.UnitManager.GetGrowthUpExpCorrectionUnitDict(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].PlayerUnitBase.ID);
			DRDataDictionary<DRDataPlayerUnitBase, float> correctionDict = expCorrectionUnit != null ? expCorrectionUnit.UnitCorrectionDict : null;

			if (correctionDict != null && correctionDict.ContainsKey(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase)) {
				additionalExp *= correctionDict[DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase];
			}
			wholeAdditionalExp += (int)additionalExp;
		}
		int afterExp = SelectBaseUnitData.Experience + wholeAdditionalExp;

		// Moves up one level at a time while that level's cumulative requirement is met; the loop
		// includes LevelMax, so the result never goes above it. For example, Level 5, Experience
		// 400 plus 300 gives 700; with table values 400, 600 and 800 for levels 5, 6 and 7, the
		// loop stops at 6.
		for (int i = SelectBaseUnitData.Level; i <= SelectBaseUnitData.LevelMax; i++) {
			if (SelectBaseUnitData.ExpsTable.ValueDict.DRGetValue(i) <= afterExp) {
				afterLevel = i;
			}
			else {
				break;
			}
		}

		return afterLevel;
	}

	/// <summary>
	/// Called every frame; counts how long the unit button has been held and opens the unit detail
	/// scene once the time passes DRConstant.KeepPressing.
	/// </summary>
	private void UnitButtonKeepPress()
	{
		if (!IsWaitStartButtonPress) {
			WaitCounter = 0f;
			return;
		}

		WaitCounter += Time.deltaTime;
		// Reaching exactly the limit is not enough; the time must go past it.
		if (WaitCounter <= DRConstant.KeepPressing) {
			return;
		}

		// Opens the detail scene for the base unit, naming this scene, then clears the hold flag
		// so the transition starts only once.
		DRCommonUIUtility.ChangeUnitDetailScene("ReinforcedSyntheticScene", DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData, false);
		IsWaitStartButtonPress = false;
		IsChangingScene = true;
	}

	private void SetUpBaseUnitData()
	{
	}

	private void SetUpReinforcedBaseUnitLabel()
	{
	}

	/// <summary>
	/// Guards against pushing two scenes; the fade target is set before the push so the slide fade
	/// uses this panel's UI data.
	/// </summary>
	private void ChangeScene(string nextSceneName)
	{
		if (IsChangingScene) {
			return;
		}
		DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);
		DRSceneTransCtrl.Inst.PushScene(nextSceneName, DRFadeManager.FadeType.SlideFade, true, false);
		IsChangingScene = true;
	}

	/// <summary>
	/// Slides the shot text in from x = 355 to 0 with ease-in-out over 0.8 s after 0.5 s; if the
	/// label is still 355 or wider, it then hands back to the slow scroll, forming a loop.
	/// </summary>
	private void FastTweenMoveShotNameLabel()
	{
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.method = UITweener.Method.EaseInOut;
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.style = UITweener.Style.Once;
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.delay = 0.5f;
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.duration = 0.8f;
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.from = new Vector3(355, 0, -50);
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.to = new Vector3(0, 0, -50);
		// callWhenFinished names a method on eventReceiver by string, so these names must match
		// the method names exactly or the loop stops.
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.eventReceiver = this.gameObject;
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.callWhenFinished = this.ReinforcedSyntheticBaseUnitShotData.ShotLabel.width >= 355 ? "SlowTweenMoveShotNameLable" : string.Empty;
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.ResetToBeginning();
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.Play(true);
	}

	/// <summary>
	/// Scrolls the shot text left from 0 to just past its own width, after a 3 s pause, at linear
	/// speed, then passes to the fast slide-in while the text is still too wide.
	/// </summary>
	private void SlowTweenMoveShotNameLable()
	{
		float labelWidth = this.ReinforcedSyntheticBaseUnitShotData.ShotLabel.width;
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.method = UITweener.Method.Linear;
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.style = UITweener.Style.Once;
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.delay = 3f;
		// Longer text scrolls for longer, for example a width of 400 gives 9 + 400 / 80 = 14 s,
		// ending at x = -420.
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.duration = 9f + (labelWidth / 80);
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.from = new Vector3(0, 0, -50);
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.to = new Vector3(-labelWidth - 20, 0, -50);
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.eventReceiver = this.gameObject;
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.callWhenFinished = labelWidth >= 355 ? "FastTweenMoveShotNameLabel" : string.Empty;
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.ResetToBeginning();
		this.ReinforcedSyntheticBaseUnitShotData.ShotNameScrollTweenPosition.Play(true);
	}

	/// <summary>
	/// アイコンのTweenを更新する処理.
	/// </summary>
	private void UpdateEquipmentIconTween()
	{
		// Skips the update when no equipment sprite is assigned in the inspector.
		if (ReinforcedSyntheticBaseUnitIconData.UnitEquipmentSprite == null) {
			return;
		}
		// While the sprite is visible, it copies the shared tween's current value every frame, so
		// its alpha follows that tween.
		if (ReinforcedSyntheticBaseUnitIconData.UnitEquipmentSprite.gameObject.activeSelf) {
			ReinforcedSyntheticBaseUnitIconData.UnitEquipmentSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
		}
	}

	#endregion

	#region << サブクラス >>

	/// <summary>
	/// Inspector group for the face icon, the equipment marker whose alpha follows the shared
	/// tween, and the limit-break sprite.
	/// </summary>
	[System.Serializable]
	public class BaseUnitIconData
	{
		public GameObject UnitIconObj;
		public UISprite UnitEquipmentSprite;
		public UISprite UnitLimitBreakSprite;
	}

	/// <summary>
	/// Level widgets: current value, preview arrow with its label, the formatted max text and the
	/// max-level marker.
	/// </summary>
	[System.Serializable]
	public class BaseUnitLevelData
	{
		public UILabel LevelLabel;
		public GameObject NextLevelObj;
		public UILabel NextLevelLabel;
		public UILabel MaxLevelLabel;
		public GameObject LevelMaxLabelObj;
	}

	/// <summary>
	/// HP widgets, styled and toggled together with the other stat groups in every redraw.
	/// </summary>
	[System.Serializable]
	public class BaseUnitHpData
	{
		public UILabel HpLabel;
		public GameObject NextHpObj;
		public UILabel NextHpLabel;
		public GameObject HpMaxLabelObj;
	}

	/// <summary>
	/// Attack widgets, laid out the same way as the HP group.
	/// </summary>
	[System.Serializable]
	public class BaseUnitAttackPowerData
	{
		public UILabel AttackPowerLabel;
		public GameObject NextAttackPowerObj;
		public UILabel NextAttackPowerLabel;
		public GameObject AttackMaxLabelObj;
	}

	/// <summary>
	/// Recovery widgets, laid out the same way as the HP group.
	/// </summary>
	[System.Serializable]
	public class BaseUnitRecoveryData
	{
		public UILabel RecoveryLabel;
		public GameObject NextRecoveryObj;
		public UILabel NextRecoveryLabel;
		public GameObject RecoveryMaxLabelObj;
	}

	/// <summary>
	/// Shot label and the TweenPosition that the two marquee methods reconfigure in turn.
	/// </summary>
	[System.Serializable]
	public class BaseUnitShotData
	{
		public UILabel ShotLabel;
		public TweenPosition ShotNameScrollTweenPosition;
	}

	/// <summary>
	/// EXP widgets: the remaining or per-level EXP label, the "+N" material total and the max-level
	/// gauge marker.
	/// </summary>
	[System.Serializable]
	public class BaseUnitExpData
	{
		public GameObject ExpGaugeObj;
		public UILabel NextExpLabel;
		public GameObject AddExpLabelObj;
		public GameObject LevelMaxGaugeLabelObj;
	}

	/// <summary>
	/// Skill widgets; the caption and number labels are left empty when the unit has no active
	/// skill.
	/// </summary>
	[System.Serializable]
	public class BaseUnitSkillData
	{
		public UILabel SkillLevelLabel;
		public UILabel SkillLevelNameLabel;
		public GameObject NextSkillLevelObj;
		public UILabel NextSkillLevelLabel;
		public UILabel SkillNameLabel;
	}

	#endregion
}
