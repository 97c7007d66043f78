/*
 * Loads sound banks and keeps a table of the resulting AudioClips, keyed by clip name. Callers
 * queue work with Load, or with PrepareLoadAssetBundle followed by LoadAssetBundle, and request
 * release with UnLoadAssetBundle; each of these only creates or flags a LoadInfo entry.
 * UpdateLoad, called repeatedly, advances every entry one step through its State. Bundle banks
 * load each clip synchronously through Resources.Load, while asset-bundle files are requested from
 * SysGame.Bundle and polled until ready. Init must run first, because bank lookups read the array
 * and counts it stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/* ロード管理クラス */
public static class LoadManager
{
    /// <summary>
    /// isTempBank treats any bank name containing this text as a temporary set made by
    /// PrepareLoadAssetBundle, and such sets skip the bank table lookups.
    /// </summary>
    private const string TempBankPrefix = "REPLACE_";

	// Sound プロパティの定義
    private static Hashtable		m_AudioClipTable = new Hashtable();
    /// <summary>
    /// One entry per queued bank or temporary set. Lookups by label use List.Find, so if two
    /// entries share a label only the first is seen.
    /// </summary>
    private static List<LoadInfo> 	m_LoadInfoList = new List<LoadInfo>();
    /// <summary>
    /// Position i holds the asset-bundle file paths of the bank whose ID is i. Init builds these
    /// lists and AddAssetBundleList extends them.
    /// </summary>
    private static List<List<string>> m_AssetBundleList = new List<List<string>>();

    /// <summary>
    /// Stays null until Init; GetBankName, GetBankInfo and GetBankFiles index it directly.
    /// </summary>
    private static SoundBank[]	m_Banks         = null;

    private static int			m_BundleBankNum = 0;
    private static int			m_AssetBundleBankNum = 0;

    /// <summary>
    /// Entries start at LoadFile, or at PrepareLoadAssetBundle for temporary sets until
    /// LoadAssetBundle is called. They then alternate LoadFile and WaitLoadFile once per file until
    /// Loaded, the negative terminal value. UnloadAssetBundle marks an entry for release and
    /// removal by UpdateLoad.
    /// </summary>
    public enum State : sbyte
    {
        Loaded = -1,
        None = 0,
        LoadFile,			// in UpdateLoad(), begins Load CfsFile.
        WaitLoadFile,
        UnloadAssetBundle,
        PrepareLoadAssetBundle,
        NUM
    };

    public class LoadInfo
    {
        internal string 	m_LoadLabel;  		// ロードを行ったデータ名
        internal State		m_State;  			// ロードの進行状態
        internal bool 		m_IsAssetBundle;	// AssetBundle型かどうか
        /// <summary>
        /// Bank ID used to index m_AssetBundleList or to look up bank files; temporary sets hold
        /// InvalidBankID and use m_AssetBundlePath instead.
        /// </summary>
        internal int  		m_BankIndex;  		// ロードを行ったCueBankのIndex
        /// <summary>
        /// Also the index of the file currently loading, so it selects both the path and the
        /// m_FileSnd slot used by LoadFile and WaitLoadFile.
        /// </summary>
        internal int  		m_LoadedFileNum;   	// ロード完了したファイル数
        internal int  		m_LoadFileNum;     	// ロードを行うファイル数
        internal ArrayList 	m_FileSnd; 			// ロードしたファイルを格納しておく
        /// <summary>
        /// Set only for temporary sets; when non-null, UpdateLoad takes its paths instead of the
        /// bank's files.
        /// </summary>
        internal string[] 	m_AssetBundlePath;

        public LoadInfo(string loadLabel, bool isAssetBundle, State state, int bankIndex, int loadedFileNum, int loadFileNum, string[] assetBundlePath = null)
        {
            m_LoadLabel = loadLabel;
            m_IsAssetBundle = isAssetBundle;
            m_State= state;
            m_BankIndex = bankIndex;
            m_LoadedFileNum = loadedFileNum;
            m_LoadFileNum = loadFileNum;
            // Pre-fills one FileSound per file, so slot i can be handed to LoadSound for path i
            // and polled afterwards.
            m_FileSnd = new ArrayList();
            for (int i = 0; i < loadFileNum; i++)
            {
                m_FileSnd.Add(new FileSound());
            }
            m_AssetBundlePath = assetBundlePath;
        }
    };

