/*
 * Writes the required consume count to the label after passing it through
 * DRCommonUIUtility.CheckValueCountStop with the Ring type.
 */
using UnityEngine;
using DRData;

/// <summary>
/// 交換対象の必要な消費アイテムの値を表示するクラス
/// </summary>
public class DRExchangeRewardsNeedCountLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	void OnModifiedExchangeData(DRGachaTopExchangeDataListCreator.ExchangeData content)
	{
		refContent.text = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.Ring, content.NeedConsume).ToString();
	}
}
