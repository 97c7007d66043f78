/*
 * Shows recent gacha winners in a horizontally wrapping list that centers one entry at a time.
 * Each time the tab message selects RareList, Initialize reloads the winners, resets the panel and
 * element positions, and fills visible entries through OnWinnerUserElementVisible. With two or
 * more winners, it also starts an auto scroll that centers the next element every seven seconds.
 * Arrow buttons move one element either way, IsMoving keeps auto steps from overlapping until
 * UICenterOnChild reports the end of a move, and the name display switch sends its new value to
 * the server.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;
using static DRConstant;

/// <summary>
/// ガチャ当選者リスト
/// </summary>
public class DRGachaWinnerUserListManager : MonoBehaviour {

	public DRScrollListData RefScrollListData;//スクロールリストデータ
	public UICenterOnChild RefUICenterOfChild;
	public GameObject RefLeftSlideButtonObj;//左スライドボタン(矢印)
	public GameObject RefRightSlideButtonObj;//右スライドボタン
	public UILabel RefUpdateWinnerUserLabel;//集計中表示用ラベル
	public DRSwitchButton RefWinnerSwitchButton;
	public List<DRGachaWinnerUserData> RefGachaWinnerUserDataElementList = new  List<DRGachaWinnerUserData>();
	private List<DRGachaWinner> WinnerUserDataList = new List<DRGachaWinner>();
	/// <summary>
	/// Seconds before the first auto step, and between later ones.
	/// </summary>
	private float AutoScrollRepeatTime = 7.0f;
	private bool IsLoopStart = false;
	private bool IsMoving = false;

	/// <summary>
	/// 有効（再表示）
	/// </summary>
	private void OnEnable()
	{
		RefScrollListData.AddDragNotification();
		// Added and removed in OnEnable and OnDisable as a pair, so IsMoving is only cleared while
		// this object is enabled.
		RefUICenterOfChild.onFinished += OnScrollMoveFinish;
	}

	/// <summary>
	/// 無効（非表示）
	/// </summary>
	void OnDisable()
	{
		RefScrollListData.RemoveDragNotification();
		RefUICenterOfChild.onFinished -= OnScrollMoveFinish;
	}
	
	/// <summary>
	/// 別画面遷移のとき
	/// </summary>
	private void OnFinishScene()
	{
		this.IsLoopStart = false;
		this.IsMoving = false;
		this.EndAutoScroll();
	}

	/// <summary>
	/// ガチャリストのタブ切り替えがあった時
	/// </summary>
	/// <param name="arg"></param>
	private void OnModifiedFutterButtonType(DRGachaSceneConstants.ModifiedFutterButtonMessageArgument arg)
	{
		if (arg.NewType != GachaFutterButtonType.RareList)
		{
			return;
		}
		this.Initialize();
	}

	/// <summary>
	/// スクロール移動が終了した際に実行される
	/// </summary>
	public void OnScrollMoveFinish()
	{
		this.IsMoving = false;
	}

	/// <summary>
	/// 右スライドボタン(矢印)をタッチしたときに実行される
	/// </summary>
	public void OnFotterRightSlideButton()
	{
		if (WinnerUserDataList.Count <= 1)
		{
			return;
		}
		if (RefScrollListData.ListScrollView.isDragging)
		{
			return;
		}

		// Steps to the element after the centered one, wrapping from the last element back to the
		// first. The left button mirrors this, wrapping from the first element to the last.
		int nextIndex = this.RefGachaWinnerUserDataElementList.IndexOf(this.RefUICenterOfChild.centeredObject.GetComponent<DRGachaWinnerUserData>()) + 1;
		if (nextIndex >= this.RefGachaWinnerUserDataElementList.Count)
		{
			nextIndex = 0;
		}
		this.RefUICenterOfChild.CenterOn(this.RefGachaWinnerUserDataElementList[nextIndex].transform);
	}

	/// <summary>
	/// 左スライドボタン(矢印)をタッチしたときに実行される
	/// </summary>
	public void OnFotterLeftSlideButton()
	{
		if (WinnerUserDataList.Count <= 1)
		{
			return;
		}
		if (RefScrollListData.ListScrollView.isDragging)
		{
			return;
		}

		int nextIndex = this.RefGachaWinnerUserDataElementList.IndexOf(this.RefUICenterOfChild.centeredObject.GetComponent<DRGachaWinnerUserData>()) - 1;
		if (nextIndex < 0)
		{
			nextIndex = this.RefGachaWinnerUserDataElementList.Count - 1;
		}
		this.RefUICenterOfChild.CenterOn(this.RefGachaWinnerUserDataElementList[nextIndex].transform);
	}

	/// <summary>
	///リストをループさせる
	/// </summary>
	public void StartLoopList()
	{
		this.IsLoopStart = true;
		this.StartAutoScroll();
	}

	// 表示リストにあるすべての情報オブジェクトをGetしてそれぞれについて初期化を行い位置を合わせる
	private void Initialize()
	{
		this.WinnerUserDataList = DRDataManager.Instance.EconomyManager.GetGachaWinnerList;
		
		// Two winners are repeated as A, B, A, B, so the wrapping list has four entries to cycle
		// through. One winner, or three or more, are left as they are.
		if (this.WinnerUserDataList.Count == 2)
		{
			this.WinnerUserDataList.Add(this.WinnerUserDataList[0]);			
			this.WinnerUserDataList.Add(this.WinnerUserDataList[1]);
		}

		// The label is shown only when there are no winners.
		this.RefUpdateWinnerUserLabel.gameObject.SetActive(this.WinnerUserDataList.Count <= 0);
		this.IsLoopStart = false;
		this.IsMoving = false;
		this.EndAutoScroll();

		//ビューポジション初期化		
		this.RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;

		// Sets the clip region's x to 0 and keeps y, z and w. Together with the zero clip offset
		// and position, this makes the view start unscrolled.
		this.RefScrollListData.ListScrollView.panel.baseClipRegion = new Vector4(
				0,
				this.RefScrollListData.ListScrollView.panel.baseClipRegion.y,
				this.RefScrollListData.ListScrollView.panel.baseClipRegion.z,		
				this.RefScrollListData.ListScrollView.panel.baseClipRegion.w
										);

		this.RefScrollListData.ListScrollView.transform.localPosition = Vector3.zero;

		//リスト初期化
		this.InitializeListData();
		
		this.RefUICenterOfChild.Recenter();

		if (this.RefWinnerSwitchButton != null)
		{
			// Defaults to on when no GachaWinnerUserName setting is stored; otherwise it is on
			// when the stored value is anything other than 0.
			bool isWinnerSwitchActive = !DRDataManager.Instance.MiscManager.PlayerOptionSettingDict.ContainsKey(EOptionSettingType.GachaWinnerUserName) ? 
												true : 
												DRDataManager.Instance.MiscManager.PlayerOptionSettingDict.ContainsKey(EOptionSettingType.GachaWinnerUserName) && DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[EOptionSettingType.GachaWinnerUserName].Value != 0;

			this.RefWinnerSwitchButton.Initialize(isWinnerSwitchActive, this.OnChangeWinnerSwitch);
		}
	}

	/// <summary>
	/// リストのデータを更新
	/// </summary>
	private void InitializeListData()
	{
		float xPosition = 0.0f;
		bool isEmpty = this.WinnerUserDataList.Count <= 0;

		for (int i = 0; i < this.RefGachaWinnerUserDataElementList.Count; i++)
		{
			// Element i is shown only if a winner exists at that index. Elements are laid out one
			// itemSize apart from x = 0, so with an item size of 300 they sit at 0, 300 and 600.
			bool isActive = i <= this.WinnerUserDataList.Count - 1;
			this.RefGachaWinnerUserDataElementList[i].gameObject.transform.localPosition = new Vector3(xPosition, 0f, 0f);				
			this.RefGachaWinnerUserDataElementList[i].gameObject.SetActive(isActive);
			xPosition += this.RefScrollListData.WrapContent.itemSize;
		}

		if (!isEmpty)
		{
			// RefreshList runs only when there are winners, while the loop and the arrow buttons
			// need more than one.
			RefScrollListData.RefreshList(DRScrollListData.ListType.Horizontal, this.WinnerUserDataList.Count, OnWinnerUserElementVisible, false);
		}

		if (this.WinnerUserDataList.Count > 1)
		{
			this.StartLoopList();
		}
		
		this.RefLeftSlideButtonObj.SetActive(this.WinnerUserDataList.Count > 1);
		this.RefRightSlideButtonObj.SetActive(this.WinnerUserDataList.Count > 1);
	}

	/// <summary>
	/// コールバック
	/// リストの表示要素を画面外から取得させない
	/// </summary>
	/// <param name="elementObject"></param>
	/// <param name="wrapIndex"></param>
	/// <param name="realIndex"></param>
	private void OnWinnerUserElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		int infoIndex = 0;
		
		if (realIndex > 0)
		{
			// Example: with 4 winners, realIndex 5 maps to 1 and realIndex -1 maps to 3. A
			// negative index counts back from the end of the list.
			infoIndex = Mathf.Abs(realIndex) % this.WinnerUserDataList.Count;
		}
		else if (realIndex < 0)
		{
			// With 4 winners, realIndex -5 reduces to 1 and maps to 3, while -4 reduces to 0 and
			// stays 0 through the outer modulo.
			infoIndex = Mathf.Abs(realIndex) % this.WinnerUserDataList.Count;
			infoIndex = (this.WinnerUserDataList.Count - infoIndex) % this.WinnerUserDataList.Count;
		}

		DRGachaWinnerUserData winnerUserData = elementObject.GetComponent<DRGachaWinnerUserData>();
		
		if ( winnerUserData == null )
		{
			return;
		}
		
		if ( infoIndex < 0 ||  infoIndex > this.WinnerUserDataList.Count - 1 )
		{
			return;
		}

		winnerUserData.Initialize( this.WinnerUserDataList[infoIndex].UserName, this.WinnerUserDataList[infoIndex].GotUnit );	
	}

	/// <summary>
	/// オートスクロール開始
	/// </summary>
	private void StartAutoScroll()
	{
		// Cancels any earlier repeat first, so calling this twice does not double the scroll rate.
		this.EndAutoScroll();
		if (this.WinnerUserDataList.Count > 1)
		{
			InvokeRepeating("ListRightScroll", this.AutoScrollRepeatTime, this.AutoScrollRepeatTime);
		}
	}

	/// <summary>
	/// オートスクロール終了
	/// </summary>
	private void EndAutoScroll()
	{
		if (IsInvoking("ListRightScroll"))
		{
			CancelInvoke("ListRightScroll");
		}
	}

	/// <summary>
	/// オートスクロール
	/// </summary>
	private void ListRightScroll()
	{
		if (RefScrollListData.ListScrollView.isDragging)
		{
			return;
		}

		// Set here and cleared by OnScrollMoveFinish, so a tick that arrives while the previous
		// centering is still running, or while the user drags, is skipped rather than queued.
		if (this.IsMoving)
		{
			return;
		}
		this.IsMoving = true;

		int nextIndex = this.RefGachaWinnerUserDataElementList.IndexOf(this.RefUICenterOfChild.centeredObject.GetComponent<DRGachaWinnerUserData>()) + 1;
		if (nextIndex >= this.RefGachaWinnerUserDataElementList.Count)
		{
			nextIndex = 0;
		}
		this.RefUICenterOfChild.CenterOn(this.RefGachaWinnerUserDataElementList[nextIndex].transform);
	}

	/// <summary>
	/// 当選者名表示ON/OFFスイッチ
	/// </summary>
	/// <param name="isActive"></param>
	public void OnChangeWinnerSwitch(bool isActive)
	{
		// The switch value goes to the server as 1 for on and 0 for off via Convert.ToInt32. On
		// success the empty OnSuccessCommunication runs, and no failure handler is set.
		DRPutOptionSettingRegistNetworkCtrl networkCtrl =
			DRCommunicationManager.StartCommunication(ECommunicationType.PutOptionSettingRegist, false, false) as
			DRPutOptionSettingRegistNetworkCtrl;

		DRNetworkEventFailed networkFailed = new DRNetworkEventFailed();
		networkFailed.OnSuccess = OnSuccessCommunication;
		networkFailed.OnFailed = null;
		networkCtrl.Init(EOptionSettingType.GachaWinnerUserName, System.Convert.ToInt32(isActive), networkFailed);
	}
	/// <summary>
	/// 通信に成功したときは何もしない
	/// </summary>
	private void OnSuccessCommunication()
	{
	}
}