    // ファイル名からAudioClipを返す
    public static AudioClip GetAudioClip(string fileName) {
        // A Hashtable returns null for a missing key, so an unregistered name yields null.
        return (AudioClip)m_AudioClipTable[fileName];
    }

    public static void Init(SoundBank[] banks, int bundleBankNum, int assetBundleBankNum)
    {
        m_Banks              = banks;
        m_BundleBankNum      = bundleBankNum;
        m_AssetBundleBankNum = assetBundleBankNum;

		// AssetBundleListをクリア（プロジェクト変更等）
		m_AssetBundleList.Clear();
        // Rebuilds one list per asset-bundle bank, filling position i from the bank with ID i.
        // Asset-bundle IDs must therefore run from 0 to count-1 for GetBankFiles to return files
        // here.
        for (int i = 0; i < GetBankNum(SoundBank.Type.AssetBundle); ++i) {
            string[] files = GetBankFiles(i, true);
            List<string> assetBundlelist = new List<string>();
            assetBundlelist.AddRange(files);
            m_AssetBundleList.Add(assetBundlelist);
        }
    }

    // CueBankの数の取得
    public static int GetBankNum(SoundBank.Type bankType)
    {
        int bankNum = -1;
        if (bankType == SoundBank.Type.Bundle)
        {
            bankNum = m_BundleBankNum;
        }
        else if (bankType == SoundBank.Type.AssetBundle)
        {
            bankNum = m_AssetBundleBankNum;
        }
        return bankNum;
    }

    // CueBankのファイル数を取得
    public static int GetBankFileNum(string bankName)
    {
        int  bankID = SoundBank.InvalidBankID;
        bool isAssetBundle = false;
        if (GetBankInfo(bankName, ref bankID, ref isAssetBundle)) {
            return GetBankFiles(bankID, isAssetBundle).Length;
        }
        return 0;
    }

    // CueBankの情報を取得
    public static string GetBankName(int index)
    {
        // An index at or past the end gives an empty string.
        if (index >= m_Banks.Length) {
        	return string.Empty;
        }
        return m_Banks[index].m_Name;
    }

    // 指定されたバンク名のIDを取得
    public static bool GetBankInfo(string bankName, ref int bankID, ref bool isAssetBundle)
    {
        // The first bank with a matching name wins, and any type other than Bundle reports
        // isAssetBundle as true. On a miss, both ref arguments are left as passed in.
        for (int bankNo = 0; bankNo < m_Banks.Length; bankNo++)
        {
            if (m_Banks[bankNo].m_Name == bankName)
            {
                bankID = m_Banks[bankNo].m_ID;
                isAssetBundle = true;
                if (m_Banks[bankNo].m_Type == SoundBank.Type.Bundle)
                {
                    isAssetBundle = false;
                }
                return true;
            }
        }
        return false;
    }

    // バンクを構成するファイルの配列を取得
    public static string[] GetBankFiles(int bankID, bool isAssetBundle)
    {
        string[] files = null;
        // The loop has no early exit, so if several banks share the ID and the requested type, the
        // last one's files are returned; null when none matches.
        for (int bankNo = 0; bankNo < m_Banks.Length; bankNo++)
        {
            SoundBank bank = m_Banks[bankNo];
            if (bank.m_ID == bankID)
            {
                if (isAssetBundle && bank.m_Type == SoundBank.Type.AssetBundle ||
					!isAssetBundle && bank.m_Type == SoundBank.Type.Bundle) {
					files = bank.m_Files;
				}
            }
        }
        return files;
    }

