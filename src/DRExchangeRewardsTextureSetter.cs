/// <summary>
/// Loads the exchange image into the UITexture by reward kind: fragment-soul data alone loads one
/// bundle type and ring data alone loads another. With both or neither set, nothing loads and the
/// old image stays.
/// </summary>
public class DRExchangeRewardsTextureSetter : DRObserverSyncComponentBase<UITexture>
{
	private void OnModifiedExchangeData(DRGachaTopExchangeDataListCreator.ExchangeData content)
	{
		if (content.FragmentSoulData != null && content.RingData == null)
		{
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexGachaFragmentSoulExchangeImage, content.FragmentSoulData, this.refContent, null, false);
		}
		else
		{
			if (content.FragmentSoulData == null && content.RingData != null)
			{
				DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexGachaRingExchangeImage, content.RingData, this.refContent, null, false);
				return;
			}
		}
	}
}
