/*
 * Runs the loading screen as a chain of five steps: resource download, master table download,
 * database setup, data initialization and the scene change. OnStartScene sizes the gauge from
 * per-division weights, fills ProcessList and starts step 0. Each step calls ExecuteNextProcess
 * when its asynchronous work reports success. Every progress report is clamped per division and
 * summed with its weight into the gauge. Sound loading starts at most once, and the scene change
 * waits for both sound groups. After that the shared download data is cleared, and either the
 * tutorial scene is pushed or a queue of network calls runs, each advancing the next, before the
 * main scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class DRResourceDownloadUIManager : MonoBehaviour {
	
	/// <summary>
	/// Signature of each step held in ProcessList; a step takes no arguments and moves on by
	/// calling ExecuteNextProcess itself.
	/// </summary>
	private delegate void Process();
	
	/// <summary>
	/// The integer values index loadWeights and loadProgresses, so the member order must match
	/// those arrays.
	/// </summary>
	private enum ELoadDivision {
		ResourceDownload = 0,
		MasterDownload,
		SetupDatabase,
		DataInitialization,
		Sound
	}
	/// <summary>
	/// Upper bound on master table names joined into a single request.
	/// </summary>
	private const int MAX_DOWNLOAD_MASTER = 10;
	private const int INIT_GOLD_VALUE = 20000;
	
	private DRGetMasterNetworkCtrl CurrentMasterNetworkCtrl;
	private DRResourceDownloadGaugeCtrl DownloadGaugeCtrl;
	
	/// <summary>
	/// Index into ProcessList of the step currently running.
	/// </summary>
	private int CurrentProcess;
	private List<Process> ProcessList;
	/// <summary>
	/// Gauge weight per ELoadDivision in enum order, 53 in total. OnStartScene leaves the first two
	/// out of TotalStep when there is nothing to download; for example, with no resources and no
	/// masters TotalStep is 2 + 2 + 9 = 13.
	/// </summary>
	private int[] loadWeights = new int[]{30, 10, 2, 2, 9};
	private float[] loadProgresses = new float[ 5 ];
	/// <summary>
	/// Tables named here are requested one per request, ahead of the batched ones; with the array
	/// empty, every table goes through the batched path.
	/// </summary>
	private readonly string[] SINGLE_DOWNLOAD_MASTERS = new string []{};
	
	/// <summary>
	/// Sound resources downloaded so far; LoadSound runs when this reaches
	/// ShouldSoundDownloadResourcesCount.
	/// </summary>
	private int SoundResourceGetCount = 0;
	/// <summary>
	/// Set by LoadSound so that a second call, from either download callback, returns at once.
	/// </summary>
	private bool TryLoadedSound = false;

	/// <summary>
	/// Network calls and the final scene push for the main-scene path, run one at a time by
	/// ExecuteNextTerminationProcess.
	/// </summary>
	private Queue<System.Action> TerminationProcesses;
	
	// Use this for initialization
	private void OnStartScene () {
		
		// ゲームを開始したシーンを記録しておく
		DRDateChangeCheck.Inst.UpdateSceneOpenTime();
		
		// UI関連の参照やイベントのアタッチなど
		this.DownloadGaugeCtrl = base.GetComponentInChildren<DRResourceDownloadGaugeCtrl>();
		// Init runs before TotalStep is built up from zero below.
		this.DownloadGaugeCtrl.Init();
		
		this.DownloadGaugeCtrl.TotalStep = 0;
		
		int i = 0;
		int step = 0;
		
		i = (int)ELoadDivision.ResourceDownload;
		// The resource download weight counts only when there is something to download; when
		// skipped, its progress entry stays 0 and adds nothing to the sum.
		step = (DRTemporaryGameData.DownloadData.DownloadResources != null && DRTemporaryGameData.DownloadData.DownloadResources.Count > 0) ? this.loadWeights[ i ] : 0;
		this.DownloadGaugeCtrl.TotalStep += step;
		
		i = (int)ELoadDivision.MasterDownload;
		step = (DRTemporaryGameData.DownloadData.MasterTableNames != null && DRTemporaryGameData.DownloadData.MasterTableNames.Count > 0) ? this.loadWeights[ i ] : 0;
		this.DownloadGaugeCtrl.TotalStep += step;
		
		i = (int)ELoadDivision.SetupDatabase;
		// Database setup, data initialization and sound always run, so their weights are always
		// counted.
		step = this.loadWeights[ i ];
		this.DownloadGaugeCtrl.TotalStep += step;
		
		i = (int)ELoadDivision.DataInitialization;
		step = this.loadWeights[ i ];
		this.DownloadGaugeCtrl.TotalStep += step;
		
		i = (int)ELoadDivision.Sound;
		step = this.loadWeights[ i ];
		this.DownloadGaugeCtrl.TotalStep += step;
		
		this.SoundResourceGetCount = 0;
		// Reset with the other counters so that progress ratios start from zero.
		this.numResourcesLoaded = 0;
		this.TryLoadedSound = false;

        // 処理シーケンスのセット
		this.ProcessList = new List<Process>();
		this.ProcessList.Add(StartResourceDownload);
		this.ProcessList.Add(GetMasterTables);
		this.ProcessList.Add(SetupDatabase);
		this.ProcessList.Add(InitializeData);
		this.ProcessList.Add(TryChangeScene);
		
		this.CurrentProcess = 0;
		// Only the first step is called here; each later step is started by ExecuteNextProcess
		// when the one before it finishes.
		this.ProcessList[0]();
	}
	
	/// <summary>
	/// Called when [success save compress resource].
	/// </summary>
	private void OnSuccessSaveCompressResource(float rate) {
		// Treats the file in progress as a fraction of one. For example, with 4 resources, 1
		// finished and the current one at 0.5, progress is (0.5 + 1) / 4 = 0.375.
		float progress = (rate + this.numResourcesLoaded) / DRTemporaryGameData.DownloadData.DownloadResources.Count;
		this.UpdateDivisionProgress(ELoadDivision.ResourceDownload, progress);
	}

    /// <summary>
    /// リソース取得に成功した時。
    /// </summary>
	private int numResourcesLoaded = 0;
    /// <summary>
    /// Called once per finished resource; the count also feeds OnSuccessSaveCompressResource.
    /// </summary>
    private void OnSuccessDownloadResource()
    {
        this.numResourcesLoaded++;
        float progress = (float)this.numResourcesLoaded / (float)DRTemporaryGameData.DownloadData.DownloadResources.Count;
		this.UpdateDivisionProgress(ELoadDivision.ResourceDownload, progress);
    }

    private void OnSuccessSoundDownloadResource()
    {
        this.SoundResourceGetCount++;
        // Equality fires on the last sound resource only. LoadSound's own flag covers the case
        // where StartResourceDownload has already started loading.
        if (this.SoundResourceGetCount == DRTemporaryGameData.DownloadData.ShouldSoundDownloadResourcesCount)
        {
            LoadSound();
        }
        // Sound resources also count toward overall resource progress.
        OnSuccessDownloadResource();
    }

    /// <summary>
    /// Table names still waiting to be requested, consumed from the front by
    /// OnSuccessDownloadMasterData.
    /// </summary>
    private Queue<string> downloadMasterQueue;
    private int TotalMasterDownloadCount;
    private int MasterDownloadedCount;
    /// <summary>
    /// Serves both as the first request and as the success callback of each request, so the
    /// downloads form a chain with one request in flight at a time.
    /// </summary>
    private void OnSuccessDownloadMasterData()
    {
        // GetMasterTables starts this at -1, so the first entry brings it to 0 and it counts
        // completed requests only.
        this.MasterDownloadedCount++;

        // ダウンロードすべきリストが空なら呼ばない
        if (this.downloadMasterQueue.Count == 0)
        {
            OnCompleteDownloadMasterData();
            return;
        }

        // A new controller is created for each request, and its progress is fed into the
        // MasterDownload division.
        this.CurrentMasterNetworkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetMasterTable, IgnoreCommunincationWaitPopUp: false) as DRGetMasterNetworkCtrl;
        this.CurrentMasterNetworkCtrl.OnUpdateProgress += this.UpdateProgressMasterDownload;
        
        StringBuilder sb = new StringBuilder();

        bool isFind = false;
        foreach (string master in SINGLE_DOWNLOAD_MASTERS)
        {
            if (this.downloadMasterQueue.Contains(master))
            {
                isFind = true;
                break;
            }
        }

        if (isFind)
        {
            sb.Append(this.downloadMasterQueue.Dequeue());
        }
        else
        {
            // Takes up to 10 names per request. For example, 23 names go out as 10, 10 and 3, each
            // name followed by a comma, including the last.
            int count = MAX_DOWNLOAD_MASTER < this.downloadMasterQueue.Count ? MAX_DOWNLOAD_MASTER : this.downloadMasterQueue.Count;
            for (int i = 0; i < count; i++)
            {
                sb.Append(this.downloadMasterQueue.Dequeue());
                sb.Append(",");
            }
        }

        // 成功したときのリスナーを設定する
        DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
        // Pointing success back at this method sends the next batch, or finishes once the queue is
        // empty.
        networkEvent.OnSuccess = this.OnSuccessDownloadMasterData;

        this.CurrentMasterNetworkCtrl.Init(sb.ToString(), DRTemporaryGameData.DownloadData.LastUpdateMasterServerTime, networkEvent);
    }
    
    /// <summary>
    /// マスタデータ全取得完了イベント
    /// </summary>
    private void OnCompleteDownloadMasterData()
    {
        // ローカルのマスターじかんをセーブ
        DRNetworkUtility.Master.SaveLastLocalMasterUpdateTime(DRTemporaryGameData.DownloadData.LastUpdateMasterServerTime);

        // マスターごとの更新時間を記録する
        if (SysGame.CommunicationEnabled && DRTemporaryGameData.DownloadData.MasterTableNames != null)
        {
            DateTime time = new DateTime();
            for (int i = 0; i < DRTemporaryGameData.DownloadData.MasterTableNames.Count; i++)
            {
                string table = DRTemporaryGameData.DownloadData.MasterTableNames[i];
                // Every name in MasterTableNames is looked up in the server dictionary by indexer.
                DateTime serverTime = DRTemporaryGameData.DownloadData.ServerMasterTableUpdateDict[ table ];

                // Overwrites or adds the local time for each downloaded table, so tables not
                // downloaded this time keep their earlier entries.
                if (DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict.TryGetValue(table, out time))
                {
                    DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict[ table ] = serverTime;
                }
                else
                {
                    DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict.Add(table, serverTime);
                }
            }
            
            // The whole local dictionary, not just the tables updated this time, is converted to
            // strings and written back under "MasterDataUpdateTimes".
            Dictionary<string, string> writeDict = new Dictionary<string, string>();
            foreach( KeyValuePair<string, DateTime> kvp in DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict )
            {
                writeDict.Add( kvp.Key, DRUtility.Data.DateTimeToString( kvp.Value ) );
            }
            DRUtility.Data.PlayerPrefsWriteDictionary( writeDict, ',', ';', "MasterDataUpdateTimes" );
        }

        this.ExecuteNextProcess();
    }
	
	private void OnSuccessInitializeData() {
		// The next step starts before the progress handler is removed and before SendLtv runs.
		this.ExecuteNextProcess();
		
		DRData.DRDataManager.Instance.OnUpdateProgress -= this.UpdateProgressDataInitializeDownload;
        SendLtv(DRData.DRDataManager.Instance.UserManager.Player.InviteCode);
    }

	private void SendLtv(string inviteCode)
	{
		
	}
	
	
	/// <summary>
	/// Updates the progress of the master downloads.
	/// </summary>
	/// <param name="progress">Progress.</param> 0 to 1
	private void UpdateProgressMasterDownload(float progress) {
		// Completed requests plus the fraction of the current one, over the number of requests.
		// For example, with 3 requests, 1 done and the current one at 0.5, rate is 1.5 / 3 = 0.5.
		float rate = (progress + this.MasterDownloadedCount) / this.TotalMasterDownloadCount;
		this.UpdateDivisionProgress(ELoadDivision.MasterDownload, rate);
	}
	
	/// <summary>
	/// Updates the progress database setup.
	/// </summary>
	/// <param name="progress">Progress. 0 to 1</param>
	private void UpdateProgressDatabaseSetup(float progress) {
		this.UpdateDivisionProgress(ELoadDivision.SetupDatabase, progress);
	}
	
	/// <summary>
	/// Updates the progress data initialize download.
	/// </summary>
	/// <param name="progress">Progress.</param> 0 to 10
	private void UpdateProgressDataInitializeDownload(float progress) {
		// Values above 1 are clamped to 1 in UpdateDivisionProgress.
		this.UpdateDivisionProgress(ELoadDivision.DataInitialization, progress);
	}
	
	private void UpdateDivisionProgress(ELoadDivision division, float progress) {
		
		// Only the upper bound is clamped; the stored value then replaces the earlier one for that
		// division.
		this.loadProgresses[ (int)division ] = (progress > 1) ? 1 : progress;
		
		float value = 0;
		for (int i=0; i < this.loadProgresses.Length; i++) {
			// Weighted sum in TotalStep units. For example, resources at 0.5 give 15 and masters
			// at 1 give 10, so the gauge shows 25.
			value += this.loadProgresses[ i ] * this.loadWeights[ i ];
		}
		
		this.DownloadGaugeCtrl.SetStep(value);
	}
	
	private void OnSuccessAllDownload() {
		// The background texture is loaded here, or in StartResourceDownload when nothing is
		// downloaded, before the chain moves on.
		DRBackgroundUIUtility.LoadBackgroundTexture();
		this.ExecuteNextProcess();
	}

    private void ExecuteNextProcess()
    {
        // Pre-increment moves to the next step; once the last step has run, a further call does
        // nothing.
        if( ++this.CurrentProcess < this.ProcessList.Count )
        {
            this.ProcessList[ CurrentProcess ]();
        }
    }
    
    private void StartResourceDownload()
    {
        // リソースはけんちう
        if (DRTemporaryGameData.DownloadData.DownloadResources == null || DRTemporaryGameData.DownloadData.DownloadResources.Count == 0)
        {
            // With nothing to download, the work that the download callbacks would have done is
            // done here directly and the chain skips to the master step.
            LoadSound();
            DRBackgroundUIUtility.LoadBackgroundTexture();
            ExecuteNextProcess();
            return;
        }

        // When no downloaded resource is a sound, loading starts now; otherwise
        // OnSuccessSoundDownloadResource starts it after the last sound arrives.
        if( DRTemporaryGameData.DownloadData.ShouldSoundDownloadResourcesCount == 0 )
        {
            LoadSound();
        }
        // リソース取得処理へ
        DRResourceDownloadManager.Instance.StartDownload(DRTemporaryGameData.DownloadData.DownloadResources,
                                                         this.OnSuccessSaveCompressResource,
                                                         this.OnSuccessDownloadResource,
                                                         this.OnSuccessSoundDownloadResource,
                                                         this.OnSuccessAllDownload);
    }

    private void GetMasterTables()
    {
        this.TotalMasterDownloadCount = 0;
        // -1 because OnSuccessDownloadMasterData increments before it sends the first request.
        this.MasterDownloadedCount = -1;

        // A null MasterTableNames is treated as empty, like the null-checked uses in OnStartScene.
        if (DRTemporaryGameData.DownloadData.MasterTableNames != null && DRTemporaryGameData.DownloadData.MasterTableNames.Count > 0)
        {
            List<string> masterNames = new List<string>(DRTemporaryGameData.DownloadData.MasterTableNames);

            this.downloadMasterQueue = new Queue<string>();

            // Single-request tables go to the front of the queue, are removed from the batch list
            // and count one request each.
            foreach (string master in SINGLE_DOWNLOAD_MASTERS)
            {
                if (masterNames.Contains(master))
                {
                    this.downloadMasterQueue.Enqueue(master);
                    masterNames.Remove(master);
                    this.TotalMasterDownloadCount++;
                }
            }

            for (int i = 0; i < masterNames.Count; i++)
            {
                this.downloadMasterQueue.Enqueue(masterNames[i]);
            }

            // Ceiling division on the remaining names: 23 names give 2 + 1 = 3 requests.
            this.TotalMasterDownloadCount += masterNames.Count / MAX_DOWNLOAD_MASTER;
            if (masterNames.Count % MAX_DOWNLOAD_MASTER != 0)
            {
                this.TotalMasterDownloadCount++;
            }

            // マスタ取得処理
            OnSuccessDownloadMasterData();
        }
        else
        {
            // ローカルのマスターじかんをセーブ
            DRNetworkUtility.Master.SaveLastLocalMasterUpdateTime(DRTemporaryGameData.DownloadData.LastUpdateMasterServerTime);

            // ダウンロードすべきリストが空なら呼ばない
            ExecuteNextProcess();
        }
    }

    private void SetupDatabase()
    {
        // Runs as a coroutine so that the frame loop keeps going while the database loads.
        StartCoroutine(this.CallInitializeData());
    }


    private IEnumerator CallInitializeData()
    {
        bool finishedLoad = false;
        // The load is passed to DRMultiThreadUtility.AddAction as a closure, and the flag is set
        // only after FileLoadAllToDB returns.
        DRMultiThreadUtility.AddAction
        (
            () =>
            {
                DRDatabaseManager.Instance.FileLoadAllToDB(DRData.DRDataManager.PreloadData, this.UpdateProgressDatabaseSetup);
                finishedLoad = true;
                return;
            }
        );

        // Polls once per frame; the next step starts only after the flag is set.
        while (!finishedLoad)
            yield return 0;

        // Databaseへのロード開始
        this.ExecuteNextProcess();
    }

    /// <summary>
    /// Initializes the data.
    /// </summary>
    private void InitializeData() 
    {
        Debug.Log("InitializeData");
        DRData.DRDataManager dataManager = DRData.DRDataManager.Instance;

        // Subscribed before initialization starts so that early progress reports reach the gauge;
        // OnSuccessInitializeData removes it.
        dataManager.OnUpdateProgress += this.UpdateProgressDataInitializeDownload;
        StartCoroutine(dataManager.InitializeThreaded(this.OnSuccessInitializeData));

        // 初期化開始
    }

	/// <summary>
	/// Tries the change scene.
	/// </summary>
	private void TryChangeScene() {
        Debug.Log("TryChange Scene");
		StopCoroutine("CheckSoundLoadingProgress");
		// CheckCanChangeScene updates the Sound division each frame until both groups are loaded.
		StartCoroutine(CheckCanChangeScene());
	}
	
    /// <summary>
	/// Checks the sound loading progress.
	/// </summary>
	/// <returns>An IEnumerator.</returns>
	private IEnumerator CheckSoundLoadingProgress()
	{
		SysSound sound = SysGame.Sound;
		bool complete = false;
		do
		{
			// Averages the two sound groups. For example, Common at 1.0 and AssetBundle at 0.5
			// give 0.75.
			float curProgress = sound.GetLoadProgress( "Common", false ) +  sound.GetLoadProgress( "AssetBundle", false );
			curProgress /= 2;
			this.UpdateDivisionProgress( ELoadDivision.Sound, curProgress );
			
			yield return 0;
			
			// Tests the value computed before the yield, so a frame at full progress is reported
			// before the loop ends.
			complete = (curProgress >= 1.0f);
		}
		while (!complete);
	}
	
	/// <summary>
    /// Checks to see if we can change scene.
    /// </summary>
    /// <returns>An IEnumerator.</returns>
    private IEnumerator CheckCanChangeScene()
    {
		SysSound sound = SysGame.Sound;
        bool canChangeScene = true;
		do
		{	
			// Both groups must be loaded. The loop always yields at least once, even if they are
			// already loaded.
			canChangeScene	= sound.IsLoadedSound( "Common" ) && sound.IsLoadedSound( "AssetBundle" );
			float curProgress = sound.GetLoadProgress( "Common", false ) +  sound.GetLoadProgress( "AssetBundle", false );
			curProgress /= 2;
			this.UpdateDivisionProgress( ELoadDivision.Sound, curProgress );
			
			yield return 0;
			
		} while (!canChangeScene);
		
		// 遷移処理
		this.ChangeScene();
    }
	
    private void LobiSignup()
    {
        this.ChangeScene();
    }

    private void ChangeScene()
    {
        // Clears the shared download data before scene selection; ChangeMainScene clears it again
        // through ClearDownloadData.
        DRTemporaryGameData.DownloadData.MasterTableNames = null;
        DRTemporaryGameData.DownloadData.DownloadResources = null;
        DRTemporaryGameData.DownloadData.ServerMasterTableUpdateDict = null;
        DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict = null;
        DRTemporaryGameData.DownloadData.ShouldSoundDownloadResourcesCount = 0;

        // ホームで先読みするパスを、端末に保存したリソース（a/ を除いたバンドル名）と展開した圧縮ファイルの情報ファイルから集める
        List<string> compressInfoFilePathList = new List<string>();
        // Collects the files in each extracted archive folder under FileContentPath, skipping a
        // folder that does not exist.
        foreach (string folder in new string[] { DRResourceConstant.Const.ZIP_STR, DRResourceConstant.Const.TUTORIAL_ZIP_STR })
        {
            if (System.IO.Directory.Exists(SysGame.File.FileContentPath + folder))
            {
                compressInfoFilePathList.AddRange(System.IO.Directory.GetFiles(SysGame.File.FileContentPath + folder));
            }
        }
        DRPreResourceLoadCtrl.Instance.ClearPreLoadWhenHomePathList();
        // The list is cleared first, then refilled from the saved resource keys with the
        // PLATFORM_PATH prefix cut off by length, then from the archive files.
        DRPreResourceLoadCtrl.Instance.CheckPreLoadWhenHomePathList(new List<string>(DRTemporaryGameData.ResourceManifestInfo.SavedFileDict.Keys).ConvertAll(path => path.Substring(DRResourceConstant.Const.PLATFORM_PATH.Length)));
        DRPreResourceLoadCtrl.Instance.CheckPreLoadWhenHomePathListForCompress(compressInfoFilePathList);

        DRData.DRDataTutorial tutorial = DRData.DRDataManager.Instance.MiscManager.Tutorial;
        // An unfinished tutorial takes the tutorial path; every other case goes to
        // ChangeMainScene.
        if (!tutorial.IsFinishedTutorial)
        {
            // 招待を消す
            DRNetworkUtility.Quest.DeleteQuestParams();

            // チュートリアル遷移
            DRBGResourceDownloadManager.Instance.StartDownload();
            // Background downloading is started just before the tutorial scene is set up.
            this.ChangeTutorialScene();
        }
        else
        {
            // pause状態から復帰した時にサーバーの圧縮リソースDLはスキップするちぇっくをいれるため
            DRNetworkUtility.Data.ClearAllCompressCache();
            this.ChangeMainScene();
        }
    }

    private void ChangeTutorialScene()
    {
        DRData.DRDataTutorial tutorial = DRData.DRDataManager.Instance.MiscManager.Tutorial;

        // チュートリアルの最初ならソートを初期化
        if (DRPlayerPrefs.HasKey(DRCommonUIUtility.QuestHelperListSortTypeSaveKey))
        {
            // Both list sort settings are deleted so that the tutorial starts with the default
            // sort.
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.QuestHelperListSortTypeSaveKey);
        }
        if (DRPlayerPrefs.HasKey(DRCommonUIUtility.UnitDataListSortTypeSaveKey))
        {
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.UnitDataListSortTypeSaveKey);
        }

        // シーンの切り替え先が確定
        string nextScene = string.Empty;
        // Progress00 goes to registration, Progress01 to BattleScene and Progress02 to Progress04
        // to MainQuestCategoryScene; any other value leaves nextScene empty, and that is what gets
        // pushed.
        switch (tutorial.TutorialProgress)
        {
            case DRData.ETutorialProgress.Progress00:
                nextScene = "UserDataRegistrationScene";
                break;
            case DRData.ETutorialProgress.Progress01:
                nextScene = "BattleScene";
                break;
            case DRData.ETutorialProgress.Progress02:
                nextScene = "MainQuestCategoryScene";
                break;
            case DRData.ETutorialProgress.Progress03:
                nextScene = "MainQuestCategoryScene";
                break;
            case DRData.ETutorialProgress.Progress04:
                nextScene = "MainQuestCategoryScene";
                break;
            default:
                break;
        }
        
        Debug.Log("jo show NextScene  : " + nextScene);
        DRData.DRDataManager dataManager = DRData.DRDataManager.Instance;
        
        // 現在のクエストをセットしておく
        dataManager.QuestManager.UpdatePlayerCurrentQuest(tutorial.CurrentTutorialQuestId, tutorial.CurrentTutorialQuestRootId);
        
        // チュートリアル用データをセットする
        DRUtility.Data.SetupTutorialDataSystem(tutorial.TutorialProgress, false);
        
        // At Progress01 the gold is forced to 20000 in both the economy data and the prefs.
        if (tutorial.TutorialProgress == DRData.ETutorialProgress.Progress01)
        {
            // サーバーに保存されている値を上書きする
            int goldAmount = INIT_GOLD_VALUE;
            
            DRData.DRDataDictionary<string, string> userGold = new DRData.DRDataDictionary<string, string>();
            userGold.Add("gold_amount", goldAmount.ToString());
            dataManager.EconomyManager.UpdateData("users", DRData.DRDataUserManager.PlayerID, userGold);
            dataManager.EconomyManager.ResetCurrencyParameters();

            DRPlayerPrefs.SetInt("GoldAmount", goldAmount);
        }
        else
        {
            // Later tutorial steps restore the gold saved in prefs, or seed both with 20000 if
            // none is saved.
            if (DRPlayerPrefs.HasKey("GoldAmount"))
            {
                int goldAmount = DRPlayerPrefs.GetInt("GoldAmount");

                DRData.DRDataDictionary<string, string> userGold = new DRData.DRDataDictionary<string, string>();
                userGold.Add("gold_amount", goldAmount.ToString());
                dataManager.EconomyManager.UpdateData("users", DRData.DRDataUserManager.PlayerID, userGold);
            }
            else
            {
                int goldAmount = INIT_GOLD_VALUE;

                DRData.DRDataDictionary<string, string> userGold = new DRData.DRDataDictionary<string, string>();
                userGold.Add("gold_amount", goldAmount.ToString());
                dataManager.EconomyManager.UpdateData("users", DRData.DRDataUserManager.PlayerID, userGold);

                DRPlayerPrefs.SetInt("GoldAmount", goldAmount);
            }
            dataManager.EconomyManager.ResetCurrencyParameters();
        }
        
        
        // 今回は本当に初めてかどうか
        SetupTutorialAssistantUser();
        // Runs after SetupTutorialAssistantUser, before the quest data is rebuilt from the DB and
        // its references linked.
        dataManager.UnitManager.ResetMainParty();
        dataManager.QuestManager.TutorialInitializeFromDB();
        dataManager.QuestManager.TutorialLinkDataReferences();
        
        // 助っ人セットアップ
        DRTemporaryGameData.DRHelperSelectData.SelectPlayerData = DRData.DRDataManager.Instance.UserManager.GetOtherPlayer( 2 );
        
        // チュートリアル遷移
        DRSceneTransCtrl.Inst.PushScene(nextScene, DRFadeManager.FadeType.DarkFade);
    }
    
    private void ChangeMainScene()
    {
        // The main path unlocks these five achievements on every entry.
        DRGpgsUtility.Inst.UnlockAchievement(DRConstant.GpgsAchievementId.ClearBattleFirstTime);
        DRGpgsUtility.Inst.UnlockAchievement(DRConstant.GpgsAchievementId.UnitGrownFirstTime);
        DRGpgsUtility.Inst.UnlockAchievement(DRConstant.GpgsAchievementId.FerverFirstTime);
        DRGpgsUtility.Inst.UnlockAchievement(DRConstant.GpgsAchievementId.EvolvedFirstTime);
        DRGpgsUtility.Inst.UnlockAchievement(DRConstant.GpgsAchievementId.ClearTutorial);
        this.ClearDownloadData();

        // The schedule built here is consumed from the front by each scene push below.
        DRTemporaryGameData.SceneSchedule.Scenes = this.GetBasicTransSceneNames();
        // DRBattleResumeManager．全て クエスト復帰情報の更新後に呼んでください。
        DRTemporaryGameData.SceneSchedule.QuestResumeState = this.GetBattleResumeState();

        // A fresh queue is built on each entry, and exactly three processes are queued in every
        // branch.
        this.TerminationProcesses = new Queue<System.Action>();

        // Resumable resumes the quest and then opens the check scene. GateCleared and None send
        // feedback and item disposal, then go home. Any other state sends both, then opens the
        // check scene.
        if (DRTemporaryGameData.SceneSchedule.QuestResumeState == DRConstant.EQuestResumeState.Resumable)
        {
            // 復帰可能状態なら復帰処理準備
            this.TerminationProcesses.Enqueue(this.StartBattleResumePrepare);
            this.TerminationProcesses.Enqueue(this.ChangeBattleSaveDataCheckScene);
        }
        else if (DRTemporaryGameData.SceneSchedule.QuestResumeState == DRConstant.EQuestResumeState.GateCleared)
        {
            // ゲートクリア済みならパーティフィードバック、消費アイテム送信の後で、ゲート選択画面を開く
            this.TerminationProcesses.Enqueue(this.StartPartyFeedback);
            this.TerminationProcesses.Enqueue(this.StartConsumeBattleItem);
            this.TerminationProcesses.Enqueue(this.ChangeHomeScene);
        }
        else if (DRTemporaryGameData.SceneSchedule.QuestResumeState != DRConstant.EQuestResumeState.None)
        {
            // クエスト情報異常ならフィードバック送信だけして、バトルセーブデータチェックシーンを開く
            this.TerminationProcesses.Enqueue(this.StartPartyFeedback);
            this.TerminationProcesses.Enqueue(this.StartConsumeBattleItem);
            this.TerminationProcesses.Enqueue(this.ChangeBattleSaveDataCheckScene);
        }
        else
        {
            // それ以外ならフィードバック送信だけして、ゲート選択画面を開く
            this.TerminationProcesses.Enqueue(this.StartPartyFeedback);
            this.TerminationProcesses.Enqueue(this.StartConsumeBattleItem);
            this.TerminationProcesses.Enqueue(this.ChangeHomeScene);
        }

        // Starts the chain; each queued network call runs the next item on success.
        this.ExecuteNextTerminationProcess();
    }

    private void ClearDownloadData()
    {
        DRTemporaryGameData.DownloadData.MasterTableNames = null;
        DRTemporaryGameData.DownloadData.DownloadResources = null;
        DRTemporaryGameData.DownloadData.ServerMasterTableUpdateDict = null;
        DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict = null;
        DRTemporaryGameData.DownloadData.ShouldSoundDownloadResourcesCount = 0;
    }

    private Queue<string> GetBasicTransSceneNames()
    {
        Queue<string> sceneNames = new Queue<string>();

        // Fixed order: login board bonus, total login bonus, helper history if any assist count is
        // positive, then always NoticeInformationScene.
        if (DRTemporaryGameData.BonusData.GotLoginBoardBonus)
        {
            sceneNames.Enqueue("LoginBonusScene");
        }
        if (DRTemporaryGameData.BonusData.GotLoginTotalBonus)
        {
            sceneNames.Enqueue("TotalLoginBonusScene");
        }
        // 助っ人貸し出し報酬、返却報酬があるなら助っ人履歴を経てからお知らせ情報を開く
        if (DRTemporaryGameData.BonusData.AssistFriendCount > 0 || DRTemporaryGameData.BonusData.AssistOtherCount > 0)
        {
            sceneNames.Enqueue("HelperHistoryScene");
        }
        
        sceneNames.Enqueue("NoticeInformationScene");
        return sceneNames;
    }

    private DRConstant.EQuestResumeState GetBattleResumeState()
    {
		// ★CacheGcpQuestParametersの後にメインシーン遷移に入る。次シーンへの情報渡しは一律ここで行う。

		DRConstant.EQuestResumeState gcpQuestResumeState = DRNetworkUtility.Quest.GetQuestResumeNetworkState();

        // A cleared state from the network is returned without consulting local resume data.
        if (gcpQuestResumeState == DRConstant.EQuestResumeState.Cleared || gcpQuestResumeState == DRConstant.EQuestResumeState.GateCleared)
        {
            // クリア完了状態ならそのまま
            return gcpQuestResumeState;
        }

        DRConstant.EQuestResumeState devBattleResumeState = DRConstant.EQuestResumeState.None;

        // A version-up check wins over a matching local resume, which wins over a server-only
        // Resumable.
        if (DRBattleResumeManager.IsBattleResumeVersionUp)
        {
            devBattleResumeState = DRConstant.EQuestResumeState.VersionUp;
        }
        else if (DRBattleResumeManager.IsExists && DRBattleResumeManager.IsSameBattleResumeKey)
        {
            devBattleResumeState = DRConstant.EQuestResumeState.Resumable;
        }
        else if (gcpQuestResumeState == DRConstant.EQuestResumeState.Resumable)
        {
            // The server reports the quest as resumable, but local data is missing or its key does
            // not match.
            devBattleResumeState = DRConstant.EQuestResumeState.BrokenBattleData;
        }

        DRConstant.EQuestResumeState resultState = DRConstant.EQuestResumeState.None;
        // Resumable needs both sides to agree; otherwise any other non-None network state wins,
        // then a non-None local state. For example, network Resumable with local VersionUp gives
        // VersionUp.
        if (gcpQuestResumeState == DRConstant.EQuestResumeState.Resumable && devBattleResumeState == DRConstant.EQuestResumeState.Resumable)
        {
            resultState = DRConstant.EQuestResumeState.Resumable;
        }
        else if (gcpQuestResumeState != DRConstant.EQuestResumeState.Resumable && gcpQuestResumeState != DRConstant.EQuestResumeState.None)
        {
            resultState = gcpQuestResumeState;
        }
        else if (devBattleResumeState != DRConstant.EQuestResumeState.Resumable && devBattleResumeState != DRConstant.EQuestResumeState.None)
        {
            resultState = devBattleResumeState;
        }

        return resultState;
    }

    private void ExecuteNextTerminationProcess()
    {
        // With the queue drained, the home scene is opened.
        if (this.TerminationProcesses.Count == 0)
        {
            this.ChangeHomeScene();
        }
        else
        {
            System.Action process = this.TerminationProcesses.Dequeue();
            process();
        }
    }

    private void StartBattleResumePrepare()
    {
        // クエスト開始ネット送受信
        DRPutQuestPrepareNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutQuestPrepare, IgnoreCommunincationWaitPopUp: false) as DRPutQuestPrepareNetworkCtrl;

        // 成功した時の処理
        DRNetworkEventQuestResume networkEventQuestResume = new DRNetworkEventQuestResume();
        // On failure the chain stops, and the reported state goes to the check scene.
        networkEventQuestResume.OnSuccess = this.ExecuteNextTerminationProcess;
        networkEventQuestResume.OnFailed = this.OnFailedBattleResumePrepare;

        networkCtrl.Init(networkEventQuestResume);
    }

    private void StartPartyFeedback()
    {
        // クエスト開始ネット送受信
        DRPostUserPartyFeedbackNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostUserPartyFeedback, IgnoreCommunincationWaitPopUp: false) as DRPostUserPartyFeedbackNetworkCtrl;

        // 成功した時の処理
        DRNetworkEventDefault networkEventFeedback = new DRNetworkEventDefault();
        // Only success is wired, so the chain advances only when the request succeeds.
        networkEventFeedback.OnSuccess = this.ExecuteNextTerminationProcess;

        networkCtrl.Init(networkEventFeedback);
    }

    private void StartConsumeBattleItem()
    {
        // クエスト開始ネット送受信
        DRPostUserBattleItemDisposalNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostUserBattleItemDisposal, IgnoreCommunincationWaitPopUp: false) as DRPostUserBattleItemDisposalNetworkCtrl;

        // 成功した時の処理
        DRNetworkEventDefault networkEventConsume = new DRNetworkEventDefault();
        // Only success is wired, so the chain advances only when the request succeeds.
        networkEventConsume.OnSuccess = this.ExecuteNextTerminationProcess;

        networkCtrl.Init(networkEventConsume);
    }

    private void OnFailedBattleResumePrepare(DRConstant.EQuestResumeState state)
    {
        DRTemporaryGameData.SceneSchedule.QuestResumeState = state;
        this.ChangeBattleSaveDataCheckScene();
    }

    private void ChangeBattleSaveDataCheckScene()
    {
        // バトルセーブデータチェックシーンへ遷移する
        DRTemporaryGameData.SceneSchedule.Scenes.Enqueue("BattleSaveDataCheckScene");
        // The check scene is appended after the scheduled scenes, and the head is pushed. With no
        // bonuses the schedule is NoticeInformationScene then BattleSaveDataCheckScene, so
        // NoticeInformationScene is shown first.
        DRSceneTransCtrl.Inst.PushScene(DRTemporaryGameData.SceneSchedule.Scenes.Dequeue(), DRFadeManager.FadeType.DarkFade);
    }

    private void ChangeHomeScene()
    {
        DRNetworkUtility.Quest.DeleteQuestParams();

        // 通知で遷移先が指定されていればそちらへ遷移する
        string pushSceneName = GARVONO.JALMEVIONotificationScript.PushSceneName;
        // A scene set by a notification replaces HomeScene, and it is cleared so it is used once.
        if (pushSceneName != string.Empty)
        {
            GARVONO.JALMEVIONotificationScript.PushSceneName = string.Empty;
            DRTemporaryGameData.SceneSchedule.Scenes.Enqueue(pushSceneName);
        }
        else
        {
            DRTemporaryGameData.SceneSchedule.Scenes.Enqueue("HomeScene");
        }
        // As with the check scene, the head of the schedule is pushed, and the appended scene
        // comes last.
        DRSceneTransCtrl.Inst.PushScene(DRTemporaryGameData.SceneSchedule.Scenes.Dequeue(), DRFadeManager.FadeType.DarkFade);
    }
    
    private bool HadCompressResources()
    {
        // With no download list there is nothing to check, so the result is false.
        if (DRTemporaryGameData.DownloadData.DownloadResources == null)
        {
            return false;
        }
        
        foreach (string assetPath in DRTemporaryGameData.DownloadData.DownloadResources.Keys)
        {
            // True as soon as any download key ends in ".zip".
            if (assetPath.EndsWith(".zip"))
            {
                return true;
            }
        }
        
        return false;
    }
    
    // 助っ人貸し出しユーザーのデータ
    private void SetupTutorialAssistantUser()
    {
        DRData.DRDataUserManager userManager = DRData.DRDataManager.Instance.UserManager;

		// ダミーユーザーをリストに入れておいてLoadをtrue
		DRData.DRDataDictionary<bool, List<long>> assistOther = new DRData.DRDataDictionary<bool, List<long>>();
		List<long> dummyOtherId = new List<long>();
		// Id 2 is the one dummy assist user, the same id that ChangeTutorialScene passes to
		// GetOtherPlayer for the helper.
		dummyOtherId.Add( 2 );
		assistOther.Add( true, dummyOtherId );
		assistOther.Add( false, new List<long>() );
		
		// ユーザー0人をリストに入れておいてLoadをtrue
		DRData.DRDataDictionary<bool, List<long>> assistFriend = new DRData.DRDataDictionary<bool, List<long>>();
		assistFriend.Add( true, new List<long>() );
		assistFriend.Add( false, new List<long>() );
		
        // 送信クエリでトランザクションまとめたので助っ人貸しだしユーザーのロードに成功した時だけDBに保存。
		userManager.SetAssistUser( assistFriend, assistOther );
	}
    
    // ロード開始
	private void LoadSound()
	{
		// Guards against the two paths that can start sound loading.
		if (this.TryLoadedSound)
		{
			return;
		}
		
		// When additional sound paths exist, they are copied into an array and registered before
		// the AssetBundle group is loaded.
		if (DRTemporaryGameData.AddSoundData.AddSoundPathList.Count != 0)
		{
			string[] soundList = new string[DRTemporaryGameData.AddSoundData.AddSoundPathList.Count];
			for (var i = 0; i < soundList.Length; i++)
			{
				soundList[i] = DRTemporaryGameData.AddSoundData.AddSoundPathList[i];
			}
			
			SysGame.Sound.SetAssetBundleList(soundList);
		}
		// The progress coroutine is started before LoadSound("AssetBundle"), so the Sound division
		// is tracked from the first frame.
		StartCoroutine(CheckSoundLoadingProgress());
		SysGame.Sound.LoadSound("AssetBundle");
		this.TryLoadedSound = true;
	}
}