    //AssetBundleListの再構成
    public static void AddAssetBundleList(string[] files) {

        // Files always go to the last asset-bundle list; with three asset-bundle banks that is
        // list 2.
        int listNum = GetBankNum(SoundBank.Type.AssetBundle) - 1;
        if(listNum >= 0) {
            foreach (string file in files) {
                // Paths already present are skipped, so a second call with the same files adds
                // nothing.
                if (!m_AssetBundleList[listNum].Contains(file)) {
                    m_AssetBundleList[listNum].Add(file);
                    SdDebug.LogWarning(file + " Add m_AssetBundleList[" + listNum + "].");
                }
                else {
					SdDebug.LogWarning(file + " exist in m_AssetBundleList[" + listNum + "].");
				}
            }
        }
        else {
            SdDebug.LogError("No AssetBundleList.");
        }
    }

    // AssetBundleの解放
    public static bool UnLoadAssetBundle(string bankName)
    {
        if (string.IsNullOrEmpty(bankName))
        {
            SdDebug.LogError("BankName is Empty.");
            return false;
        }

        int  bankID = SoundBank.InvalidBankID;
        bool isAssetBundle = false;

        // Temporary names are not in the bank table, so they skip the name and type checks and go
        // straight to the entry lookup.
        if (!isTempBank(bankName)) {
            if (!GetBankInfo(bankName, ref bankID, ref isAssetBundle)) {
                SdDebug.LogError(bankName + " is not found.");
                return false;
            }
            if (!isAssetBundle) {
                SdDebug.LogError(bankName + " is not AssetBundle.");
                return false;
            }
        }

        // ロード開始前に解放依頼された場合などは
        // ロード終了待ち(WaitLoadFile)が永遠に終わらない為、
        // 現在ロード中のfileSndを所持している LoadInfo を削除

        LoadInfo _loadInfo = m_LoadInfoList.Find((li) => { return li.m_LoadLabel == bankName; });
	    if (_loadInfo == null)
	    {
            SdDebug.LogWarning(bankName + " is not Loaded.");
		    return false;
	    }

        // Only marks the request; UpdateLoad does the release.
        _loadInfo.m_State = State.UnloadAssetBundle;
        return true;
    }

