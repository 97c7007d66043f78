/*
 * Drives one party's row on a formation screen. It binds a party's units to slot widgets, and
 * turns taps into select, deselect, swap-within-party or replace-from-unit-list actions. It also
 * shows per-slot support unit counts and a sortie return countdown. Selection state is shared with
 * other screens through DRTemporaryGameData.SelectPartyUnitData, and each action ends by clearing
 * that selection and asking the list managers to redraw. SettingPartyData must run first: it sets
 * the managers, the party index and the unit list that every later method reads. After that,
 * Update polls the countdown each frame until the return time is reached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DRSelectPartyListData : MonoBehaviour
{
	// パーティリストUI
	[SerializeField]
	public List<GameObject> RefPartyUnitDataList = new List<GameObject>();

	// サポートユニット数データ
	[SerializeField]
	public List<SupportUnitNumData> RefSupportUnitNumDataList = new List<SupportUnitNumData>();

	// 出撃データ
	[NonSerialized]
	public SortieData RefSortieData;

	// 編成順バナー
	[NonSerialized]
	public UISprite RefPartyOrderSprite;

	// シーン情報
	private DRUIMoveSceneStart SlideFadeUIData;

	// パーティデータ
	private DRData.DRDataParty SoloPartyData;

	// 出撃中のパーティかどうか
	private bool IsNowSortie;

	// シールド破壊が完了したか
	private bool IsAlreadyReturn;

	// パーティ編成データ
	private List<DRData.DRDataPlayerUnitInstance> PlayerUnitDataList = new List<DRData.DRDataPlayerUnitInstance>();

	// パーティ編成UIマネージャー
	private DRSelectPartyListManager SelectSoloPartyListManager;

	// ソートボタンマネージャー
	private DRSortButtonManager SortButtonManager;

	// ユニット選択UIマネージャー
	private DRUnitSelectUIManager UnitSelectUIManager;

	// ユニット編成選択インデックス
	private int SelectPartyUnitIndex;

	// 最後に選択していたユニット編成のインデックス
	private int LastSelectPartyUnitIndex;

	// 自分のパーティのインデックス
	private int PartyIndex;

	// アイテム交換内容確認のポップアップの一時データ
	private DRSelectPartyUnitData TempSelectUnitData;

	// ユニット編成不可の場合の確認ポップアップ設定
	private DRCommonPopUpMessageBox.Settings PartySetUnitCheckPopUpSetting;

	// アイテム交換可能の確認ポップアップ設定
	private DRCommonPopUpMessageBox.Settings ExchangeCheckPopUpSetting;
	// 出撃データ用クラス
	[Serializable]
	public class SortieData
	{
		// 出撃データオブジェクト
		public GameObject SortieDataObj;

		// カウントダウンタイム
		public UILabel CountDownLabel;
	}

	// サポートユニット数データ用クラス
	[Serializable]
	public class SupportUnitNumData
	{
		// サポートユニット編成、総数ボタンオブジェクト
		public GameObject SupportUnitNumButtonObj;

		// サポートユニット編成、総数文字列
		public UILabel SupportUnitNumLabel;
	}
	/// <summary>
	/// 交換対象サポートユニットリスト用データ
	/// </summary>
	public class ExchangeSupportUnitData
	{
		/// <summary>
		/// パーティ編成内ユニットインデックス
		/// 変更先のパーティ編成内に対象データの入れ替えが行われてしまうため、退避
		/// </summary>
		public int PartyUnitIndex = 0;
		/// <summary>
		/// 編成対象のサポートユニットリスト
		/// 退避しておくことで情報が取り出しやすくなる為、退避
		/// </summary>
		public List<DRData.DRDataPlayerUnitInstance> SupportUnitDataList = new List<DRData.DRDataPlayerUnitInstance>();
	}

	// Update is called once per frame
	void Update ()
	{
		// カウントダウン状態確認
		CheckCountDown();
	}

	/// <summary>
	/// Registration is paired with OnDisable, so ReplaceUnitSubData is only hooked into
	/// DRSortUtility while this row is enabled.
	/// </summary>
	void OnEnable()
	{
		// ソートリストの表示順番が変更されたときに表示更新できるようデリゲート追加
		DRSortUtility.AddStartSortingListDelegate(ReplaceUnitSubData);
	}

	void OnDisable()
	{
		// ソートリストの表示順番が変更されたときに表示更新できるようデリゲート削除
		DRSortUtility.RemoveStartSortingListDelegate(ReplaceUnitSubData);
	}

	/// <summary>
	/// 各パーティデータセッティング
	/// </summary>
	/// <param name="partyData">対象となるパーティのデータ</param>
	/// <param name="slideFadeUIData">シーン情報</param>
	/// <param name="unitSelectUIManager">ユニット選択UIマネージャー</param>
	/// <param name="selectPartyListManager">パーティ編成UIマネージャー</param>
	/// <param name="sortButtonManager">ソートボタンマネージャー</param>
	/// <param name="partyIndex">自分の編成しているパーティのインデックス</param>
	public void SettingPartyData(DRData.DRDataParty partyData, DRUIMoveSceneStart slideFadeUIData,
		DRUnitSelectUIManager unitSelectUIManager, DRSelectPartyListManager selectPartyListManager,
		DRSortButtonManager sortButtonManager, int partyIndex)
	{
		// Cleared on every rebind so CheckCountDown resumes for the new party instead of staying
		// stopped from a previous party's finished countdown.
		IsAlreadyReturn = false;
		// 各パーティデータのセット
		SoloPartyData = partyData;

		// シーン情報セット
		SlideFadeUIData = slideFadeUIData;

		// ユニット選択マネージャーのセット
		UnitSelectUIManager = unitSelectUIManager;

		// 各パーティユニットのリストマネージャーのセット
		SelectSoloPartyListManager = selectPartyListManager;

		// ソートボタンマネージャーのセット
		SortButtonManager = sortButtonManager;

		// 自分のパーティのインデックスセット
		PartyIndex = partyIndex;

		// 選択しているデータのセット
		// ユニット編成選択をクリアしているとき
		// 前回のユニット編成が生成されていないと再闘争できないためデータをそのまま再表示する
		PlayerUnitDataList = DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[PartyIndex];

		// パーティ編成の順番のバナーセット
		RefPartyOrderSprite.spriteName = "Card_Add_PT" + SoloPartyData.Order.ToString("D2");

		// 今出撃中かどうか
		IsNowSortie = SoloPartyData.SortieStatus != null ? true : false;

		// Slot widgets and PlayerUnitDataList are walked by the same index, so the party list
		// needs at least as many entries as there are widgets; a null entry is handed to
		// SetUpUnitData as an empty slot.
		for (int i = 0; i < RefPartyUnitDataList.Count; i++)
		{
			// Every entry in RefPartyUnitDataList is expected to carry a DRSelectPartyUnitData
			// component; the same lookup is repeated in each loop below.
			DRSelectPartyUnitData partyUnitData = RefPartyUnitDataList[i].GetComponent<DRSelectPartyUnitData>();
			partyUnitData.SetUpUnitData(PlayerUnitDataList[i], slideFadeUIData, PartyIndex, i, IsNowSortie);
			partyUnitData.SettingSortManager(SortButtonManager);
		}

		// 出撃データ初期設定
		if (RefSortieData.SortieDataObj != null)
		{
			// The sortie panel is visible only when the party has a SortieStatus; CheckCountDown
			// later fills its label.
			RefSortieData.SortieDataObj.SetActive(IsNowSortie);
		}

		// カウントダウン状態の更新
		CheckCountDown();

		// サポートユニット編成数、総数の更新
		RefreshSetSupportUnitNumData();
	}

	/// <summary>
	/// ソロパーティのデータを返す
	/// </summary>
	/// <returns>ソロパーティのデータリスト</returns>
	public DRData.DRDataParty GetSoloPartyData()
	{
		return SoloPartyData;
	}

	/// <summary>
	/// ソロパーティのユニットデータリストを返す
	/// </summary>
	/// <returns>ソロパーティのユニットデータリスト</returns>
	public List<DRData.DRDataPlayerUnitInstance> GetSoloPartyUnitDataList()
	{
		return PlayerUnitDataList;
	}

	/// <summary>
	/// パーティ編成リスト内のユニットを選択したとき
	/// </summary>
	/// <param name="selectUnit"></param>
	public void SelectPartyListUnit(GameObject selectUnit)
	{
		// Looked up before branching because both the deselect path and CheckUnitSelect need the
		// slot script.
		DRSelectPartyUnitData changeUnit = selectUnit.GetComponent<DRSelectPartyUnitData>();

		// 各パーティのユニットリストからすでに選択しているユニットを選んだ場合
		// まだ他のシーンでユニットを選択した状態でなければ選択キャンセル
		if (selectUnit.gameObject == DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList)
		{
			// Tapping the slot that is already selected cancels the selection instead of starting
			// a swap.
			DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInPartyList();

			// ユニット選択を解除する
			changeUnit.SwitchUnitSelectFrame(false);
			UnitSelectUIManager.RefreshListUnit();
			// SE選択解除音再生
			SysGame.Sound.PlaySE("SE_Cmn_Unselect_Unit", null);
		}
		else
		{
			// 過去のユニット選択時のインデックスを退避
			LastSelectPartyUnitIndex = SelectPartyUnitIndex;

			// 今回選択したパーティのユニット編成リストインデックス
			for (int i = 0; i < RefPartyUnitDataList.Count; i++)
			{
				// Slots are matched by GameObject reference. The previous index was saved just
				// above so ExchangeInPartyUnit can find both the old and the new slot; if no
				// widget matches, SelectPartyUnitIndex keeps its old value.
				if (selectUnit == RefPartyUnitDataList[i])
				{
					SelectPartyUnitIndex = i;
					break;
				}
			}
			// ユニット選択
			CheckUnitSelect(changeUnit);
		}
	}

	/// <summary>
	/// パーティユニットを変更するとき
	/// </summary>
	/// <param name="unitData">変更するユニットデータ</param>
	public void ChangePartyUnit(DRData.DRDataPlayerUnitInstance unitData)
	{
		// ユニット編成データリストの入れ替え
		for (int i = 0; i < PlayerUnitDataList.Count; i++)
		{
			// 入れ替える箇所を見つける
			if (i == SelectPartyUnitIndex)
			{
				// 値が入っていないか同じユニットの場合
				if (PlayerUnitDataList[i] == null || PlayerUnitDataList[i].ID == unitData.ID)
				{
					// The new unit is always taken from SelectedUnitInUnitList. From
					// CheckUnitSelect, unitData is the tapped slot's own unit, so the ID test
					// passes whenever the slot is filled with that unit or is empty.
					PlayerUnitDataList[i] = DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList;

					// 各パーティ編成ユニットの更新
					DRSelectPartyUnitData partyUnitData = RefPartyUnitDataList[i].GetComponent<DRSelectPartyUnitData>();
					partyUnitData.SetUpUnitData(PlayerUnitDataList[i], SlideFadeUIData, PartyIndex, i, IsNowSortie);
					partyUnitData.SettingSortManager(SortButtonManager);

					// ユニットリストの更新
					UnitSelectUIManager.RefreshListUnit();
					// Only the entry at SelectPartyUnitIndex can match, so the loop stops at the
					// first hit.
					break;
				}
			}
		}
		// コストの再計算
		RefreshCostData();

		// サポートユニットの各ユニット数更新
		RefreshSetSupportUnitNumData();

		// 選択不可かどうかの判定を再度行う
		UnitSelectUIManager.RefreshUnitDataIsSelectFrame();

		// ユニット選択のリセット
		DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInPartyList();
		// Both selections are cleared so the next tap enters CheckUnitSelect with nothing
		// selected.
		DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInUnitList();

		// SE交換音再生
		SysGame.Sound.PlaySE("SE_Cmn_Exchange_Unit", null);
		// リストデータを更新
		SelectSoloPartyListManager.RefreshPartyListData();
		// 編成ボタンの表示更新
		SelectSoloPartyListManager.ChangeFormationButtonState();
	}

	/// <summary>
	/// 各パーティリストオプションデータ更新
	/// </summary>
	public void RefreshPartyUnitListOptionData()
	{
		// Only pushes a refresh to each slot script; the party data itself is not touched.
		for (int i = 0; i < RefPartyUnitDataList.Count; i++)
		{
			DRSelectPartyUnitData partyUnitData = RefPartyUnitDataList[i].GetComponent<DRSelectPartyUnitData>();
			// ユニットのオプション情報更新
			partyUnitData.RefreshPartyUnitOptionData();
		}
	}

	/// <summary>
	/// 各ソートリスト表示順番が入れ替えられたときのコールバック
	/// </summary>
	public void ReplaceUnitSubData()
	{
		// Runs as the DRSortUtility callback registered in OnEnable, so each slot redraws its
		// sort-dependent sub value.
		for (int i = 0; i < RefPartyUnitDataList.Count; i++)
		{
			DRSelectPartyUnitData partyUnitData = RefPartyUnitDataList[i].GetComponent<DRSelectPartyUnitData>();
			// ユニットのオプション情報更新
			partyUnitData.RefreshSubDataValue();
		}
	}

	/// <summary>
	/// カウントダウンが終了したかどうか
	/// </summary>
	/// <returns>カウントダウン終了したかどうか</returns>
	public bool IsReturnedParty()
	{
		// Becomes true once CheckCountDown finds the scheduled feedback time reached, and stays
		// true until SettingPartyData binds a party again.
		return IsAlreadyReturn;
	}

	/// <summary>
	/// パーティのインデックスを返す
	/// </summary>
	/// <returns>パーティのインデックス</returns>
	public int GetPartyIndex()
	{
		return PartyIndex;
	}

    /// <summary>
    /// ユニット選択時のフレーム確認
    /// </summary>
    /// <param name="selectUnit">ユニットデータ</param>
    private void CheckUnitSelect(DRSelectPartyUnitData selectUnit)
    {
		// 対象ユニットデータ
		TempSelectUnitData = null;
		// 他のシーンでユニットを一つも選択していない状態でユニットを選択した時
		if ((DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList == null) && (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList == null)
			)
		{
			// 他のシーンでユニットを選択していない状態でユニットを選択した時
			DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList = selectUnit.gameObject;

			// ユニット選択をする
			selectUnit.SwitchUnitSelectFrame(true);
			// First tap with nothing selected anywhere: it only records and highlights this slot,
			// and the swap waits for a second tap.
			UnitSelectUIManager.RefreshListUnit();

			// SE選択音再生
			SysGame.Sound.PlaySE("SE_Cmn_Select_Unit", null);
			// Returning here keeps the swap check below from treating this first tap as a second
			// one.
			return;
		}
		else if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList == null && DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList != null)
			{
			// ユニットリスト内のユニットを選択していた状態でパーティ編成ユニットを選択した時
			// 各パーティのユニット編成IDのユニット変更
			ChangePartyUnit(selectUnit.GetPlayerData());
		}

		// Reached only when a party slot was already selected and no list unit is. ChangePartyUnit
		// clears both selections, so the list-unit path never falls through to here. If both
		// selections are set, none of the branches acts.
		if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList != null && DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList == null)
		{
			// 各フラグの初期化
			bool isCloseWindow = false;

			// 最後に選択していたユニットのデータを取得
			DRData.DRDataPlayerUnitInstance beforeUnitData =
				DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList.GetComponent<DRSelectPartyUnitData>().GetPlayerData();

			// 比較確認
			for (int i = 0; i < PlayerUnitDataList.Count; i++)
			{
				// The tapped slot is matched by both data reference and SelectPartyUnitIndex, and
				// the previous slot by beforeUnitData and LastSelectPartyUnitIndex, so an equal
				// unit in another slot is not mistaken for either.
				if (PlayerUnitDataList[i] == selectUnit.GetPlayerData() && i == SelectPartyUnitIndex)
				{
					// Find returns the first non-null support unit or null, so the flag is true
					// when the slot has at least one support unit assigned.
					isCloseWindow = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][i].SupportUnitList.Find(unit => unit != null) != null ? true : false;

					if (isCloseWindow == true)
					{
						break;
					}
				}
				else if (PlayerUnitDataList[i] == beforeUnitData  && i == LastSelectPartyUnitIndex)
				{
					isCloseWindow = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][i].SupportUnitList.Find(unit => unit != null) != null ? true : false;
					if (isCloseWindow == true)
					{
						break;
					}
				}
			}

			// If either slot holds support units, the swap waits for the Yes/No popup, and
			// TempSelectUnitData keeps the tapped slot until the callback runs; otherwise the main
			// units are swapped at once with support lists left in place.
			if (isCloseWindow == true)
			{
				// 交換対象先データの一時退避
				TempSelectUnitData = selectUnit;

				// パーティ編成ユニット（サポートユニット）ユニット交換確認ボックスの生成
				ExchangeCheckPopUpSetting = DRPopUpUtility.CreateTowButtonMessageBoxPopup(
					""	// メッセージボックスのタイトル
					, Localization.Get("Formation_Support_Exchange_Check")		// メッセージボックスの説明文
					, Localization.Get("Common_Yes") // メッセージボックスのボタン1のテキスト
					, Localization.Get("Common_No") // メッセージボックスのボタン2のテキスト
					, DRCommonPopUpUIBase.EBackKeyButtonType.Button2
					, DRCommonPopUpUIBase.EPriorityLevel.Game
					, OnExchangeInPartySupportUnitCheckButtonClick	// メッセージボックスのボタン1のタップイベント
					, null						// メッセージボックスのボタン2のタップイベント
					);
				// ポップアップボックス生成
				DRPopUpUtility.Add(ExchangeCheckPopUpSetting);
			}
			else
			{
				// パーティ編成ユニット解除でサポートユニットが未開放ユニットならすぐ交換実施
				ExchangeInPartyUnit(selectUnit);
			}
		}
	}

    /// <summary>
    /// パーティ編成ユニットのサポートユニットの入れ替えを行う問い合わせボタンタップ可能時のチェック
    /// </summary>
    /// <param name="popupBox">ポップアップボックスデータ</param>
    /// <param name="buttonType">ボタンタイプ</param>
    private void OnExchangeInPartySupportUnitCheckButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        // 最後に選択したユニットの情報がnullの場合処理中
        if (TempSelectUnitData == null)
        {
            // With no pending target there is nothing to swap, so the popup is only closed.
            DRPopUpUtility.Close(ExchangeCheckPopUpSetting);
            return;
        }

        switch (buttonType)
        {
            // はいボタンをタップした時の処理
            case DRCommonPopUpUIBase.EButtonType.Button1:
                // Yes swaps the main units and also moves each slot's support units to follow
                // them.
                ExchangeInPartyUnit(TempSelectUnitData, true);
                break;
            // いいえボタンをタップしたときの処理
            case DRCommonPopUpUIBase.EButtonType.Button2:
                // No swaps only the main units; each slot keeps its own support list.
                ExchangeInPartyUnit(TempSelectUnitData);
                break;
            default:
                break;
        }
        // Cleared before closing so a second callback for the same popup hits the null guard
        // instead of swapping twice.
        TempSelectUnitData = null;
        DRPopUpUtility.Close(ExchangeCheckPopUpSetting);
    }

    /// <summary>
    /// ステータス類データの更新
    /// </summary>
    private void RefreshCostData()
	{
		// Flattens every non-null support unit of this party into one list for the cost. For
		// example, slots holding [A,null], [null,null] and [B,C] give [A,B,C], passed on together
		// with the main units.
		List<DRData.DRDataPlayerUnitInstance> AllSupportData = new List<DRData.DRDataPlayerUnitInstance>();

		for (int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex].Count; i++)
		{
			AllSupportData.AddRange(DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][i].SupportUnitList.FindAll(unit => unit != null));
		}
		SelectSoloPartyListManager.RefreshPartyCost(PlayerUnitDataList, AllSupportData);
	}

	/// <summary>
	/// パーティ編成ユニットの入れ替え
	/// </summary>
	/// <param name="selectUnit">パーティ編成ユニットのスクリプトのデータ</param>
	/// <param name="isExchangeSupportUnit">交換によるサポートユニット入れ替えフラグ</param>
	private void ExchangeInPartyUnit(DRSelectPartyUnitData selectUnit, bool isExchangeSupportUnit = false)
	{
		// 直前までの選択ユニットの選択解除。ユニットの入れ替えが行われるため、退避
		DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList.GetComponent<DRSelectPartyUnitData>().SwitchUnitSelectFrame(false);

		// 交換前のパーティ編成からパーティユニット、サポートユニットを退避
		DRData.DRDataPlayerUnitInstance beforeUnitData = selectUnit.GetPlayerData();
		// 交換後に入れ替わるサポートユニットリストを退避
		ExchangeSupportUnitData beforeSupport = new ExchangeSupportUnitData();
		// Each record keeps a slot index and a separate copy of that slot's support list.
		// ExchangeInPartySupportUnit overwrites the shared lists in place, so without the copies
		// the second slot would receive its own units back.
		ExchangeSupportUnitData SelectSupport = new ExchangeSupportUnitData();


		// ユニット編成データリストの入れ替え
		for (int i = 0; i < PlayerUnitDataList.Count; i++)
		{
			// ユニットを選択したユニットインデックス
			if (PlayerUnitDataList[i] == selectUnit.GetPlayerData() && i == SelectPartyUnitIndex)
			{
				// 一つ前に選択していたパーティにデータを適応
				PlayerUnitDataList[i] = DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList.GetComponent<DRSelectPartyUnitData>().GetPlayerData();
				// Example with slots [X,Y,Z], previous selection at index 0 (X) and tap at index 2
				// (Z): at i=0 the else-branch writes Z, and at i=2 this branch writes X, giving
				// [Z,Y,X]. The two indices differ, so the loop order does not affect the result.
				beforeSupport.PartyUnitIndex = i;
				// ConvertAll with an identity lambda builds a new list holding the same unit
				// objects, which serves as the snapshot described above.
				beforeSupport.SupportUnitDataList = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][i].SupportUnitList.ConvertAll(unit => unit);
				}
				// 一つ前選択していたユニットのインデックス
				else if (PlayerUnitDataList[i] == DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList.GetComponent<DRSelectPartyUnitData>().GetPlayerData()
				&& i == LastSelectPartyUnitIndex)
			{
				// 今回選択したパーティにデータを適応
				PlayerUnitDataList[i] = beforeUnitData;
				SelectSupport.PartyUnitIndex = i;
				SelectSupport.SupportUnitDataList = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][i].SupportUnitList.ConvertAll(unit => unit);
			}
		}

		// サポートユニットの入れ替えを行うフラグがたっていたら
		if (isExchangeSupportUnit == true)
		{
			// サポートユニットの入れ替え
			ExchangeInPartySupportUnit(beforeSupport, SelectSupport);
		}

		// コストの再計算
		RefreshCostData();
		// サポートユニットの各ユニット数更新
		RefreshSetSupportUnitNumData();

		// 編成関連の情報を各シーンとも同期させる
		for (int i = 0; i < RefPartyUnitDataList.Count; i++)
		{
			DRSelectPartyUnitData partyUnitData = RefPartyUnitDataList[i].GetComponent<DRSelectPartyUnitData>();
			// Every slot is rebound from the updated list, because two widgets changed and their
			// support counts may have moved too.
			partyUnitData.SetUpUnitData(PlayerUnitDataList[i], SlideFadeUIData, PartyIndex, i, IsNowSortie);
			partyUnitData.SettingSortManager(SortButtonManager);

		}
		// ユニットの選択解除
		DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInPartyList();
		// Both selections are cleared so neither the old slot nor the tapped slot stays marked for
		// the next tap.
		DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInUnitList();

		// ユニットリストを更新
		UnitSelectUIManager.RefreshListUnit();
		// リストデータを更新
		SelectSoloPartyListManager.RefreshPartyListData();

		// SE交換音再生
		SysGame.Sound.PlaySE("SE_Cmn_Exchange_Unit", null);
	}

	/// <summary>
	/// サポートユニットの入れ替え
	/// </summary>
	/// <param name="exchangeDataA">交換対象データA</param>
	/// <param name="exchangeDataB">交換対象データB</param>
	private void ExchangeInPartySupportUnit(ExchangeSupportUnitData exchangeDataA, ExchangeSupportUnitData exchangeDataB)
	{
		// Writes B's saved support units into slot A position by position. Locked positions become
		// empty, so a unit B held there is not carried over. For example, A unlocks [true,false]
		// and B saved [U,V], so A becomes [U,null]. B's saved list must be at least as long as A's
		// unlock list.
		for (int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][exchangeDataA.PartyUnitIndex].IsReleaseSlotList.Count; i++)
		{
			// 解放されていないスロットの場合
			if (DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][exchangeDataA.PartyUnitIndex].IsReleaseSlotList[i] == false)
			{
				// 誰もいない状態にする
				DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][exchangeDataA.PartyUnitIndex].SupportUnitList[i] = null;
			}
			else
			{
				DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][exchangeDataA.PartyUnitIndex].SupportUnitList[i] = exchangeDataB.SupportUnitDataList[i];
			}
		}

		// Same rule in the other direction. It reads A's snapshot, which was taken before the loop
		// above overwrote A's live list.
		for (int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][exchangeDataB.PartyUnitIndex].IsReleaseSlotList.Count; i++)
		{
			// 解放されていないスロットの場合
			if (DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][exchangeDataB.PartyUnitIndex].IsReleaseSlotList[i] == false)
			{
				// 誰もいない状態にする
				DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][exchangeDataB.PartyUnitIndex].SupportUnitList[i] = null;
			}
			else
			{
				DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][exchangeDataB.PartyUnitIndex].SupportUnitList[i] = exchangeDataA.SupportUnitDataList[i];
			}
		}
	}

	/// <summary>
	/// 各パーティのサポートユニットの編成ユニット数と総数を更新
	/// </summary>
	public void RefreshSetSupportUnitNumData()
	{
		// One pass per main slot; RefSupportUnitNumDataList must have an entry for each slot in
		// the party's support data. The label shows filled over unlocked positions, for example 2
		// of 3.
		for (int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex].Count; i++)
		{
			// 解放しているスロット数カウント
			int releaseCnt = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][i].IsReleaseSlotList.FindAll(unlock => unlock == true).Count;
			// 編成しているスロット数カウント
			int supportCnt = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][i].SupportUnitList.FindAll(unit => unit != null).Count;

			// 文字のセット
			RefSupportUnitNumDataList[i].SupportUnitNumLabel.text = string.Format(Localization.Get("Common_Count_Fraction"), supportCnt.ToString(), releaseCnt.ToString());

			// 解放しているスロット数と編成済みスロット数が0の時
			if (releaseCnt == 0 && supportCnt == 0 || DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[PartyIndex][i] == null)
			{
				// && binds tighter than ||, so the button is greyed out when nothing is unlocked
				// and nothing is assigned, or when the main slot is empty.
				DRCommonUIUtility.ChangeButtonGrayOut(true, false, RefSupportUnitNumDataList[i].SupportUnitNumButtonObj);
			}
			// 保持しているスロット数がサポートユニットの編成数と同値の時
			else if (releaseCnt == supportCnt)
			{
				DRCommonUIUtility.ChangeButtonGrayOut(false, true, RefSupportUnitNumDataList[i].SupportUnitNumButtonObj);
				// Every unlocked position is filled, for example 3 of 3, so the count is drawn in
				// yellow.
				RefSupportUnitNumDataList[i].SupportUnitNumLabel.color = new Color(1f, 1f, 0f, 1f);
			}
			// 保持しているスロット数がサポートユニットの編成数と違う時
			else
			{
				DRCommonUIUtility.ChangeButtonGrayOut(false, true, RefSupportUnitNumDataList[i].SupportUnitNumButtonObj);
				// Some unlocked positions are still free, for example 1 of 3, so the default white
				// is restored; this also resets a label that was yellow before.
				RefSupportUnitNumDataList[i].SupportUnitNumLabel.color = Color.white;
			}
		}
	}

    /// <summary>
    /// カウントダウン時間の確認
    /// </summary>
    private void CheckCountDown()
    {
        // すでに表示更新が完了しているときは更新処理をしない
        if (IsAlreadyReturn == true)
        {
            // Once the return time has passed, updates stop so the label stays at zero every
            // frame.
            return;
        }

        if (SoloPartyData == null)
        {
            return;
        }

        // A party that is not on a sortie, or has no scheduled feedback time, has nothing to count
        // down.
        if (SoloPartyData.SortieStatus == null ||
            SoloPartyData.FeedbackScheduledTime == null)
        {
			return;
		}

        if (RefSortieData.SortieDataObj == null || RefSortieData.CountDownLabel == null)
        {
            return;
        }

        // Computed before the label so the zero override below can use the same frame's result.
        IsAlreadyReturn = DRCommonUIUtility.CheckLimitTime(DRServerTime.Time, SoloPartyData.FeedbackScheduledTime.Value);

        // Hours include whole days, so 1 day 2 h 5 min 9 s shows as 26, 05, 09.
        TimeSpan limitTime = SoloPartyData.FeedbackScheduledTime.Value - DRServerTime.Time;
        {
            RefSortieData.CountDownLabel.text = Localization.Format("Common_CountDown_Time",
            ((limitTime.Days * 24) + limitTime.Hours).ToString("D2"), limitTime.Minutes.ToString("D2"), limitTime.Seconds.ToString("D2"));
        }
        if (IsAlreadyReturn == true)
        {
            // After the deadline the difference is no longer a valid remaining time, so the label
            // is forced to all zeros.
            RefSortieData.CountDownLabel.text = Localization.Format("Common_CountDown_Time", "00", "00", "00");
        }
    }
}
