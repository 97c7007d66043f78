using UnityEngine;
using DRData;
using WebApi;

/// <summary>
/// オプション情報取得を行うためのクラス
/// </summary>
public class DRGetSettingsNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// WWWのテンプレート
	/// </summary>
	private WWWTemplete.Settings template = new WWWTemplete.Settings();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public DRGetSettingsNetworkCtrl()
	{
	}

	/// <summary>
	/// 初期化
    /// </summary>
	/// <param name="eventData">イベント</param>
	public void Init(DRNetworkEventDefault eventData)
	{
		// Connection errors on this request are retried rather than failed.
		EventData = eventData;
		ConnectionErrorBehavior = NetworkBase.EConnectionErrorBehavior.Retry;
		StartCommunication();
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
		return template.GetWWW();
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
		// Only a GetSettings response counts as success; anything else, including null, fails.
		if (json != null && json.isOk<GetSettings>())
		{
			SuccessEvent += Success;
			OnSuccess(true, false, false);
		}
		else
		{
			OnFailed();
		}
    }

	/// <summary>
	/// 通信に成功(Successイベント)
	/// </summary>
	private void Success()
	{
		GetSettings settings = json as GetSettings;
		// Each listed table is cleared and then refilled from the response. Rows the server leaves
		// out are dropped rather than kept.
		foreach (string tableName in settings.table_names)
		{
			DRDatabaseManager.Instance.ClearTable(tableName);
			DRDatabaseManager.Instance.InsertRecordWithColumnName(tableName, settings.records[tableName]);
		}
		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
