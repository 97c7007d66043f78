/*
 * Init stores the event and starts the request, and Retry sends the same request again. On an isOk
 * reply, Finish attaches Success. Success records the server's overall master update time in
 * DRTemporaryGameData when the reply includes it. It then builds a new dictionary from table name
 * to updated_at and passes it to the caller's OnSuccess.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Asks the server when each master table was last updated and hands the table name → time
/// dictionary to the caller.
/// </summary>
public class DRGetUpdateMasterNetworkCtrl : DRNetworkCtrl
{
	public DRGetUpdateMasterNetworkCtrl() {}

	// -- Fields ---------------------------------------

	// WWW用テンプレート
	private WWWTemplete.MasterTableUpdate template = new WWWTemplete.MasterTableUpdate();

	// -- Public Methods -------------------------------

	/** 初期化 */
	public void Init( DRNetworkEvent<Dictionary<string, DateTime>> networkEvent )
	{
		this.EventData = networkEvent;

		this.StartCommunication();
	}

	/** リトライ. */
	public override void Retry()
	{
		base.Retry();
		this.StartCommunication();
	}

	// -- Protected Methods ----------------------------

	/** Http通信を処理する. */
	protected override UnityEngine.WWW GetWWW()
	{
		return this.template.GetWWW();
	}

	/** 通信結果を解析する. */
	protected override WebApi.HttpResponse DeserializeJSON( UnityEngine.WWW www )
	{
		return this.template.DeserializeJSON( www );
	}

	protected override void Finish()
	{
		// 通信に成功した場合
		if ( this.json != null && this.json.isOk< WebApi.GetMasterTableUpdate >() )
		{
			this.SuccessEvent += this.Success;
			this.OnSuccess( true, false, false );
		}
		else
		{
			this.OnFailed();
		}
	}

	// -- Private Methods ------------------------------

	private void Success()
	{
		WebApi.GetMasterTableUpdate result = ( WebApi.GetMasterTableUpdate )this.json;

		// サーバーが通知したマスタの最終更新時間を、ダウンロード中のマスタの時間として保持する
		if ( result.last_master_update.HasValue )
		{
			// When last_master_update is absent, the previously stored time is left as it is.
			DRTemporaryGameData.DownloadData.LastUpdateMasterServerTime = result.last_master_update.Value;
		}

		// A new dictionary is built for each success, so entries from earlier replies are not
		// carried over.
		Dictionary<string, DateTime> updateDict = new Dictionary<string, DateTime>();
		foreach ( WebApi.GetMasterTableUpdate.DataVersion version in result.data_versions )
		{
			// The indexer overwrites rather than throws, so if one table name appears twice, the
			// later entry's time is kept.
			updateDict[ version.table_name ] = version.updated_at;
		}

		DRNetworkEvent<Dictionary<string, DateTime>> eventData = this.EventData as DRNetworkEvent<Dictionary<string, DateTime>>;
		if ( eventData.OnSuccess != null )
		{
			// The caller receives every table in data_versions, whether or not its time has
			// changed.
			eventData.OnSuccess( updateDict );
		}
	}
}
