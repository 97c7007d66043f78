/*
 * Shows refContent only when the exchange's type appears in visibleTypeList; any other type, or an
 * empty list, hides it.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

/// <summary>
/// ExchangeのTypeが指定の種類の場合に表示するクラス
/// </summary>
public class DRExchangeRewardsActiveSetterFromExchangeType : DRObserverSyncComponentBase<GameObject>
{
	[SerializeField] List<EExchangeType> visibleTypeList;

	void OnModifiedExchangeData(DRGachaTopExchangeDataListCreator.ExchangeData data)
	{
		refContent.SetActive(visibleTypeList.FindIndex( (EExchangeType t) => { return t == data.ExchangeType; }) != -1);
	}
}
