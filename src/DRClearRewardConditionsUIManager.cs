/*
 * Fills a quest's special clear-condition reward panel in one of two modes: during a quest or on
 * the result screen. SetClearConditionsData stores the condition, looks up its quest and then runs
 * SetUpSpecialClearCondition. That method switches between the title label and the title sprite by
 * mode, and writes the condition text, the reward name, and the close button's caption and sprite.
 * It then picks which clear, not-clear and already-got icons show, based on the mode and the
 * quest's status. When a reward list is present, its first entry's texture is loaded and its name
 * replaces the reward set's name.
 */
using UnityEngine;
using DRData;

public class DRClearRewardConditionsUIManager : MonoBehaviour {

	public UILabel RefTitleLabel;
	public UISprite RefTitleSprite;

	public UILabel RefSpecialClearConditionsDescriptionLabel;
	public UILabel RefGetItemNameLabel;
	public GameObject RefGetItemSpriteObj;

	public GameObject RefClearObj;
	public GameObject RefNotClearObj;
	public GameObject RefAlreadyGetItemIconObj;

	public UITexture RefItemTexture;

	public UILabel RefCloseButtonLabel;
	public UISprite RefCloseButtonBackgroundSprite;


	private DRDataQuestClearConditionReward ConditionData;
	private DRDataQuest QuestData;

	private bool IsResult = false;


	private Vector3 ItemNameLabelPosInQuest = new Vector3(0, 30f, 0);	//!< クエスト中の時のアイテム名ラベルの位置
	private Vector3 ItemNameLabelPosInResult = new Vector3(0, -108f, 0);	//!< リザルトの時のアイテム名ラベルの位置


	/// <summary>
	/// クリア条件達成リワードの情報をセットアップする
	/// </summary>
	/// <param name="conditionData">Condition data.</param>
	public void SetClearConditionsData (DRDataQuestClearConditionReward conditionData, bool isResult = false)
	{
		ConditionData = conditionData;
		// QuestData is read only by the quest-mode branch below, where its Status decides between
		// the cleared and the not-yet-cleared icons.
		QuestData = DRDataManager.Instance.QuestManager.GetQuest (conditionData.QuestID);

		IsResult = isResult;

		SetUpSpecialClearCondition ();
	}

	/// <summary>
	/// 経営者指定条件をセットアップする.
	/// </summary>
	private void SetUpSpecialClearCondition()
	{
		if(RefTitleSprite != null){
			RefTitleSprite.gameObject.SetActive (IsResult);
		}
		RefTitleLabel.gameObject.SetActive (!IsResult);

		if (!IsResult) {
			// The text title is filled only in quest mode, since result mode shows the sprite
			// title instead.
			RefTitleLabel.text = Localization.Get("QuestData_SpecialClear_Condition");
		}

		RefSpecialClearConditionsDescriptionLabel.gameObject.SetActive(true);
		// Condition names hold the two characters backslash and n as line breaks, so they are
		// turned into real newlines before display.
		RefSpecialClearConditionsDescriptionLabel.text = ConditionData.Condition.Name.Replace("\\n", "\n");

		// This sets the reward set's name first; SetClearRewardData further down overwrites the
		// label with the first reward's own name whenever a reward list exists.
		SetUpRewardName(ConditionData.RewardSet);

		if(RefGetItemSpriteObj!=null){
			RefGetItemSpriteObj.SetActive(IsResult);
		}

		// In result mode the name label sits at y -108, and during a quest at y 30.
		RefGetItemNameLabel.gameObject.transform.localPosition = IsResult ? ItemNameLabelPosInResult : ItemNameLabelPosInQuest;


		RefCloseButtonLabel.text = IsResult ? Localization.Get ("Common_Ok") : Localization.Get ("Common_Close");
		RefCloseButtonBackgroundSprite.spriteName = IsResult ? "Cmn_Button_Default01" : "Cmn_Button_Default02";


		// リザルトの時はスルー、クエスト中の時

		// すでにクリアしているかどうか
		// している(特別条件もクリアしている）ならクリア用
		// していない（特別条件はまだかも）ならドキドキ用

		if(IsResult)
		{
			// Result mode hides all three status icons; a quest already cleared under the special
			// condition shows the clear and already-got icons, and any other status shows only the
			// not-clear icon.
			ToggleRewardIcon (false, false, false);
		}
		else if(QuestData.Status == EQuestStatus.SpecialCleared)
		{
			// クリア用
			ToggleRewardIcon (true, false, true);
		}
		else
		{
			// ドキドキ用
			ToggleRewardIcon (false, true, false);
		}

		if(ConditionData.RewardSet != null && ConditionData.RewardSet.RewardList != null)
		{
			// フィギュアなりを今取得しているなり
			SetClearRewardData (ConditionData.RewardSet.RewardList [0]);
			// Getting a ticket reward writes 0 under the shared ticket check key in player prefs.
			if (ConditionData.RewardSet.RewardList [0].Type == ERewardType.Ticket) {
				DRPlayerPrefs.SetInt (DRCommonUIUtility.TicketGetCheckSaveKey, 0);
			}
		}
	}

	/// <summary>
	/// リワード名をセットアップする
	/// </summary>
	/// <param name="reward">Reward.</param>
	private void SetUpRewardName(DRDataRewardSet reward)
	{
		if (reward != null) {
			RefGetItemNameLabel.text = reward.Name;
		} else {
			RefGetItemNameLabel.text = string.Empty;
			// With no reward set the name is blanked and every status icon is hidden, though the
			// mode branch in the caller runs afterwards and sets the icons again.
			ToggleRewardIcon (false, false, false);
		}
	}

	/// <summary>
	/// アイテムデータを表示する
	/// </summary>
	/// <param name="rewardData">Reward data.</param>
	private void SetClearRewardData(DRData.DRReward rewardData)
	{
		// The item texture is loaded asynchronously into RefItemTexture, so the image can appear
		// after the name text.
		DRUtility.AsyncLoadAssetBundle (DRConstant.DetailedAssetBundleType.TexItem, rewardData, RefItemTexture, null, false);
		RefGetItemNameLabel.text = DRCommonUIUtility.GetRewardDataName (rewardData);
	}

	/// <summary>
	/// クリアアイコンオブジェクトのオン・オフ
	/// </summary>
	/// <param name="isEnableClearObj">Is enable clear object.</param>
	/// <param name="isEnableNotClearObj">Is enable not clear object.</param>
	private void ToggleRewardIcon(bool isEnableClearObj, bool isEnableNotClearObj, bool isEnableAlreadyGetItemIconObj)
	{
		RefClearObj.SetActive (isEnableClearObj);
		RefNotClearObj.SetActive (isEnableNotClearObj);
		RefAlreadyGetItemIconObj.SetActive (isEnableAlreadyGetItemIconObj);
	}
}
