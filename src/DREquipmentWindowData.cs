/*
 * Shows one equipment item's icon, name and stats, and wires the icon's UIButtonMessage components
 * to this object. SettingEquipmentData stores the item and the button setup and empties every
 * button function. RefreshEquipmentUI then fills the labels and reassigns those functions, so the
 * two are called in that order. TweenRefreshEquipmentUI fades the labels out, refreshes them in
 * FinishedDisableTweenAlpha, then fades them back in, while Update copies the tween alpha to the
 * labels every frame. A click opens the detail screen at once; a press starts a timer in Update
 * that opens it once DRConstant.KeepPressing is passed.
 */
using System.Collections.Generic;
using System;
using static DRConstant;
using DRData;
using UnityEngine;

/// <summary>
/// 装備品情報管理スクリプト.
/// </summary>
public class DREquipmentWindowData : MonoBehaviour
{
	/// <summary>
	/// ステータス表示用のオブジェクト.
	/// </summary>
	public EquipmentParameterData RefEquipmentParameterData;

	/// <summary>
	/// 明るい色で表示する設定.
	/// </summary>
	public bool IsBrightColor = true;

	/// <summary>
	/// アウトラインを無視する設定.
	/// </summary>
	public bool IsIgnoreOutline = true;

	/// <summary>
	/// ラベルの被せる色.
	/// </summary>
	public Color LabelColor = Color.white;

	/// <summary>
	/// コストラベルの被せる色.
	/// </summary>
	public Color CostLabelColor = Color.white;

	/// <summary>
	/// 装備品詳細画面への遷移前のシーン名.
	/// </summary>
	public string DetailPreviousSceneName = string.Empty;

	/// <summary>
	/// 装備品アイコンのデータ.
	/// </summary>
	public GameObject RefEquipmentIconDataObj;

	/// <summary>
	/// スワイプ管理用シーン遷移データ
	/// </summary>
	public DRUIMoveSceneStart RefSlideFadeUIData;

	/// <summary>
	/// 要素に設定してあったボタンメッセージ一覧.
	/// </summary>
	private List<UIButtonMessage> ButtonMessageList = new List<UIButtonMessage>();

	/// <summary>
	/// アイコンに設定するボタンデータ.
	/// </summary>
	private List<DRCommonUIUtility.IconButtonData> IconButtonDataList = new List<DRCommonUIUtility.IconButtonData>();

	/// <summary>
	/// 装備詳細の呼び出しを待っているかどうかのフラグ.
	/// </summary>
	private bool IsWaitStartButtonPress;

	/// <summary>
	/// Press開始からカウント.
	/// </summary>
	private float WaitCounter;

	/// <summary>
	/// 装備Userデータ.
	/// </summary>
	private DRDataUserEquipment EquipmentData = null;

	/// <summary>
	/// 更新処理.
	/// </summary>
	private void Update()
	{
		// 装備詳細が押されているかどうかを確認する.
		SelectEquipmentButtonKeepPress();

		// パラメータ更新処理.
		UpdateParameterLabelAlpha();
	}

	/// <summary>
	/// 装備品データの設定.
	/// </summary>
	public void SettingEquipmentData(DRDataUserEquipment equipmentData, List<DRCommonUIUtility.IconButtonData> iconButtonDataList)
	{
		EquipmentData = equipmentData;

		// ボタン情報を取得しておく.
		if (IconButtonDataList != iconButtonDataList)
		{
			// The check matters when the same list is passed again: clearing it would empty the
			// data that was just handed in.
			IconButtonDataList.Clear();
		}
		IconButtonDataList = iconButtonDataList;

		if (RefEquipmentParameterData.ParameterTweenAlpha != null)
		{
			// Alpha is reset to fully visible so that a new item is not left faded by an earlier
			// tween.
			RefEquipmentParameterData.ParameterTweenAlpha.value = 1.0f;
		}

		// テクスチャ.
		bool isActiveTexture = (EquipmentData != null);
		RefEquipmentParameterData.EquipmentIconTexture.gameObject.SetActive(isActiveTexture);
		if (isActiveTexture)
		{
			// The icon loads asynchronously into the texture. With no item, the texture object is
			// hidden instead.
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexEquipmentIcon, EquipmentData.MasterEquipMent, RefEquipmentParameterData.EquipmentIconTexture, null);
		}

