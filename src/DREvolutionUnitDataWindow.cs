/*
 * Shows the post-evolution unit on the evolution screen. The material manager calls
 * InitializeEvolutionUnit, which loads EvolutionUnitData as the base data and sets up the icon
 * buttons and texture. It then shows level 1 and the unit's base stats, tinting the icon when the
 * unit is not owned. Tapping the icon opens the picture book. Tween events are subscribed while
 * enabled, unless an external unit count label is in use.
 */
using System.Collections.Generic;
using UnityEngine;
using static DRConstant;
using DRData;

public class DREvolutionUnitDataWindow : DRSelectableUnitIconBase
{
	/// <summary>
	/// 進化後ユニットの基礎パラメータを含んだクラス
	/// </summary>
	[System.Serializable]
	public class SettingUnitData
	{
		/// <summary>
		/// レベルLabel
		/// </summary>
		public UILabel LevelLabel;

		/// <summary>
		/// HPLabel
		/// </summary>
		public UILabel HpLabel;

		/// <summary>
		/// 攻撃力Label
		/// </summary>
		public UILabel AttackPowerLabel;

		/// <summary>
		/// 回復力Label
		/// </summary>
		public UILabel RecoveryLabel;

		/// <summary>
		/// コストLabel
		/// </summary>
		public UILabel CostLabel;
	}

	public SettingUnitData UnitParameterData;

	#region private method
	/// <summary>
	/// 毎フレーム呼び出される
	/// </summary>
	private void Update()
	{
		// ユニット詳細ボタンが押され続けているかどうか
		UnitButtonKeepPress(DRConstant.SceneName.UnitSelectScene.ToString());
		// 数値が変化するレベラベル等を動かすかどうかの処理
		UpdateUnitDataTween();
		// Runs every frame alongside the level tweens.
		UpdateUnitOptionDataTween();
	}
	void OnEnable()
	{
		OnEnableObject();

		// 外部から保有ユニット数Labelを設定されている場合は、自分のイベントは使用しない
		if (IsEnableHaveUnitCountLabel)
		{
			return;
		}
		// Each subscription here has a matching removal in OnDisable under the same condition, so
		// handlers are never added twice.
		DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
	}

	void OnDisable()
	{
		OnDisableObject();
		if (IsEnableHaveUnitCountLabel)
		{
			return;
		}
		DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
	}
	#endregion

	#region Function

	/// <summary>
	/// 進化後ユニットの初期化の時、初期化する
	/// 初期化が終わったら、シーン開始時の処理を始める
	/// </summary>
	public void InitializeEvolutionUnit()
	{
		// ベースユニットにする
		IsBaseUnit = true;

		// プレイヤーユニットBaseにグローバル変数を代入する
		PlayerUnitBaseData = DRTemporaryGameData.EvolutionData.EvolutionUnitData;

		// ユニットアイコンテクスチャを表示にする
		UnitData.UnitIconTexture.gameObject.SetActive(true);

		// アイコンボタンリストをクリアする
		UnitIconButtonDataList.Clear();

		// ボタンメッセージリストに代入する
		ButtonMessageList.Clear();
		// The messages are taken from the select button. Their press target is then cleared and
		// their click target set, so a tap runs OnUnitSelectButtonClick.
		ButtonMessageList.AddRange(UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>());

		// スキルレベルを設定
		SettingSkillLevelLabel();

		// ターゲット名を空にする
		SettingButtonMessage(string.Empty, UIButtonMessage.Trigger.OnPress);

		// ターゲット名をOnUnitSelectButtonClickに変更する
		SettingButtonMessage("OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);

		// ユニットボタンアイコンを初期化
		SettingIconButton(UnitIconButtonDataList);

		// 限界突破インスタンス化
		SettingLimitBreakIcon(false);

		// テクスチャ設定
		SettingUnitAssetBundle(null);

		// 進化ユニットの初期表示。
		UnitParameterData.LevelLabel.text = "1";
		// The evolved unit always starts at level 1, so its base stats are shown without level
		// scaling.
		UnitParameterData.HpLabel.text = PlayerUnitBaseData.HPBase.ToString();
		UnitParameterData.AttackPowerLabel.text = PlayerUnitBaseData.AttackBase.ToString();
		UnitParameterData.RecoveryLabel.text = PlayerUnitBaseData.RecoveryBase.ToString();
		UnitParameterData.CostLabel.text = PlayerUnitBaseData.Cost.ToString();

		// An icon for a unit not marked Owned in the encyclopedia is shown with the alternate
		// color.
		var ownColor = PlayerUnitBaseData.EncyclopediaEntry.CollectionStatus == ECollectionStatus.Owned;
		DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, !ownColor);

		UnitData.QuestionIconObj.SetActive(false);
		UnitData.UnitSelectButtonObj.GetComponent<BoxCollider2D>().enabled = true;
	}

	/// <summary>
	/// ユニット選択ボタンを押し続けた際に呼ばれるイベント
	/// </summary>
	public void OnUnitSelectButtonPress()
	{
		UnitSelectButtonPress();
	}

	/// <summary>
	/// ユニット選択ボタンをタップした際に呼ばれるイベント
	/// ユニットの詳細画面に遷移する
	/// </summary>
	public void OnUnitSelectButtonClick()
	{
		SysGame.Sound.PlaySE("SE_Cmn_Button_Unit");
		// The current scene is passed along with the data, so the picture book can return here.
		DRCommonUIUtility.ChangePictorialBookScene(DRTemporaryGameData.DRSceneNameHistory.NowSceneName, PlayerUnitBaseData);
		UnitSelectButtonClick();
	}

	/// <summary>
	/// 進化ユニットのプレイヤーユニットのデータを返す
	/// </summary>
	public DRDataPlayerUnitInstance GetUnitData()
	{
		return PlayerUnitData;
	}

	/// <summary>
	/// 進化ユニットのプレイヤーユニットベースのデータを返す
	/// </summary>
	public DRDataPlayerUnitBase GetUnitBaseData()
	{
		// Returns the EvolutionUnitData set in InitializeEvolutionUnit. The material manager reads
		// its ActiveSkill for the takeover check.
		return PlayerUnitBaseData;
	}
	#endregion
}
