/*
 * Shows the label only for exchanges that are not always held. When a time condition set exists,
 * it writes the end time, shifted by the local offset and formatted as month/day hour:minute.
 */
using UnityEngine;
using DRData;

/// <summary>
/// 交換対象に期間限定がある場合に期限を表示するクラス
/// </summary>
public class DRExchangeRewardsLimitTimeLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	void OnModifiedExchangeData(DRGachaTopExchangeDataListCreator.ExchangeData content)
	{
		refContent.gameObject.SetActive(content.IsAlwaysHolding == false);
		if (content.TimeConditionGroupSet == null) return;
		var endDateTime = content.EndDateTime;
		endDateTime = GARVONO.JALMEVIOUtilities.LocalOffsetTimeAppend(endDateTime);
		refContent.text = Localization.Format("Gacha_FragmentSoul_Limit", endDateTime.ToString("MM/dd HH:mm"));
	}
}