    /// <summary>
    /// 一時バンクかどうか
    /// </summary>
    private static bool isTempBank(string bankName) {
        // Matches the marker anywhere in the name, not only at the start.
        if (bankName.Contains(TempBankPrefix)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// AssetBundleのロードを準備する
    /// </summary>
    public static string PrepareLoadAssetBundle(string [] assetBundlePaths) {
        if (assetBundlePaths == null || assetBundlePaths.Length == 0) {
            SdDebug.LogError("[SND] AssetBundlePath is Empty.");
            return string.Empty;
        }

        // The name is the marker followed by the last four characters of each file name without
        // extension; for paths a/se_0012.unity3d and b/bg_0345.unity3d it becomes
        // REPLACE_00120345.
        string bankName = TempBankPrefix;
        foreach (string assetBundlePath in assetBundlePaths) {
            string fn = Path.GetFileNameWithoutExtension(assetBundlePath);
            // Each file name must have at least four characters, or Substring throws
            // ArgumentOutOfRangeException.
            bankName += fn.Substring(fn.Length - 4, 4);
        }

        // The entry waits in PrepareLoadAssetBundle, a state UpdateLoad does not act on, until
        // LoadAssetBundle is called with the returned name. Preparing the same paths twice adds a
        // second entry under the same name.
        m_LoadInfoList.Add(new LoadInfo(bankName, true, State.PrepareLoadAssetBundle, SoundBank.InvalidBankID, 0, assetBundlePaths.Length, assetBundlePaths));
        return bankName;
    }

    // AssetBundleのロードを開始する
    public static bool LoadAssetBundle(string bankName)
    {
        if (string.IsNullOrEmpty(bankName))
        {
            SdDebug.LogError("[SND] BankName is Empty.");
            return false;
        }

        // Only an entry still in PrepareLoadAssetBundle qualifies, so once a first call has moved
        // it to LoadFile, a second call for the same name fails.
        LoadInfo _loadInfo = m_LoadInfoList.Find((li) => { return li.m_LoadLabel == bankName && li.m_State == State.PrepareLoadAssetBundle; });
        if (_loadInfo == null) {
            SdDebug.LogError("BankName " + bankName + " is not registered.");
            return false;
        }
        _loadInfo.m_State = State.LoadFile;
        return true;
    }


    /// <summary>
    /// バンクをロードする
    /// </summary>
    public static bool Load(string bankName)
    {
        if (string.IsNullOrEmpty(bankName))
        {
            SdDebug.LogError("[SND] LoadLabel is Empty.");
            return false;
        }

        int  bankID = SoundBank.InvalidBankID;
        bool isAssetBundle = false;
        if (!GetBankInfo(bankName, ref bankID, ref isAssetBundle)) {
            SdDebug.LogError("[SND] " + bankName + " is not found.");
            return false;
        }

        LoadInfo _loadInfo = m_LoadInfoList.Find((li) => { return li.m_LoadLabel == bankName; });
        // A Bundle bank that already has an entry in any state other than None counts as loaded or
        // loading and is not queued again; asset-bundle banks always get a fresh entry.
        if (!isAssetBundle && _loadInfo != null && _loadInfo.m_State != State.None) {
			return true;
        }

        // ロード情報リストから削除
        m_LoadInfoList.Remove(_loadInfo);

        // ロード情報を作成・追加
        int fileNum = GetBankFileNum(bankName);
        if (isAssetBundle) {
            // Asset-bundle banks use the length of their list, which AddAssetBundleList may have
            // grown beyond the bank's own file array.
            fileNum = m_AssetBundleList[bankID].Count;
        }
        // Queued directly at LoadFile, so the next UpdateLoad call starts the first file.
        m_LoadInfoList.Add(new LoadInfo(bankName, isAssetBundle, State.LoadFile, bankID, 0, fileNum));

        SdDebug.Log("SysSound.Load( " + bankName + " )");

        return true;
    }

    /// <summary>
    /// ロードの進捗状況（0〜1）を返す
    /// </summary>
    public static float GetProgress(string bankName)
    {
        float progress = 0.0f;
        int loadFileNum   = GetLoadFileNum(bankName);
        int loadedFileNum = GetLoadedFileNum(bankName);
        // For example, 3 loaded of 4 gives 0.75. An unknown bank, a bank with no files or a bank
        // with no entry gives 0.
        if (loadFileNum > 0 && loadedFileNum >= 0) {
            progress = (float)loadedFileNum / (float)loadFileNum;
        }
        return progress;
    }

    /// <summary>
    /// ロード終了したファイル数
    /// </summary>
    public static int GetLoadedFileNum(string bankName)
    {
        LoadInfo _loadInfo = m_LoadInfoList.Find((li) => { return li.m_LoadLabel == bankName; });
        if (_loadInfo != null) {
            return _loadInfo.m_LoadedFileNum;
        }
        return 0;
    }

    /// <summary>
    /// ロードするファイル数
    /// </summary>
    public static int GetLoadFileNum(string bankName)
    {
        // Temporary sets exist only as entries, so their count comes from the entry, with 0 once
        // the entry is gone.
        if (isTempBank(bankName)) {
            LoadInfo _loadInfo = m_LoadInfoList.Find((li) => { return li.m_LoadLabel == bankName; });
            if (_loadInfo != null) {
                return _loadInfo.m_LoadFileNum;
            }
            return 0;
        }

        // If the name is unknown, GetBankInfo leaves bankID at 0 and isAssetBundle false, so the
        // count falls through to GetBankFileNum, which returns 0.
        int  bankID = 0;
        bool isAssetBundle = false;
        GetBankInfo(bankName, ref bankID, ref isAssetBundle);
        int loadFileNum = 0;
        if (isAssetBundle) {
            loadFileNum = m_AssetBundleList[bankID].Count;
        }
        else {
            loadFileNum =  GetBankFileNum(bankName);
        }

        return loadFileNum;
    }

    /// <summary>
    /// ロード進捗状況を更新する
    /// </summary>
    public static void UpdateLoad()
    {
        int listCount = m_LoadInfoList.Count;
        // Walks backwards so that removing an entry in the UnloadAssetBundle case does not skip
        // the one after it; each call moves every entry at most one step.
        for (int p = listCount - 1; p >= 0; p--) {

            // ロードリクエスト
            LoadInfo _loadInfo = m_LoadInfoList[p];
            string[] filePaths;
            // Paths are rebuilt on each call: stored paths for temporary sets, the current
            // m_AssetBundleList for asset-bundle banks, or the bank's file array for Bundle banks.
            if (_loadInfo.m_AssetBundlePath == null) {
                filePaths = _loadInfo.m_IsAssetBundle ? m_AssetBundleList[_loadInfo.m_BankIndex].ToArray() : GetBankFiles(_loadInfo.m_BankIndex, _loadInfo.m_IsAssetBundle);
            }
            else {
                filePaths = _loadInfo.m_AssetBundlePath;
            }

            if (_loadInfo.m_IsAssetBundle) {
                switch (_loadInfo.m_State)
                {
                case State.LoadFile:
                    // While SysGame.File is null, the entry stays in LoadFile and is retried on
                    // the next call.
                    if (SysGame.File != null) {
                        SdDebug.Log("State.LoadFile : " + filePaths[_loadInfo.m_LoadedFileNum] + ", LoadedFileNum = " + _loadInfo.m_LoadedFileNum);
                        // LoadSound fills the pre-made FileSound slot for this file, and
                        // WaitLoadFile then polls that slot.
                        SysGame.Bundle.LoadSound(filePaths[_loadInfo.m_LoadedFileNum], (FileSound)_loadInfo.m_FileSnd[_loadInfo.m_LoadedFileNum], false);
                        _loadInfo.m_State = State.WaitLoadFile;
                    }
                    break;

                case State.WaitLoadFile:
                    // 読み込みチェック：
                    FileSound snd = (FileSound)_loadInfo.m_FileSnd[_loadInfo.m_LoadedFileNum];

                    // A failed file ends the whole entry as Loaded, so later files are never
                    // requested and progress stays below 1. If neither the error flag nor any
                    // sound data is set yet, the state stays WaitLoadFile and is checked again on
                    // the next call.
                    if (snd.isError) {
                        // error.
                        SdDebug.LogError("State.WaitLoadFile : Load Failed " + filePaths[_loadInfo.m_LoadedFileNum]);
                        _loadInfo.m_State = State.Loaded;
                    }
                    else if (snd.SE != null || snd.BGM != null) {
                        // success.
                        SdDebug.Log("State.WaitLoadFile : Load Success " + filePaths[_loadInfo.m_LoadedFileNum]);

                        // Clips from both arrays are registered by name; null entries are skipped.
                        for (int i = 0; i < snd.SE.Length; i++) {
                            AudioClip audioClip = snd.SE[i];
                            if (audioClip != null) {
                                RegistSound(audioClip);
                            }
                        }
                        for (int i = 0; i < snd.BGM.Length; i++) {
                            AudioClip audioClip = snd.BGM[i];
                            if (audioClip != null) {
                                RegistSound(audioClip);
                            }
                        }

                        _loadInfo.m_LoadedFileNum++;
                        // For example, with 3 paths the counter reaches 3 after the third success
                        // and the entry becomes Loaded.
                        if (_loadInfo.m_LoadedFileNum < filePaths.Length) {
                            _loadInfo.m_State = State.LoadFile;
                        }
                        else {
                            _loadInfo.m_State = State.Loaded;
                        }
                    }
                    break;

                case State.UnloadAssetBundle:
                    {
                        // Snapshot taken because m_LoadedFileNum is decremented inside the loop.
                        // With 2 of 3 files loaded, slots 0 and 1 are unregistered, and all three
                        // bundles are still offered for disposal.
                        int loadedNum = _loadInfo.m_LoadedFileNum;
                        for(int i=0; i < filePaths.Length; i++) {
                            string unloadFilePath = filePaths[i];
                            // Each pass reads its own slot; only slots that finished loading
                            // hold sounds.
                            var number = i;
                            SdDebug.Log("State.UnloadAssetBundle : UnLoadFiles = " + unloadFilePath);

                            if (number < loadedNum) {
                                for (int soundNum = 0; soundNum < ((FileSound)_loadInfo.m_FileSnd[number]).SE.Length; soundNum++) {
                                    UnregistSound(((FileSound)_loadInfo.m_FileSnd[number]).SE[soundNum]);
                                }
                                for (int soundNum = 0; soundNum < ((FileSound)_loadInfo.m_FileSnd[number]).BGM.Length; soundNum++) {
                                    UnregistSound(((FileSound)_loadInfo.m_FileSnd[number]).BGM[soundNum]);
                                }

                                _loadInfo.m_FileSnd[number] = null;
                                _loadInfo.m_LoadedFileNum--;
                            }

                            // A bundle still held by SysGame.Bundle is disposed, then
                            // Resources.UnloadUnusedAssets frees assets that are no longer
                            // referenced.
                            if (SysGame.Bundle.Contains(unloadFilePath)) {
                                SysGame.Bundle.Dispose(unloadFilePath);
                                Resources.UnloadUnusedAssets();
                            }
                            else {
                                SdDebug.LogWarning("SysGame.Bundle.Contains(" + unloadFilePath + ") = false.");
                            }
                        }
                        // The entry is removed whether or not anything had loaded.
                        m_LoadInfoList.Remove(_loadInfo);
                    }
                    break;
                }
            } else {
			
				// On this path, LoadFile loads and registers one clip synchronously and advances
				// the counter at once, while WaitLoadFile only chooses the next step. Each file
				// therefore takes two calls; two files reach Loaded on the fourth call.
				switch (_loadInfo.m_State) {
			    case State.LoadFile:
					SdDebug.Log("State.LoadFile: Resources.Load( " + filePaths[_loadInfo.m_LoadedFileNum] + " )");
					// A missing resource yields null, which RegistSound ignores, yet the file
					// still counts as loaded.
					RegistSound(Resources.Load(filePaths[_loadInfo.m_LoadedFileNum], typeof(AudioClip)) as AudioClip);
				    _loadInfo.m_LoadedFileNum++;
					_loadInfo.m_State = State.WaitLoadFile;
				    break;

			    case State.WaitLoadFile:
					if (_loadInfo.m_LoadedFileNum < filePaths.Length) {
						_loadInfo.m_State = State.LoadFile;
				    }
					else {
						_loadInfo.m_State = State.Loaded;
						SdDebug.Log("State.WaitLoadFile : State.Loaded");
				    }
				    break;

				}

            }
        }
    }

    // AudioClip 登録
    private static bool RegistSound(AudioClip clip) {
        if (clip == null){
            return false;
        }
        // The first clip registered under a name wins; a later clip with the same name is left out
        // with a warning, and true is still returned.
        if (m_AudioClipTable[clip.name] == null){
			m_AudioClipTable.Add(clip.name, clip);
			SdDebug.Log("RegistSound : " + clip.name);
		} else {
			SdDebug.LogWarning("RegistSound : AudioClip " + clip.name + " is already Registed.");
		}
		return true;
    }

    // AudioClip 登録解除
    private static bool UnregistSound(AudioClip clip) {
        if (clip == null){
            return false;
        }
		// Removal goes by name only, so it also drops a different clip registered earlier under
		// the same name.
		m_AudioClipTable.Remove(clip.name);
		if (!m_AudioClipTable.ContainsKey(clip.name)){
			SdDebug.Log("UnregistSound Success. " + clip.name);
		} else {
			SdDebug.LogError("UnregistSound Failed. " + clip.name);
		}
        return true;
    }
}
