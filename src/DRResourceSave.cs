/*
 * Stores downloaded bytes under SysGame.File.FileContentPath, either as one file or by unpacking a
 * zip archive into a folder. Save writes non-zip data at once through DirectSave and reports
 * before returning. Zip data goes into a queue drained by CheckDecompress, which runs
 * DecompressArchiveFile through DRMultiThreadUtility and reports from the coroutine when it ends.
 * Extraction unpacks the whole archive in memory with SharpZipLib, then writes each entry under
 * "a/" plus the folder from GetCompressDirPath, rejecting entries that resolve outside it. Success
 * reports the save path with the list of extracted names; failure reports a result code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;

using ICSharpCode.SharpZipLib.Zip;

public class DRResourceSave : MonoBehaviour
{
    public delegate void SuccessEvent(string decompressedPath, List<string> fileList);
    public delegate void FailedEvent(DRConstant.EDownloadResultType failType, string savePath);
    public delegate void ProgressEvent(float progress);

    /// <summary>
    /// Callbacks of the latest Save call. Every queued or running job reports through whichever
    /// callbacks were set last.
    /// </summary>
    private SuccessEvent OnSuccess;
    private FailedEvent OnFailed;
    private ProgressEvent OnProgress;


    /// <summary>
    /// Zip jobs waiting to be unpacked, in arrival order.
    /// </summary>
    private Queue<SaveResourceData> SaveResourceDataQueue = new Queue<SaveResourceData>();
    /// <summary>
    /// One job. TargetFile holds the raw bytes and SavePath is relative to FileContentPath.
    /// IncludeFiles collects each archive entry, directories included, as the GetCompressDirPath
    /// folder plus the entry name.
    /// </summary>
    public class SaveResourceData
    {
        public byte[] TargetFile;
        public List<string> IncludeFiles = new List<string>();
        public string SavePath = string.Empty;
    }

    #region PUBLIC
    public void Save(byte[] target, string savePath,
        SuccessEvent onSuccess, FailedEvent onFailed, ProgressEvent onProgress)
    {

        OnSuccess = onSuccess;
        OnFailed = onFailed;
        OnProgress = onProgress;

        SaveResourceData saveResourceData = new SaveResourceData();
        saveResourceData.TargetFile = target;
        saveResourceData.SavePath = savePath;
        saveResourceData.IncludeFiles.Clear();

        if (savePath.EndsWith(".zip"))
        {
            SaveResourceDataQueue.Enqueue(saveResourceData);
            // Each zip call starts another CheckDecompress. All of them draw from the same queue,
            // so each job is dequeued exactly once.
            StartCoroutine(CheckDecompress());
        }
        else
        {
            DirectSave(saveResourceData);
        }

    }
    #endregion

    #region PRIVATE
    private IEnumerator CheckDecompress()
    {
        while (SaveResourceDataQueue.Count > 0)
        {
            // Finishes each job before this coroutine takes the next.
            yield return StartCoroutine(Decompress(SaveResourceDataQueue.Dequeue()));
        }
    }

    /// <summary>
    /// Polls once a frame until the action clears isDecompressing, then reports. The action and
    /// this coroutine share result and isDecompressing through the closure.
    /// </summary>
    private IEnumerator Decompress(SaveResourceData saveResourceData)
    {
        DRConstant.EDownloadResultType result = DRConstant.EDownloadResultType.Success;

        bool isDecompressing = true;

        DRMultiThreadUtility.AddAction(() =>
        {
            result = DecompressArchiveFile(saveResourceData);

            isDecompressing = false;
        }, false);

        while (isDecompressing)
        {
            yield return 0;
        }

        if (result == DRConstant.EDownloadResultType.Success)
        {
            OnSuccess(saveResourceData.SavePath, saveResourceData.IncludeFiles);
        }
        else
        {
            OnFailed(result, saveResourceData.SavePath);
        }
    }

    /// <summary>
    /// The extraction root is FileContentPath + "a/" + the folder from GetCompressDirPath. Each
    /// entry is checked against the root before it is written. The first entry outside the root, or
    /// the first failed write, stops the job and leaves files already written in place.
    /// </summary>
    private DRConstant.EDownloadResultType DecompressArchiveFile(SaveResourceData saveResourceData)
    {
        if (string.IsNullOrEmpty(saveResourceData.SavePath))
        {
            return DRConstant.EDownloadResultType.FailSaveDecompress;
        }

        Dictionary<string, byte[]> zipDictionary = null;

        try
        {
            zipDictionary = ZipDecompressDictionary(saveResourceData.TargetFile);
        }
        catch
        {
            return DRConstant.EDownloadResultType.FailSaveDecompress;
        }

        if (zipDictionary == null || zipDictionary.Count == 0)
        {
            return DRConstant.EDownloadResultType.FailSaveCompressEmpty;
        }

        string directoryPath = GetCompressDirPath(saveResourceData.SavePath);
        string extractRoot = SysGame.File.FileContentPath + "a/" + directoryPath;
        int count = 0;
        StringBuilder saveFile = new StringBuilder();

        foreach (var kvp in zipDictionary)
        {
            saveFile.Length = 0;

            saveFile.Append("a/");
            saveFile.Append(directoryPath);
            saveFile.Append(kvp.Key);

            // An entry name such as "../x" resolves outside the root and fails the whole archive.
            if (!IsWithinFolder(extractRoot, SysGame.File.FileContentPath + saveFile.ToString()))
            {
                return DRConstant.EDownloadResultType.FailSaveDecompress;
            }

            saveResourceData.IncludeFiles.Add((directoryPath + kvp.Key));

            // Names ending in "/" are directory entries; they are listed but not written, because
            // SaveFile creates parent folders for files.
            if (!kvp.Key.EndsWith("/"))
            {
                DRConstant.EDownloadResultType saveResult = SaveFile(saveFile.ToString(), kvp.Value);

                if (saveResult != DRConstant.EDownloadResultType.Success)
                {
                    return saveResult;
                }

                if (OnProgress != null)
                {
                    count++;
                    // Progress covers 0.5 to 1 and counts written files against all entries. With
                    // four entries, one of them a directory, the last report is 0.5 + 0.5 * 3 / 4
                    // = 0.875.
                    float rate = 0.5f * count / zipDictionary.Count;
                    float start = 0.5f;

                    OnProgress(rate + start);
                }
            }
        }

        return DRConstant.EDownloadResultType.Success;
    }

    /// <summary>
    /// Writes non-archive data to its save path and reports before returning.
    /// </summary>
    private void DirectSave(SaveResourceData saveResourceData)
    {
        DRConstant.EDownloadResultType result = SaveFile(saveResourceData.SavePath, saveResourceData.TargetFile);

        if (result == DRConstant.EDownloadResultType.Success)
        {
            OnSuccess(saveResourceData.SavePath, saveResourceData.IncludeFiles);
        }
        else
        {
            // When HasFileSpace says the data would not fit, the failure is reported as
            // FailSaveCapacity instead.
            if (saveResourceData.TargetFile != null &&
                !HasFileSpace(saveResourceData.TargetFile.Length))
            {
                result = DRConstant.EDownloadResultType.FailSaveCapacity;
            }

            OnFailed(result, saveResourceData.SavePath);
        }
    }

    /// <summary>
    /// Writes saveData to FileContentPath + filePath, creating the parent folder first, and maps
    /// each exception type to a result. PathTooLongException and DirectoryNotFoundException derive
    /// from IOException, and ArgumentNullException derives from ArgumentException, so they are
    /// caught before their base types.
    /// </summary>
    private DRConstant.EDownloadResultType SaveFile(string filePath, byte[] saveData)
    {
        StringBuilder saveFile = new StringBuilder();

        saveFile.Append(SysGame.File.FileContentPath);
        saveFile.Append(filePath);

        try
        {
            CreateDirectory(saveFile.ToString());
            File.WriteAllBytes(saveFile.ToString(), saveData);
        }
        catch (ArgumentNullException)
        {
            return DRConstant.EDownloadResultType.FailSaveArgumentNull;
        }
        catch (ArgumentException)
        {
            return DRConstant.EDownloadResultType.FailSaveArgument;
        }
        catch (PathTooLongException)
        {
            return DRConstant.EDownloadResultType.FailSavePathTooLong;
        }
        catch (DirectoryNotFoundException)
        {
            return DRConstant.EDownloadResultType.FailSaveDirectoryNotFound;
        }
        catch (IOException)
        {
            return DRConstant.EDownloadResultType.FailSaveIO;
        }
        catch (System.UnauthorizedAccessException)
        {
            return DRConstant.EDownloadResultType.FailSaveUnauthorizedAccess;
        }
        catch (NotSupportedException)
        {
            return DRConstant.EDownloadResultType.FailSaveNotSupported;
        }
        catch (System.Security.SecurityException)
        {
            return DRConstant.EDownloadResultType.FailSaveSecurity;
        }
        catch (Exception)
        {
            return DRConstant.EDownloadResultType.FailSaveUnknown;
        }

        return DRConstant.EDownloadResultType.Success;
    }

    /// <summary>
    /// Turns an archive save path into the folder its entries go to. It cuts the length of
    /// "zip_tutorial/" or "zip/" from the front, then the length of "a/", then keeps everything up
    /// to the last slash. For example, "zip/a/ui/main.zip" gives "a/ui/main.zip", then
    /// "ui/main.zip", then "ui/". The prefixes are cut by length without being checked, and a path
    /// too short to cut returns an empty string.
    /// </summary>
    public string GetCompressDirPath(string compressPath)
    {
        string directoryPath = compressPath;

        try
        {
            if (directoryPath.Contains("zip_tutorial/"))
            {
                directoryPath = directoryPath.Substring("zip_tutorial/".Length);
            }
            else
            {
                directoryPath = directoryPath.Substring("zip/".Length);
            }

            directoryPath = directoryPath.Substring("a/".Length);

            int lastIndex = directoryPath.LastIndexOf("/");

            if (lastIndex >= 0)
            {
                directoryPath = directoryPath.Substring(0, lastIndex + 1);
            }
            else
            {
                directoryPath = string.Empty;
            }
        }
        catch (Exception)
        {
            return string.Empty;
        }

        return directoryPath;
    }

    /// <summary>
    /// Compares full paths after adding a trailing separator to the root, so a root of "a/ui" does
    /// not admit "a/uix/f". The comparison is ordinal, and any path error returns false.
    /// </summary>
    private static bool IsWithinFolder(string folder, string filePath)
    {
        try
        {
            string root = Path.GetFullPath(folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
                !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }

            string fullPath = Path.GetFullPath(filePath);
            return fullPath.StartsWith(root, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Creates the folder part of path, up to its last "/". A path with no "/" makes Substring
    /// throw ArgumentOutOfRangeException, which SaveFile catches as ArgumentException and returns
    /// FailSaveArgument.
    /// </summary>
    private void CreateDirectory(string path)
    {
        path = path.Substring(0, path.LastIndexOf("/"));

        if (Directory.Exists(path))
        {
            return;
        }

        Directory.CreateDirectory(path);
    }

    /// <summary>
    /// Sizes below 1,000,000 bytes return false without any query. Otherwise the size is truncated
    /// to whole megabytes, and both readings from cc2FreeSpacePlugin must exceed it, except that a
    /// negative Pure reading is accepted. For example, 2,500,000 bytes gives 2, so Some must be at
    /// least 3.
    /// </summary>
    private bool HasFileSpace(int byteLength)
    {
        if (byteLength < 1000000)
        {
            return false;
        }

        int sizeMB = byteLength / 1000000;

        bool hasSpace = false;

        int someSpace = cc2FreeSpacePlugin.GetMegaByte(cc2FreeSpacePlugin.ECHECKTYPE.Some);
        int pureSpace = cc2FreeSpacePlugin.GetMegaByte(cc2FreeSpacePlugin.ECHECKTYPE.Pure);

        hasSpace = (someSpace > sizeMB && (pureSpace < 0 || pureSpace > sizeMB));

        return hasSpace;
    }

    /// <summary>
    /// Reads every archive entry fully into memory in 2048-byte chunks, keyed by entry name; a
    /// repeated name keeps the last entry's bytes. Errors propagate to DecompressArchiveFile, which
    /// returns FailSaveDecompress.
    /// </summary>
    public Dictionary<string, byte[]> ZipDecompressDictionary(byte[] data)
    {
        Dictionary<string, byte[]> decompressedEntries = new Dictionary<string, byte[]>();
        byte[] decompressed = null;

        using (var zipstream = new MemoryStream(data))
        {
            using (var zipReader = new ZipInputStream(zipstream))
            {
                ZipEntry entry;
                byte[] buffer = null;

                while ((entry = zipReader.GetNextEntry()) != null)
                {
                    using (var memory = new MemoryStream())
                    {
                        int size = 2048;
                        buffer = new byte[2048];

                        while (true)
                        {
                            size = zipReader.Read(buffer, 0, buffer.Length);

                            if (size > 0)
                            {
                                memory.Write(buffer, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }

                        decompressed = memory.ToArray();
                    }

                    decompressedEntries[entry.Name] = decompressed;
                }

                return decompressedEntries;
            }
        }
    }

    private void DebugLogInfo(string log)
    {

    }

    private void DebugLogWarning(string log)
    {

    }

    private void DebugPrint()
    {

    }
    #endregion
}
