/*
 * Runs one-shot preload jobs keyed by DRConstant.PreLoadType. Initialize registers three actions
 * and subscribes OnStartScene to scene transitions, so entering HomeScene triggers the WhenHome
 * job once. That job waits until every background path-sorting task has finished, then loads
 * prefabs, animation clips and scriptable objects one at a time. The path lists live in
 * DRTemporaryGameData.PreLoadPathData and are filled by CheckPreLoadWhenHomePathList or its
 * compressed-info variant, both on worker threads. The WhenInstantiateSceneMg job keeps the battle
 * scene cached and switches it on for a single frame once it is loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public class DRPreResourceLoadCtrl : MonoBehaviour
{
    private const string _battleScene = "BattleScene";

    /// <summary>
    /// Pairs a preload type with its action; Called lets StartPreLoad run each action at most once
    /// per Initialize.
    /// </summary>
    public class PreLoadData
    {
        public DRConstant.PreLoadType Type;
        public bool Called;
        public Action CallAction;

        public PreLoadData(DRConstant.PreLoadType type, Action callAction)
        {
            this.Type = type;
            this.Called = false;
            this.CallAction = callAction;
        }
    }

    private static DRPreResourceLoadCtrl _instance = null;
    /// <summary>
    /// Lazily finds or creates the "_OtherObjects" GameObject and adds this component to it. It
    /// does not call Initialize, so Initialize must run before StartPreLoad or OnStartScene.
    /// </summary>
    public static DRPreResourceLoadCtrl Instance
    {
        get
        {
			if(_instance == null)
			{
				GameObject tmpObj = GameObject.Find("_OtherObjects");
                if (tmpObj == null)
                {
                    tmpObj = new GameObject("_OtherObjects");
                }

                _instance = tmpObj.AddComponent<DRPreResourceLoadCtrl>();
			}
            return _instance;
        }
    }

    /// <summary>
    /// Null until Initialize fills it with one entry per registered PreLoadType.
    /// </summary>
    private List<PreLoadData> _preLoadDataList;

    private List<string> _devicePathList;

    /// <summary>
    /// Counts queued path-sorting jobs that have not finished. LoadCharacterResource waits while
    /// this is above zero.
    /// </summary>
    private int _createdLoadWhenHomePathListThreadCount;

    public void OnStartScene(string sceneName)
    {
        switch (sceneName)
        {
            case "HomeScene":
                this.StartPreLoad(DRConstant.PreLoadType.WhenHome);
                break;

            default:
                break;
        }
    }

    #region mono

    /// <summary>
    /// Registers the WhenInstantiateSceneMg, WhenBootTitle and WhenHome actions, then hooks
    /// OnStartScene into the scene transition controller so that a scene start can trigger its
    /// preload.
    /// </summary>
    public void Initialize()
    {
        this._preLoadDataList = new List<PreLoadData>();
        this._preLoadDataList.Add(
            new PreLoadData(
                DRConstant.PreLoadType.WhenInstantiateSceneMg,
                new Action(StartPreLoadWhenInstantiateSceneMg)
            )
        );

        this._preLoadDataList.Add(
            new PreLoadData(
                DRConstant.PreLoadType.WhenBootTitle,
                new Action(StartPreLoadWhenBootTitle)
            )
        );

        this._preLoadDataList.Add(
            new PreLoadData(
                DRConstant.PreLoadType.WhenHome,
				new Action(this.StartPreLoadWhenHome)
            )
        );

        DRSceneTransCtrl ctrl = DRSceneManager.Inst.TransCtrl;
        {
            ctrl.StartDelegateRegistration(new DRSceneTransCtrl.OnStartSceneDel(this.OnStartScene));
        }

       if (SysGame.CommunicationEnabled)
        {
        }
    }

    public void StartPreLoad(DRConstant.PreLoadType type)
    {
        // Runs the first entry whose Type matches. Unregistered types do nothing. Called is set
        // only after the action returns, so a throwing action stays eligible to run again.
        PreLoadData data = this._preLoadDataList.Find(
            delegate(PreLoadData v)
            {
                return (v.Type == type);
            }
        );

        if (data != null && !data.Called)
        {
            data.CallAction();
            data.Called = true;
        }
    }

    #endregion

    #region PreLoadAction

    public void ClearPreLoadWhenHomePathList()
    {
        // Replaces the three shared lists with new empty ones, discarding paths gathered earlier.
        DRTemporaryGameData.PreLoadPathData.PrefabPathList = new List<string>();
        DRTemporaryGameData.PreLoadPathData.AnimationPathList = new List<string>();
        DRTemporaryGameData.PreLoadPathData.ScriptableObjectPathList = new List<string>();
    }

    /// <summary>
    /// Sorts device asset paths into the three preload lists on a worker thread. Missing lists are
    /// created first so that the worker only ever adds to existing lists.
    /// </summary>
    public void CheckPreLoadWhenHomePathList(List<string> devicePathList)
    {
        this._devicePathList = devicePathList;

        if (DRTemporaryGameData.PreLoadPathData.PrefabPathList == null)
        {
            DRTemporaryGameData.PreLoadPathData.PrefabPathList = new List<string>();
        }
        if (DRTemporaryGameData.PreLoadPathData.AnimationPathList == null)
        {
            DRTemporaryGameData.PreLoadPathData.AnimationPathList = new List<string>();
        }
        if (DRTemporaryGameData.PreLoadPathData.ScriptableObjectPathList == null)
        {
            DRTemporaryGameData.PreLoadPathData.ScriptableObjectPathList = new List<string>();
        }

        // Incremented before the job is queued, so LoadCharacterResource cannot see zero while
        // this job is still pending.
        this._createdLoadWhenHomePathListThreadCount++;
        DRMultiThreadUtility.AddAction(
            delegate()
            {
                foreach (string path in this._devicePathList)
                {
                    // Skips .zip entries and directory entries ending in "/". Example:
                    // "prefab/unit_model_head/a" goes to PrefabPathList. "prefab/animation/b" is
                    // not a body or head model, so it falls through and goes to AnimationPathList.
                    // "prefab/x" matches no list.
                    if (!path.Contains(".zip") && !path.EndsWith("/"))
                    {
                        if (path.Contains("prefab/"))
                        {
                            if (path.Contains("unit_model_body/") || path.Contains("unit_model_head/"))
                            {
                                DRTemporaryGameData.PreLoadPathData.PrefabPathList.Add(path);
                                continue;
                            }
                        }

                        if (path.Contains("animation/"))
                        {
                            DRTemporaryGameData.PreLoadPathData.AnimationPathList.Add(path);
                        }
                        else if (path.Contains("scriptobject/"))
                        {
                            DRTemporaryGameData.PreLoadPathData.ScriptableObjectPathList.Add(path);
                        }
                    }
                }

                this._createdLoadWhenHomePathListThreadCount--;
            },
            false
        );
    }

    /// <summary>
    /// Same sorting, but the paths come from info files. Each file is read, decrypted, decoded and
    /// split on newlines. Unlike the device variant, .zip entries are not filtered out.
    /// </summary>
    public void CheckPreLoadWhenHomePathListForCompress(List<string> compressInfoFilePathList)
    {
        if (DRTemporaryGameData.PreLoadPathData.PrefabPathList == null)
        {
            DRTemporaryGameData.PreLoadPathData.PrefabPathList = new List<string>();
        }
        if (DRTemporaryGameData.PreLoadPathData.AnimationPathList == null)
        {
            DRTemporaryGameData.PreLoadPathData.AnimationPathList = new List<string>();
        }
        if (DRTemporaryGameData.PreLoadPathData.ScriptableObjectPathList == null)
        {
            DRTemporaryGameData.PreLoadPathData.ScriptableObjectPathList = new List<string>();
        }

        this._createdLoadWhenHomePathListThreadCount++;
        DRMultiThreadUtility.AddAction(
            delegate()
            {
                foreach (string filePath in compressInfoFilePathList)
                {

                    if (!File.Exists(filePath))
                    {
                        // A missing file ends the loop, so later files in the list are not read
                        // either.
                        break;
                    }

                    string[] tmpFilePathArray = null;
                    try
                    {
                        // Any exception here is swallowed, leaving tmpFilePathArray null, which
                        // then ends the loop below.
                        byte[] binaryUtf8 = File.ReadAllBytes(filePath);
                        binaryUtf8 = Crypto.Decryptor(binaryUtf8, "****************");
                        string filePaths = System.Text.Encoding.Default.GetString(binaryUtf8);
                        tmpFilePathArray = filePaths.Split('\n');
                    }
                    catch
                    {
                    }

                    if (tmpFilePathArray == null || tmpFilePathArray.Length == 0)
                    {
                        break;
                    }


                    foreach (string path in tmpFilePathArray)
                    {
                        if (string.IsNullOrEmpty(path) || path.EndsWith("/"))
                        {
                            continue;
                        }

                        if (path.Contains("prefab/"))
                        {
                            if (path.Contains("unit_model_body/") || path.Contains("unit_model_head/"))
                            {
                                DRTemporaryGameData.PreLoadPathData.PrefabPathList.Add(path);
                                continue;
                            }
                        }

                        if (path.Contains("animation/"))
                        {
                            DRTemporaryGameData.PreLoadPathData.AnimationPathList.Add(path);
                        }
                        else if (path.Contains("scriptobject/"))
                        {
                            DRTemporaryGameData.PreLoadPathData.ScriptableObjectPathList.Add(path);
                        }
                    }
                }

                this._createdLoadWhenHomePathListThreadCount--;
            },
            false
        );

        
    }

    /// <summary>
    /// Marks the battle scene as cache-only, then starts the coroutine by name, passing the scene
    /// name as its single argument.
    /// </summary>
    private void StartPreLoadWhenInstantiateSceneMg()
    {
        DRSceneCachesCtrl.Inst.UseOnlyCache(DRPreResourceLoadCtrl._battleScene);
        StartCoroutine("LoadedSceneActiveTrueToFalseOneFrame", DRPreResourceLoadCtrl._battleScene);
    }

    private void StartPreLoadWhenBootTitle()
    {
    }

    private void StartPreLoadWhenHome()
    {
        StartCoroutine("LoadCharacterResource");
    }

    /// <summary>
    /// Loading moves on only when the bundle is done, the current scene is not BattleScene, and the
    /// tutorial is finished. If any data manager is missing, isTutorial stays false, so the
    /// coroutine keeps waiting.
    /// </summary>
    private bool IsCanNextLoad(A_BundleFile bundle)
    {
        bool isTutorial = false;
        if (DRData.DRDataManager.Instance != null
            && DRData.DRDataManager.Instance.MiscManager != null
            && DRData.DRDataManager.Instance.MiscManager.Tutorial != null)
        {
            isTutorial = DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial;
        }
        return (bundle.isDone && DRSceneManager.Inst.TransCtrl.NowSceneName != DRPreResourceLoadCtrl._battleScene && isTutorial);
    }

    /// <summary>
    /// Waits frame by frame for the sorting jobs to finish. It then requests one asset at a time
    /// and does not issue the next request until IsCanNextLoad allows it.
    /// </summary>
    private IEnumerator LoadCharacterResource()
    {
        while (0 < this._createdLoadWhenHomePathListThreadCount)
        {
            yield return 0;
        }

        foreach (string path in DRTemporaryGameData.PreLoadPathData.PrefabPathList)
        {
            FilePrefab tmpPrefabRet = new FilePrefab();
            SysGame.Bundle.LoadPrefab(path, tmpPrefabRet, false);

            while (!this.IsCanNextLoad(tmpPrefabRet))
            {
                yield return 0;
            }
        }

        foreach (string path in DRTemporaryGameData.PreLoadPathData.AnimationPathList)
        {
            FileAnimationClip tmpAnimClipRet = new FileAnimationClip();
            SysGame.Bundle.LoadAnimationClip(path, tmpAnimClipRet, false);

            while (!this.IsCanNextLoad(tmpAnimClipRet))
            {
                yield return 0;
            }
        }

        foreach (string path in DRTemporaryGameData.PreLoadPathData.ScriptableObjectPathList)
        {
            FileScriptableObj tmpScriptableRet = new FileScriptableObj();
            SysGame.Bundle.LoadScriptableObject(path, tmpScriptableRet, false);

            while (!this.IsCanNextLoad(tmpScriptableRet))
            {
                yield return 0;
            }
        }

        StopCoroutine("LoadCharacterResource");
    }

    /// <summary>
    /// Polls the scene cache once per frame until the scene is present. It then keeps the scene's
    /// root object active for exactly one frame before deactivating it.
    /// </summary>
    private IEnumerator LoadedSceneActiveTrueToFalseOneFrame(string sceneName)
    {
		GameObject LoadedObj = null;

		while (LoadedObj == null)
        {
            yield return 0;
            
            DRSceneCachesCtrl ctrl = DRSceneManager.Inst.CachesCtrl;
            if (ctrl.IsCached(sceneName))
            {
                LoadedObj = ctrl.At(sceneName);
            }
        }

        LoadedObj.SetActive(true);

        yield return 0;

        LoadedObj.SetActive(false);
    }

    #endregion
}
