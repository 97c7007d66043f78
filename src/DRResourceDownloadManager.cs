/*
 * Downloads a list of resource files one at a time, stores each one through DRResourceSave, and
 * records every stored file in a manifest. StartDownload or the separate-download coroutine fills
 * WaitDownloads. Next moves the head entry into CurrentDLDictionary, keyed by its full URL, and
 * hands it to DRResourceHttpDownload. A finished download moves to WaitDecompressDictionary, keyed
 * by save path, while the next download starts. A finished save updates the manifests and runs the
 * per-file callbacks. CheckAllDownloadAndDecompressFinished ends the run when all three
 * collections are empty, or at the next check after StopDownload, and then fires the run's
 * OnSuccess once.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// User can download files, check the download progress progress, and storage bu this manager.
/// </summary>
public class DRResourceDownloadManager : MonoBehaviour
{
    /// <summary>
    /// One queued file. DLFilePath is the server-relative path that Next appends to the URL.
    /// SaveFilePath is the path the save layer writes under and also the manifest key. Both
    /// callbacks run after a successful save.
    /// </summary>
    public class DRDLData
    {
        public string DLFilePath;

        public string SaveFilePath;

        public System.Action OnSuccessPerFile;

        /// <summary>
        /// Receives a shared builder that holds SaveFilePath. The builder is refilled for every
        /// later file, so a callback that keeps the path must copy it with ToString.
        /// </summary>
        public System.Action<System.Text.StringBuilder> OnSuccessPerFileWithPath;

        public DRDLData(string dlFilePath, string saveFilePath, System.Action onSuccessPerFile,
            System.Action<System.Text.StringBuilder> onSuccessPerFileWithPath = null)
        {
            DLFilePath = dlFilePath;

            SaveFilePath = saveFilePath;

            OnSuccessPerFile = onSuccessPerFile;

            OnSuccessPerFileWithPath = onSuccessPerFileWithPath;
        }
    }

    private static readonly string RESOURCE_PATH = "custom_assets/";

    /// <summary>
    /// Entries not yet fully saved, in download order. An entry leaves only when its download
    /// succeeds, and it returns to the end when its save fails.
    /// </summary>
    private List<DRDLData> WaitDownloads = new List<DRDLData>();
    /// <summary>
    /// Entries whose HTTP transfer is running, keyed by the full URL built in Next, because
    /// DRResourceHttpDownload reports results by URL.
    /// </summary>
    private Dictionary<string, DRDLData> CurrentDLDictionary = new Dictionary<string, DRDLData>();
    /// <summary>
    /// Downloaded entries whose save or unzip is running, keyed by SaveFilePath, because
    /// DRResourceSave reports results by save path.
    /// </summary>
    private Dictionary<string, DRDLData> WaitDecompressDictionary = new Dictionary<string, DRDLData>();

    public delegate void OnProgressPerFile(float rate);
    private OnProgressPerFile OnProgress;
    private System.Action OnSuccess;
    /// <summary>
    /// Manifest of stored files, mapping save path to download path. It refers to SavedFileDict for
    /// StartDownload and to NowDownloadedManifest for separate downloads, and it is assigned to
    /// SavedFileDict when a run ends.
    /// </summary>
    private Dictionary<string, string> DownloadedPaths;

    /// <summary>
    /// When true, failures retry at once through Next and no connection or error pop-ups are shown.
    /// </summary>
    private bool IsInternalDownload;

    /// <summary>
    /// Set by StopDownload. It makes the next CheckAllDownloadAndDecompressFinished end the run
    /// even with work pending.
    /// </summary>
    private bool IsOrderedStop;

    private DRResourceHttpDownload HttpDownload;

    private DRResourceSave ResourceSave;

    //애니메이션 파이롤의 LatestVersion 체크전 리소스을 다운로드 하는 경우
    private bool _isRunDownloadForSeparateStarter = false;
    private List<DRDLData> _downloadForSeparateList = new List<DRDLData>();
    private System.Text.StringBuilder _tmpStrBuilder = new System.Text.StringBuilder();
    private System.Text.StringBuilder DLPathBuilder = new System.Text.StringBuilder();

    /// <summary>
    /// Caps both the number of entries Next keeps in flight and, through Awake, the connection
    /// limit of System.Net.ServicePointManager.
    /// </summary>
    private readonly int MAX_MULTITHREAD_DOWNLOAD_NUM = 1;

    /// <summary>
    /// Root of every download URL. Next appends the current language, "/resources/" and the entry's
    /// DLFilePath to it.
    /// </summary>
    public string BaseURL
    {
        get
        {
            return WWWTemplete.resourceUrl + RESOURCE_PATH;
        }
    }

    #region Main
    /// <summary>
    /// 스크립트가 인스턴스화 되는 순간 호출되는 유니티의 함수. 최초 한번만 실행됨.
    /// 주로 초기화용으로 이용.
    /// </summary>
    public void Awake()
    {
        // 동접 수
        System.Net.ServicePointManager.DefaultConnectionLimit = MAX_MULTITHREAD_DOWNLOAD_NUM;

        // The transport and save helpers live on the same GameObject and report back through
        // callbacks passed on each call.
        HttpDownload = gameObject.AddComponent<DRResourceHttpDownload>();
        ResourceSave = gameObject.AddComponent<DRResourceSave>();
    }

    /// <summary>
    /// Moves an entry from download to save. It leaves WaitDownloads so that a later Next does not
    /// fetch it again, and it is keyed by save path so that OnSuccessSave or OnFailedSave can find
    /// it.
    /// </summary>
    private void OnSuccessDownload(byte[] data, string dlFilePath)
    {
        DRDLData dlData = null;
        if (CurrentDLDictionary.TryGetValue(dlFilePath, out dlData))
        {
            WaitDecompressDictionary.Add(dlData.SaveFilePath, dlData);
            CurrentDLDictionary.Remove(dlFilePath);
            WaitDownloads.Remove(dlData);
            ResourceSave.Save(data, dlData.SaveFilePath,
                              OnSuccessSave, OnFailedSave, OnProgressSave);
        }
        // Runs after Save, so the next transfer overlaps this entry's save. For a non-zip path,
        // Save has already reported through OnSuccessSave before this call.
        Next();
    }
    /// <summary>
    /// Internal downloads retry silently through Next. Otherwise the pop-up's retry button calls
    /// Retry. The failed entry leaves CurrentDLDictionary and stays in WaitDownloads, so Next starts
    /// it again.
    /// </summary>
    private void OnFailedDownload(DRConstant.EDownloadResultType failType, string dlFilePath)
    {
        DRDLData dlData = null;
        if (CurrentDLDictionary.TryGetValue(dlFilePath, out dlData))
        {
            CurrentDLDictionary.Remove(dlFilePath);
        }

        if (IsInternalDownload)
        {
            Retry();
        }
        else if (dlData != null)
        {
            // The pop-up gets the relative DLFilePath rather than the URL, so CreateErrorCode
            // classifies by that path.
            CreateErrorPopUp(failType, dlData.DLFilePath);
        }
    }

    private void OnProgressDownload(float progress)
    {
        if (OnProgress == null)
        {
            return;
        }

        // Halves the transfer progress so that save progress, mapped by OnProgressSave, fills the
        // upper half. For example, 0.4 becomes 0.2.
        OnProgress(0.5f * progress);
    }

    /// <summary>
    /// 오프라인 호출
    /// </summary>
    private void OnDisconnect()
    {
        // Internal runs show no connection pop-up. DRResourceHttpDownload keeps waiting for the
        // connection either way.
        if (IsInternalDownload)
        {
            return;
        }

        DRCommunicationPopUpUtility.Inst.CreateConnectionRetryPopUp();
    }

    /// <summary>
    /// 온라인 호출
    /// </summary>
    private void OnReconnect()
    {
        if (IsInternalDownload)
        {
            return;
        }

        DRCommunicationPopUpUtility.Inst.CloseConnectionRetryPopUp();
    }

    /// <summary>
    /// Runs from DRResourceSave when a save ends. A save path that is not found, such as one
    /// already cleared by a finished run, only triggers the completion check.
    /// </summary>
    private void OnSuccessSave(string savePath, List<string> fileList)
    {
        DRDLData dlData = null;

        if (WaitDecompressDictionary.TryGetValue(savePath, out dlData))
        {
            if (savePath.EndsWith(".zip"))
            {
                SaveCompressFileInfo(savePath, fileList);
            }

            // Remove before Add replaces an existing entry, because Dictionary.Add throws on a
            // duplicate key.
            DRTemporaryGameData.Resource.NowDownloadedManifest.Remove(dlData.SaveFilePath);
            DRTemporaryGameData.Resource.NowDownloadedManifest.Add(dlData.SaveFilePath, dlData.DLFilePath);

            DownloadedPaths.Remove(dlData.SaveFilePath);
            DownloadedPaths.Add(dlData.SaveFilePath, dlData.DLFilePath);
            // SaveManifest rethrows write errors. Such an error stops this method before the
            // callbacks run and before the entry leaves WaitDecompressDictionary.
            SaveManifest();

            if (dlData.OnSuccessPerFile != null)
            {
                dlData.OnSuccessPerFile();
            }

            if (dlData.OnSuccessPerFileWithPath != null)
            {
                _tmpStrBuilder.Length = 0;
                _tmpStrBuilder.Append(dlData.SaveFilePath);
                dlData.OnSuccessPerFileWithPath(_tmpStrBuilder);
            }

            // Until this removal, IsDownloading reports true, including while the callbacks above
            // run.
            WaitDecompressDictionary.Remove(savePath);
        }

        // Also runs for save paths that are not found, so a stop ordered during a save ends the
        // run here.
        CheckAllDownloadAndDecompressFinished();
    }

    private void OnFailedSave(DRConstant.EDownloadResultType failType, string savePath)
    {
        DRDLData dlData = null;
        if (WaitDecompressDictionary.TryGetValue(savePath, out dlData))
        {
            // Back in WaitDownloads, so Next downloads and saves it again.
            WaitDecompressDictionary.Remove(savePath);
            WaitDownloads.Add(dlData);
        }

        // Next starts from the head of WaitDownloads, so the re-queued entry is fetched after any
        // entries ahead of it.
        if (IsInternalDownload)
        {
            Retry();
        }
        else if (dlData != null)
        {
            CreateErrorPopUp(failType, dlData.DLFilePath);
        }
    }

    private void OnProgressSave(float progress)
    {
        if (OnProgress == null)
        {
            return;
        }

        // Maps save progress into the upper half. For example, 0.6 becomes 0.8.
        OnProgress(0.5f + 0.5f * progress);
    }

    #endregion Main

    #region Public

    private static DRResourceDownloadManager _instance;
    /// <summary>
    /// Created on first use as a component on DRSceneManager.Inst's GameObject. Awake then adds the
    /// helpers to that same object.
    /// </summary>
    public static DRResourceDownloadManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = DRSceneManager.Inst.gameObject.AddComponent<DRResourceDownloadManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Ignored while a transfer or save is in flight. Keys of downloadFileList are save paths and
    /// values are download paths read as strings. Keys already in SavedFileDict are skipped. Keys
    /// containing "sound" get onSuccessSoundFile and the others get onSuccessPerFile.
    /// </summary>
    public void StartDownload(Dictionary<string, object> downloadFileList, OnProgressPerFile onProgress, System.Action onSuccessPerFile,
        System.Action onSuccessSoundFile,
        System.Action onSuccess, bool isInternalDownload = false)
    {
        if (IsDownloading()) return;

        OnProgress = onProgress;
        OnSuccess = onSuccess;
        IsInternalDownload = isInternalDownload;
        IsOrderedStop = false;

        DownloadedPaths = DRTemporaryGameData.ResourceManifestInfo.SavedFileDict;
        List<DRDLData> waitDownloadsBuff = new List<DRDLData>();
        DRDLData nowDLData = null;
        foreach (var key in downloadFileList.Keys)
        {
            if (DownloadedPaths.ContainsKey(key))
            {
                continue;
            }

            System.Action nextAction = null;

            if (key.Contains("sound"))
            {
                nextAction = onSuccessSoundFile;
            }
            else
            {
                nextAction = onSuccessPerFile;
            }

            nowDLData = new DRDLData(downloadFileList[key] as string, key, nextAction);

            // Zip entries go to the front, so every archive downloads before plain files, in the
            // reverse of their dictionary order. For example, keys a.zip, b.png, c.zip give c.zip,
            // a.zip, b.png.
            if (key.EndsWith(".zip"))
            {
                waitDownloadsBuff.Insert(0, nowDLData);
            }
            else
            {
                waitDownloadsBuff.Add(nowDLData);
            }
        }
        // Replaces any entries left from an earlier run, including stopped or failed ones.
        WaitDownloads = new List<DRDLData>(waitDownloadsBuff);

        // With nothing to fetch, Next ends the run at once and calls onSuccess.
        Next();
    }

    /// <summary>
    /// 다운로드 도우미 - 실행중인 다른 다운로드와 무관하게 개별적으로 다운로드 하기때문에 순차적으로 다운로드 된다
    /// </summary>
    /// <param name="path"> assetbundle path </param>
    /// <param name="onCallWhenFinished"> when the download work is completed, call </param>
    public void StartDownloadForSeparate(string path, System.Action<System.Text.StringBuilder> onCallWhenFinished)
    {
        //이미 목록에 추가된 경로인지 비교
        if (_downloadForSeparateList.Find((v) => v.SaveFilePath == path) != null)
        {
            return;
        }

        // The URL is looked up in ResourcesManifest by save path and becomes the entry's
        // DLFilePath.
        string url = DRTemporaryGameData.Resource.ResourcesManifest.DRGetValue(path, true).ToString();

        _downloadForSeparateList.Add(new DRDLData(url, path, null, onCallWhenFinished));

        if (!_isRunDownloadForSeparateStarter)
        {
            _isRunDownloadForSeparateStarter = true;
            // Only one starter coroutine runs at a time; later calls just append to the list it
            // drains.
            StartCoroutine("DownloadStarterForSeparate");
        }
    }

    /// <summary>
    /// Each frame, once WaitDownloads is empty, switches the manager to internal mode with no
    /// progress callback and with NowDownloadedManifest as the manifest, then feeds it the next
    /// queued path. The flag clears when the list empties, which can happen while the last file is
    /// still downloading or saving.
    /// </summary>
    private System.Collections.IEnumerator DownloadStarterForSeparate()
    {
        while (_downloadForSeparateList.Count > 0)
        {
            if (WaitDownloads.Count == 0)
            {
                IsInternalDownload = true;
                IsOrderedStop = false;
                OnProgress = null;
                DownloadedPaths = DRTemporaryGameData.Resource.NowDownloadedManifest;

                WaitDownloads.Add(_downloadForSeparateList[0]);
                _downloadForSeparateList.RemoveAt(0);

                Next();
            }
            yield return 0;
        }

        _isRunDownloadForSeparateStarter = false;
    }

    /// <summary>
    /// Drops every queued separate download except the head entry. An empty list is left alone.
    /// </summary>
    public void ClearDownloadList()
    {
        if (_downloadForSeparateList.Count <= 0)
        {
            return;
        }

        DRDLData firstItem = _downloadForSeparateList[0];
        _downloadForSeparateList.Clear();

        _downloadForSeparateList.Add(firstItem);
    }

    /// <summary>
    /// Counts only transfers and saves in flight. Entries waiting in WaitDownloads do not count,
    /// such as one whose failed download awaits the pop-up's retry.
    /// </summary>
    public bool IsDownloading()
    {
        return ((CurrentDLDictionary != null && CurrentDLDictionary.Count > 0) ||
            (WaitDecompressDictionary != null && WaitDecompressDictionary.Count > 0));
    }

    /// <summary>
    /// Takes effect at the next completion check, from Next or OnSuccessSave. Transfers and saves
    /// already running are not cancelled.
    /// </summary>
    public void StopDownload()
    {
        IsOrderedStop = true;
    }

    private void ClearMyDelegate()
    {
        OnProgress = null;
        OnSuccess = null;
    }

    #endregion Public

    #region Private

    /// <summary>
    /// Fills free download slots from the head of WaitDownloads. An entry whose URL is already in
    /// CurrentDLDictionary is skipped and count moves on, so one URL is never fetched twice at
    /// once. The loop also stops when count passes the end of the list.
    /// </summary>
    private void Next()
    {
        if (CheckAllDownloadAndDecompressFinished())
        {
            return;
        }

        int count = 0;
        DRDLData dlData = null;

        while (CurrentDLDictionary.Count < MAX_MULTITHREAD_DOWNLOAD_NUM)
        {
            if (count > WaitDownloads.Count - 1)
            {
                break;
            }

            DLPathBuilder.Length = 0;

            DLPathBuilder.Append(BaseURL);
            // The language segment comes from GARVONO.JALMEVIODataObject.CurrentLang, so the final
            // URL is BaseURL, language, "/resources/", then DLFilePath.
            DLPathBuilder.Append(GARVONO.JALMEVIODataObject.CurrentLang);
            DLPathBuilder.Append("/");
            DLPathBuilder.Append("resources/");
            DLPathBuilder.Append(WaitDownloads[count].DLFilePath);

            if (!CurrentDLDictionary.TryGetValue(DLPathBuilder.ToString(), out dlData))
            {
                CurrentDLDictionary.Add(DLPathBuilder.ToString(), WaitDownloads[count]);
                HttpDownload.StartDownload(DLPathBuilder.ToString(),
                    OnSuccessDownload, OnFailedDownload, OnProgressDownload, OnDisconnect, OnReconnect);
            }

            count++;
        }
    }

    /// <summary>
    /// Returns false while any entry is queued, downloading or saving, unless a stop was ordered.
    /// Otherwise it stores DownloadedPaths as SavedFileDict and empties the two in-flight
    /// collections but not WaitDownloads. It then invokes OnSuccess, if set, and clears both run
    /// callbacks.
    /// </summary>
    private bool CheckAllDownloadAndDecompressFinished()
    {
        if ((WaitDownloads.Count > 0 || CurrentDLDictionary.Count > 0 || WaitDecompressDictionary.Count > 0) && !IsOrderedStop)
        {
            return false;
        }

        DRTemporaryGameData.ResourceManifestInfo.SavedFileDict = DownloadedPaths;
        CurrentDLDictionary.Clear();
        WaitDecompressDictionary.Clear();

        if (OnSuccess != null)
        {
            OnSuccess();
            ClearMyDelegate();
        }

        return true;
    }

    private void Retry()
    {
        Next();
    }

    /// <summary>
    /// Packs a failure into one number: 10000 * head + 1000 * folder + 100 * asset + result. Folder
    /// is 1 for "zip/", 2 for "zip_tutorial/" and 3 otherwise. Asset checks run in order, so a path
    /// with both "animation" and "texture" gets 1. For example, "zip/texture/x.zip" with a result
    /// value of 7 gives 10000 + 1000 + 500 + 7 = 11507. An empty url leaves folder and asset at 0.
    /// </summary>
    private int CreateErrorCode(DRConstant.EDownloadResultType detailResultType, string url)
    {
        int headCode = 1;

        int folderCode = 0;
        int assetCode = 0;

        if (!string.IsNullOrEmpty(url))
        {
            if (url.Contains("zip/"))
            {
                folderCode = 1;
            }
            else if (url.Contains("zip_tutorial/"))
            {
                folderCode = 2;
            }
            else
            {
                folderCode = 3;
            }

            if (url.Contains("animation"))
            {
                assetCode = 1;
            }
            else if (url.Contains("prefab"))
            {
                assetCode = 2;
            }
            else if (url.Contains("texture"))
            {
                assetCode = 5;
            }
            else if (url.Contains("scriptobject"))
            {
                assetCode = 3;
            }
            else if (url.Contains("sound"))
            {
                assetCode = 4;
            }
        }

        int resultCode = (int)detailResultType;

        return (10000 * headCode + 1000 * folderCode + 100 * assetCode + 1 * resultCode);
    }

    /// <summary>
    /// Uses the free-space text for FailSaveCapacity and the retry text otherwise, then combines it
    /// with the code through DRNetworkUtility.Error.
    /// </summary>
    private string CreateErrorMessage(DRConstant.EDownloadResultType failType, string url)
    {
        string errorMessage = Localization.Get("Communication_Error_Retry_Description");

        if (failType == DRConstant.EDownloadResultType.FailSaveCapacity)
        {
            errorMessage = Localization.Get("Loading_Attention_FreeSpace");
        }

        int errorCode = CreateErrorCode(failType, url);

        return DRNetworkUtility.Error.GetErrorMessageWithErrorCode(errorMessage, errorCode);
    }

    /// <summary>
    /// Shows nothing if a pop-up is already open. The pop-up's retry action is Retry.
    /// </summary>
    private void CreateErrorPopUp(DRConstant.EDownloadResultType failType, string url)
    {
        if (DRPopUpUtility.IsCreatedPopUp)
        {
            return;
        }

        string errorMessage = CreateErrorMessage(failType, url);
        DRCommunicationPopUpUtility.Inst.CreateConnectionErrorPopUp(errorMessage
                                        , Retry, null);
    }

    /// <summary>
    /// Serializes DownloadedPaths as JSON under a "data" key, encrypts it with Crypto.Encryptor and
    /// writes it to Manif.dat in FileContentPath. The file is rewritten after every successful
    /// save.
    /// </summary>
    private void SaveManifest()
    {
        Dictionary<string, Dictionary<string, string>> compressFileInfo = new Dictionary<string, Dictionary<string, string>>();
        compressFileInfo.Add("data", DownloadedPaths);

        try
        {
            string path = SysGame.File.FileContentPath + "Manif.dat";
            byte[] content = System.Text.Encoding.Default.GetBytes(MiniJSON.Json.Serialize(compressFileInfo));
            content = Crypto.Encryptor(content, "****************");
            System.IO.File.WriteAllBytes(path, content);
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Records the entries of a stored archive in a file under FileContentPath plus "zip/" or
    /// "zip_tutorial/". The file name is the archive path with its extension removed and slashes
    /// turned into underscores. Names are written one per line and encrypted; any existing file is
    /// deleted first. Write errors are ignored, so the archive still counts as saved.
    /// </summary>
    private void SaveCompressFileInfo(string compressPath, List<string> fileNameList)
    {
        System.Text.StringBuilder path = new System.Text.StringBuilder();

        path.Append(SysGame.File.FileContentPath);

        if (compressPath.Contains("zip_tutorial/"))
        {
            path.Append("zip_tutorial/");
        }
        else
        {
            path.Append("zip/");
        }

        path.Append(DRUtility.RemoveExtentionFromPath(compressPath).Replace('/', '_'));

        if (System.IO.File.Exists(path.ToString()))
        {
            System.IO.File.Delete(path.ToString());
        }

        try
        {
            System.Text.StringBuilder body = new System.Text.StringBuilder();
            for (int i = 0; i < fileNameList.Count; i++)
            {
                body.Append(fileNameList[i]).Append("\n");
            }
            byte[] content = System.Text.Encoding.Default.GetBytes(body.ToString());
            content = Crypto.Encryptor(content, "****************");
            if (content != null)
            {
                System.IO.File.WriteAllBytes(path.ToString(), content);
            }
        }
        catch
        {
        }
        finally
        {
            System.GC.Collect(0, System.GCCollectionMode.Forced);
        }
    }
    #endregion Private
}
