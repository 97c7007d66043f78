/*
 * Keeps a local asset folder in step with a remote file list. OnSuccess compares the new
 * path-to-value map with the encrypted manifest saved earlier, deletes changed local files,
 * rewrites the manifest and queues every changed or missing file. Download feeds one FIFO queue
 * that a single ProgressDownload coroutine drains, fetching each file under BaseURL and saving it
 * below SysGame.File.FileContentPath. Awake creates the asset bundle directories before any of
 * this runs.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

public class DRAssetBundleFileCtrl : MonoBehaviour
{
    private const string BaseURL = "http://cdn-develop.example/assets/";

    private const string ManifestName = "Manif.dat";
    /// <summary>
    /// True while ProgressDownload is waiting on a request; Download checks it so only one
    /// coroutine drains the queue.
    /// </summary>
    private bool IsWhileDLCoroutine = false;

    private string key = "YOUR_16_CHAR_KEY";

    private Queue<DRDLData> WaitDownloads = new Queue<DRDLData>();

    private static DRAssetBundleFileCtrl _instance = null;

    public static DRAssetBundleFileCtrl Instance
    {
        get
        {
            if (_instance == null)
            {
                // Created on first access by attaching to DRSceneManager's GameObject, which also
                // runs Awake and builds the directories.
                _instance = DRSceneManager.Inst.gameObject.AddComponent<DRAssetBundleFileCtrl>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        CreateAllDirectory();
    }

    /// <summary>
    /// PathDatas maps each local save path to a value that Compare checks and Download also uses as
    /// the remote path; jsonData becomes the new manifest text.
    /// </summary>
    void OnSuccess(Dictionary<string, object> PathDatas, string jsonData)
    {
        Dictionary<string, object> DLPathDatas = new Dictionary<string, object>();

        string manifFullPath = SysGame.File.FileContentPath + ManifestName;
        if (File.Exists(SysGame.File.FileContentPath + ManifestName))
        {
            byte[] datas = File.ReadAllBytes(manifFullPath);
            // The manifest is stored encrypted with key and read with Encoding.Default, matching
            // how it is written below.
            datas = Crypto.Decryptor(datas, this.key);
            string jsonString = Encoding.Default.GetString(datas);

            Dictionary<string, object> json = MiniJSON.Json.Deserialize(jsonString) as Dictionary<string, object>;
            Dictionary<string, object> OldPathData = json["data"] as Dictionary<string, object>;

            Compare(PathDatas, OldPathData, ref DLPathDatas);    //差分チェック

            // With any difference, the old manifest and each changed file found inside the content
            // folder are deleted, then the new manifest is written; with none, both stay as they
            // are.
            if (DLPathDatas != null && 0 < DLPathDatas.Count)
            {
                File.Delete(manifFullPath);

                foreach (string path in DLPathDatas.Keys)
                {
                    string staleFullPath = SysGame.File.FileContentPath + path;
                    if (File.Exists(staleFullPath) && IsUnderContentPath(staleFullPath))
                    {
                        File.Delete(staleFullPath);
                    }
                }

                datas = Encoding.Default.GetBytes(jsonData);
                datas = Crypto.Encryptor(datas, key);
                File.WriteAllBytes(manifFullPath, datas);
            }
        }
        else
        {
            DLPathDatas = PathDatas;

            byte[] datas = Encoding.Default.GetBytes(jsonData);
            datas = Crypto.Encryptor(datas, key);
            File.WriteAllBytes(manifFullPath, datas);
        }

        // Runs in both branches, so a file deleted locally is fetched again even when its value is
        // unchanged; TryGetValue keeps a path from being queued twice.
        foreach (string path in PathDatas.Keys)
        {
            if (!File.Exists(SysGame.File.FileContentPath + path))
            {
                object tmp = null;
                if (!DLPathDatas.TryGetValue(path, out tmp))
                {
                    DLPathDatas.Add(path, PathDatas[path]);
                }
            }
        }

        foreach (string path in DLPathDatas.Keys)
        {
            // The stored value is the remote path; the dictionary key is the local save path.
            Download(DLPathDatas[path] as string, path);
        }
    }

    /// <summary>
    /// 指定ファイルをDLしてKey,Valの値を保存するファイルパスの文字列にする
    /// </summary>
    public void Download(string downloadFilePath, string saveFilePath)
    {
        WaitDownloads.Enqueue(new DRDLData(downloadFilePath, saveFilePath));

        // StartCoroutine runs ProgressDownload up to its first yield at once, setting the flag, so
        // in a burst of calls only the first starts a coroutine and the rest just enqueue.
        if (!IsWhileDLCoroutine)
        {
            StartCoroutine("ProgressDownload");
        }
    }

    /// <summary>
    /// DLをする為のIEnumerator
    /// </summary>
    /// <returns>IEnumerator</returns>
    IEnumerator ProgressDownload()
    {
        while (0 < WaitDownloads.Count)
        {
            IsWhileDLCoroutine = true;
            DRDLData dlData = WaitDownloads.Dequeue();
            string DownloadURL = BaseURL + dlData.DLFilePath;
            WWW www = new WWW(DownloadURL);
            yield return www;
            // A request with an error is neither saved nor requeued; the loop goes on to the next
            // item.
            if (www.isDone && www.error == null)
            {
                SaveDownloadFile(www.bytes, dlData.SaveFilePath);
            }

            IsWhileDLCoroutine = false;
        }
        StopCoroutine("ProgressDownload");
    }

    /// <summary>
    /// 正常にDLされたデータを保存する
    /// </summary>
    /// <param name="saveData">保存するデータ</param>
    /// <param name="filePath">相対パス</param>
    void SaveDownloadFile(byte[] saveData, string filePath)
    {
        string saveFileFullPath = SysGame.File.FileContentPath + filePath;
        try
        {
            // Refuses any path that resolves outside the content folder, such as one containing
            // "..", and logs a warning instead.
            if (!IsUnderContentPath(saveFileFullPath))
            {
                Debug.LogWarning("Couldn't save file: " + filePath);
                return;
            }
            File.WriteAllBytes(saveFileFullPath, saveData);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Couldn't save file: " + System.Environment.NewLine + e);
        }
    }

    /// <summary>
    /// 指定パスがコンテンツフォルダ内にあるかを判定する
    /// </summary>
    private static bool IsUnderContentPath(string fullPath)
    {
        string basePath = SysGame.File.FileContentPath;
        string baseFullPath = string.IsNullOrEmpty(basePath)
            ? Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar
            : Path.GetFullPath(basePath);
        // Both paths are made absolute before an ordinal prefix test: with base /data/content/,
        // the file /data/content/../x resolves to /data/x and fails.
        return Path.GetFullPath(fullPath).StartsWith(baseFullPath, StringComparison.Ordinal);
    }

    /// <summary>
    /// 必要なディレクトリを生成する
    /// </summary>
    void CreateAllDirectory()
    {
        List<string> paths = new List<string>();
        // Gathers the terminal directory path for each DetailedAssetBundleType cast from the
        // indices 0 to 41.
        for (int enumIndex = 0; enumIndex < 42; enumIndex++)
        {
            paths.Add(DRUtility.GetAssetBundleTerminalFullDirectoryPath((DRConstant.DetailedAssetBundleType)enumIndex));
        }

        // Any exception ends the loop over the remaining paths without a log.
        try
        {
            foreach (string path in paths)
            {
                string addPath = string.Empty;
                string[] dividePath = path.Split('/');
                for (int i = 0; i < dividePath.Length - 1; i++)
                {
                    addPath += dividePath[i];
                    addPath += "/";
                }

                List<string> createDirectories = new List<string>();
                string[] addPathParts = addPath.Split('/');
                string cPath = dividePath[0] + "/";
                // Builds each cumulative prefix after the first segment, leaving out the last:
                // root/a/b/file yields root/a/ and root/a/b/, while root itself is not in the
                // list.
                for (int i = 1; i < dividePath.Length - 1; i++)
                {
                    cPath += addPathParts[i] + "/";

                    createDirectories.Add(cPath);
                }

                foreach (string createDirectory in createDirectories)
                {
                    if (!Directory.Exists(createDirectory))
                    {
                        Directory.CreateDirectory(createDirectory);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// テーブルのデータを差分チェックをする
    /// </summary>
    /// <param name="newData">新しいデータの入力</param>
    /// <param name="oldData">古いデータの入力</param>
    /// <param name="retData">ダウンロードする必要があるデータ</param>
    void Compare(Dictionary<string, object> newData, Dictionary<string, object> oldData, ref Dictionary<string, object> retData)
    {
        // Collects each key of newData whose value is absent from oldData or differs by
        // string.Compare; keys only in oldData are ignored. Example: new {a:1, b:2, c:3} and old
        // {a:1, b:9} add b and c.
        foreach (string key in newData.Keys)
        {
            bool IsDL = false;

            string newFileHash = newData[key] as string;

            object oldHash = null;
            if (oldData.TryGetValue(key, out oldHash))
            {
                string oldFileHash = oldHash as string;
                if (0 != string.Compare(oldFileHash, newFileHash))
                {
                    IsDL = true;
                }
            }
            else
            {
                IsDL = true;
            }

            if (IsDL)
            {
                retData.Add(key, newFileHash);
            }
        }
    }

    public bool IsExists(DRConstant.DetailedAssetBundleType type, string filePath)
    {
        // Looks under the type's asset bundle directory, not under FileContentPath like the other
        // methods.
        string FileFullPath = DRUtility.GetAssetBundleDirectoryPath(type) + filePath;

        return File.Exists(FileFullPath);
    }

    void ReadAssetBundleFile(string filePath)
    {
        string FileFullPath = SysGame.File.FileContentPath + filePath;
        byte[] datas = File.ReadAllBytes(FileFullPath);

        datas = Crypto.Decryptor(datas, key);
    }

    /// <summary>
    /// One queued download: the path under BaseURL to fetch and the path under the content folder
    /// to write.
    /// </summary>
    public class DRDLData
    {
        public string DLFilePath;
        public string SaveFilePath;

        public DRDLData(string dlFilePath, string saveFilePath)
        {
            this.DLFilePath = dlFilePath;
            this.SaveFilePath = saveFilePath;
        }
    }
}
