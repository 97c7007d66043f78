/*
 * Drives one party's row on the support formation screen. SettingSupportFormationPartyData stores
 * the party, its index and the parent manager. It then sets up each party unit view and refreshes
 * the sortie countdown, the support slots and the filled-slot counts. RefreshSupportUnitList reads
 * this party's selected support units from DRTemporaryGameData, scales each member's HP and
 * recovery by their support corrections and shows the party totals; CalculateUnitCorrection does
 * the same for one member. Update keeps the support area's height and alpha in step with the
 * manager's mode and background tween, and ticks the countdown.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRSupportFormationPartyListData : MonoBehaviour
{	
	public List<GameObject> RefPartyUnitDataList = new List<GameObject>();	// パーティ内のユニットのデータリスト
	/// <summary>
	/// Indexed by party member: entry i holds the slot views for member i's support units, in the
	/// same order as the selected support data.
	/// </summary>
	public List<SupportUnits> RefSupportUnitsList = new List<SupportUnits>();	// パーティ別のサポートユニットリスト
	public Transform RefSupportUnitsParentTransform;		// サポートユニットを格納しているトランスフォーム
	public UIWidget RefSupportUnitsParentWidget;			// サポートユニットを格納しているウィジェット
	public List<UILabel> RefSupportUnitNumLabelList = new List<UILabel>();	// サポートユニットの設定数ラベルリスト

	public CorrectionData RefTotalPartyCorrectionData;			// パーティ全体の補正値表示用
	public CorrectionData RefUnitCorrectionData;			// 各ユニット補正値表示用
	public UIWidget RefUnitCorrectionDataWidget;				// 各ユニット補正値表示用ウィジェット
	public Transform RefUnitCorrectionTargetArrowTransform;	// 各ユニットを指す矢印用

	public SortieData RefSortieData;		// 出撃関連

	public UISprite RefPartyOrderSprite;

	[System.Serializable]
	public class SupportUnits
	{
		public List<DRSupportUnitData> SupportUnitDataList = new List<DRSupportUnitData>();
	}

	[System.Serializable]
	public class CorrectionData
	{
		public UILabel HpValueLabel;
		public UILabel HpCorrectionValueLabel;
		public UILabel RecoveryValueLabel;
		public UILabel RecoveryCorrectionValueLabel;
		public UILabel PercentValueLabel;
	}

	[System.Serializable]
	public class SortieData
	{
		public GameObject SortieDataObj;
		public UILabel CountDownLabel;
	}

	private DRData.DRDataParty PartyData;	// 関連するパーティデータ
	private DRSupportFormationPartyListManager SupportFormationPartyListManager;	// 親のフォーメーションリスト管理
	private DRUIMoveSceneStart SlideFadeUIData;		// スライド・フェード管理用UIデータ
	private int PartyIndex;	// パーティのインデックス
	/// <summary>
	/// Once true, CheckCountDown stops updating the label, which stays at the zero time.
	/// </summary>
	private bool IsAlreadyReturn = false;		// すでに帰還済みかどうか

	// Update is called once per frame
	void Update ()
	{
		// Nothing is set until SettingSupportFormationPartyData runs, so Update waits for it.
		if(SupportFormationPartyListManager == null)
			return;

		CheckCountDown();

		// フォーメーション中なら0、その他なら1
		float targetHeight = SupportFormationPartyListManager.GetModeTypeID() == DRSupportFormationPartyListManager.ModeTypeID.Formation ? 0.0f : 1.0f;
		// Only the focused party follows the background tween. In Formation mode its height is 1 -
		// tweenFactor, so a factor of 0.25 gives 0.75; in other modes it equals the factor.
		if(PartyIndex == SupportFormationPartyListManager.GetNowFocusPartyListID())
		{
			// フォーカス中のパーティは背景の伸縮に合わせた値を取る
			targetHeight = SupportFormationPartyListManager.GetModeTypeID() == DRSupportFormationPartyListManager.ModeTypeID.Formation ?
				1.0f - SupportFormationPartyListManager.RefBackgroundTweenHeight.tweenFactor : SupportFormationPartyListManager.RefBackgroundTweenHeight.tweenFactor;
		}
		
		// Height and alpha share one value, so the area is hidden at 0 and fully shown at 1; alpha
		// is only changed when the scale changes.
		if(targetHeight != RefSupportUnitsParentTransform.localScale.y)
		{
			RefSupportUnitsParentTransform.localScale = new Vector3(RefSupportUnitsParentTransform.localScale.x, targetHeight, RefSupportUnitsParentTransform.localScale.z);
			if(RefSupportUnitsParentWidget.alpha != targetHeight)
			{
				RefSupportUnitsParentWidget.alpha = targetHeight;
			}
		}
	}

	/// <summary>
	/// サポートフォーメーションパーティリストのデータをセットする
	/// </summary>
	/// <param name="partyData">セットするパーティデータ</param>
	/// <param name="slideFadeUIData">スライド・フェード管理用UIデータ</param>
	/// <param name="manager">親のフォーメーションリスト管理</param>
	/// <param name="partyIndex">パーティのインデックス</param>
	public void SettingSupportFormationPartyData(DRData.DRDataParty partyData, DRUIMoveSceneStart slideFadeUIData, DRSupportFormationPartyListManager manager, int partyIndex)
	{
		this.PartyData = partyData;
		this.SlideFadeUIData = slideFadeUIData;
		this.SupportFormationPartyListManager = manager;
		this.PartyIndex = partyIndex;

		// The order is zero-padded to two digits, so order 3 selects sprite Card_Add_PT03.
		RefPartyOrderSprite.spriteName = "Card_Add_PT" + PartyData.Order.ToString("D2");

		// データの設定が終わったら、ステータス表示をリフレッシュ
		for(int unitIndex = 0; unitIndex < RefPartyUnitDataList.Count; unitIndex++)
		{
			// Expects PlayerUnitList to have at least as many entries as RefPartyUnitDataList;
			// each view receives its own index.
			RefPartyUnitDataList[unitIndex].GetComponent<DRSupportFormationPartyUnitData>().SetUpUnitData(PartyData.PlayerUnitList[unitIndex], slideFadeUIData, SupportFormationPartyListManager, unitIndex);
		}

		// 出撃中なら出撃用カウントダウンへの反映を行う
		if(RefSortieData.SortieDataObj != null)
		{
			// The sortie area is shown only while the party has a sortie status.
			RefSortieData.SortieDataObj.SetActive(PartyData.SortieStatus.HasValue == true);
		}
		CheckCountDown();

		RefreshSupportUnitList();
		RefreshSetSupportUnitNumData();
	}

	/// <summary>
	/// サポートユニットリストをリフレッシュ
	/// </summary>
	public void RefreshSupportUnitList()
	{
		// Each unit starts at a multiplier of 1.0 and every support unit adds its level and skill
		// corrections, using decimal so small ratios add without float drift.
		decimal RatioCorrection = 1.0m;
		// Unlike RatioCorrection, this sum is not reset for each member, so the percent shown is
		// the total over every support unit in the party.
		decimal RatioCorrectionPercent = 0m;

		int totalHp = 0;
		int totalRecovery = 0;
		int correctionTotalHp = 0;
		int correctionTotalRecovery = 0;
		// Member i in the selected support data, PartyData.PlayerUnitList[i] and
		// RefSupportUnitsList[i] must all refer to the same party slot.
		for(int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.PartyIndex].Count; i++)
		{
			RatioCorrection = 1.0m;
			for(int j = 0; j < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][i].SupportUnitList.Count; j++)
			{
				// 開放したランクのスロットと、サポート可能スロットかどうかを伝える
				int releaseRanklimit = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.PartyIndex][i].ReleaseRankList[j];
				bool isRelease = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.PartyIndex][i].IsReleaseSlotList[j];

				// The view is set up before the null check, so empty slots still receive their
				// rank limit and release flag.
				RefSupportUnitsList[i].SupportUnitDataList[j].SetUpUnitData(DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.PartyIndex][i].SupportUnitList[j], SlideFadeUIData,
					this.SupportFormationPartyListManager, i, releaseRanklimit, isRelease);
				if(DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.PartyIndex][i].SupportUnitList[j] == null)
					continue;

				// Example: a support unit with level correction 0.1 and skill correction 0.05
				// raises the member's ratio from 1.0 to 1.15.
				RatioCorrection += (decimal)DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.PartyIndex][i].SupportUnitList[j].SupportUnitLevelCorrection + 
									(decimal)DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.PartyIndex][i].SupportUnitList[j].SupportUnitSkillLevelCorrection;
				RatioCorrectionPercent += (decimal)DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.PartyIndex][i].SupportUnitList[j].SupportUnitLevelCorrectionPercent +
											(decimal)DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.PartyIndex][i].SupportUnitList[j].SupportUnitSkillLevelCorrectionPercent;
			}

			// An empty party slot counts as 0 HP and 0 recovery, so it adds nothing to either
			// total.
			int settingHp = PartyData.PlayerUnitList[i] != null ? PartyData.PlayerUnitList[i].HP : 0;
			int settingRecovery = PartyData.PlayerUnitList[i] != null ? PartyData.PlayerUnitList[i].Recovery : 0;
			totalHp += settingHp;
			totalRecovery += settingRecovery;
			// The int cast truncates each member separately: HP 1000 at 1.15 gives 1150, and
			// recovery 33 gives 37 rather than 37.95.
			correctionTotalHp += (int)(settingHp * RatioCorrection);
			correctionTotalRecovery += (int)(settingRecovery * RatioCorrection);
		}
		// The added value is the corrected total minus the base total; for the example above that
		// is 1150 - 1000 = 150.
		int addTotalHp = correctionTotalHp - totalHp;
		int addTotalRecovery = correctionTotalRecovery - totalRecovery;
		SettingCorrectionData(this.RefTotalPartyCorrectionData, correctionTotalHp, addTotalHp, correctionTotalRecovery, addTotalRecovery, (float)RatioCorrectionPercent);
	}

	/// <summary>
	/// サポートユニット設定数の反映
	/// </summary>
	public void RefreshSetSupportUnitNumData()
	{
		for(int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex].Count; i++)
		{
			// 開放しているスロット数を取得
			int releaseSlotNum = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.PartyIndex][i].IsReleaseSlotList.FindAll(unlock =>
				{
					return unlock == true;
				}).Count;
			// 設定しているスロット数を取得
			int setSlotNum = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.PartyIndex][i].SupportUnitList.FindAll(unit =>
				{
					return unit != null;
				}).Count;
			// 現在設定しているスロット数 / 開放しているスロット数表記をセット
			RefSupportUnitNumLabelList[i].text = string.Format(Localization.Get("Common_Count_Fraction"), setSlotNum.ToString(), releaseSlotNum.ToString());
			// The label is gray with an outline when no slot is released or filled, green when
			// every released slot is filled, and white otherwise.
			if(releaseSlotNum == 0 && setSlotNum == 0)
			{
				RefSupportUnitNumLabelList[i].color = new Color(0.67f, 0.67f, 0.67f, 1.0f);
				RefSupportUnitNumLabelList[i].effectStyle = UILabel.Effect.Outline;
				RefSupportUnitNumLabelList[i].effectDistance = new Vector2(1.2f, 1.2f);
			}
			else if(releaseSlotNum == setSlotNum)
			{
				RefSupportUnitNumLabelList[i].color = new Color(0.0f, 1.0f, 0.0f, 1.0f);
				RefSupportUnitNumLabelList[i].effectStyle = UILabel.Effect.None;
			}
			else
			{
				RefSupportUnitNumLabelList[i].color = Color.white;
				RefSupportUnitNumLabelList[i].effectStyle = UILabel.Effect.None;
			}
		}
	}

	/// <summary>
	/// サポートパーティのユニットの選択フレームの状態をリフレッシュ
	/// </summary>
	/// <param name="isEnable">可否</param>
	/// <param name="unitIndex">ユニットのインデックス</param>
	public void RefreshSupportPartyUnitSelectFrame(bool isEnable, int unitIndex)
	{
		for(int i = 0; i < RefPartyUnitDataList.Count; i++)
		{
			// Only the frame at unitIndex is turned on, and only when isEnable is true; passing
			// false clears every frame.
			RefPartyUnitDataList[i].GetComponent<DRSupportFormationPartyUnitData>().SwitchSelectFrame(isEnable && i == unitIndex);
		}
	}

	/// <summary>
	/// ユニット補正計算
	/// </summary>
	/// <param name="correctionValue">補正値</param>
	/// <param name="percentValue">補正%</param>
	/// <param name="unitIndex">ユニット名のインデックス</param>
	public void CalculateUnitCorrection(decimal correctionValue, float percentValue, int unitIndex)
	{
		int correctionHp = 0;
		int correctionRecovery = 0;
		// Follows the same rules as the party totals: a null member gives 0 and the result is
		// truncated, so HP 1000 with a correction of 1.2 shows 1200 and an added 200.
		int settingHp = PartyData.PlayerUnitList[unitIndex] != null ? PartyData.PlayerUnitList[unitIndex].HP : 0;
		int settingRecovery = PartyData.PlayerUnitList[unitIndex] != null ? PartyData.PlayerUnitList[unitIndex].Recovery : 0;
		correctionHp = (int)(settingHp * correctionValue);
		correctionRecovery = (int)(settingRecovery * correctionValue);

		int addHp = correctionHp - settingHp;
		int addRecovery = correctionRecovery - settingRecovery;
		SettingCorrectionData(this.RefUnitCorrectionData, correctionHp, addHp, correctionRecovery, addRecovery, percentValue);

		// 矢印の位置を更新
		RefUnitCorrectionTargetArrowTransform.localPosition = new Vector3(RefPartyUnitDataList[unitIndex].transform.localPosition.x, RefUnitCorrectionTargetArrowTransform.localPosition.y, RefUnitCorrectionTargetArrowTransform.localPosition.z);
	}

	/// <summary>
	/// パーティデータの取得
	/// </summary>
	/// <returns>パーティデータ</returns>
	public DRData.DRDataParty GetPartyData()
	{
		return PartyData;
	}

	/// <summary>
	/// パーティのインデックスの取得
	/// </summary>
	/// <returns>パーティのインデックス</returns>
	public int GetPartyIndex()
	{
		return PartyIndex;
	}

	/// <summary>
	/// 補正値データをセットする
	/// </summary>
	private void SettingCorrectionData(CorrectionData correctionData, int correctionHp, int addHp, int correctionRecovery, int addRecovery, float percent)
	{
		// 体力 / 回復量の値と、補正値をセットする
		correctionData.HpValueLabel.text = correctionHp.ToString();
		correctionData.HpCorrectionValueLabel.text = string.Format(Localization.Get("Common_Correction"), addHp.ToString());
		correctionData.RecoveryValueLabel.text = correctionRecovery.ToString();
		correctionData.RecoveryCorrectionValueLabel.text = string.Format(Localization.Get("Common_Correction"), addRecovery.ToString());

		// パーセンテージ(補正%)をセットする
		correctionData.PercentValueLabel.text = string.Format(Localization.Get("Formation_Support_Correction_Percent"), percent.ToString());
	}

	/// <summary>
	/// 帰還までのカウントダウン情報をチェック
	/// </summary>
	private void CheckCountDown()
	{
		// すでに切れた時の処理は終了していたら抜ける
		if(IsAlreadyReturn == true)
			return;

		// Without a party, a sortie status or a scheduled return time there is nothing to count
		// down, so the label is left untouched.
		if(PartyData == null)
			return;

		if(PartyData.SortieStatus.HasValue == false ||
			PartyData.FeedbackScheduledTime.HasValue == false)
			return;

		if(RefSortieData.SortieDataObj == null || RefSortieData.CountDownLabel == null)
			return;

		// The limit is checked against server time, not the device clock.
		IsAlreadyReturn = DRCommonUIUtility.CheckLimitTime(DRServerTime.Time, PartyData.FeedbackScheduledTime.Value);
		
		System.TimeSpan countDownTimeSpan = PartyData.FeedbackScheduledTime.Value - DRServerTime.Time;
		// Days are folded into the hours field, so 1 day, 3 hours and 5 minutes shows as 27 hours
		// and 05 minutes plus the seconds.
		RefSortieData.CountDownLabel.text = Localization.Format("Common_CountDown_Time", (countDownTimeSpan.Days * 24 + countDownTimeSpan.Hours).ToString("D2"),
			countDownTimeSpan.Minutes.ToString("D2"), countDownTimeSpan.Seconds.ToString("D2"));

		// リミットタイムを経過したら時間表示を00に設定する
		if(IsAlreadyReturn == true)
		{
			// Once the limit has passed, the zero text replaces whatever the subtraction gave, and
			// the early return above keeps it there.
			RefSortieData.CountDownLabel.text = Localization.Format("Common_CountDown_Time", "00", "00", "00");
		}
	}
}
