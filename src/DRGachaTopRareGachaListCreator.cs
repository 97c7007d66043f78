/*
 * Rebuilds the paid (rare) gacha list each time the footer tab switches to RareList. It clears old
 * nodes, resets the move-in UI, copies and sorts the active paid tables, and creates one node per
 * table. It then shows the empty-list object when there are no tables.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRGachaTopRareGachaListCreator : DRGachaTopListCreatorBase
{
	[SerializeField]
	private DRUIMoveSceneStart refMoveSceneStart;
	
	[SerializeField]
	private UIScrollView refScrollView;
	
	[SerializeField]
	private DRGachaTopTabManager refTabManager;
	
	#region イベント - システム	
	
	/// <summary>	ボタンタイプ更新時通知.	</summary>
	private void OnModifiedFutterButtonType( DRGachaSceneConstants.ModifiedFutterButtonMessageArgument arg )
	{
		if(arg.NewType != DRConstant.GachaFutterButtonType.RareList)
		{
			// 違うボタンが押された.
			return;
		}

		Initialize();	

	}

	#endregion
	
	#region ボタンメソッド
	#endregion
	
	#region メソッド


	protected override void Initialize()
	{
		Create();
		VisibilityEmptyListObject( IsEmptyList );
	}

	protected override bool IsEmptyList
	{
		get{
			return DRData.DRDataManager.Instance.EconomyManager.ActiveGachaPaidTableList.Count == 0;
		}
	}


	/// <summary>	ガチャ一覧を生成する	.	</summary>
	private void Create()
	{
		// 生成前に消去．
		Clear();
		
		// 作る前に移動のUIもクリアしないといけなかった・・
		refMoveSceneStart.InitializeMoveUI();
		
		// ガチャリストを取得する.
		var gachaList = new List<DRData.DRDataGachaTable>( DRData.DRDataManager.Instance.EconomyManager.ActiveGachaPaidTableList );

		// ソートする.
		gachaList.Sort((x, y)=>
		{
			// Higher Priority comes first (y - x), e.g. priorities 3 and 1 put 3 first; on a tie
			// the larger ID comes first.
			if( x.Priority != y.Priority )
			{
				// 優先度が高い順.
				return y.Priority - x.Priority;			
			}
			else
			{
				// マスターデータ作成時の優先順位
				return ( x.ID <= y.ID )? 1: -1;
			}
		});

		// 終了判定.
		for (int i = 0; i < gachaList.Count; i++)
		{
			// Each node gets the tab manager and its table, and joins the move-in animation at its
			// own local position.
			CreateNode(node =>
			{
				//ノードを生成.
				node.gameObject.GetComponent<DRGachaTopRareGachaListNodeController>().Initialize( refTabManager , gachaList[i] );	
				
				// 動かし出すのと同時に移動を一回行う.
				refMoveSceneStart.AddMoveUI( node.gameObject , false , node.localPosition, node.localPosition , node.localPosition.y );
			});
		}
		
		// スクロールバー設定.
		refScrollView.verticalScrollBar.gameObject.SetActive( gachaList.Count >= 2 );

		if(refScrollView != null)
		{		
			refScrollView.verticalScrollBar.value = 0f;
		}
	}

	#endregion
	
	#region データ
	#endregion
}
