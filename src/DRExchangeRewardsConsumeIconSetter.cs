/*
 * Picks the consume-item sprite from whichever of fragment soul or ring data is set; if both or
 * neither are set, the sprite name stays unchanged.
 */
using UnityEngine;
using DRData;

/// <summary>
/// 消費アイテムのアイコン表示を行うクラス
/// </summary>
public class DRExchangeRewardsConsumeIconSetter : DRObserverSyncComponentBase<UISprite>
{
	void OnModifiedExchangeData(DRGachaTopExchangeDataListCreator.ExchangeData content)
	{
		if (content.FragmentSoulData != null && content.RingData == null)
		{
			refContent.spriteName = "Cmn_Icon_fragment";
		}
		else if (content.FragmentSoulData == null && content.RingData != null)
		{
			refContent.spriteName = "Cmn_Icon_Ring";
		}
	}
}
