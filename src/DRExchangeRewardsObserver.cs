using UnityEngine;
using DRData;

/// <summary>
/// exchange_rewardの監視
/// </summary>
public class DRExchangeRewardsObserver : DRObserverBase<DRGachaTopExchangeDataListCreator.ExchangeData>
{
	/// 監視対象のイベント.
	protected override string ModifiedMessageMethod { get { return "OnModifiedExchangeData"; } }

}
