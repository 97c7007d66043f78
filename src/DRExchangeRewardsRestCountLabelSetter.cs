/*
 * Shows how many exchanges remain, computed as the maximum minus the count already made, using
 * fragment soul data first and ring data otherwise. For example, a max of 5 with 2 made puts 3
 * into the Common_Rest_Count text. Without a maximum, the label is cleared.
 */
using UnityEngine;
using DRData;

/// <summary>
/// 交換対象の残り交換可能回数を表示するクラス
/// </summary>
public class DRExchangeRewardsRestCountLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	void OnModifiedExchangeData(DRGachaTopExchangeDataListCreator.ExchangeData content)
	{
		string viewRestCount = string.Empty;
		if (content.FragmentSoulData != null && content.FragmentSoulData.MaxExchangeCount != null)
		{
			var restCount = content.FragmentSoulData.MaxExchangeCount.Value - content.FragmentSoulData.ExchangeCount;
			viewRestCount = Localization.Format("Common_Rest_Count", restCount.ToString());
		}
		else if (content.RingData != null && content.RingData.MaxExchangeCount != null)
		{
			var restCount = content.RingData.MaxExchangeCount.Value - content.RingData.ExchangeCount;
			viewRestCount = Localization.Format("Common_Rest_Count", restCount.ToString());
		}
		refContent.text = viewRestCount;
	}
}
