/*
 * Drives one row of the ticket gacha list. Initialize must run before the first Update: it stores
 * the receiver, list panel and origin Y, gives the table to refObserver, and sets the
 * continuous-summon label and button from the tickets owned. Each frame, the row works out its
 * offset in the clipped panel, clears the table's new flag once that offset is small enough, and
 * syncs the new icon's blink. The click handlers pass the stored table on to the summon receiver.
 */
using UnityEngine;
using System;
using DRData;

/**
* チケットガチャ一覧の項目ノードのコントローラー。
* リストのスクロールUIパネルはスクロールビュー内に存在している必要がある（起動時に対象のパネルのパラメータを参照するため）。
*
* ボタンに以下のメッセージを送り、制御を行う。
* - OnStopSwipeCheck: スワイプ受付を停止
* - OnStartSwipeCheck: スワイプ受付を再開
*/

public class DRGachaTopTicketGachaListNodeController : DRUIMonoBehaviour
{
	[SerializeField] private DRGachaTableObserver refObserver;
	[SerializeField] private UISprite refNewSprite;
	[SerializeField] private GameObject refContinuationSummonButtonObj;
	[SerializeField] private UILabel refContinuationSummonButtonLabel;

	private UIPanel refListPanel;
	private float listOriginPositionY;
	private DRGachaTopSummonButtonMessageReceiver refReceiver;

	// User data
	private DRDataGachaTable gachaTable;
	
	void Update()
	{
		this.UpdateTicketDataDisplay();
	}

	#region MessageReceiver

	public void _OnClickTicketGachaButton(GameObject button)
	{
		this.refReceiver._OnClickTicketGachaButton(button, this.gachaTable);
	}
	
	
	public void _OnClickContinuityTicketGachaButton(GameObject button)
	{
		this.refReceiver._OnClickContinuityTicketGachaButton(button, this.gachaTable);
	}
	
	public void _OnStopSwipeCheck(GameObject button)
	{
		BroadcastMessage(button, DRGachaSceneConstants.StopSwipeCheckMessage);
	}
	
	public void _OnStartSwipeCheck(GameObject button)
	{
		BroadcastMessage(button, DRGachaSceneConstants.StartSwipeCheckMessage);
	}
	#endregion

	public void Initialize
	(
		UIPanel listPanel,
		float listOriginPositionY,
		DRGachaTopSummonButtonMessageReceiver receiver,
		DRDataGachaTable ticketGachaTableData
	)
	{
		this.refReceiver = receiver;
		this.refListPanel = listPanel;
		this.listOriginPositionY = listOriginPositionY;
		
		this.refObserver.Content = ticketGachaTableData;
		
		this.gachaTable = ticketGachaTableData;
		
		Int64 ticketId = (int)((DRRewardTicket)gachaTable.CostPerDraw).Ticket.Type;
		int ownedTicket = DRDataManager.Instance.EconomyManager.GetTicketOwned(ticketId).Amount;
				
		// Example: 25 tickets owned at 10 per draw gives 2 draws by integer division. With
		// MaxDrawCount 10 the label shows 2, and the continuous button is shown because 2 > 1.
		// With 9 tickets the count is 0 and the button is hidden.
		int countByTicket = ownedTicket / gachaTable.CostPerDraw.Amount;
		int maxDrawCount = gachaTable.MaxDrawCount;
		int drawCount = (countByTicket >= maxDrawCount) ? maxDrawCount : countByTicket;
		
		this.refContinuationSummonButtonLabel.text = Localization.Format("Gacha_Continuation_Summon", drawCount);
		this.refContinuationSummonButtonObj.SetActive( (drawCount > 1) );

	}

	private float TicketPositionY
	{
		get { return (this.refListPanel.baseClipRegion.y - (this.transform.localPosition.y + this.listOriginPositionY)); }
	}

	private void UpdateTicketDataDisplay()
	{
		float positionY = this.TicketPositionY + (this.refListPanel.baseClipRegion.w / 2.0f);
		
		if (-1000.0f <= positionY && 
		    positionY <= 1000.0f)
		{
			//　上下1000px先まで存在する物は更新を可能にしておく（画面外でObserverのチェックを行うと動作が終了しないようになる）
			
			if (gachaTable.IsNew)
			{
				// Subtracting half the clip height brings the value back to TicketPositionY. With
				// a clip height of 600 and TicketPositionY of 10, the range check above sees 310
				// and this check sees 10, which is at most 15, so the new flag is cleared.
				positionY -= (this.refListPanel.baseClipRegion.w / 2.0f);
				
				if (positionY <= 15.0f)
				{
					DRDataManager.Instance.EconomyManager.SetGachaTableIsNew(gachaTable, false);
				}
			}
			
			this.UpdateNewIconAlpha();
		}
	}

	//　新規アイコンのブリンクを合わせる（UI更新処理が落ちないようにnullチェックを行う）
	private void UpdateNewIconAlpha()
	{
		// Both checks return before any change, so the alpha is left as it is while the global
		// manager is missing or the icon is hidden.
		if ( DRGlobalCalculateManager.Inst == null )
		{
			return;
		}
		
		if ( this.refNewSprite.gameObject.activeSelf != true )
		{
			return;
		}

		this.refNewSprite.alpha = DRGlobalCalculateManager.Inst.RefNewIconHighSpeedSyncTweenAlpha.value;
	}
}
