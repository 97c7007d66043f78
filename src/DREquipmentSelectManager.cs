/*
 * Drives the equipment list screen in one of three modes, read from
 * DREquipmentSelectUIUtility.ListType: choosing equipment to attach, choosing equipment to sell,
 * or browsing owned equipment. OnStartScene picks the normal or sale scroll list. Initialize then
 * gets the checked user equipment from the equipment manager, sorts it with the saved sort
 * settings, and has InitializeListData lay out the fixed set of row objects and register them for
 * the slide-in. As rows come into view, the scroll list calls OnEquipmentElementVisible, which
 * maps each row to an entry of UserEquipmentDataList. The sale selection lives in
 * SelectedEquipmentDataList and is handed to DRTemporaryGameData after every change, so the sale
 * popup reads the same list.
 */
using System;
using System.Collections.Generic;
using static DRConstant;
using DRData;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// 装飾品選択マネージャ.
/// </summary>
public class DREquipmentSelectManager : MonoBehaviour
{
	/// <summary>
	/// スワイプ管理用シーン遷移データ
	/// </summary>
	public DRUIMoveSceneStart RefSlideFadeUIData;

	/// <summary>
	/// シーン遷移データ.
	/// </summary>
	public DRSceneChange RefSceneChange;

	/// <summary>
	/// 選択したアイテムデータバナー
	/// </summary>
	public DRSelectedEquipmentDataBanner RefSelectedEquipmentDataBanner;

	/// <summary>
	/// ソートボタン管理スクリプト
	/// </summary>
	public DRSortButtonManager RefSortButtonManager;

	/// <summary>
	/// タイトルテキスト.
	/// </summary>
	public UILabel RefTitleLabel;

	/// <summary>
	/// 装飾品売却ポップアップオブジェクト.
	/// </summary>
	public GameObject RefSaleEquipmentPopUpObj;

	/// <summary>
	/// 装飾品が1つも存在しない場合に表示するメッセージナビゲーションのTween管理スクリプト.
	/// </summary>
	public TweenPosition RefNoEquipmentNaviTweenPosition;

	/// <summary>
	/// 装飾品が1つも存在しない場合に表示するメッセージナビゲーションのTransform管理スクリプト.
	/// </summary>
	public Transform RefNoEquipmentNaviTransform;

	/// <summary>
	/// スイッチボタンデータ.
	/// </summary>
	public SwitchButtonData RefSwitchButtonData;

	/// <summary>
	/// 通常装備品一覧データ.
	/// </summary>
	public GameObject RefNormalEquipmentListObj;

	/// <summary>
	/// 売却装備品一覧データ.
	/// </summary>
	public GameObject RefSaleEquipmentListObj;

	/// <summary>
	/// 通常装備品一覧データ.
	/// </summary>
	public DRScrollListData RefNormalEquipmentListData;

	/// <summary>
	/// 売却装備品一覧データ.
	/// </summary>
	public DRScrollListData RefSaleEquipmentListData;

	/// <summary>
	/// 装備品図鑑リスト情報.
	/// </summary>
	public List<DREquipmentItemData> RefEquipmentDataList = new List<DREquipmentItemData>();

	/// <summary>
	/// ユーザーが持っている装備品一覧データ.
	/// </summary>
	private List<DRDataEquipmentManager.DREquipData> UserEquipmentDataList = new List<DRDataEquipmentManager.DREquipData>();

	/// <summary>
	/// 現在表示している装備品数.
	/// </summary>
	private int EquipmentListCount;

	/// <summary>
	/// 装備可能ソートを使用するかどうかのフラグ.
	/// </summary>
	private bool IsUseEquippableSort;

	/// <summary>
	/// リストの再表示のみのスライド移動フラグ.
	/// </summary>
	private bool IsListOnlySlideMove;

	/// <summary>
	/// 選択した装備品のリスト.
	/// </summary>
	private List<DRDataUserEquipment> SelectedEquipmentDataList = new List<DRDataUserEquipment>();

