/*
 * Fills one row of the special clear condition list. It sets the condition text with literal \n
 * sequences turned into line breaks, starts an asynchronous load of the first reward's icon, shows
 * the reward's name, shows the stamp and complete marks only when the status is Cleared, and
 * writes a 1-based number. The list manager calls Initialize whenever a row becomes visible, so a
 * row can be refilled with different data.
 */
using UnityEngine;
using DRData;

public class DRSpecialClearConditionData : MonoBehaviour 
{
	[SerializeField]
	private UILabel				RefConditionLabel = null;
	[SerializeField]
	private UILabel				RefRewardItemNameLabel = null;
	[SerializeField]
	private UITexture			RefRewardItemIconTexture = null;
	[SerializeField]
	private UISprite			RefStampIconSprite = null;
	[SerializeField]
	private UISprite			RefCompleteSprite = null;
	[SerializeField]
	private UILabel				RefConditionNumberLabel = null;
	
	private DRData.DRDataQuestClearConditionReward	ConditionData;

	public void Initialize(DRDataQuestClearConditionReward data, int index)
	{
		// 初期データ設定
		ConditionData = data;
		
		// 条件ラベル設定
		RefConditionLabel.text = ConditionData.Condition.Name.Replace(@"\n", "\n");

		// The reward set must have at least one entry, because only RewardList[0] is read.
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, ConditionData.RewardSet.RewardList[0], RefRewardItemIconTexture);

		// 報酬ラベル
		RefRewardItemNameLabel.text = DRCommonUIUtility.GetRewardDataName(ConditionData.RewardSet.RewardList[0]);

		// ステータス
		bool cleared = (ConditionData.Status == DRDataQuest.ESpecialClearConditionStatus.Cleared);
		RefStampIconSprite.gameObject.SetActive(cleared);
		RefCompleteSprite.gameObject.SetActive(cleared);

		// 条件番号
		RefConditionNumberLabel.text = Localization.Format("Common_Condition_Number", (index + 1).ToString());
	}
}
