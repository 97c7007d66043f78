/*
 * Runs the boot-time network work as a queue of steps, one at a time: login, settings fetch, user
 * info upload, user home fetch, master-table update check, loading the masters needed up front,
 * and the resource update check. Each step starts a request whose success handler calls
 * ExecuteNextProcess, which advances CurrentProcess and either runs the next step or, past the
 * end, calls the finish callback. Each request routes its notice-popup button click to OnFailed,
 * which resets the up-front master counter and calls the failure callback. Steps share state
 * through DRTemporaryGameData.DownloadData, where master update times and the lists of tables and
 * resources to download are built.
 */
using static DRConstant;
using DRData;
using static DRUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// CurrentProcess starts at 0, so Login is the first step, and nothing in this class moves it
/// backwards.
/// </summary>
public class DRPreResourceDownloadSceneCommunication
{
	//	ゲーム起動時、データダウンロードとネットワーク通信を行うシーンで使用する情報通信のクラス
	private delegate void DownloadProcess();

	//	最初にロードする必要のあるマスタ
	private string[] LOAD_AHEAD_MASTERS = {
		"tips"
	};

	//	最初に何回ロードしているか.0ロード開始時点では0
	private int MasterDownloadCount;

	//	現在のダウンロード状況.途中でデータダウンロードから、ネットワーク通信に切り替わるためここで識別をする
	private int CurrentProcess;

	//	複数の処理をまとめて行うために、何個も処理を行う必要がある時はキューにして格納しておく
	private List<DownloadProcess> DownloadProcessList;

	/// <summary>
	/// Both callbacks are assigned before the first step is invoked, so a step that reports success
	/// or failure straight away still finds them set.
	/// </summary>
	public DRPreResourceDownloadSceneCommunication(Action callWhenFinished, Action callWhenFailed)
	{
		//	何かしらのパラメーターやライブラリの初期化で必要になる場合は追加する
		DownloadProcessList = new List<DownloadProcess>();
		// The order of these Add calls is the run order.
		DownloadProcessList.Add(Login);
		DownloadProcessList.Add(GetSettings);
		DownloadProcessList.Add(PutUserInformation);
		DownloadProcessList.Add(GetUserHome);
		DownloadProcessList.Add(GetUpdateMaster);
		// Must stay after GetUpdateMaster, because it reads MasterTableNames and
		// ServerMasterTableUpdateDict, which OnSuccessGetUpdateMaster fills.
		DownloadProcessList.Add(GetMasterAhead);
		DownloadProcessList.Add(CheckResourceUpdate);
		//	一時処理で使用した情報をここで削除しておく。次のシーンに渡さない。
		DRTemporaryGameData.DownloadData.DownloadResources = null;

		//	成功した時に呼ぶ
		CallWhenFinished = callWhenFinished;
		//	失敗したときに呼ぶ
		CallWhenFailed = callWhenFailed;
		//	最初の処理を呼ぶ
		DownloadProcessList[CurrentProcess]();
	}

	//	成功時に呼ぶ処理
	public Action CallWhenFinished { get; private set; }

	//	エラーが発生した時に呼ぶ処理
	public Action CallWhenFailed { get; private set; }

	public void Init()
	{
	}

	//	ログインが成功１したときの処理
	private void OnSuccessLogin()
	{
		ExecuteNextProcess();
	}

	//	ユーザー情報一式を取ってきた時の処理
	private void OnSuccessGetSettings()
	{
		//	ここで取ってきたデータがマスタの命名からどこにあるか探すモジュールの初期化処理
		DRDataManager.Instance.InitializeParameterManager();

		// Runs after InitializeParameterManager because both revision checks read
		// ParameterManager.RevisionParameters.
		DeleteCacheWithRevisionCheck();

		//	マスタの初期化が全て終わったので次の処理へ移行
		ExecuteNextProcess();
	}

