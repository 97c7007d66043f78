using UnityEngine;
using WebApi;
using DRData;

/// <summary>
/// パーティフィードバック情報登録を行うためのクラス
/// </summary>
public class DRPostUserPartyFeedbackNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// 対象とするパーティID
	/// </summary>
	private long? TargetPartyID;

	/// <summary>
	/// WWWのテンプレート
	/// </summary>
	private WWWTemplete.UserPartyFeedback template = new WWWTemplete.UserPartyFeedback();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public DRPostUserPartyFeedbackNetworkCtrl()
	{
	}

	/// <summary>
	/// 初期化
    /// </summary>
	/// <param name="eventData">イベント</param>
	public void Init(DRNetworkEventDefault eventData)
	{
		EventData = eventData;
		CheckNeedCommunication();	
	}

	/// <summary>
	/// 再通信する
	/// </summary>
	public override void Retry()
	{
		base.Retry();	
		CheckNeedCommunication();
	}

	/// <summary>
	/// 出撃結果が予告されていないパーティのパーティIDを取得
	/// </summary>
	/// <returns>パーティID</returns>
	private long? GetNonScheduledExpeditionPartyID()
	{
		// Returns the first sortied party, in list order, that has no scheduled feedback time.
		// Parties not on sortie are skipped, and null means none is left.
		var partyList = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList;
		foreach (var party in partyList)
		{
			// 出撃中でない
			if (party.SortieStatus == null)
			{
				continue;
			}
			// 出撃結果が未予告
			if (party.FeedbackScheduledTime == null)
			{
				return party.ID;
			}
		}

		return null;
	}

	/// <summary>
	/// 通信要否を判断し通信を行う
	/// </summary>
	private void CheckNeedCommunication()
	{
		TargetPartyID = GetNonScheduledExpeditionPartyID();
		// With nothing left to send, the caller's success runs and the base success completes
		// without any request.
		if (TargetPartyID != null)
		{
			StartCommunication();
		}
		else
		{
			(EventData as DRNetworkEventDefault).OnSuccess();
			OnSuccess(true, false, false);
		}
	}

	/// <summary>
	/// WWW取得
	/// </summary>
	/// <returns>WWW</returns>
	protected override WWW GetWWW()
	{
		// TargetPartyID is non-null here because StartCommunication is only reached after the null
		// check.
		return template.GetWWW(TargetPartyID.Value);
	}
	
	/// <summary>
	/// JSON逆シリアライズ
	/// </summary>
	/// <param name="www">WWW</param>
    /// <returns>JSON</returns>
	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	/// <summary>
    /// 終了処理
    /// </summary>
    protected override void Finish()
    {
		if (json != null && json.isOk<PostUserPartyFeedback>())
		{
			// Success is called directly rather than through SuccessEvent, because it may start
			// another request.
			Success();
		}
		else
		{
			OnFailed();
		}
    }

	/// <summary>
	/// 通信に成功
	/// </summary>
	private void Success()
	{
		PostUserPartyFeedback data = (PostUserPartyFeedback)json;
		// After user_parties is replaced, the check runs again, so one request goes out per party
		// until none is left. This ends only when the stored party gains a scheduled feedback
		// time.
		DRData.DRDataUnitManager unitManager = DRData.DRDataManager.Instance.UnitManager;
		// パーティー情報を変更
		unitManager.ReplaceRecord("user_parties", data.user_parties);

		// 再チェックを入れる
		CheckNeedCommunication();
	}
}
