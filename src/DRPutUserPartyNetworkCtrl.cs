/*
 * Saves party formations to the server and makes a given party the current one. While the tutorial
 * is unfinished, it instead builds the parties locally from bundled text resources and sends
 * nothing. Callers fill PartyIDDict through SetPartyInfo and can give support slots through
 * SetSupportSlotInfo. GetWWW reads both when it builds the request. On success, UpdateParty
 * records the current party ID, applies the returned parties and clears the temporary unit
 * selection.
 */
using UnityEngine;
using WebApi;
using DRData;
using System.Collections.Generic;

/// <summary>
/// ユーザーパーティ情報登録を行うためのクラス
/// </summary>
public class DRPutUserPartyNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// 設定するパーティID
	/// </summary>
	private long SetPartyID;

	/// <summary>
	/// WWWのテンプレート
	/// </summary>
	private WWWTemplete.UserParty template = new WWWTemplete.UserParty();

	/// <summary>
	/// パーティID毎のユニットID配列情報
	/// </summary>
	private DRDataDictionary<long, List<long>> PartyIDDict = new DRDataDictionary<long, List<long>>();

	/// <summary>
	/// サポートスロット情報
	/// </summary>
	private List<DRConstant.SupportSlot> SupportSlotList = new List<DRConstant.SupportSlot>();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public DRPutUserPartyNetworkCtrl()
	{
	}

	/// <summary>
	/// 初期化
    /// </summary>
	/// <param name="eventData">イベント</param>
	public void Init(long set_party_id, DRNetworkEventDefault eventData)
	{
		SetPartyID = set_party_id;
		EventData = eventData;
		// Tutorialチュートリアルが終了したかどうかをチェック
		if (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
		{
			// The master-data check applies only after the tutorial; the tutorial path never
			// checks it.
			if (IsMasterDataUpdate)
			{
				// マスターデータの更新途中はパーティ編成できない
				OnFailed(FailMode.MasterUpdate);
			}
			else
			{
				// チュートリアル中じゃない
				StartCommunication();
			}
		}
		else
		{
			// チュートリアル中
			UpdateTutorialParty();
		}
	}

	/// <summary>
	/// パーティ情報を設定する
	/// </summary>
	/// <param name='partyID'>パーティID</param>
	/// <param name='unitIDs'>ユニットID配列</param>
	public void SetPartyInfo(long partyID, List<long> unitIDs)
	{
		if (unitIDs == null)
		{
			// A null unit list becomes an empty one, so the party is still sent, with no units.
			unitIDs = new List<long>();
		}

		// テンプレートにパーティ情報をリストに渡す
		PartyIDDict.Add(partyID, unitIDs);
	}

	/// <summary>
	/// パーティのサポートスロット情報を設定する
	/// </summary>
	/// <param name='supportSlotList'>サポートスロット情報</param>
	public void SetSupportSlotInfo(List<DRConstant.SupportSlot> supportSlotList)
	{
		// Null is accepted, and GetWWW then attaches no support units.
		SupportSlotList = supportSlotList;
	}

	/// <summary>
	/// 再通信する
	/// </summary>
	public override void Retry()
	{
		base.Retry();	
		StartCommunication();
	}

	/// <summary>
	/// WWW取得
	/// </summary>
	/// <returns>WWW</returns>
	protected override WWW GetWWW()
	{
		foreach (var pair in PartyIDDict)
		{
			var party = new WWWTemplete.UserParty.User_parties();
			party.user_party_id = pair.Key;
			party.user_unit_ids = pair.Value;
			template.Set_User_parties(party);

			if (this.SupportSlotList != null)
			{
				// サポートスロットで使用しているサポートユニットのみ選別
				List<DRConstant.SupportSlot> usedList = this.SupportSlotList.FindAll(s => s.PartyID == party.user_party_id);
				if (usedList != null)
				{
					party.user_support_slot_units.AddRange(usedList);
				}
			}
		}
		// SetPartyID is the party that becomes current; the dictionary may hold other parties too.
		return template.GetWWW(SetPartyID);
	}
	
	/// <summary>
	/// JSON逆シリアライズ
	/// </summary>
	/// <param name="www">WWW</param>
    /// <returns>HTTP応答の共通項目</returns>
	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	/// <summary>
    /// 終了処理
    /// </summary>
    protected override void Finish()
    {
		if (json != null && json.isOk<PutUserParty>())
		{
			SuccessEvent += UpdateParty;
			OnSuccess(true, true, true);
		}
		else
		{
			OnFailed();
		}
    }

	/// <summary>
	/// パーティ更新
	/// </summary>
	private void UpdateParty()
	{
		PutUserParty data = (PutUserParty)json;
		DRData.DRDataUserManager userManager = DRData.DRDataManager.Instance.UserManager;
		DRData.DRDataUnitManager unitManager = DRData.DRDataManager.Instance.UnitManager;

		// 現在選択中のパーティIDを変更
		DRData.DRDataDictionary<string, string> changeValue = new DRData.DRDataDictionary<string, string>();
		// The current party ID is taken from the response's set_party_id, not from SetPartyID.
		changeValue.Add("current_user_party_id", data.set_party_id.ToString());
		userManager.UpdateRecord("users", DRData.DRDataUserManager.PlayerID, changeValue);
		
		// パーティを更新
		unitManager.UpdateParties(data.user_parties, data.user_party_units, data.user_support_slot_units, true);
		
		// 編成ユニット選択情報をクリア
		DRTemporaryGameData.SelectPartyUnitData.AllClear();
		
		(EventData as DRNetworkEventDefault).OnSuccess();
	}

	/// <summary>
	/// チュートリアルのパーティ更新
	/// </summary>
    private void UpdateTutorialParty()
    {
		List<string> deckList = new List<string>();
		var userManager = DRData.DRDataManager.Instance.UserManager;
		DRData.DRDataPlayerUnitInstance leaderUnit = userManager.Player.LeaderUnit;
		DRData.EInitialUnitsType initialUnitsType = DRData.EInitialUnitsType.Fire;
		// The leader's element chooses which initial units are used. An element other than Fire,
		// Water or Wood keeps the Fire default.
		switch (leaderUnit.Element)
		{
		// 火属性
		case DRData.EElement.Fire:
		initialUnitsType = DRData.EInitialUnitsType.Fire;
		break;
		// 水属性
		case DRData.EElement.Water:
		initialUnitsType = DRData.EInitialUnitsType.Water;
		break;
		// 木属性
		case DRData.EElement.Wood:
		initialUnitsType = DRData.EInitialUnitsType.Wood;
		break;
		}
		
		// チュートリアルのユニット編成情報
		TextAsset textAsset = Resources.Load ("Database/TutorialDatas/3/user_party_units") as TextAsset;
		// Rows are split on '\n', and empty rows are skipped below.
		string[] records = textAsset.text.Split ('\n');
		for (int i = 0; i < records.Length; i++)
		{
			if (string.IsNullOrEmpty (records [i]))
			{
				continue ;
			}
			
			string record = DRUtility.Data.TutorialDeleteSQLFormat(records [i]);
			string[] param = record.Split (',');
			long templateUnitID = long.Parse (param [0]);
			// This is integer division. For a template unit ID of 2005, 2005 / 1000 = 2, so the
			// row is kept only when (int)initialUnitsType equals 2.
			if (templateUnitID / 1000 == (int)initialUnitsType)
			{
				deckList.Add (record);
			}
		}
		
		// チュートリアルのユニットパーティ情報
		List<string> recordList = new List<string>();
		textAsset = Resources.Load ("Database/TutorialDatas/3/user_parties") as TextAsset;
		records = textAsset.text.Split ('\n');
		for (int i = 0; i < records.Length; i++)
		{
			if (string.IsNullOrEmpty (records [i]))
			{
				continue ;
			}
			
			string record = DRUtility.Data.TutorialDeleteSQLFormat(records [i]);
			// Unlike the unit rows, every party row is kept regardless of element.
			recordList.Add (record);
		}
		
		// ユニットパーティ情報を登録
		DRData.DRDataUnitManager unitManager = DRData.DRDataManager.Instance.UnitManager;
		// No support slot units are given in the tutorial path.
		unitManager.UpdateParties(recordList.ToArray(), deckList.ToArray(), null, true);

		(EventData as DRNetworkEventDefault).OnSuccess();
		// The caller's OnSuccess runs first, then the base OnSuccess. No request is sent on this
		// path.
		OnSuccess(false, false, false);
    }
}