		// ボタンを一旦リセットしておく.
		ButtonMessageList.Clear();
		if (RefEquipmentIconDataObj != null)
		{
			UIButtonMessage[] buttonMsgArray = RefEquipmentIconDataObj.GetComponents<UIButtonMessage>();
			ButtonMessageList.AddRange(buttonMsgArray);
		}
		// All functions are emptied here, so the icon buttons do nothing until RefreshEquipmentUI
		// calls SettingIconButton.
		for (int i = 0; i < ButtonMessageList.Count; i++)
		{
			ButtonMessageList[i].functionName = string.Empty;
		}
	}

	/// <summary>
	/// 装備詳細画面のデータ更新処理.
	/// </summary>
	public void RefreshEquipmentUI()
	{
		// 名前.
		if (RefEquipmentParameterData.EquipmentNameLabel != null)
		{
			// Blank when no item is set.
			RefEquipmentParameterData.EquipmentNameLabel.text = EquipmentData != null ? EquipmentData.MasterEquipMent.EquipmentName : string.Empty;
		}

		// それぞれのパラメータ.
		if (EquipmentData == null)
		{
			// With no item, each stat shows the localized hyphen, the limit text is blank, and the
			// label colors return to the configured ones.
			RefEquipmentParameterData.HpValueLabel.text = Localization.Get("Common_Hyphen");
			RefEquipmentParameterData.AttackValueLabel.text = Localization.Get("Common_Hyphen");
			RefEquipmentParameterData.RecoveryValueLabel.text = Localization.Get("Common_Hyphen");
			RefEquipmentParameterData.CostValueLabel.text = Localization.Get("Common_Hyphen");
			if (RefEquipmentParameterData.EquipLimitDescriptionLabel != null)
			{
				RefEquipmentParameterData.EquipLimitDescriptionLabel.text = string.Empty;
			}
			RefEquipmentParameterData.HpValueLabel.color = LabelColor;
			RefEquipmentParameterData.AttackValueLabel.color = LabelColor;
			RefEquipmentParameterData.RecoveryValueLabel.color = LabelColor;
			RefEquipmentParameterData.CostValueLabel.color = CostLabelColor;
		}
		else
		{
			// 変動率はなし.
			int correctionPercent = 0;

			// A correction of 0 shows the master values unchanged. The cost line uses
			// CostLabelColor and passes false for one flag, unlike the other three stats.
			DRCommonUIUtility.SettingCorrectionParameters(RefEquipmentParameterData.HpValueLabel, EquipmentData.MasterEquipMent.Hp, correctionPercent, LabelColor, true, true, IsBrightColor, IsIgnoreOutline);
			DRCommonUIUtility.SettingCorrectionParameters(RefEquipmentParameterData.AttackValueLabel, EquipmentData.MasterEquipMent.Attack, correctionPercent, LabelColor, true, true, IsBrightColor, IsIgnoreOutline);
			DRCommonUIUtility.SettingCorrectionParameters(RefEquipmentParameterData.RecoveryValueLabel, EquipmentData.MasterEquipMent.RecoveryCapacity, correctionPercent, LabelColor, true, true, IsBrightColor, IsIgnoreOutline);
			DRCommonUIUtility.SettingCorrectionParameters(RefEquipmentParameterData.CostValueLabel, EquipmentData.MasterEquipMent.Cost, correctionPercent, CostLabelColor, true, false, IsBrightColor, IsIgnoreOutline);
			if (RefEquipmentParameterData.EquipLimitDescriptionLabel != null)
			{
				RefEquipmentParameterData.EquipLimitDescriptionLabel.text = EquipmentData.MasterEquipMent.LimitDescription;
			}
		}

		// それぞれのラベルのコンポーネントが付いていればパラメータを更新する.
		UpdateParameterLabelAlpha();

		// アイコンのボタン情報を更新する.
		SettingIconButton(IconButtonDataList);
	}

	/// <summary>
	/// Tweenを含んだ装備データの更新処理.
	/// </summary>
	public void TweenRefreshEquipmentUI(bool isForward = false)
	{
		// Tween再生用のコンポーネントがないなら普通に更新する.
		if (RefEquipmentParameterData.ParameterTweenAlpha == null)
		{
			// Without a tween component the refresh is immediate and no fade plays.
			RefreshEquipmentUI();
			return;
		}

		// Tweenアニメを再生する.
		RefEquipmentParameterData.ParameterTweenAlpha.from = isForward ? 0.0f : 1.0f;
		// Fade-out (isForward false) runs from 1 to 0 and calls FinishedDisableTweenAlpha when
		// done. Fade-in runs from 0 to 1 with no callback, which ends the cycle.
		RefEquipmentParameterData.ParameterTweenAlpha.to   = isForward ? 1.0f : 0.0f;
		RefEquipmentParameterData.ParameterTweenAlpha.eventReceiver = this.gameObject;
		RefEquipmentParameterData.ParameterTweenAlpha.callWhenFinished = isForward ? string.Empty : "FinishedDisableTweenAlpha";
		// Reset before Play so that each call starts from its own from value.
		RefEquipmentParameterData.ParameterTweenAlpha.ResetToBeginning();
		RefEquipmentParameterData.ParameterTweenAlpha.Play(true);
	}

	/// <summary>
	/// 装備品選択へ移動するボタンがクリックされたときの処理.
	/// </summary>
	public void OnSelectAttachEquipmentButtonClick()
	{
		// コールバックをキャンセルするためのフラグ処理.
		IsWaitStartButtonPress = false;
		// Clearing the flag and the counter keeps Update from also acting on a pending long press.
		WaitCounter = 0.0f;

		// 装備品選択のUI情報を設定する.
		DREquipmentSelectUIUtility.SetUpEquipmentSelectUI(DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment, "AttachEquipScene", "Formation_EquipmentSelect_Select");

		if (!IsWaitStartButtonPress)
		{
			// 装備アイコン選択SEを再生する.
			SysGame.Sound.PlaySE(SEList.SE_Cmn_Button_Unit.ToString(), null);
		}

		// スライド移動データが設定されていれば移動を開始する.
		if (RefSlideFadeUIData != null)
		{
			// Uses the slide transition when slide data is assigned, and a plain scene change
			// otherwise.
			DRCommonUIUtility.ChangeScene(DRConstant.SceneName.EquipmentSelectScene.ToString(), RefSlideFadeUIData);
		}
		else
		{
			DRCommonUIUtility.ChangeScene(DRConstant.SceneName.EquipmentSelectScene.ToString());
		}
	}

	/// <summary>
	/// 装備品詳細ボタンがクリックされたときの処理.
	/// </summary>
	public void OnEquipmentDetailButtonClick()
	{
		// 装備品データが登録されていない場合はなにもしない.
		if (EquipmentData == null)
		{
			return;
		}

		// コールバックをキャンセルするためのフラグ処理.
		IsWaitStartButtonPress = false;
		// Cleared before the transition so that a pending press timer in Update does not start a
		// second detail transition.
		WaitCounter = 0.0f;

		// 装備品詳細画面へ移行する.
		DRCommonUIUtility.ChangeEquipmentDetailScene(DetailPreviousSceneName, EquipmentData);

		// SEを再生する.
		SysGame.Sound.PlaySE(SEList.SE_Cmn_Button_Unit.ToString(), null);
	}

	/// <summary>
	/// 装備品詳細ボタンが押されたときの処理.
	/// </summary>
	public void OnEquipmentDetailButtonPress()
	{
		// 装備品データが登録されていない場合はなにもしない.
		if (EquipmentData == null)
		{
			return;
		}

		// リリースされた時点で装備アイコン選択へ移動できるようにする.
		IsWaitStartButtonPress = true;
		// The counter restarts at 0 on each press. Update opens the detail screen once the counter
		// exceeds DRConstant.KeepPressing, unless a click clears the flag first.
		WaitCounter = 0.0f;

		// SEを再生する.
		SysGame.Sound.PlaySE(SEList.SE_Cmn_Button_Unit.ToString(), null);
	}

	/// <summary>
	/// 装備品情報を取得する.
	/// </summary>
	public DRDataUserEquipment GetEquipmentData()
	{
		return EquipmentData;
	}

	/// <summary>
	/// アイコンのボタン情報を設定する.
	/// </summary>
	private void SettingIconButton(List<DRCommonUIUtility.IconButtonData> buttonData)
	{
		// Every button message gets this object as its target. Functions are assigned by position,
		// so button i uses buttonData[i]. With 3 buttons and 2 entries, the third button gets a
		// target but keeps the empty function name set in SettingEquipmentData.
		for (int i = 0; i < ButtonMessageList.Count; i++)
		{
			// このボタンのプレファブに情報を設定してもらう.
			ButtonMessageList[i].target = this.gameObject;

			// 持ってない場合は何もしない.
			if (buttonData.Count <= i)
			{
				break;
			}

			ButtonMessageList[i].functionName = buttonData[i].FunctionName;
			ButtonMessageList[i].trigger = buttonData[i].ButtonTrigger;
		}
	}

	/// <summary>
	/// 装備ボタンが押されているかどうかの処理.
	/// </summary>
	private void SelectEquipmentButtonKeepPress()
	{
		// 装備詳細画面が押されていないならボタンのカウンタを初期化.
		if (!IsWaitStartButtonPress)
		{
			// The counter is held at 0 while no press is pending.
			WaitCounter = 0.0f;
			return;
		}

		// プレスされていたらカウントを進める.
		WaitCounter += Time.deltaTime;

		// 装備品選択ページへの移動時間になるまではなにもしない.
		if (WaitCounter <= DRConstant.KeepPressing)
		{
			// A counter exactly equal to KeepPressing still waits; only a larger value moves on.
			return;
		}

		// 装備品選択へ移動できるフラグを無効にしておく.
		IsWaitStartButtonPress = false;

		// 装備品詳細画面へ移行する.
		DRCommonUIUtility.ChangeEquipmentDetailScene(DetailPreviousSceneName, EquipmentData);
	}

	/// <summary>
	/// Tweenで透明度が落ちたときにデータを書き換える.
	/// </summary>
	private void FinishedDisableTweenAlpha()
	{
		// データを更新して透明度を上げる.
		RefreshEquipmentUI();
		// The data changes while the labels are invisible, then they fade back in.
		TweenRefreshEquipmentUI(true);
	}

	/// <summary>
	/// ラベルの透明度を更新する.
	/// </summary>
	private void UpdateParameterLabelAlpha()
	{
		// Tweenコンポーネントがなければ何もしない.
		if (RefEquipmentParameterData.ParameterTweenAlpha == null)
		{
			// Without a tween, the labels keep whatever alpha they already have.
			return;
		}

		// それぞれのラベルの透明度を変更する.
		if (RefEquipmentParameterData.EquipmentNameLabel != null)
		{
			RefEquipmentParameterData.EquipmentNameLabel.alpha   = RefEquipmentParameterData.ParameterTweenAlpha.value;
		}
		RefEquipmentParameterData.HpValueLabel.alpha   = RefEquipmentParameterData.ParameterTweenAlpha.value;
		RefEquipmentParameterData.AttackValueLabel.alpha = RefEquipmentParameterData.ParameterTweenAlpha.value;
		RefEquipmentParameterData.RecoveryValueLabel.alpha = RefEquipmentParameterData.ParameterTweenAlpha.value;
		RefEquipmentParameterData.CostValueLabel.alpha = RefEquipmentParameterData.ParameterTweenAlpha.value;
	}

	/// <summary>
	/// 装備品のパラメータを登録しておくためのデータ
	/// </summary>
	[Serializable]
	public class EquipmentParameterData
	{
		/// <summary>
		/// 装備品名.
		/// </summary>
		public UILabel EquipmentNameLabel;

		/// <summary>
		/// HP.
		/// </summary>
		public UILabel HpValueLabel;

		/// <summary>
		/// 攻撃力.
		/// </summary>
		public UILabel AttackValueLabel;

		/// <summary>
		/// 回復力.
		/// </summary>
		public UILabel RecoveryValueLabel;

		/// <summary>
		/// コスト.
		/// </summary>
		public UILabel CostValueLabel;

		/// <summary>
		/// 制限説明.
		/// </summary>
		public UILabel EquipLimitDescriptionLabel;

		/// <summary>
		/// イラスト.
		/// </summary>
		public UITexture EquipmentIconTexture;

		/// <summary>
		/// パラメータを透過が変更する際に利用するアルファTween.
		/// </summary>
		public TweenAlpha ParameterTweenAlpha;
	}
}
