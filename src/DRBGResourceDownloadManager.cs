/*
 * Runs a background resource download as a chain of phases: wait until the update check may start,
 * run the manifest check, wait until the downloader is idle, download the paths the check
 * reported, then complete. CurrentPhase doubles as an index into the start and stop delegate lists
 * built in Awake. ExecuteNextProcess moves it one step forward and runs that step's start handler,
 * and coroutines or success callbacks call it again to continue. StopDownload runs the current
 * phase's stop handler and steps the phase back so a later StartDownload repeats it, then waits
 * for both services to go idle before firing queued callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リソースダウンロードの仕組みを持つ.
/// </summary>
public class DRBGResourceDownloadManager : MonoBehaviour
{
    private delegate void Process();
    #region ===== Constants =====
    /// <summary>
    /// 段階内容.
    /// </summary>
    public enum EPhase
    {
        /// <summary>静止.</summary>
        Rest = -1,
        /// <summary>ダウンロード情報の取得待ち.</summary>
        WaitManifestCheck = 0,
        /// <summary>ダウンロード情報の取得中.</summary>
        ManifestCheck,
        /// <summary>ダウンロード待機中.</summary>
        WaitDownload,
        /// <summary>ダウンロード中.</summary>
        Downloading,
        /// <summary>完了.</summary>
        Complete,
    }


    /// <summary>
    /// 段階開始の時に呼ばれるデリゲート.
    /// </summary>
    private List<Process> ProcessStartList = null;

    /// <summary>
    /// 段階終了の時に呼ばれるデリゲート.
    /// </summary>
    private List<Process> ProcessStopList = null;

    /// <summary>
    /// ダウンロード実行中かどうか.
    /// </summary>
    private bool Run = false;

    /// <summary>
    ///　停止時に呼ぶコールバック.
    /// </summary>
    private Action StopCallbackAction = null;
    #endregion


    #region ===== Properties =====
    /// <summary>
    /// 現在の進行段階.
    /// </summary>
    public EPhase CurrentPhase { get; private set; }
    #endregion


    #region ===== Singleton ダウンロードマネージャを扱うクラス.=====
    /// <summary>
    /// Set on first Instance access by adding the component to DRSceneManager.Inst's GameObject
    /// rather than creating a new one.
    /// </summary>
    private static DRBGResourceDownloadManager _instance = null;

    /// <summary>
    /// シーン遷移で非破棄.
    /// </summary>
    /// <value>The instance.</value>
    public static DRBGResourceDownloadManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = DRSceneManager.Inst.gameObject.AddComponent<DRBGResourceDownloadManager>();
            }
            return _instance;
        }
    }
    #endregion


    #region ===== MonoBehaviour =====
    /// <summary>
    /// The lists are filled in EPhase order so a list index equals a phase value: start indices 0
    /// to 4 run WaitManifestCheck through Complete, while the stop list has four entries, leaving
    /// Complete with no stop handler.
    /// </summary>
    private void Awake()
    {
        Run = false;
        CurrentPhase = EPhase.Rest;

        // Startのリスト
        ProcessStartList = new List<Process>();
        ProcessStartList.Add(StartManifestCheckWait);
        ProcessStartList.Add(StartManifestCheck);
        ProcessStartList.Add(StartFileDownloadWait);
        ProcessStartList.Add(StartFileDownload);
        ProcessStartList.Add(Complete);

        // Stopのリスト
        ProcessStopList = new List<Process>();
        ProcessStopList.Add(StopManifestCheckWait);
        ProcessStopList.Add(StopManifestCheck);
        ProcessStopList.Add(StopFileDownloadWait);
        ProcessStopList.Add(StopFileDownload);
    }
    #endregion


    #region ===== 公開関数 =====

    /// <summary>
    /// ダウンロード開始.
    /// </summary>
    public void StartDownload()
    {
        PrintDebugLog("Start internal Download.");
        // From Rest (-1) the next phase is 0, so the first call begins with the WaitManifestCheck
        // coroutine.
        if (!Run)
        {
            ExecuteNextProcess();
            Run = true;
        }
    }

    /// <summary>
    /// ダウンロード停止.
    /// </summary>
    /// <param name="callback">コールバック</param>
    public void StopDownload(Action callback = null)
    {
        PrintDebugLog("Stop internal Download.");
        // Callbacks pile up across calls, even when nothing is running; WaitStop fires them
        // together once and clears them.
        StopCallbackAction += callback;

        if (Run)
        {
            StopCurrentProcess();
            Run = false;
        }

        // Restarting by name keeps a single WaitStop polling however often StopDownload is called;
        // a coroutine started with a string can be stopped with the same string.
        StopCoroutine("WaitStop");
        StartCoroutine("WaitStop");
    }
    #endregion


    #region ===== 内部関数 =====

    /// <summary>
    /// 現在のプロセスを中断するメソッドを実行する.
    /// </summary>
    private void StopCurrentProcess()
    {
        PrintDebugLog("StopCurrentProcess [ " + CurrentPhase + " ]");

        // 停止処理が登録されている段階だったら、ダウンロード系であると見て停止.
        if (CurrentPhase >= EPhase.WaitManifestCheck &&
            (int)CurrentPhase < ProcessStopList.Count)
        {
            // Rest and Complete fall outside the stop list and are left untouched. Example:
            // stopping during Downloading (3) runs StopFileDownload and steps back to WaitDownload
            // (2), so the next ExecuteNextProcess restarts the download itself; stopping during
            // WaitManifestCheck (0) returns to Rest.
            ProcessStopList[ (int)CurrentPhase ].Invoke();

            // 実行前の時点まで戻しておく.
            CurrentPhase--;
        }
    }

    /// <summary>
    /// 次の段階に進むメソッドの実行.
    /// </summary>
    private void ExecuteNextProcess()
    {
        // Example: from ManifestCheck (1) the next phase is 2, WaitDownload; from Complete (4) the
        // value 5 equals the list count, so Complete runs instead and CurrentPhase stays as it is.
        int nextPhase = (int)CurrentPhase + 1;
        if (( nextPhase >= (int)EPhase.WaitManifestCheck) &&
            (nextPhase < ProcessStartList.Count))
        {
            CurrentPhase++;
            ProcessStartList[ (int)CurrentPhase ].Invoke();
        }
        else
        {
            // 強制的に終了扱いにして、あったかもしれない終了処理を実行しておく.
            Complete();
        }
    }

    // ---------- StartProcess関連 -----------
    private void StartManifestCheckWait()
    {
        //ダウンロード可能判定待ちに入る.
        StartCoroutine("WaitManifestCheck");
    }

    private void StopManifestCheckWait()
    {
        StopCoroutine("WaitManifestCheck");
    }

    private void StartManifestCheck()
    {
        //ダウンロード可能判定をとる.
        DRResourceUpdateCheck.Instance.StartCheck(OnSuccessManifestCheck, true);
    }

    private void StopManifestCheck()
    {
        //ダウンロード可能判定行為を中止.
        DRResourceUpdateCheck.Instance.StopCheck();
    }

    private void StartFileDownloadWait()
    {
        StartCoroutine("WaitDownload");
    }

    private void StopFileDownloadWait()
    {
        StopCoroutine("WaitDownload");
    }

    private void StartFileDownload()
    {
        DRResourceDownloadManager.Instance.StartDownload(DRResourceUpdateCheck.Instance.ShouldDLPaths, null, null, null, OnSuccessDownload, true);
    }

    private void StopFileDownload()
    {
        DRResourceDownloadManager.Instance.StopDownload();
    }

    /// <summary>
    /// Clears only the run flag; CurrentPhase keeps its last value.
    /// </summary>
    private void Complete()
    {
        Run = false;
    }

    // ----------- コールバック -----------
    private void OnSuccessManifestCheck()
    {
        int amount = DRResourceUpdateCheck.Instance.ShouldDLPaths != null ? DRResourceUpdateCheck.Instance.ShouldDLPaths.Count : 0;

        // With nothing to download the run ends while CurrentPhase stays at ManifestCheck.
        if ((DRResourceUpdateCheck.Instance.ShouldDLPaths == null) || (DRResourceUpdateCheck.Instance.ShouldDLPaths.Count == 0))
        {
            //ダウンロードするファイルなし、完了扱い
            Complete();
        }
        else
        {
            //アイテムが存在しているので、ダウンロード進行へ.
            if (CurrentPhase == EPhase.ManifestCheck)
            {
                // A result arriving after a stop has moved CurrentPhase back fails this test and
                // is dropped.
                ExecuteNextProcess();
            }
        }
    }

    //ダウンロード完了したとき.
    private void OnSuccessDownload()
    {
        PrintDebugLog("Success internal download.");
        if (CurrentPhase == EPhase.Downloading)
        {
            ExecuteNextProcess();
        }
    }
    #endregion


    #region ===== IEnumerator =====

    /// <summary>
    /// マニフェストチェック完了を待つ.
    /// </summary>
    private IEnumerator WaitManifestCheck()
    {
        // Polled once per frame; when the check becomes available the chain moves on to
        // ManifestCheck.
        while (!DRResourceUpdateCheck.Instance.CanStartDownload())
        {
            yield return 0;
        }

        ExecuteNextProcess();
    }

    /// <summary>
    /// ダウンロード完了を待つ.
    /// </summary>
    private IEnumerator WaitDownload()
    {
        while (DRResourceDownloadManager.Instance.IsDownloading())
        {
            yield return 0;
        }

        ExecuteNextProcess();
    }

    /// <summary>
    /// 確実に停止しているかを待つ.
    /// </summary>
    private IEnumerator WaitStop()
    {
        var isDownloadable = false;

        while (!isDownloadable)
        {
            // The yield follows the test, so even when both are already idle the callbacks run no
            // sooner than the next frame.
            isDownloadable = DRResourceUpdateCheck.Instance.CanStartDownload() &&
                             !DRResourceDownloadManager.Instance.IsDownloading();

            yield return 0;
        }

        // コールバック設定があれば呼んで、設定を破棄.
        if (StopCallbackAction != null)
        {
            StopCallbackAction();
            StopCallbackAction = null;
        }

        PrintDebugLog("Finish WaitStop");
    }
    #endregion

    /// <summary>
    /// The body is empty, so log calls in this class have no effect.
    /// </summary>
    private void PrintDebugLog(string log)
    {
    }
}