	//	リソースのバックグラウンドダウンロード処理停止成功１したときの処理
	private void OnSuccessStopBackGroundProcess()
	{
		//	リソースアップデートチェック開始
		DRResourceUpdateCheck.Instance.StartCheck(OnSuccessCheckResourceUpdate, false);
	}

	//	リソースアップデートチェック成功したときの処理
	private void OnSuccessCheckResourceUpdate()
	{
		//	リソースアップデートチェック終了後、新しいバージョンのリソースのダウンロードが必要ならデータを保存して次へ
		if (DRResourceUpdateCheck.Instance.ShouldDLPaths != null && DRResourceUpdateCheck.Instance.ShouldDLPaths.Count > 0)
		{
			// Set only when there are paths to download; the constructor nulls this field, so a
			// run that needs nothing passes null on rather than an old list.
			DRTemporaryGameData.DownloadData.DownloadResources = DRResourceUpdateCheck.Instance.ShouldDLPaths;
			// The sound count is written only together with a non-empty path list.
			DRTemporaryGameData.DownloadData.ShouldSoundDownloadResourcesCount = DRResourceUpdateCheck.Instance.ShouldSoundDLCount;
		}
		//	次の処理へ移行
		ExecuteNextProcess();
	}

	// テーブルの更新チェックが取れたとき
	private void OnSuccessGetUpdateMaster(Dictionary<string, DateTime> serverMasterUpdateDict)
	{
		//	取ってきた最終更新時間をデータに格納しておく
		DRTemporaryGameData.DownloadData.ServerMasterTableUpdateDict = serverMasterUpdateDict;

		//	ローカルのマスタテーブルの最終更新のアップデートリストを作る
		//	サーバーから持ってきた最終更新のデータと比較するため
		DRTemporaryGameData.DownloadData.MasterTableNames = new List<string>();
		// Rebuilt on every check, so only saved tables that still exist as a file or a directory
		// receive a local update time.
		DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict = new Dictionary<string, DateTime>();
		DRDatabaseManager DBManager = DRDatabaseManager.Instance;
		// With no saved times, the local dictionary stays empty, so every local table file is
		// deleted below and every server table is queued for download.
		if (DRPlayerPrefs.HasKey("MasterDataUpdateTimes"))
		{
			// Parsed as entries separated by ';', each split on ',' into a table name and a time,
			// the same separators passed to PlayerPrefsWriteDictionary below, e.g.
			// "tips,<time>;items,<time>" gives two entries.
			string allMasterTableUpdateStr = DRPlayerPrefs.GetString("MasterDataUpdateTimes");
			//	端末に保存してある全てのテーブル
			string[] localMastertables = allMasterTableUpdateStr.Split(';');
			//	ひとつのテーブルをデータと最終更新時間に分ける
			foreach (string oneMasterTable in localMastertables)
			{
				// Trimming and then skipping empty pieces drops the blank entry that a trailing
				// ';' leaves after Split.
				string trimStr = oneMasterTable.Trim();
				//	空白だったら飛ばす
				if (trimStr.Length == 0)
				{
					continue;
				}
				// tableInfo[1] is read with no length check, so each non-empty entry must contain
				// a comma.
				string[] tableInfo = trimStr.Split(',');
				//	テーブル名
				string tableName = tableInfo[0];
				//	最終更新時間
				DateTime updateTime = DRUtility.Data.StringToDateTime(tableInfo[1]);

				// メモリDB、またはファイルからテーブルが生成できない場合
				// DLアップデートリストには含まれないので
				// 更新時間リストに値があると参照されてしまうため
				// ここで除外させる
				if(!DBManager.FileDoesTableExist(tableName) && !DBManager.FileDoesTableDirectoryExist(tableName))
				{
					continue;
				}

				// Add throws if the same table name appears twice in the saved string.
				DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict.Add(tableName, updateTime);
			}
		}

		//	端末のマスタテーブルのうち、ローカルの更新時間リストに存在していないものは削除
		List<string> tempLocalDatabaseMasterNameList = DBManager.FileGetAllDatabaseFileTableNames();
		// A table file with no surviving update time is deleted; if the server lists that table,
		// the comparison loop below then queues it because it has no local time.
		foreach (string tempLocalMasterName in tempLocalDatabaseMasterNameList)
		{
			if (!DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict.ContainsKey(tempLocalMasterName))
			{
				//	更新時間の記録がないテーブルは削除する
				DBManager.FileDeleteTable(tempLocalMasterName);
			}
		}

		//	ローカルのテーブルの最終更新と持ってきたサーバーの最終更新を比較して
		//	ローカルになかったり、ローカルの日付とサーバーの日付が違っていたらダウンロードリストに追加する
		foreach (KeyValuePair<string, DateTime> serverTable in DRTemporaryGameData.DownloadData.ServerMasterTableUpdateDict)
		{
			DateTime result = new DateTime();
			// When isFind is false the comparison short-circuits, so the default result is never
			// compared; e.g. local tips at time A against server tips at time B queues tips, a
			// server table missing locally is queued, and a local table the server does not list
			// is not queued.
			bool isFind = DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict.TryGetValue(serverTable.Key, out result);

			//	指定したキーが見つからなかったらダウンロードリストに入れる
			if (isFind == false || result != serverTable.Value)
			{
				DRTemporaryGameData.DownloadData.MasterTableNames.Add(serverTable.Key);
			}
		}

		//	更新チェックを取る必要のあるテーブルが終えたので次の処理へ
		ExecuteNextProcess();
	}