	/// <summary>
	/// 現在使われている装備品一覧データ.
	/// </summary>
	public EquipmentListData NowEquipmentListData
	{
		// Null until OnStartScene picks a list, and null again after OnDisable. Update treats null
		// as the sign to skip saving the scroll value.
		get;
		protected set;
	}

	/// <summary>
	/// 選択可能な装備品数
	/// </summary>
	public int PossibleSelectEquipmentNum
	{
		// Set only in InitializeOptionBanner, to a fixed 20. Nothing in this class reads it.
		get;
		protected set;
	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	private void Update()
	{
		// リストデータが作られていないなら処理をしない.
		if (NowEquipmentListData == null)
		{
			return;
		}

		// 画面を抜けるときにスクロール位置が戻るので次シーン遷移時のために保存しておく.
		DRTemporaryGameData.FormationEquipmentData.PreviousScrollValue = NowEquipmentListData.ScrollListData.ListScrollBar.value;
	}

	/// <summary>
	/// 有効時に行われる処理.
	/// </summary>
	private void OnEnable()
	{
		// ソートボタンのリスト更新用リスナーの追加.
		DRSortUtility.AddStartSortingListDelegate(EquipmentListSort);

		// Drag notifications are added to both lists, whichever one is active. OnDisable removes
		// both, so the add and remove calls stay paired.
		RefNormalEquipmentListData.AddDragNotification();
		RefSaleEquipmentListData.AddDragNotification();
	}

	/// <summary>
	/// 無効時に行われる処理.
	/// </summary>
	private void OnDisable()
	{
		// ソートボタンのリスト更新用リスナーの削除.
		DRSortUtility.RemoveStartSortingListDelegate(EquipmentListSort);

		RefNormalEquipmentListData.RemoveDragNotification();
		RefSaleEquipmentListData.RemoveDragNotification();
		// Cleared so that Update skips its work until OnStartScene builds new list data.
		NowEquipmentListData = null;
	}

	/// <summary>
	/// シーン開始時に行われる処理.
	/// </summary>
	private void OnStartScene()
	{
		// Both flags reset on each scene start. Initialize turns IsUseEquippableSort back on only
		// in attach mode.
		IsUseEquippableSort = false;
		IsListOnlySlideMove = false;
		NowEquipmentListData = null;

		// リストタイプによって表示用リストの設定.
		switch (DREquipmentSelectUIUtility.ListType)
		{
			// The attach and possession modes share the normal list object. Only the sale mode
			// shows the sale list.
			case DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment:
			case DREquipmentSelectUIUtility.ListTypeID.PossessionEquipment:

				// 表示用リストの初期化.
				RefNormalEquipmentListObj.SetActive(true);
				RefSaleEquipmentListObj.SetActive(false);

				// 表示用リストの作成.
				NowEquipmentListData = new EquipmentListData();
				NowEquipmentListData.ListObj = RefNormalEquipmentListObj;
				NowEquipmentListData.ScrollListData = RefNormalEquipmentListData;

				break;

			case DREquipmentSelectUIUtility.ListTypeID.EquipmentSale:

				// 表示用リストの初期化.
				RefNormalEquipmentListObj.SetActive(false);
				RefSaleEquipmentListObj.SetActive(true);

				// 表示用リストの作成.
				NowEquipmentListData = new EquipmentListData();
				NowEquipmentListData.ListObj = RefSaleEquipmentListObj;
				NowEquipmentListData.ScrollListData = RefSaleEquipmentListData;
				break;
		}

		// Must run after NowEquipmentListData is built, because InitializeListData parents every
		// row under its WrapContent.
		Initialize();

		// 初期表示位置の設定.
		bool isMoveTopPosition = (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "EquipmentDetailScene" &&
							DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitSelectScene");
		// Coming back from the detail screen or the unit select screen restores the value that
		// Update saved every frame. From any other scene the bar starts at 0, the top of the list.
		NowEquipmentListData.ScrollListData.ListScrollBar.value = isMoveTopPosition ? 0.0f : DRTemporaryGameData.FormationEquipmentData.PreviousScrollValue;
	}

	/// <summary>
	/// スイッチボタンがクリックされたときの処理.
	/// </summary>
	public void OnSwitchButtonClick()
	{
		// Attach mode has no screen to switch to. SettingSwitchButtonData also hides the button in
		// this mode.
		if (DREquipmentSelectUIUtility.ListType == DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment)
		{
			return;
		}

		switch (DREquipmentSelectUIUtility.ListType)
		{
			case DREquipmentSelectUIUtility.ListTypeID.EquipmentSale:

				// ユニット売却に切り替え.
				DRUnitSelectUIUtility.SetUpUnitSelectUI(DRUnitSelectUIUtility.UITypeID.SaleUnitSelect, DRUnitSelectUIUtility.SelectTypeID.Sale, DRConstant.SceneName.FormationTopScene.ToString(), "Formation_UnitSelect_Sale");
				DRTemporaryGameData.SaleUnitData.ResetSaleUnitData();
				break;
			case DREquipmentSelectUIUtility.ListTypeID.PossessionEquipment:

				// 所持ユニット一覧に切り替え.
				DRUnitSelectUIUtility.SetUpUnitSelectUI(DRUnitSelectUIUtility.UITypeID.PossessionUnitList, DRUnitSelectUIUtility.SelectTypeID.Posession, DRConstant.SceneName.FormationTopScene.ToString(), "Formation_UnitSelect_Posession");
				break;
		}

		// Both remaining modes lead to the unit select scene, using the slide data for the
		// transition.
		DRCommonUIUtility.ChangeScene(DRConstant.SceneName.UnitSelectScene.ToString(), RefSlideFadeUIData);
	}

	/// <summary>
	/// 戻るボタンがクリックされたときの処理.
	/// </summary>
	public void OnBackButtonClick()
	{
		// ボタンの説明を表示中は何も処理しない.
		if (RefSortButtonManager.IsOpenSortWindow())
		{
			return;
		}

		// Goes back to the attach screen only if it was the previous scene and it still holds a
		// selected equipment or a target unit. Otherwise a stored back scene is used if one
		// exists, and FormationTopScene is the last fallback.
		if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == DRConstant.SceneName.AttachEquipScene.ToString() &&
			(DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData != null ||
			DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData != null))
		{
			DRCommonUIUtility.ChangeScene(DRConstant.SceneName.AttachEquipScene.ToString(), RefSlideFadeUIData);
		}
		else if (!string.IsNullOrEmpty(DRTemporaryGameData.FormationEquipmentData.GetBackSceneName()))
		{
			DRTemporaryGameData.FormationEquipmentData.ChangeBackScene(RefSlideFadeUIData);
		}
		else
		{
			DRCommonUIUtility.ChangeScene(DRConstant.SceneName.FormationTopScene.ToString(), RefSlideFadeUIData);
		}
	}

	/// <summary>
	/// 装備品売却ボタンがクリックされたときの処理.
	/// </summary>
	public void OnEquipmentSaleButton()
	{
		// 装備品売却ポップアップ生成
		var targetObj = DRUtility.Instantiate(RefSaleEquipmentPopUpObj, gameObject.transform);

		// ポップアップの位置などを決める.
		DRPopUpOriginalBox.Settings popupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		// The popup is placed at the fixed offset (0, 5) rather than centred on its panel.
		popupSettings.Panel = targetObj.GetComponent<UIPanel>();
		popupSettings.CenterPanel = false;
		popupSettings.Location = new Vector2(0, 5);

		// ポップアップの詳細などを作る.
		DRPopUpEquipmentSaleManager eqSaleManager = targetObj.GetComponent<DRPopUpEquipmentSaleManager>();
		eqSaleManager.Settings = popupSettings;
		// The popup keeps this back reference so that, after a successful sale, it can clear the
		// selection and rebuild the list.
		eqSaleManager.EquipmentSelectManager = this;

		// ポップアップ表示.
		DRPopUpUtility.Add(popupSettings);
	}

	/// <summary>
	/// 選択中の装備品リセットボタンがクリックされたときの処理.
	/// </summary>
	public void OnSelectedEquipmentResetButton()
	{
		// 売却装備のリストをリセットする.
		if (DREquipmentSelectUIUtility.ListType == DREquipmentSelectUIUtility.ListTypeID.EquipmentSale)
		{
			// The shared data is given this same list instance. From then on both references point
			// to one list, so clearing either one clears the selection.
			SelectedEquipmentDataList.Clear();
			DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList = SelectedEquipmentDataList;

			RefSelectedEquipmentDataBanner.SettingSaleEquipmentDataBanner();

			// Reapplies data to the pooled rows now that the selection is empty.
			RefreshEquipmentListData();
		}
	}

	/// <summary>
	/// 装備がリストに追加されているかをチェックする.
	/// </summary>
	public bool CheckAddedSaleEquipmentDataList(DRDataUserEquipment equipmentData)
	{
		// An empty selection answers false without searching. Otherwise Contains uses the element
		// type's equality.
		if (SelectedEquipmentDataList.Count <= 0)
		{
			return false;
		}

		return SelectedEquipmentDataList.Contains(equipmentData);
	}

	/// <summary>
	/// 売却するリストに装備データを追加する.
	/// </summary>
	public int AddSaleEquipmentData(DRDataUserEquipment equipmentData)
	{
		// Appends without checking for duplicates; CheckAddedSaleEquipmentDataList answers that
		// question. The count returned is the new item's 1-based place: with 2 items already
		// selected, adding one returns 3, and OnEquipmentElementVisible shows that row as 3.
		SelectedEquipmentDataList.Add(equipmentData);
		DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList = SelectedEquipmentDataList;

		RefSelectedEquipmentDataBanner.SettingSaleEquipmentDataBanner();

		return SelectedEquipmentDataList.Count;
	}

	/// <summary>
	/// リストから指定の売却装備データを削除する.
	/// </summary>
	public int RemoveSelectedSaleEquipment(DRDataUserEquipment equipmentData)
	{
		// Removing an item shifts the later items down by one. For example, removing the first of
		// three items makes the former second item show 1 on its next visible refresh. If the item
		// is not in the list, the list is unchanged and the old count is returned.
		SelectedEquipmentDataList.Remove(equipmentData);
		DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList = SelectedEquipmentDataList;
		RefSelectedEquipmentDataBanner.SettingSaleEquipmentDataBanner();

		return SelectedEquipmentDataList.Count;
	}

	/// <summary>
	/// 売却装備のリスト数を取得する.
	/// </summary>
	public int GetSelectedSaleEquipmentDataNum()
	{
		return SelectedEquipmentDataList.Count;
	}

	/// <summary>
	/// 装備品一覧リストデータを再生成する.
	/// </summary>
	public void ReCreateEquipmentList()
	{
		// Set before Initialize so that InitializeListData plays only the temporary slide move
		// instead of the full start move. InitializeListData clears the flag itself.
		IsListOnlySlideMove = true;
		Initialize();
	}

	/// <summary>
	/// Only attach mode asks the entry at index whether it can be equipped; in every other mode
	/// each entry counts as equippable. The index must be within UserEquipmentDataList.
	/// </summary>
	private bool IsEquippable(int index)
	{
		if (DREquipmentSelectUIUtility.ListType == DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment)
		{
			return UserEquipmentDataList[index].IsCanEquip();
		}
		return true;
	}

	/// <summary>
	/// 装備品一覧リストデータを更新する.
	/// </summary>
	public void RefreshEquipmentListData()
	{
		for (int i = 0; i < RefEquipmentDataList.Count; i++)
		{
			// Each pooled row remembers the data index it shows. A row whose index is past the end
			// of the data, such as index 7 with 5 items, is left as it is.
			int elementIndex = RefEquipmentDataList[i].GetNowIndex();

			if (elementIndex > UserEquipmentDataList.Count - 1)
			{
				continue;
			}

			RefEquipmentDataList[i].SetEquipmentData(UserEquipmentDataList[elementIndex].UserEquip, IsEquippable(elementIndex), this, elementIndex);
		}
	}

	/// <summary>
	/// 装飾品選択リスト一覧の初期化.
	/// </summary>
	private void Initialize()
	{
		// 戻るシーン/タイトルテキストの設定.
		RefSceneChange.NextSceneName = DREquipmentSelectUIUtility.PreviousSceneName;
		RefTitleLabel.text = Localization.Get(DREquipmentSelectUIUtility.PageTitleName);

		// 装備選択の場合は装備対象ユニットで装備可能かをチェックする.
		if (DREquipmentSelectUIUtility.ListType != DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment)
		{
			// Outside attach mode the check runs with no target unit. In attach mode it uses the
			// selected target unit's base, or null when no unit is selected.
			DRData.DRDataManager.Instance.EquipmentManager.CheckedUserEquipments(null);
		}
		else
		{
			// Turns on the equippable-aware sort. EquipmentListSort keeps using this flag on later
			// re-sorts.
			IsUseEquippableSort = true;
			DRDataPlayerUnitBase attachEquipTargetUnitBase = DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData != null ? DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData.PlayerUnitBase : null;
			DRData.DRDataManager.Instance.EquipmentManager.CheckedUserEquipments(attachEquipTargetUnitBase);
		}

		// Takes the manager's freshly checked list. The sort below replaces it with its own
		// result.
		UserEquipmentDataList = DRData.DRDataManager.Instance.EquipmentManager.GetCheckedUserEquipmentList();

		// 表示順番の設定.
		RefSortButtonManager.NowSortType = DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.EquipmentList);
		RefSortButtonManager.NowSortOrderType = DRSortUtility.GetSaveSortOrderType(DRSortUtility.ListTypeID.EquipmentList);
		// Sort type and order are read from the saved equipment-list settings, so the last choice
		// carries over between visits.
		UserEquipmentDataList = DRSortUtility.SortEquipmentListData(RefSortButtonManager.NowSortType, RefSortButtonManager.NowSortOrderType, UserEquipmentDataList, IsUseEquippableSort);

		// Cached for the empty-list check in InitializeListData.
		EquipmentListCount = UserEquipmentDataList.Count;

		// The sale selection survives only when the previous scene is the detail screen. Any other
		// previous scene clears both this list and the shared one before the rows read it.
		if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "EquipmentDetailScene")
		{
			SelectedEquipmentDataList.Clear();
			DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList.Clear();
		}

