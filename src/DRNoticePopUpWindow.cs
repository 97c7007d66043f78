/*
 * Shows the list of notices. The list build is scheduled by name 0.17 seconds after Start, and
 * Update pins the list's x to 0 every frame and handles the Android back key. On closing, each
 * entry in NoticeDataPoolList is despawned back to the NoticeDataPool spawn pool before the window
 * closes.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;
using Priority_Queue;

/// <summary>
/// 「お知らせ」一覧の処理
/// </summary>
public class DRNoticePopUpWindow : DRPopUpWindowBase 
{
	#region INPSECTOR

	/// <summary>
	/// お知らせ一覧を表示するパネル
	/// </summary>
	public UIPanel NoticeLabelListPanel;
	
	/// <summary>
	///  お知らせの一覧データ
	/// </summary>
	public Transform NoticeData;

	/// <summary>
	/// NoticeLabelListのTransformを取得
	/// </summary>
	public Transform NoticeLabelListTransform;

	public float StartHeight = 260f;

	private List<DRNoticeData> NoticeDataPoolList = new List<DRNoticeData>();
	
	#endregion INPSECTOR

	#region START, UPDATE ------------------------------------------------------------------------
	
	/// <summary>
	/// 開始処理
	/// </summary>
	private void Start()
	{
		// 高速でポップアップが開くような現象が見られる可能性があるために、リストの展開を遅らせる
		Invoke("CreateNoticeData", 0.17f);
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update ()
	{
		// Only x is reset; y and z keep their current values.
		NoticeLabelListTransform.localPosition = new Vector3(0, NoticeLabelListTransform.localPosition.y, NoticeLabelListTransform.localPosition.z);

        // Androidのバックキー受付処理
        if (IsPushingAndroidBackButton())
        {
            OnCloseButtonClick();
        }
	}

	#endregion START, UPDATE ------------------------------------------------------------------------
	
	#region Button - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
	
	/// <summary>
	/// ×ボタンを押した際の処理
	/// </summary>
	public void OnCloseButtonClick ()
	{
		// Entries go back to the pool first, while this component still holds the list.
		DeleteNoticeData();
		ClosePopUpWindow();
	}
	
	#endregion Button - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
	#region お知らせのの個別データ処理 - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

	/// <summary>
	/// お知らせの個別データを削除
	/// </summary>
	private void DeleteNoticeData()
	{
		// The pool is looked up by name in PoolManager.Pools.
		PathologicalGames.SpawnPool noticeDataPool = PathologicalGames.PoolManager.Pools["NoticeDataPool"];

		for(int i = 0; i < NoticeDataPoolList.Count; i++ )
		{
			// Each entry's transform is despawned; the list itself is not changed here.
			noticeDataPool.Despawn(NoticeDataPoolList[i].gameObject.transform);
		}
	}
	
	#endregion お知らせの個別データ処理 - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
}
