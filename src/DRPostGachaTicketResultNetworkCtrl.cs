using UnityEngine;

/// <summary>
/// Ticket draw; the reply has the shape of a free draw.
/// </summary>
public class DRPostGachaTicketResultNetworkCtrl : DRPostGachaResultNetworkCtrlBase
{
	int Count;

	WWWTemplete.GachaTicketsResult Template = new WWWTemplete.GachaTicketsResult();
	
	public DRPostGachaTicketResultNetworkCtrl()
	{
	}

	public void Init(long gachaId, int count, DRNetworkEvent<DRPostGachaResultNetworkData> eventData)
	{
		Count = count;
		Init(gachaId, eventData);
	}
	
	/// <summary>通信データ送信</summary>
	protected override WWW GetWWW()
	{
		return Template.GetWWW(GachaID, Count, IsRetry);
	}
	
	/// <summary>デシリアライズ処理</summary>
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return Template.DeserializeJSON(www);
	}
}
