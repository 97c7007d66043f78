/*
 * Fills a reward result popup: Initialize picks a title sprite and a point-label localization key
 * from the reward type, then SettingGetRewardData and SettingNextRewardData each fill one of two
 * serialized boards through SettingRewardData. The chosen key is kept in a field and read when a
 * board is filled, so Initialize has to run first or the point label shows only the bare number.
 * Each board shows up to as many reward icons as it has item slots, laid out left to right, plus a
 * newline-joined list of reward names.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class DRGetRewardViewPopUp : DRPopUpWindowBase {
	public enum RewardTypeID
	{
		RankUp,
		SpecialPoint,
		VeteranRewards,
	}

	[System.Serializable]
	public class RewardData
	{
		public List<RewardItemData> RewardItemDataList = new List<RewardItemData> ();
		public UILabel PointLabel;
		public UILabel RewardItemNameLabel;
		public GameObject NoRewardLabelObj;
	}
	[System.Serializable]
	public class RewardItemData
	{
		public GameObject RewardItemDataObj;
		public UITexture RewardItemTexture;
	}

	public UISprite RefTitleSprite;
	/// <summary>
	/// Start x for each reward count: entry 0 for one reward, entry 1 for two, entry 2 for three;
	/// any larger count uses the last entry.
	/// </summary>
	public List<float> RefStartWidthList = new List<float>();
	public RewardData RefGetRewardData;
	public RewardData RefNextRewardData;
	private float ListWidth = 110f;
	private RewardTypeID RewardType;
	private string PointLabelLocalizeKey = string.Empty;

	public void Initialize(RewardTypeID type)
	{
		RewardType = type;
		string titleImageKey = string.Empty;
		PointLabelLocalizeKey = string.Empty;
		switch(RewardType)
		{
		case RewardTypeID.RankUp:
		{
			// When the current language is "th" the title uses the sprite with the _th suffix; the
			// same choice repeats for each reward type.
			if(GARVONO.JALMEVIODataObject.CurrentLang == "th")
			{
				titleImageKey = "BattleResult_Txt02_th";
			}
			else
			{
				titleImageKey = "BattleResult_Txt02";
			}
			PointLabelLocalizeKey = "Result_Rankup_Bonus_Rank";
			break;
		}
		case RewardTypeID.SpecialPoint:
		{
			if(GARVONO.JALMEVIODataObject.CurrentLang == "th")
			{
				titleImageKey = "BattleResult_Txt01_th";
			}
			else
			{
				titleImageKey = "BattleResult_Txt01";
			}
			PointLabelLocalizeKey = "Result_Special_Point";
			break;
		}
		
		case RewardTypeID.VeteranRewards:
		{
			if(GARVONO.JALMEVIODataObject.CurrentLang == "th")
			{
				titleImageKey = "Login_Txt_Total_th";
			}
			else
			{
				titleImageKey = "Login_Txt_Total";
			}
			PointLabelLocalizeKey = "Privilege_Day";
			break;
		}
		}
		// タイトル画像設定
		RefTitleSprite.spriteName = titleImageKey;
		RefTitleSprite.MakePixelPerfect();
	}

	public void SettingGetRewardData(List<DRData.DRReward> rewardDataList, int pointValue)
	{
		SettingRewardData(RefGetRewardData, rewardDataList, pointValue);
	}

	public void SettingNextRewardData(List<DRData.DRReward> rewardDataList, int pointValue)
	{
		SettingRewardData(RefNextRewardData, rewardDataList, pointValue);
	}

	private void SettingRewardData(RewardData rewardBoardData, List<DRData.DRReward> rewardDataList, int pointValue)
	{
		// 受取物無かった時(リストの中身が0 or Null)
		if(rewardDataList == null || rewardDataList.Count <= 0)
		{
			rewardBoardData.NoRewardLabelObj.SetActive(true);
			rewardBoardData.PointLabel.text = "-";
			return;
		}

		StringBuilder builder = new StringBuilder();
		// xを算出 表示数によって動的に水平方向を計算。
		float itemPointingStartX = (rewardDataList.Count <= 3) ? this.RefStartWidthList[rewardDataList.Count - 1] : this.RefStartWidthList[this.RefStartWidthList.Count - 1];
		float itemPointingX = itemPointingStartX;

		// 最大3個（追加時はデータコンポーネント追加必要）
		for (int i = 0; i < rewardDataList.Count; i++) 
		{
			// Rewards beyond the board's item slots are skipped entirely, so neither their icon
			// nor their name appears.
			if(i > rewardBoardData.RewardItemDataList.Count - 1)
			{
				break;
			}
			// active
			rewardBoardData.RewardItemDataList[i].RewardItemDataObj.SetActive(true);
			// localPosition設定
			Vector3 defaultPosition = rewardBoardData.RewardItemDataList[i].RewardItemDataObj.transform.localPosition;
			rewardBoardData.RewardItemDataList[i].RewardItemDataObj.transform.localPosition = new Vector3(itemPointingX, defaultPosition.y, defaultPosition.z);

			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, rewardDataList[i], rewardBoardData.RewardItemDataList[i].RewardItemTexture, null, false);
			builder.Append(DRCommonUIUtility.GetRewardDataName(rewardDataList[i]));
			if(i < rewardDataList.Count - 1)
			{
				// 最後以外は改行挿入
				builder.Append("\n");
			}

			itemPointingX += ListWidth;
		}
		rewardBoardData.RewardItemNameLabel.text = builder.ToString();

		// pointの初期化
		rewardBoardData.PointLabel.text = (!string.IsNullOrEmpty(PointLabelLocalizeKey)) ? string.Format(Localization.Get(PointLabelLocalizeKey), pointValue.ToString()) : pointValue.ToString();
	}
}
