/*
 * Sends a quest continue request that spends magic stones. A static lock lets only one instance
 * send at a time, and retries are allowed only within a time window. Init takes the lock, saves
 * the send time under "QuestContinueTime" and starts the request. Retry fails fatally once that
 * window has passed. On success, UpdateData writes the server's magic stone amount into users and
 * resets currency values. OnDestroy releases the lock.
 */
using UnityEngine;
using DRData;
using WebApi;

/// <summary>
/// クエストのコンティニュー情報を登録を行うためのクラス
/// </summary>
public class DRPutQuestContinueNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// クエストコティニュー情報を登録保留中となっているインスタンス → 通信中ロック
	/// </summary>
	private static DRPutQuestContinueNetworkCtrl CommunicationLockedObj = null;

	/// <summary>
	///  クエストID
	/// </summary>
	private long QuestId;

	/// <summary>
	/// コンティニューで消費する魔石の数量
	/// </summary>
	private int ConsumeMagicStoneAmount;

	/// <summary>
	/// WWWのテンプレート
	/// </summary>
	private WWWTemplete.QuestContinue template = new WWWTemplete.QuestContinue();
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
    public DRPutQuestContinueNetworkCtrl()
	{
	}

	/// <summary>
	/// Popup窓を表示
	/// </summary>
	protected override void OpenPopup()
	{
		ClosePopup();
		base.OpenPopup();
	}

	/// <summary>
	/// 初期化
    /// </summary>
	/// <param name="questId">クエストID</param>
	/// <param name="consumeMagicStoneAmount">マスターデータに保存されているコンティニュー魔石消費数</param>
	/// <param name="eventData">イベント</param>
	public void Init(long questId, int consumeMagicStoneAmount, DRNetworkEventDefault eventData)
	{
		// 通信中ロック
		if (!GetLock())
		{
			// 自分自身がロックを掛けていない場合は破棄する
			if (!HasLock())
			{
				// An instance that did not get the lock and does not hold it is stopped. One that
				// already holds it, because Init was called twice, just returns and does not send
				// again.
				DRCommunicationManager.StopCommunication(this);
			}
			return ;
		}

		QuestId = questId;
		ConsumeMagicStoneAmount = consumeMagicStoneAmount;
		EventData = eventData;
		ConnectionErrorBehavior = NetworkBase.EConnectionErrorBehavior.Retry;
		// The time is saved once, before the first send, and Retry never resets it. The window is
		// therefore measured from the original attempt.
		DRNetworkUtility.Transaction.SaveCommunicationTime("QuestContinueTime");
		StartCommunication();
	}

	/// <summary>
	/// 再通信する
	/// </summary>
	public override void Retry()
	{
		// 再送期限内か判定する
		if (DRNetworkUtility.Transaction.IsOverTimeFromBeforeCommunication("QuestContinueTime"))
		{
			// Once the window has expired, no request is sent: a fatal error is shown and this
			// control is stopped.
			OnFailedFatal(Localization.Get("Communication_Retry_Expire"));
			DRCommunicationManager.StopCommunication(this);
			return;
		}

		base.Retry();	
		StartCommunication();
	}

	/// <summary>
	/// WWW取得
	/// </summary>
	/// <returns>WWW</returns>
	protected override WWW GetWWW()
	{
		string key = DRTemporaryGameData.Network.QuestKey;
		// The quest key is read fresh on every send, and IsRetry goes along with it.
		return template.GetWWW (QuestId, key, ConsumeMagicStoneAmount, IsRetry);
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
		if (json != null && json.isOk<PutQuestContinue>())
		{
			SuccessEvent += UpdateData;
			OnSuccess(true, false, false);
		}
		else
		{
			OnFailed();
		}
    }
	
	/// <summary>
	/// データの更新（魔石数）
	/// </summary>
	private void UpdateData()
    {
        PutQuestContinue data = json as PutQuestContinue;

		var dataManager = DRData.DRDataManager.Instance;

		// ユーザ保持数の魔石数を更新
        DRDataDictionary<string, string> changeValue = new DRDataDictionary<string, string>();
		// The amount comes from the server response rather than from subtracting
		// ConsumeMagicStoneAmount locally.
		changeValue.Add("magic_stone_amount", data.magic_stone_amount.ToString());
        long playerId = DRDataUserManager.PlayerID;
        dataManager.UserManager.UpdateRecord ("users", playerId, changeValue);

        // 通貨情報リセット
        dataManager.EconomyManager.ResetCurrencyParameters();

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
	
	/// <summary>
	/// コントロール破棄
	/// </summary>
	protected void OnDestroy()
	{
		// 自分自身がロックを掛けていたら解除
		ReleaseLock ();
	}

	/// <summary>
	/// クエストコティニュー通信がロックしているかを確認
	/// </summary>
	/// <returns>ロックしていたら True</returns>
	private bool HasLock()
	{
		return (CommunicationLockedObj == this);
	}

	/// <summary>
	/// クエストコティニュー通信をロックする
	/// </summary>
	/// <returns>自身がロックを成功していたらTrue</returns>
	private bool GetLock()
	{
		// GetLock fails whenever any instance holds the lock, this one included. That is why Init
		// also checks HasLock to tell the two cases apart.
		if (CommunicationLockedObj != null)
		{
			return false;
		}
		CommunicationLockedObj = this;
		return true;
	}

	/// <summary>
	/// クエストコティニュー通信のロックを解除する
	/// </summary>
	/// <returns>自身がロックしていてかつ現在のロックを解除していたらTrue</returns>
	private bool ReleaseLock()
	{
		// Only the holder can clear the lock, so destroying an instance that was refused leaves
		// another instance's lock in place.
		if (CommunicationLockedObj != this)
		{
			return false;
		}
		CommunicationLockedObj = null;
		return true;
	}
}