		// スイッチボタンの設定.
		SettingSwitchButtonData();

		// 装飾品アイテムの表示リスト初期化.
		InitializeListData();

		// リストバナーの初期化.
		InitializeOptionBanner();
	}

	/// <summary>
	/// 装飾品アイテムの表示リスト初期化.
	/// </summary>
	private void InitializeListData()
	{
		RefSlideFadeUIData.InitializeMoveUI();

		// The empty-list message is parked at x 800, the same hidden offset the rows use. It is
		// registered to slide to x 0 only when there is nothing to show.
		RefNoEquipmentNaviTransform.localPosition = new Vector3(800.0f, 0.0f, 0.0f);

		// 表示するリストがない場合はメッセージを出す.
		bool isNoList = EquipmentListCount <= 0;
		if (isNoList)
		{
			RefSlideFadeUIData.AddMoveUI(RefNoEquipmentNaviTransform.gameObject,
										false,
										new Vector3(800.0f, 0.0f, 0.0f),
										new Vector3(0.0f, 0.0f, 0.0f),
										RefNoEquipmentNaviTransform.gameObject,
										string.Empty,
										0.0f);
		}

		// ソートボタンの切り替え.
		RefSortButtonManager.SetSortButtonEnable(!isNoList);

		// リストの初期化.
		float initPositionY = 0.0f;
		// Rows are stacked downward from y 0 in steps of WrapContent.itemSize; with an item size
		// of 100, row 2 sits at y -200. Row i is active only if data index i exists, so 3 items
		// with 10 rows leave rows 3 to 9 hidden.
		for (int i = 0; i < RefEquipmentDataList.Count; i++)
		{
			// 指定インデックスのリストが存在しなければ非表示に.
			bool isActive = (i <= (UserEquipmentDataList.Count - 1));

			// リストの設定.
			RefEquipmentDataList[i].gameObject.transform.parent = NowEquipmentListData.ScrollListData.WrapContent.transform;
			RefEquipmentDataList[i].gameObject.SetActive(isActive);

			// スライドで表示するリストのみのユニットを登録.
			if (isActive)
			{
				// Each active row registers a slide from x 800 to x 0 at its tween parent's
				// current y. It also passes OnFinishSlideInMove and the row's y before this step's
				// decrement.
				Transform tempParentTransform = RefEquipmentDataList[i].RefTweenParentTransform;
				Vector3 hideOffset = new Vector3(800.0f, tempParentTransform.localPosition.y, 0.0f);
				Vector3 showOffset = new Vector3(0.0f, tempParentTransform.localPosition.y, 0.0f);
				RefSlideFadeUIData.AddMoveUI(RefEquipmentDataList[i].RefTweenParentTransform.gameObject,
											false,
											hideOffset,
											showOffset,
											RefEquipmentDataList[i].gameObject,
											"OnFinishSlideInMove",
											initPositionY);
			}

			RefEquipmentDataList[i].gameObject.transform.localPosition = new Vector3(0.0f, initPositionY, 0.0f);
			initPositionY -= NowEquipmentListData.ScrollListData.WrapContent.itemSize;
		}

		// スクロールバーを必要なときに表示する.
		NowEquipmentListData.ScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(UserEquipmentDataList.Count > 0);
		NowEquipmentListData.ScrollListData.DammyElementWidget.height = 1;

		// 有効なリストデータ数分のリストを更新する.
		if (UserEquipmentDataList.Count > 0)
		{
			// A refresh runs only when there is data. OnEquipmentElementVisible then fills each
			// row from its real index.
			NowEquipmentListData.ScrollListData.RefreshList(DRScrollListData.ListType.Vertical, UserEquipmentDataList.Count, OnEquipmentElementVisible, true);
		}

		// スライドで移動するアイテムをすべて登録し終わったらY値の小さい順にソートを行う.
		RefSlideFadeUIData.SortingAdditionalUIDataHeight();

		// スライド移動を開始する.
		if (!IsListOnlySlideMove)
		{
			// A normal start plays the full slide. A rebuild requested through
			// ReCreateEquipmentList plays only the temporary move, and the flag is then cleared
			// for the next call.
			RefSlideFadeUIData.StartMoveUI();
		}
		else
		{
			RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty);
		}

		IsListOnlySlideMove = false;
	}

	/// <summary>
	/// リストオプションの表示更新.
	/// </summary>
	private void InitializeOptionBanner()
	{
		// 選択変更できる個数の更新.
		PossibleSelectEquipmentNum = 20;

		// バナーの設定.
		RefSelectedEquipmentDataBanner.Initialize(this);

		// Only sale mode adds the sale summary to the banner. The other two cases do nothing more.
		switch (DREquipmentSelectUIUtility.ListType)
		{
			case DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment:
				break;

			case DREquipmentSelectUIUtility.ListTypeID.EquipmentSale:

				// 選択売却の表示.
				RefSelectedEquipmentDataBanner.SettingSaleEquipmentDataBanner();
				break;

			case DREquipmentSelectUIUtility.ListTypeID.PossessionEquipment:

				// 何もなし.
				break;
		}
	}

	/// <summary>
	/// 装飾品情報リスト表示処理.
	/// </summary>
	private void OnEquipmentElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		// The absolute value is used, so an index of -4 maps to data entry 4.
		realIndex = Mathf.Abs(realIndex);
		DREquipmentItemData ownerEquipmentData = elementObject.GetComponent<DREquipmentItemData>();
		// Rows without the item component are left untouched, as are indices past the data, such
		// as 5 with 5 items.
		if (ownerEquipmentData == null)
		{
			return;
		}

		// ユーザーが保持している装備品かどうかを判定する.
		if (realIndex >= UserEquipmentDataList.Count)
		{
			return;
		}

		// ユーザーが保持している装備品の場合はデータを更新する.
		ownerEquipmentData.SetEquipmentData(UserEquipmentDataList[realIndex].UserEquip, IsEquippable(realIndex), this, realIndex);

		// アイコンの位置を設定する.
		RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);

		// 装飾品が売却リストに登録されているかを判定.
		bool isRegist = false;
		// The 1-based place in the sale selection; the row shows it only when a match is found. A
		// match at i = 2 shows 3. The starting value of 1 is passed along unused when there is no
		// match.
		int selectedCount = 1;
		for (int i = 0; i < SelectedEquipmentDataList.Count; i++)
		{
			if (SelectedEquipmentDataList[i] != UserEquipmentDataList[realIndex].UserEquip)
			{
				continue;
			}

			isRegist = true;
			selectedCount = i + 1;
			break;
		}

		ownerEquipmentData.SettingSelectNumber(isRegist, selectedCount);
	}

	/// <summary>
	/// スイッチボタンの設定.
	/// </summary>
	private void SettingSwitchButtonData()
	{
		// Attach mode hides the switch button and leaves its label unchanged.
		if (DREquipmentSelectUIUtility.ListType == DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment)
		{
			RefSwitchButtonData.ButtonObj.SetActive(false);
			return;
		}

		RefSwitchButtonData.ButtonObj.SetActive(true);

		switch (DREquipmentSelectUIUtility.ListType)
		{
			case DREquipmentSelectUIUtility.ListTypeID.EquipmentSale:

				// 売却ユニット→売却装備品なので売却ユニットにする.
				RefSwitchButtonData.TitleLabel.text = Localization.Get("Formation_SwitchButton_UnitSale");
				break;
			case DREquipmentSelectUIUtility.ListTypeID.PossessionEquipment:

				// 所持ユニット→所持装備品なので所持ユニットにする.
				RefSwitchButtonData.TitleLabel.text = Localization.Get("Formation_SwitchButton_PossessionUnit");
				break;
		}
	}

	/// <summary>
	/// 装備品リストのソート処理を行なう.
	/// </summary>
	private void EquipmentListSort()
	{
		// 表示リストのソートを行なう.
		UserEquipmentDataList = DRSortUtility.SortEquipmentListData(RefSortButtonManager.NowSortType, RefSortButtonManager.NowSortOrderType, UserEquipmentDataList, IsUseEquippableSort);

		// 表示データを更新する.
		RefreshEquipmentListData();
	}

	/// <summary>
	/// スイッチャーボタンのデータ用
	/// </summary>
	[Serializable]
	public class SwitchButtonData
	{
		/// <summary>
		/// ボタンオブジェクト.
		/// </summary>
		public GameObject ButtonObj;

		/// <summary>
		/// ボタンのタイトルテキスト.
		/// </summary>
		public UILabel TitleLabel;
	}

	/// <summary>
	/// リスト用装備データ
	/// </summary>
	public class EquipmentListData
	{
		/// <summary>
		///  リスト親オブジェクト.
		/// </summary>
		public GameObject ListObj;

		/// <summary>
		/// スクロールリストデータ.
		/// </summary>
		public DRScrollListData ScrollListData;
	}
}
