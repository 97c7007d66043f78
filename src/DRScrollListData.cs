/*
 * Serializable bundle of the NGUI wrap content, scroll bar, scroll view and a dummy sizing widget
 * for a recycled list. AddDragNotification subscribes to scroll events and must be paired with
 * RemoveDragNotification. Once the view stops moving, items are rewrapped. Drag start and finish
 * toggle the flag that IsDraggingScroll reports, and finishing a drag on the bar refreshes the
 * panel. RefreshList applies a new item count and orientation by setting drag permission, bar
 * visibility, the dummy widget's size, the index range and the item callback, then rewraps.
 */
using System;
using UnityEngine;

[Serializable]
public class DRScrollListData
{
	//
	//members
	//

	public UIWrapContent	WrapContent;
	public UIScrollBar 		ListScrollBar;
	public UIScrollView		ListScrollView;
	public UIWidget 		DammyElementWidget;

	/// <summary>
	/// The number of items that fit without scrolling. At or below it, dragging is disabled and the
	/// bar is hidden.
	/// </summary>
	public int 				FitElementNum;

	private	bool			IsDragging;


	//
	//public member
	//

	/// <summary>
	/// ドラッグのコールバックメソッドを設定(コールバックメソッドは、メソッド監視により上手くドラッグを検知できなかったため決定版という形で使用しています。)
	/// </summary>
	public void AddDragNotification(){

		this.ListScrollView.onStoppedMoving += this.RefreshScrollList;
		this.ListScrollView.onDragStarted += this.DragStarted;
		this.ListScrollView.onDragFinished += this.DragFinished;
		if (this.ListScrollBar != null) {
			this.ListScrollBar.onDragFinished += this.RefreshScrollBar;
		}
	}

	/// <summary>
	/// ドラッグのコールバックメソッドを削除(コールバックメソッドは、メソッド監視により上手くドラッグを検知できなかったため決定版という形で使用しています。)
	/// </summary>
	public void RemoveDragNotification(){

		this.ListScrollView.onStoppedMoving -= this.RefreshScrollList;
		this.ListScrollView.onDragStarted -= this.DragStarted;
		this.ListScrollView.onDragFinished -= this.DragFinished;
		if (this.ListScrollBar != null) {
			this.ListScrollBar.onDragFinished -= this.RefreshScrollBar;
		}
	}

	/// <summary>
	/// リストを更新するメソッド
	/// <param name="listCount">表示されるリストのアイテム数</param>
	/// <param name="wrapInitializeItem">WrapContent.onInitializeItemに渡すメソッド</param>
	/// <param name="isLimited">制限ありかどうか</param>
	/// </summary>
	public void RefreshList( ListType listType, int listCount, UIWrapContent.OnInitializeItem wrapInitializeItem, bool isLimited = true ){

		// For example, with FitElementNum 5, a list of 5 cannot be dragged and a list of 6 can.
		this.ListScrollView.disableDragIfFits = listCount <= this.FitElementNum;

		if (this.ListScrollBar != null) {
			// The bar shows only for a limited list that overflows.
			this.ListScrollBar.backgroundWidget.gameObject.SetActive( isLimited && listCount > this.FitElementNum );
			this.ListScrollBar.foregroundWidget.gameObject.SetActive( isLimited && listCount > this.FitElementNum );
		}

		switch (listType) {
			case ListType.Horizontal:

				if (this.ListScrollView.horizontalScrollBar != null) {
					this.ListScrollView.horizontalScrollBar.value = 0;
				}

				if (this.DammyElementWidget != null) {
					// The dummy widget spans the full content so the scroll view's bounds cover
					// every item. For example, 20 items of size 100 give a width of 2000.
					this.DammyElementWidget.width = listCount * this.WrapContent.itemSize;
				}

				this.WrapContent.minIndex = 0;

				if(isLimited){
					// Indices run from 0 to count-1, so 5 items give 0..4. A single item gives
					// maxIndex 1 instead of 0, and a count of 0 gives -1.
					this.WrapContent.maxIndex = listCount == 1 ? 1: listCount -1 ;
				}else{
					// NGUI's UIWrapContent treats equal minIndex and maxIndex as no index limit.
					this.WrapContent.maxIndex = 0 ;
				}
				break;

			case ListType.Vertical:

				if (this.ListScrollView.verticalScrollBar != null) {
					this.ListScrollView.verticalScrollBar.value = 0;
				}

				if (this.DammyElementWidget != null) {
					this.DammyElementWidget.height = listCount * this.WrapContent.itemSize;
				}

				if(isLimited){
					// Vertical indices are negative: 5 items give -4..0, and a single item gives
					// -1.
					this.WrapContent.minIndex = listCount == 1 ? -1: -(listCount -1) ;
				}else{
					this.WrapContent.minIndex = 0 ;
				}

				this.WrapContent.maxIndex = 0;
				break;
		}

		// The callback is set before sorting and wrapping, so the re-laid items are filled by it.
		this.WrapContent.onInitializeItem = wrapInitializeItem;

		this.WrapContent.SortBasedOnScrollMovement ();
		this.WrapContent.WrapContent ();
	}

	/// <summary>
	/// 現在ScrollViewをドラッグしているか確認する
	/// </summary>
	public bool IsDraggingScroll(){

		return this.IsDragging;
	}


	//
	//private member
	//

	/// <summary>
	/// ドラッグが終わった時のコールバックメソッド
	/// </summary>
	private void RefreshScrollList(){

		// Rewraps once the view stops moving, so items land on their final positions.
		this.WrapContent.WrapContent ();
	}

	/// <summary>
	/// ScrollBarを再描画する
	/// </summary>
	private void RefreshScrollBar(){

		ListScrollView.panel.Refresh();
	}

	/// <summary>
	/// ドラッグが始まった時のコールバックメソッド
	/// </summary>
	private void DragStarted(){

		//ドラッグ中ON
		this.IsDragging = true;
	}

	/// <summary>
	/// ドラッグが終わった時のコールバックメソッド
	/// </summary>
	private void DragFinished(){

		//ドラッグ中OFF
		this.IsDragging = false;
	}

	//
	//使用するドコルータラーの種類
	//
	public enum ListType {
		Horizontal, 
		Vertical,
	}
}