	//	最初にロードするマスタのダウンロードを行った際に１回ずつ呼び出す
	private void OnSuccessGetMasterAhead()
	{
		//	最初にロードする必要があるマスタが全て終わったかチェックする
		if (++MasterDownloadCount < LOAD_AHEAD_MASTERS.Length)
		{
			//	全部ロードし終わっていないので再度呼ぶ
			ExecuteNextProcess();
		}
		else
		{
			//　最初にロードするマスタが全てロードが終わったらファイルをDBにロードを行う
			foreach (string loadMasterName in LOAD_AHEAD_MASTERS)
			{
				// With the single tips entry, the first success raises MasterDownloadCount from 0
				// to 1, which is not below the length 1, so this loop runs after that one
				// download; each name must be a key in ServerMasterTableUpdateDict, otherwise the
				// indexer throws.
				DRDatabaseManager.Instance.FileLoadTableToDB(loadMasterName);

				//	ダウンロードしたデータのdictionaryを追加する
				DateTime tempServerTime = DRTemporaryGameData.DownloadData.ServerMasterTableUpdateDict[loadMasterName];
				//	ローカルの最終更新時間が存在したら更新時間を上書き
				//	ローカルではなく、サーバーの時間を書き込みするので注意！！
				if (DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict.ContainsKey(loadMasterName))
				{
					// The server time is stored so the next launch's comparison treats this table
					// as up to date.
					DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict[loadMasterName] = tempServerTime;
				}
				//	なかったら新規に作成
				else
				{
					DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict.Add(loadMasterName, tempServerTime);
				}
			}

			//	マスタ更新時間を保存
			Dictionary<string, string> tempServerTimeDict = new Dictionary<string, string>();
			// The whole local dictionary is written back, so the saved string holds the kept local
			// times plus the server times of the up-front masters.
			foreach (KeyValuePair<string, DateTime> masterTimePair in DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict)
			{
				tempServerTimeDict.Add(masterTimePair.Key, DRUtility.Data.DateTimeToString(masterTimePair.Value));
			}
			// Uses ',' between name and time and ';' between entries, the separators that
			// OnSuccessGetUpdateMaster splits on when it reads the key on a later launch.
			DRUtility.Data.PlayerPrefsWriteDictionary(tempServerTimeDict, ',', ';', "MasterDataUpdateTimes");

			// ロードした骨格マスタを取得して参照用に解析しておく
			DRDataManager.Instance.PreInitialize();

			//	もうロードするマスタが無いので、次の処理へ
			ExecuteNextProcess();
		}
	}

