/*
 * Fetches one URL into memory using HTTP range requests, resuming after dropped connections.
 * StartDownload stores the callbacks and starts the Download coroutine, which hands the transfer
 * loop to DRMultiThreadUtility and polls it every frame. The loop calls ResumeDownload until it
 * succeeds or fails for a reason other than a closed connection. After a closed connection it sets
 * Resume and probes the URL with IsInternetConnected every three seconds. The coroutine turns
 * changes of Resume into OnDisconnect and OnReconnect calls, and when the loop ends it reports the
 * bytes or the failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Threading;

using UnityEngine;

using ICSharpCode.SharpZipLib.Zip;

public class DRResourceHttpDownload : MonoBehaviour
{
    public delegate void SuccessEvent(byte[] data, string url);
    public delegate void FailedEvent(DRConstant.EDownloadResultType failType, string url);
    public delegate void ProgressEvent(float progress);
    public delegate void DisconnectEvent();
    public delegate void ReconnectEvent();

    /// <summary>
    /// Per-download state. DataOffset is the next byte to write into DownloadData, which is sized
    /// once from the first response.
    /// </summary>
    private struct DownloadingData
    {
        public string URL;
        public DRConstant.EDownloadResultType DownloadResult;
        public byte[] DownloadData;
        public int DataOffset;
        public bool Resume;
    }

    /// <summary>
    /// Milliseconds between connectivity probes while waiting to resume.
    /// </summary>
    private const int MONITORING_INTERVAL = 3000;

    /// <summary>
    /// Callbacks of the latest StartDownload call. A second download started before the first ends
    /// would replace them for both.
    /// </summary>
    private SuccessEvent OnSuccess;
    private FailedEvent OnFailed;
    private ProgressEvent OnProgress;
    private DisconnectEvent OnDisconnect;
    private ReconnectEvent OnReconnect;

    #region Public
    //PUBLIC

    public void StartDownload(string url, SuccessEvent onSuccess, FailedEvent onFailed, ProgressEvent onProgress, DisconnectEvent onDisconnect, ReconnectEvent onReconnect)
    {
        OnSuccess = onSuccess;
        OnFailed = onFailed;
        OnProgress = onProgress;
        OnDisconnect = onDisconnect;
        OnReconnect = onReconnect;

        DownloadingData downloadingData = new DownloadingData();

        downloadingData.URL = url;
        downloadingData.DownloadData = null;
        downloadingData.DataOffset = 0;
        downloadingData.Resume = false;
        downloadingData.DownloadResult = DRConstant.EDownloadResultType.FailDownloadUnknown;

        StartCoroutine(Download(downloadingData));
    }
    #endregion

    #region Private
    //PRIVATE
    private IEnumerator Download(DownloadingData downloadingData)
    {
        // The lambda and this coroutine share the captured downloadingData variable and this flag.
        // Field changes made in the lambda, including those made through ref, are therefore seen
        // by the loop below.
        bool isWorkerRunning = true;

        DRMultiThreadUtility.AddAction(() =>
        {
            while (true)
            {
                if (downloadingData.Resume)
                {
                    // Waits until a HEAD request to the same URL succeeds, sleeping three seconds
                    // between attempts, with no limit on the number of attempts.
                    while (!IsInternetConnected(ref downloadingData.URL))
                    {
                        Thread.Sleep(MONITORING_INTERVAL);
                    }

                    downloadingData.Resume = false;
                }

                // Each attempt requests the bytes from DataOffset onward, so a resumed transfer
                // continues where the previous one stopped.
                downloadingData.DownloadResult = ResumeDownload(ref downloadingData);

                if (downloadingData.DownloadResult == DRConstant.EDownloadResultType.Success)
                {
                    downloadingData.DataOffset = 0;

                    break;
                }
                else if (downloadingData.DownloadResult == DRConstant.EDownloadResultType.FailDownloadDataReceivingNetClose)
                {
                    // Only a closed connection loops back to resume; every other result ends the
                    // loop.
                    downloadingData.Resume = true;
                }
                else
                {
                    break;
                }
            }

            isWorkerRunning = false;
        }, false);

        bool isConnected = true;
        // Keeps polling after the loop ends while still marked disconnected, so OnReconnect is
        // sent before the final result.
        while (isWorkerRunning || !isConnected)
        {
            if (downloadingData.Resume && isConnected)
            {
                if (OnDisconnect != null)
                {
                    OnDisconnect();
                }

                isConnected = false;
            }
            else if (!downloadingData.Resume && !isConnected)
            {
                if (OnReconnect != null)
                {
                    OnReconnect();
                }

                isConnected = true;
            }

            yield return 0;
        }

        // Called from the coroutine, so OnSuccess and OnFailed run in Unity's frame loop.
        if (downloadingData.DownloadResult == DRConstant.EDownloadResultType.Success)
        {
            OnSuccess(downloadingData.DownloadData, downloadingData.URL);
        }
        else
        {
            OnFailed(downloadingData.DownloadResult, downloadingData.URL);
        }
    }

    /// <summary>
    /// Probes with a HEAD request. Any exception, including an error status thrown by GetResponse,
    /// counts as offline. A response that was received is closed.
    /// </summary>
    private bool IsInternetConnected(ref string url)
    {
        HttpWebRequest request = null;
        HttpWebResponse response = null;

        bool isConnected = false;
        try
        {
            request = (HttpWebRequest)WebRequest.Create(url);
            request.Proxy = null;
            request.Method = "HEAD";
            response = (HttpWebResponse)request.GetResponse();
            isConnected = true;
        }
        catch
        {
            isConnected = false;
        }
        finally
        {
            if (response != null)
            {
                response.Close();
            }
        }

        return isConnected;
    }

    /// <summary>
    /// Requests the range from DataOffset to the end and copies it into DownloadData. For example,
    /// for a 10000-byte file with the link lost after 6000 bytes, the read fails and returns
    /// FailDownloadDataReceivingNetClose with DataOffset at 6000. The next call asks for bytes from
    /// 6000 onward and succeeds when DataOffset reaches 10000.
    /// </summary>
    private DRConstant.EDownloadResultType ResumeDownload(ref DownloadingData downloadingData)
    {
        HttpWebRequest request = null;
        HttpWebResponse response = null;

        long dataLength = 0;

        int readLength = 0;

        DRConstant.EDownloadResultType result = DRConstant.EDownloadResultType.FailDownloadException;

        try
        {
            request = (HttpWebRequest)WebRequest.Create(downloadingData.URL);
            request.Proxy = null;
            request.KeepAlive = false;
            request.Headers.Add("Pragma", "no-cache");
            request.Headers.Add("Cache-Control", "no-cache");
            // AddRange with one value asks for that byte onward, so even a fresh download at
            // offset 0 expects 206 Partial Content; any other status fails below.
            request.AddRange(downloadingData.DataOffset);
            response = (HttpWebResponse)request.GetResponse();
            dataLength = response.ContentLength;
        }
        catch (WebException e)
        {
            // Only a closed connection is treated as resumable; other request errors end the
            // download.
            if (e.Status == WebExceptionStatus.ConnectionClosed)
            {
                result = DRConstant.EDownloadResultType.FailDownloadDataReceivingNetClose;
            }
            else
            {
                result = DRConstant.EDownloadResultType.FailDownloadServerDataReceive;
            }

            if (response != null)
            {
                response.Close();
            }

            return result;
        }
        catch (Exception)
        {
            return result;
        }

        if (response.StatusCode != HttpStatusCode.PartialContent)
        {
            response.Close();

            return DRConstant.EDownloadResultType.FailDownloadStatusCodeNotPartialContent;
        }

        if (dataLength <= 0)
        {
            response.Close();

            return DRConstant.EDownloadResultType.FailDownloadDataNone;
        }

        // The array is sized from the first response, which covers the whole file from offset 0.
        // Later responses cover only the remainder, so they are not used for sizing.
        if (downloadingData.DownloadData == null)
        {
            downloadingData.DownloadData = new byte[dataLength];

            if (downloadingData.DownloadData == null)
            {
                response.Close();

                return DRConstant.EDownloadResultType.FailDownloadCreateMemory;
            }
        }

        try
        {
            using (var stream = response.GetResponseStream())
            {
                var buffer = new byte[4096];

                while (true)
                {
                    readLength = stream.Read(buffer, 0, buffer.Length);

                    if (readLength > 0)
                    {
                        Buffer.BlockCopy(buffer, 0, downloadingData.DownloadData, downloadingData.DataOffset, readLength);
                        downloadingData.DataOffset = downloadingData.DataOffset + readLength;

                        if (OnProgress != null)
                        {
                            // Reports this file's transfer progress in the range 0 to 0.5.
                            OnProgress(0.5f * downloadingData.DataOffset / downloadingData.DownloadData.Length);
                        }

                        if (downloadingData.DownloadData.Length <= downloadingData.DataOffset)
                        {
                            result = DRConstant.EDownloadResultType.Success;

                            break;
                        }
                    }
                    else if (readLength == 0)
                    {
                        // The stream ended. Complete data counts as success; short data counts as
                        // a closed connection, which the loop resumes.
                        if (downloadingData.DownloadData.Length <= downloadingData.DataOffset)
                        {
                            result = DRConstant.EDownloadResultType.Success;
                        }
                        else
                        {
                            result = DRConstant.EDownloadResultType.FailDownloadDataReceivingNetClose;
                        }

                        break;
                    }
                    else
                    {
                        result = DRConstant.EDownloadResultType.FailDownloadException;

                        break;
                    }
                }

                stream.Close();
            }
        }
        catch (Exception e) when (e is WebException || e is System.IO.IOException)
        {
            // Network or IO errors while reading are also treated as a closed connection, so the
            // loop resumes from the bytes already copied.
            result = DRConstant.EDownloadResultType.FailDownloadDataReceivingNetClose;
        }
        catch (Exception)
        {
            result = DRConstant.EDownloadResultType.FailDownloadException;
        }

        response.Close();

        return result;
    }

    private void DebugLogInfo(string log)
    {

    }

    private void DebugLogWarning(string log)
    {

    }

    public void DebugLogPrint()
    {

    }
    #endregion
}
