/*
 * Fills the ticket gacha list from EconomyManager.ActiveGachaTicketTableDict. Initialize builds
 * one node per active table in Comparer order, gives each node its table, the list panel, the
 * origin and the summon receiver, and registers the node with refMoveSceneStart. It then passes
 * IsEmptyList to VisibilityEmptyListObject; IsEmptyList is true when the dictionary has no
 * entries.
 */
using System;
using UnityEngine;
using DRData;
using System.Collections;
using System.Collections.Generic;

/**
* チケットガチャ一覧を構築するクラス
* RefListPanelは別gameObjectに
*/

public class DRGachaTopTicketGachaListCreator : DRGachaTopListCreatorBase
{
	[SerializeField] private DRUIMoveSceneStart refMoveSceneStart;
	[SerializeField] private UIScrollView refScrollView;
	[SerializeField] private DRGachaTopSummonButtonMessageReceiver refReceiver;
	[SerializeField] private Transform refMyTransform;

	// 起動するたびに毎フレーム座標をチェックし初期化している場合があったので、居場所を修正
	void Update()
	{
		// Runs every frame: whenever the transform has drifted off x = 0, it is put back at x = 0,
		// keeping y and z.
		if ( 0.0f == refMyTransform.localPosition.x )
		{
			return;
		}

		refMyTransform.localPosition = new Vector3( 0.0f, refMyTransform.localPosition.y, refMyTransform.localPosition.z );
	}

	protected override void Initialize()
	{
		this.Create();

		// 空のリストだったらNoneを表示する
		VisibilityEmptyListObject( IsEmptyList );
	}

	protected override bool IsEmptyList
	{
		get { return ( DRDataManager.Instance.EconomyManager.ActiveGachaTicketTableDict.Count == 0 ); }
	}

	private void Create()
	{
		List<DRDataGachaTable> tableList = new List<DRDataGachaTable>();
		foreach ( DRDataGachaTable data in DRDataManager.Instance.EconomyManager.ActiveGachaTicketTableDict.Values )
		{
			tableList.Add( data );
		}					
		tableList.Sort( this.Comparer );
		
		for ( int i = 0, c = tableList.Count; i < c; ++i )
		{
			CreateNode( delegate( Transform node )
			{
				node.gameObject.GetComponent< DRGachaTopTicketGachaListNodeController >()
					.Initialize( this.refListPanel, this.origin, this.refReceiver, tableList[ i ] );
				
				// 移動対象に登録
				this.refMoveSceneStart.AddMoveUI( node.gameObject, false, node.localPosition, node.localPosition, node.localPosition.y );
			});
		}

		// refScrollView may be unset; when it is set, its vertical bar is reset to 0 after the
		// nodes are made.
		if ( this.refScrollView !=  null )
		{
			this.refScrollView.verticalScrollBar.value = 0.0f;
		}
	}
	
	/// <summary>
	/// An earlier expiry sorts first. On equal expiry the lower ticket ID comes first, so two
	/// tickets expiring together with IDs 7 and 3 are ordered 3, then 7.
	/// </summary>
	private int Comparer(DRDataGachaTable table1, DRDataGachaTable table2)
	{
		//　有効期限ソートのあと、IDでソートする

		DRRewardTicket reward1 = table1.CostPerDrawAsRewardTicket;
		DRRewardTicket reward2 = table2.CostPerDrawAsRewardTicket;

		DateTime expiry1 = reward1.Ticket.ExpiryNonNullable;
		DateTime expiry2 = reward2.Ticket.ExpiryNonNullable;

		int compareExpiryResult = DateTime.Compare( expiry1, expiry2 );
		return ( compareExpiryResult == 0 ) ? reward1.Ticket.ID.CompareTo( reward2.Ticket.ID ) : compareExpiryResult;
	}
}