	//	ユーザー情報送信が成功したとき
	private void OnSuccessPutUserInfo()
	{
		//	もう送るユーザー　情報が無いので次の処理へ
		ExecuteNextProcess();
	}

	//	ゲーム開始９が成功したとき
	private void OnSuccessGetUserHome()
	{
		//	次の処理へ
		ExecuteNextProcess();
	}

	//	情報通信を初期状態に戻す
	private void Reset()
	{
		// Only the up-front master counter is reset here; CurrentProcess keeps its value.
		MasterDownloadCount = 0;
	}

	private void ClearDelegates()
	{
		// Runs after the finish or failure callback, so any later event from this instance finds
		// both callbacks null.
		CallWhenFinished = null;
		CallWhenFailed = null;
	}

	//	情報通信に失敗したとき
	private void OnFailed()
	{
		//	状態を初期化
		Reset();

		//	失敗したときの処理を呼ぶ
		if (CallWhenFailed != null)
		{
			// Reset has already run, so MasterDownloadCount is 0 by the time the failure handler
			// runs.
			CallWhenFailed();
		}

		//	全てのイベントを削除
		ClearDelegates();
	}

	//	処理を次に進める
	private void ExecuteNextProcess()
	{
		// Incremented before the bounds check; with seven steps, success of index 6
		// (CheckResourceUpdate) makes it 7 and ends the sequence.
		++CurrentProcess;

		//	もう進める処理が無い時に呼ぶ
		if (CurrentProcess >= DownloadProcessList.Count)
		{
			OnFinishedAllCommunication();
		}
		//	次の処理を呼ぶ
		else
		{
			DownloadProcessList[CurrentProcess]();
		}

	}

