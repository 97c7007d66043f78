/*
 * Fetches the server's resource manifest and compares each entry with the saved manifest to find
 * the resources to download. StartCheck stores the callback, marks the check as running and starts
 * the GetResourceManifest communication. OnSuccessGetManifest reads Manif.dat into
 * DRTemporaryGameData the first time it is needed, records every server path and fills
 * ShouldDLPaths and ShouldSoundDLCount. After StopCheck, the reply still clears IsChecking but
 * nothing is computed or reported.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リソースのマニフェストを取得し、端末に保存済みのファイルと比べてダウンロードが必要なリソースを調べる.
/// </summary>
public class DRResourceUpdateCheck
{
	#region ===== Singleton =====
	private static DRResourceUpdateCheck _instance = null;

	public static DRResourceUpdateCheck Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new DRResourceUpdateCheck();
			}
			return _instance;
		}
	}
	#endregion


	#region ===== Properties =====
	/// <summary>ダウンロードが必要なリソース（保存パス → ダウンロードパス）.</summary>
	public Dictionary<string, object> ShouldDLPaths { get; private set; }

	/// <summary>ダウンロードが必要なサウンドリソースの数.</summary>
	public int ShouldSoundDLCount { get; private set; }
	#endregion


	#region ===== Fields =====
	/// <summary>マニフェスト取得中かどうか.</summary>
	private bool IsChecking = false;

	/// <summary>停止を指示されたかどうか（結果を受け取っても通知しない）.</summary>
	private bool IsStopped = false;

	/// <summary>チェック完了時のコールバック.</summary>
	private Action OnComplete = null;
	#endregion


	#region ===== 公開関数 =====
	/// <summary>
	/// アップデートチェック開始.
	/// </summary>
	/// <param name="onComplete">チェック完了時に呼ばれる</param>
	/// <param name="isInternalDownload">バックグラウンドで行うか（ポップアップを出さない）</param>
	public void StartCheck(Action onComplete, bool isInternalDownload)
	{
		OnComplete = onComplete;
		IsStopped = false;
		// IsChecking stays true until the manifest reply arrives, so CanStartDownload returns
		// false until then.
		IsChecking = true;

		var eventData = new DRNetworkEvent<DRGetResourceManifestNetworkCtrl.ResultData>();
		eventData.OnSuccess = OnSuccessGetManifest;

		var networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetResourceManifest) as DRGetResourceManifestNetworkCtrl;
		networkCtrl.Init(eventData, isInternalDownload);
	}

	/// <summary>
	/// アップデートチェック停止. 通信中のものは終わるまで待ち、結果は通知しない.
	/// </summary>
	public void StopCheck()
	{
		IsStopped = true;
		OnComplete = null;
	}

	/// <summary>
	/// マニフェスト取得中でなければダウンロードを始められる.
	/// </summary>
	public bool CanStartDownload()
	{
		return !IsChecking;
	}
	#endregion


	#region ===== 内部関数 =====
	/// <summary>
	/// マニフェストを受け取り、保存済みのものと比べる. 内部ダウンロードの失敗時は result が null.
	/// </summary>
	private void OnSuccessGetManifest(DRGetResourceManifestNetworkCtrl.ResultData result)
	{
		// This is cleared even after StopCheck, so a download can start once the stopped request
		// has answered.
		IsChecking = false;
		if (IsStopped)
		{
			return;
		}

		// The file is read only once. Later checks reuse and edit this same dictionary.
		if (DRTemporaryGameData.ResourceManifestInfo.SavedFileDict == null)
		{
			DRTemporaryGameData.ResourceManifestInfo.SavedFileDict = LoadSavedManifest();
		}
		Dictionary<string, string> savedFileDict = DRTemporaryGameData.ResourceManifestInfo.SavedFileDict;

		// A new dictionary is made on each check, so a reference held from an earlier check keeps
		// the old results.
		ShouldDLPaths = new Dictionary<string, object>();
		ShouldSoundDLCount = 0;

		if (result != null && result.PathDatas != null)
		{
			foreach (var pair in result.PathDatas)
			{
				string dlPath = pair.Value as string;
				DRTemporaryGameData.Resource.ResourcesManifest[pair.Key] = dlPath;

				string savedPath = null;
				// For example, if the saved entry maps "x" to "v1" and the server maps "x" to
				// "v2", the paths differ, so "x" is dropped from the saved entries and queued. A
				// key missing from the saved entries is queued as well.
				if (savedFileDict.TryGetValue(pair.Key, out savedPath) && savedPath == dlPath)
				{
					continue;
				}

				// 更新されたファイルは保存済みから外して、取り直させる.
				savedFileDict.Remove(pair.Key);
				ShouldDLPaths.Add(pair.Key, dlPath);
				// Any key that contains "sound" anywhere is counted, such as "a/sound/bgm.bin".
				if (pair.Key.Contains("sound"))
				{
					ShouldSoundDLCount++;
				}
			}
		}

		if (OnComplete != null)
		{
			Action onComplete = OnComplete;
			// The callback is cleared before it runs, so a StartCheck made inside it keeps its own
			// new callback.
			OnComplete = null;
			onComplete();
		}
	}

	/// <summary>
	/// DRResourceDownloadManager が書いた Manif.dat（{"data": 保存パス → ダウンロードパス}）を読む.
	/// </summary>
	private Dictionary<string, string> LoadSavedManifest()
	{
		var savedFileDict = new Dictionary<string, string>();
		string path = SysGame.File.FileContentPath + "Manif.dat";
		if (!System.IO.File.Exists(path))
		{
			// With no file, nothing counts as saved, so every manifest entry is downloaded.
			return savedFileDict;
		}

		try
		{
			byte[] content = Crypto.Decryptor(System.IO.File.ReadAllBytes(path), "****************");
			var json = MiniJSON.Json.Deserialize(System.Text.Encoding.Default.GetString(content)) as Dictionary<string, object>;
			var data = json["data"] as Dictionary<string, object>;
			foreach (var pair in data)
			{
				savedFileDict[pair.Key] = pair.Value as string;
			}
		}
		catch (Exception ex)
		{
			// A failure while reading, decrypting or parsing returns whatever entries were read
			// before it, so the remaining resources are downloaded again.
			Debug.LogWarning("DRResourceUpdateCheck: Manif.dat is unreadable, every resource is downloaded again. " + ex.Message);
		}
		return savedFileDict;
	}
	#endregion
}
