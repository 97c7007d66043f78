/*
 * Init stores the table names, the last master update time and the event, then starts the request;
 * Retry sends the same stored values again. GetWWW passes those values, with the time as Unix time
 * text, together with the game version read from the GARVONO object. When the reply is isOk,
 * Finish writes every returned table through SaveTables before registering Success, so the
 * caller's OnSuccess is wired up only after every table has gone through. OnUpdateProgress reports
 * each saved table.
 */
using System;

/// <summary>
/// Downloads the named master tables from the master server and saves each one to its file.
/// </summary>
public class DRGetMasterNetworkCtrl : DRNetworkCtrl
{
	public DRGetMasterNetworkCtrl() {}

	// -- Fields ---------------------------------------

	/// <summary>
	/// Progress of saving the received tables, from 0 to 1.
	/// </summary>
	public event Action<float> OnUpdateProgress;

	private string TableNames;
	private DateTime LastUpdateMasterServerTime;

	// WWW用テンプレート
	private WWWTemplete.GetMasterTable template = new WWWTemplete.GetMasterTable();

	// -- Public Methods -------------------------------

	/** 初期化 */
	public void Init( string tableNames, DateTime lastUpdateMasterServerTime, DRNetworkEventDefault networkEvent )
	{
		this.TableNames = tableNames;
		this.LastUpdateMasterServerTime = lastUpdateMasterServerTime;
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
		// The object named GARVONO, with that component, has to be in the scene each time the
		// request is built.
		string appVersion = UnityEngine.GameObject.Find("GARVONO").GetComponent<GARVONO.JALMEVIODataObject>().JALMEVIOGameVersion;
		return this.template.GetWWW(
			this.TableNames,
			SystemTime.GetUnixTime( this.LastUpdateMasterServerTime ).ToString(),
			appVersion
		);
	}

	/** 通信結果を解析する. */
	protected override WebApi.HttpResponse DeserializeJSON( UnityEngine.WWW www )
	{
		return this.template.DeserializeJSON( www.bytes, www.text, www.responseHeaders );
	}

	protected override void Finish()
	{
		// 通信に成功した場合
		if ( this.json != null && this.json.isOk< WebApi.GetMasterTable >() )
		{
			// The tables are saved before the success event is hooked up, so a failed reply never
			// writes any file.
			this.SaveTables( ( WebApi.GetMasterTable )this.json );
			this.SuccessEvent += this.Success;
			this.OnSuccess( false, false, false );
		}
		else
		{
			this.OnFailed();
		}
	}

	// -- Private Methods ------------------------------

	private void SaveTables( WebApi.GetMasterTable result )
	{
		int count = result.table_names.Length;
		for ( int i = 0; i < count; i++ )
		{
			string tableName = result.table_names[ i ];
			// Each table's records are looked up in the reply by the table's name.
			DRDatabaseManager.Instance.SaveTableToFile( tableName, result.records[ tableName ] );

			if ( this.OnUpdateProgress != null )
			{
				// Example: with 4 tables the values are 0.25, 0.5, 0.75 and 1.0; the float cast
				// prevents integer division. With zero tables the loop never runs, and no progress
				// is reported.
				this.OnUpdateProgress( ( float )( i + 1 ) / count );
			}
		}
	}

	private void Success()
	{
		DRNetworkEventDefault eventData = this.EventData as DRNetworkEventDefault;
		if ( eventData.OnSuccess != null )
		{
			eventData.OnSuccess.Invoke();
		}
	}
}
