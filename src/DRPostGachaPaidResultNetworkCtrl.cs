/*
 * Paid-gacha variant of the gacha result request. Init stores the draw count and consumption type
 * before the base Init, and GetWWW sends the type as its int value along with IsRetry. All
 * response handling is in the base class.
 */
using UnityEngine;

public class DRPostGachaPaidResultNetworkCtrl : DRPostGachaResultNetworkCtrlBase
{
	int Count;
	DRData.EGachaConsumptionAmountConsumeType ConsumptionType;

	WWWTemplete.GachaPaidResult Template = new WWWTemplete.GachaPaidResult();
	
	public DRPostGachaPaidResultNetworkCtrl()
	{
	}

	public void Init(long gachaId, DRData.EGachaConsumptionAmountConsumeType consumeType, int count, DRNetworkEvent<DRPostGachaResultNetworkData> eventData)
	{
		Count = count;
		ConsumptionType = consumeType;
		Init(gachaId, eventData);
	}
	
	/// <summary>通信データ送信</summary>
	protected override WWW GetWWW()
	{
		return Template.GetWWW(GachaID, (int)ConsumptionType, Count, IsRetry);
	}
	
	/// <summary>デシリアライズ処理</summary>
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return Template.DeserializeJSON(www);
	}
}