	/// <summary>
	/// The request steps share one pattern: create a controller for the communication type, point
	/// OnSuccess at the handler that advances the queue and OnClickNoticePopUpButton at OnFailed,
	/// then call Init to start.
	/// </summary>
	private void Login()
	{
		//	ゲーム開始２　通信クラスのインスタンスを作成
		var loginNetworkCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.PostLogin) as DRPostLoginNetworkCtrl;
		//	通信成功時に呼んでもらう処理
		var loginSuccessEventData = new DRNetworkEventDefault();
		//	成功したとき「OnSuccess」のイベントロードが始まる
		loginSuccessEventData.OnSuccess = OnSuccessLogin;
		//	情報通信に失敗したときにインジケータとか消すのに使う
		loginSuccessEventData.OnClickNoticePopUpButton = OnFailed;
		//	通信開始
		loginNetworkCtrl.Init(false, loginSuccessEventData);
	}

	//	各種パラメータを各テーブルからユーザー情報をサーバーから取ってくる
	private void GetSettings()
	{
		//	ゲーム開始３　通信クラスのインスタンスを作成
		var getSettingsNetworkCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.GetSettings) as DRGetSettingsNetworkCtrl;
		//	通信成功時に呼んでもらう処理
		var getSettingsEventData = new DRNetworkEventDefault();
		//	成功したとき「OnSuccess」のイベントロードが始まる
		getSettingsEventData.OnSuccess = OnSuccessGetSettings;
		//	情報通信に失敗したときにインジケータとか消すのに使う
		getSettingsEventData.OnClickNoticePopUpButton = OnFailed;
		//	通信開始
		getSettingsNetworkCtrl.Init(getSettingsEventData);
	}

	//	ファイルのバラエティアップデートがされているかのチェック
	private void CheckResourceUpdate()
	{
		//　リソースのバックグラウンドダウンロードの停止
		DRBGResourceDownloadManager.Instance.StopDownload(OnSuccessStopBackGroundProcess);
	}

	// サーバー側とデバイス内のマスタのタイムスタンプを比較した結果を受け取る
	private void GetUpdateMaster()
	{
		//	通信クラスのインスタンスを作成
		var getUpdateMasterCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.GetUpdateMasterTable) as DRGetUpdateMasterNetworkCtrl;
		//	通信成功時に呼んでもらう処理
		var getMasterEventData = new DRNetworkEvent<Dictionary<string, DateTime>>();
		//	成功したとき「OnSuccess」のイベントロードが始まる
		getMasterEventData.OnSuccess = OnSuccessGetUpdateMaster;
		//	情報通信に失敗したときにインジケータとか消すのに使う
		getMasterEventData.OnClickNoticePopUpButton = OnFailed;
		//	通信開始
		getUpdateMasterCtrl.Init(getMasterEventData);
	}

	//	最初にロードする必要のあるマスタのダウンロード
	private void GetMasterAhead()
	{
		//	tipsは常にダウンロードするので分岐して個別に読み込んでいます
		if (LOAD_AHEAD_MASTERS[MasterDownloadCount] == "tips")
		{
			// tips is fetched whether or not GetUpdateMaster queued it; removing it from
			// MasterTableNames keeps it out of that list afterwards.
			string tableName = LOAD_AHEAD_MASTERS[MasterDownloadCount];

			// ダウンロードリストから削除して、リストに入っていても二重に取得が
			// 行われないようにする
			DRTemporaryGameData.DownloadData.MasterTableNames.Remove(tableName);

			// 常にダウンロードする
			DRGetMasterNetworkCtrl getMasterNetworkCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.GetMasterTable) as DRGetMasterNetworkCtrl;
			DRNetworkEventDefault getMasterEventData = new DRNetworkEventDefault();
			getMasterEventData.OnSuccess = OnSuccessGetMasterAhead;
			getMasterEventData.OnClickNoticePopUpButton = OnFailed;
			getMasterNetworkCtrl.Init(tableName, DRTemporaryGameData.DownloadData.LastUpdateMasterServerTime, getMasterEventData);

			// tipsの保存データを削除する
			PlayerPrefs.DeleteKey("jalmevio_tips");
			// Deletes an entry in Unity PlayerPrefs, not DRPlayerPrefs, and writes the change to
			// disk with Save.
			PlayerPrefs.Save();
			return;
		}
		//	持ってきたファイルロードが必要なデータの数より多い、かDownloadDataの中身に存在しない場合は次へ
		else if (MasterDownloadCount >= LOAD_AHEAD_MASTERS.Length || !DRTemporaryGameData.DownloadData.MasterTableNames.Contains(LOAD_AHEAD_MASTERS[MasterDownloadCount]))
		{
			//	ダウンロードの必要なマスタが存在しない場合はそのまま次へ行く
			OnSuccessGetMasterAhead();
			// Calling the success handler directly means a master that needs no download is still
			// counted and still loaded into the DB in the final pass.
			return;
		}
		else
		{
			// Removed from the download list so this table is requested only here.
			string tableName = LOAD_AHEAD_MASTERS[MasterDownloadCount];
			//	削除する
			DRTemporaryGameData.DownloadData.MasterTableNames.Remove(tableName);
			//	ゲーム開始16　通信クラスのインスタンスを作成
			DRGetMasterNetworkCtrl getMasterNetworkCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.GetMasterTable) as DRGetMasterNetworkCtrl;
			DRNetworkEventDefault getMasterEventData = new DRNetworkEventDefault();
			//	通信成功時に呼んでもらう処理
			getMasterEventData.OnSuccess = OnSuccessGetMasterAhead;
			//	情報通信に失敗したときにインジケータとか消すのに使う
			getMasterEventData.OnClickNoticePopUpButton = OnFailed;
			//	通信開始
			getMasterNetworkCtrl.Init(tableName, DRTemporaryGameData.DownloadData.LastUpdateMasterServerTime, getMasterEventData);
		}

	}

	//	ユーザー情報送信
	private void PutUserInformation()
	{
		//	通信クラスのインスタンスを作成
		DRPutUserInformationNetworkCtrl putUserInformationNetworkCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.PutUserInfo) as DRPutUserInformationNetworkCtrl;
		//	通信成功時に呼んでもらう処理
		DRNetworkEventDefault putUserInformationEventData = new DRNetworkEventDefault();
		//	成功したとき「OnSuccess」のイベントロードが始まる
		putUserInformationEventData.OnSuccess = OnSuccessPutUserInfo;
		//	情報通信に失敗したときにインジケータとか消すのに使う
		putUserInformationEventData.OnClickNoticePopUpButton = OnFailed;
		//	通信開始
		putUserInformationNetworkCtrl.Init(putUserInformationEventData);
	}

	//	ゲーム開始
	private void GetUserHome()
	{
		//	通信クラスのインスタンスを作成
		DRGetUserHomeNetworkCtrl getUserHomeNetworkCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.GetUserHome) as DRGetUserHomeNetworkCtrl;
		//	通信成功時に呼んでもらう処理
		DRNetworkEventDefault getUserHomeEventData = new DRNetworkEventDefault();
		//	成功したとき「OnSuccess」のイベントロードが始まる
		getUserHomeEventData.OnSuccess = OnSuccessGetUserHome;
		//	情報通信に失敗したときにインジケータとか消すのに使う
		getUserHomeEventData.OnClickNoticePopUpButton = OnFailed;
		//	通信開始
		getUserHomeNetworkCtrl.Init(getUserHomeEventData, false);
	}

	//	複数の情報通信処理が終了した時に呼ぶ
	private void OnFinishedAllCommunication()
	{
		//	成功時の処理を呼ぶ
		CallWhenFinished();
		//	全てのイベントを削除する
		ClearDelegates();

		// Empties the step queue after the finish callback; CurrentProcess stays past the end.
		DownloadProcessList.Clear();
	}

	/// <summary>
	/// 端末に保存したリビジョンと、サーバーから得たリビジョンと、
	/// Native側のハードリビジョンを比較して、
	/// マスタデータとリソースのキャッシュを削除する
	/// </summary>
	private void DeleteCacheWithRevisionCheck()
	{
		//マスタ更新フラグ
		DeleteMasterDataWithRevisionCheck();

		//リソースファイル更新フラグ
		DeleteResourceDataWithRevisionCheck();
	}

	/// <summary>
	/// マスタ更新によるキャッシュの削除
	/// </summary>
	private void DeleteMasterDataWithRevisionCheck()
	{
		// クリアフラグ
		bool isMasterUpdate = false;
		// Either a changed server revision or a changed built-in revision wipes the DB files, the
		// download times and the table definitions; each revision is saved only when its own check
		// reported a change, e.g. on first launch neither key exists, so both checks return true,
		// the cache is wiped and both values are saved.
		bool isNativeUpdate = false;

		//リビジョン情報を取得
		RevisionParameters revisionParam = DRDataManager.Instance.ParameterManager.RevisionParameters;

		//端末に記録されているリビジョンとサーバーのリビジョンを比較する
		isMasterUpdate = this.TakeDifferenceBetweenPrefsRevisionAndInputRevision(DRResourceConstant.Const.SETTINGS_MASTER_CLEAR_REVISION, revisionParam.MasterClearRevision);
		
		// Nativeが更新されているかのフラグをセットする
		isNativeUpdate = this.TakeDifferenceBetweenPrefsRevisionAndInputRevision(DRResourceConstant.Const.PREFERENCES_MASTER_CLEAR_REVISION, SysGame.Config.PREFERENCES_MASTER_CLEAR_REVISION);

		//マスタかNativeが更新されていた場合に、すべてのキャッシュを削除しておく
		if (isMasterUpdate || isNativeUpdate)
		{
			//データベースのファイルを削除
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			// After this wipe the saved update times are reset, so the later master update check
			// queues server tables as missing locally.
			databaseManager.DeleteDatabaseFiles();

			//マスタダウンロードの更新日時情報を削除
			databaseManager.ResetMasterDownloadTimes();

			//テーブル定義記憶用ディクショナリ削除
			databaseManager.ResetTableDefinitions();

			//サーバーのファイルのバージョンを端末に保存しておく
			if (isMasterUpdate == true)
			{
				DRPlayerPrefs.SetInt(DRResourceConstant.Const.SETTINGS_MASTER_CLEAR_REVISION, revisionParam.MasterClearRevision);
			}
			// NativeとSystemのリビジョンが更新されているのであれば、端末に記録しておく
			if (isNativeUpdate == true)
			{
				DRPlayerPrefs.SetInt(DRResourceConstant.Const.PREFERENCES_MASTER_CLEAR_REVISION, SysGame.Config.PREFERENCES_MASTER_CLEAR_REVISION);
			}
		}
	}

	/// <summary>
	/// リソースファイル更新によるキャッシュの削除
	/// </summary>
	private void DeleteResourceDataWithRevisionCheck()
	{
		// クリアフラグ
		bool isResourceUpdate = false;
		// Same pattern as the master check, applied to the resource cache revisions.
		bool isNativeUpdate = false;

		//リビジョン情報を取得
		RevisionParameters revisionParam = DRDataManager.Instance.ParameterManager.RevisionParameters;

		//端末に記録されているリビジョンとサーバーのリビジョンを比較する
		isResourceUpdate = this.TakeDifferenceBetweenPrefsRevisionAndInputRevision(DRResourceConstant.Const.SETTINGS_RESOURCE_CLEAR_REVISION, revisionParam.ResourceClearRevision);
		
		// Nativeが更新されているかのフラグをセットする
		isNativeUpdate = this.TakeDifferenceBetweenPrefsRevisionAndInputRevision(DRResourceConstant.Const.PREFERENCES_RESOURCE_CLEAR_REVISION, SysGame.Config.PREFERENCES_RESOURCE_CLEAR_REVISION);

		//リソースかNativeが更新されていた場合に、すべてのキャッシュを削除しておく
		if ( isResourceUpdate || isNativeUpdate )
		{
			//すべてのアセットバンドルのメモリ上のキャッシュと、ファイルキャッシュを削除する
			DRNetworkUtility.Data.ClearAllResourceCache();
			// Clears the in-memory asset bundle cache, then deletes the file cache.
			DRNetworkUtility.Data.DeleteAllResourceCache();

			//サーバーから持ってきたファイルのバージョンを端末に保存しておく
			if ( isResourceUpdate == true )
			{
				DRPlayerPrefs.SetInt(DRResourceConstant.Const.SETTINGS_RESOURCE_CLEAR_REVISION, revisionParam.ResourceClearRevision);
			}
			// NativeとSystemのリビジョンが更新されているのであれば、端末に記録しておく
			if ( isNativeUpdate == true )
			{
				DRPlayerPrefs.SetInt(DRResourceConstant.Const.PREFERENCES_RESOURCE_CLEAR_REVISION, SysGame.Config.PREFERENCES_RESOURCE_CLEAR_REVISION);
			}
		}
	}

	/// <summary>
	/// 端末に記録されているリビジョンとインプットで入力されたリビジョンの
	/// 差異をを取る
	/// </summary>
	/// <param name="prefsKey">検索するキー</param>
	/// <param name="revision">比較するリビジョン</param>
	/// <returns>端末に記録されているリビジョンとの差異があるかのフラグ</returns>
	private bool TakeDifferenceBetweenPrefsRevisionAndInputRevision(string prefsKey, int revision)
	{
		// Returns true when the key is missing or the stored value differs, e.g. stored 3 against
		// input 4 gives true, and stored 4 against 4 gives false.
		bool isUpdate = false;	

		if (DRPlayerPrefs.HasKey(prefsKey))
		{
			// 端末からデータを取得
			int deviceRevision = DRPlayerPrefs.GetInt(prefsKey);

			//リビジョンに差異があるときはアップデートが有るフラグを立てる
			if (deviceRevision != revision)
			{
				isUpdate = true;
			}
		}
		else
		{
			// 初回起動の場合もキャッシュを削除しておく
			isUpdate = true;
		}
		// リビジョンの差を返す
		return isUpdate;
	}
}
