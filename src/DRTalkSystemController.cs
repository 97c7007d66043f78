/*
 * Shows a scripted conversation as a series of taps over talk windows. Initialize destroys the
 * windows from any previous run, copies the timeline list and shows the entries for tap 0. Each
 * later NextTimeLine call, which a window click triggers through ClickActionFunc by default, moves
 * to the next tap number and writes every entry with that TapCount into the window that carries
 * its WindowID. A window is created from the prefab the first time its WindowID appears and is
 * reused after that, so its content is replaced tap by tap. IsEnd reports whether any entry exists
 * for the following tap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRTalkSystemController : MonoBehaviour {
	
	//==========================================================================
	// プロパティ
	//==========================================================================
	public List<DRData.DRDataTalkTimeline> TalkTimeLineList {
		get { return this.talkTimeLineList; }
	}
	
	public System.Action ClickActionFunc { get; set; }

	//==========================================================================
	// パブリック関数
	//==========================================================================
	public void OnClickTalkSystemWindow(GameObject button) {
		// Runs whatever action is currently installed; InternalInitialize installs NextTimeLine,
		// so a click advances the conversation unless a caller replaces the action.
		this.ClickActionFunc();
	}

	//--------------------------------------------------------------------------
	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="talkTimeLineList"></param>
	//--------------------------------------------------------------------------
	public void Initialize(List<DRData.DRDataTalkTimeline> talkTimeLineList) {
		this.InternalInitialize();

		// The list is copied, so later changes to the caller's list do not alter this
		// conversation.
		this.talkTimeLineList = new List<DRData.DRDataTalkTimeline>(talkTimeLineList);
		// tapCount was reset to -1, so this first advance shows the entries with TapCount 0.
		this.NextTimeLine();
	}

	//--------------------------------------------------------------------------
	/// <summary>
	/// 次のトークウィンドウ表示.
	/// </summary>
	//--------------------------------------------------------------------------
	public void NextTimeLine() {

		++this.tapCount;
		// Several entries may share a tap number; all of them are applied in list order, so one
		// tap can update more than one window.
		List<DRData.DRDataTalkTimeline> talkList = this.talkTimeLineList.FindAll(t => t.TapCount == this.tapCount);

		talkList.ForEach(c => {
			this.ModifiedWindowData (c);
		});
	}

	//==========================================================================
	// パプリック関数
	//==========================================================================
	public bool IsEnd{
		// Only the very next tap number is checked, so a gap ends the talk: with entries at
		// TapCount 0, 1 and 3, IsEnd becomes true after tap 1.
		get { return this.talkTimeLineList.FindIndex(t => t.TapCount == (this.tapCount + 1) ) == -1; }
	}

	//==========================================================================
	// プライベート関数
	//==========================================================================
	void ModifiedWindowData(DRData.DRDataTalkTimeline data) {
		DRTalkTimeLineObserver talkWindow = this.GetWindow(data);
		talkWindow.Content = data;
	}

	//--------------------------------------------------------------------------
	/// <summary>
	/// 生成済みウィンドウ取得.
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	//--------------------------------------------------------------------------
	DRTalkTimeLineObserver GetWindow(DRData.DRDataTalkTimeline data) {
		// Windows are matched by the WindowID of the content they already show; a newly created
		// window receives its content right after it is added here.
		DRTalkTimeLineObserver timeLineWindow = this.windowList.Find(t => t.Content.WindowID == data.WindowID);

		if(timeLineWindow == null){
			timeLineWindow = this.CreateWindow(data);
			this.windowList.Add(timeLineWindow);
		}

		return timeLineWindow;
	}

	//--------------------------------------------------------------------------
	/// <summary>
	/// ウィンドウ生成.
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	//--------------------------------------------------------------------------
	DRTalkTimeLineObserver CreateWindow(DRData.DRDataTalkTimeline data) {
		GameObject window = DRUtility.Instantiate (this.prefabWindow.gameObject, this.refPanelTransform);
		window.name = "Window[" + data.WindowID + "]"; 
		DRTalkTimeLineObserver timeLine = window.GetComponent<DRTalkTimeLineObserver>();

		return timeLine;
	}

	//--------------------------------------------------------------------------
	/// <summary>
	/// 内部初期化処理.
	/// </summary>
	//--------------------------------------------------------------------------
	private void InternalInitialize()
	{
		// Existing windows are destroyed and forgotten, so a new Initialize starts from an empty
		// panel.
		this.tapCount = -1;
		this.ClickActionFunc = this.NextTimeLine;
		this.windowList.ForEach(w => {
			Destroy(w.gameObject);
		});
		this.windowList.Clear();
	}
	
	//==========================================================================
	// [SerializeField] 参照.
	//==========================================================================
	[SerializeField] Transform refPanelTransform;
	[SerializeField] DRTalkTimeLineObserver prefabWindow;

	private int tapCount = -1;
	private List<DRData.DRDataTalkTimeline> talkTimeLineList = new List<DRData.DRDataTalkTimeline>();
	private List<DRTalkTimeLineObserver> windowList = new List<DRTalkTimeLineObserver> ();
}
