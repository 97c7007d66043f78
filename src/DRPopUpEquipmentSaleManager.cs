/*
 * Runs the popup that confirms the sale of the equipment chosen on the list screen. Initialize
 * runs 0.16 seconds after Start. It builds one pooled row per entry in
 * DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList, sums price and fragment values
 * into the message, and switches to the rare title if any entry is R or higher. Confirming sends
 * that same list's IDs in a delete-equipment request. On success the popup clears the selection,
 * has EquipmentSelectManager rebuild its list, closes, and plays the sell sound.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// 装飾品売却ポップアップ管理スクリプト.
/// </summary>
public class DRPopUpEquipmentSaleManager : DRPopUpWindowBase
{
	/// <summary>
	/// 装飾品一覧画面のデータ.
	/// </summary>
	public DREquipmentSelectManager EquipmentSelectManager
	{
		// Set by the list screen right after it creates the popup. It is only used after a
		// successful sale.
		get;
		set;
	}

	/// <summary>
	/// 非売却時のタイトルラベル.
	/// </summary>
	public GameObject RefTitleLabelObj;

	/// <summary>
	/// レア売却時のタイトルラベル.
	/// </summary>
	public GameObject RefRareTitleLabelObj;

	/// <summary>
	/// 売却装飾品データのリスト.
	/// </summary>
	public GameObject RefSaleEquipmentDataObj;

	/// <summary>
	/// 売却時の説明ラベル.
	/// </summary>
	public UILabel RefSaleMessageLabel;
	/// <summary>
	///  オブジェクト格納配列.
	/// </summary>
	private List<GameObject> EquipmentDataList = new List<GameObject>();

	/// <summary>
	/// 開始時の処理.
	/// </summary>
	private void Start()
	{
		// ポップアップにTweenがかかっているので遅延表示させる.
		Invoke("Initialize", 0.16f);
	}

	/// <summary>
	/// 売却決定ボタンがクリックされたときの処理.
	/// </summary>
	public void OnYesButtonClick()
	{
		// 売却通信を送信する.
		OnCommunicationEquipmentSale();
	}

	/// <summary>
	/// 売却キャンセルボタンがクリックされたときの処理.
	/// </summary>
	public void OnNoButtonClick()
	{
		// ポップアップを閉じる.
		DRPopUpUtility.Close(Settings);
	}

	/// <summary>
	/// 初期化処理(表示時にインスタンス化された装飾品の破棄).
	/// </summary>
	private void Initialize()
	{
		// Rows come from the SaleEquipmentDataPool pool, and any rows recorded in
		// EquipmentDataList go back to it first.
		SpawnPool saleEquipmentPool = PoolManager.Pools["SaleEquipmentDataPool"];
		for (int i = 0; i < EquipmentDataList.Count; i++)
		{
			saleEquipmentPool.Despawn(EquipmentDataList[i].transform);
		}

		// 合計売却金額などのセット.
		int totalPriceValue = 0;
		int totalFragmentValue = 0;
		bool isRareEquipment = false;

		Transform equipmentTransform;
		// Rows step down from y 248 by 72: the first is at 248, the second at 176, the third at
		// 104.
		float firstPositionY = 248.0f;
		float intervalPositionY = 72.0f;
		float nextPositionY = firstPositionY;
		for (int i = 0; i < DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList.Count; i++)
		{
			// 生成してあるオブジェクトをリサイクル使用する.
			equipmentTransform = saleEquipmentPool.Spawn(RefSaleEquipmentDataObj.transform);
			equipmentTransform.localPosition = new Vector3(0.0f, nextPositionY, 0.0f);
			equipmentTransform.gameObject.GetComponent<DREquipmentData>().SettingEquipmentData(DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList[i]);

			// 使用したデータをリストに登録しておく.
			EquipmentDataList.Add(equipmentTransform.gameObject);

			// 合計売却金額の計算.
			totalPriceValue += DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList[i].MasterEquipMent.Price;
			// Both totals add up over the whole selection; for example, prices of 100 and 50 give
			// 150.
			totalFragmentValue += DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList[i].MasterEquipMent.FragmentSoulValue;

			// レアを含んでいるかどうかの判定.
			if (DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList[i].MasterEquipMent.Rarity >= (int)DRData.ERarity.R)
			{
				// Compares the rarity with the int value of ERarity.R, so R and anything above it
				// count as rare.
				isRareEquipment = true;
			}

			nextPositionY -= intervalPositionY;
		}

		// タイトルの修正.
		RefTitleLabelObj.SetActive(!isRareEquipment);
		RefRareTitleLabelObj.SetActive(isRareEquipment);

		// 合計売却金額の表示.
		RefSaleMessageLabel.text = string.Format(Localization.Get("Formation_UnitSale_PopupMessage"), totalPriceValue.ToString(), totalFragmentValue.ToString());
	}

	/// <summary>
	/// 装飾品売却通信.
	/// </summary>
	private void OnCommunicationEquipmentSale()
	{
		// 装飾品売却通信を開始する.
		DRDeleteEquipmentNetworkCtrl communicationScript = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.DeleteEquipment, false, false)  as DRDeleteEquipmentNetworkCtrl;

		// 通信イベントの受け取り準備.
		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		// Success and the fatal-error close both end by closing the popup, but only success
		// changes the list screen.
		networkEvent.OnSuccess = this.OnDeleteEquipmentSuccess;
		networkEvent.OnCloseFatalPopUp = this.OnCloseFatalErrorPopUp;

		// データのセッティング.
		List<long> idList = new List<long>();
		for (int i = 0; i < DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList.Count; i++)
		{
			// IDs are sent in the order the items were selected.
			idList.Add(DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList[i].ID);
		}
		communicationScript.Init(idList, networkEvent);
	}

	/// <summary>
	/// 装飾品売却通信成功時に行われる処理.
	/// </summary>
	private void OnDeleteEquipmentSuccess()
	{
		// 選択リストの初期化.
		EquipmentSelectManager.OnSelectedEquipmentResetButton();

		// 再作成をして選択リストを更新する.
		EquipmentSelectManager.ReCreateEquipmentList();

		// ポップアップを閉じる.
		DRPopUpUtility.Close(Settings);

		// 売却成功音を流す.
		SysGame.Sound.PlaySE(SEList.SE_Cmn_Sell.ToString(), null);
	}

	/// <summary>
	/// FatalError時にポップアップが閉じた際に行われる処理.
	/// </summary>
	private void OnCloseFatalErrorPopUp()
	{
		// ポップアップを閉じるだけ.
		DRPopUpUtility.Close(Settings);
	}

	/// <summary>
	/// 失敗時.
	/// </summary>
	private void OnFailed()
	{
		// 今はリトライ不要なので未使用.
	}

	/// <summary>
	/// リトライ時.
	/// </summary>
	private void OnRetry()
	{
		// 今はリトライ不要なので未使用.
	}

	/// <summary>
	/// 通信進捗.
	/// </summary>
	private void OnProgress(float progress)
	{
		// 進捗表示は不要なので未使用.
	}
}
