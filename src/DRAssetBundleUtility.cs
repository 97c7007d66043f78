/*
 * Loads textures, prefabs, animation-name settings and animation clips from asset bundles by
 * relative path, handing the caller a holder or material at once and filling it in when the bundle
 * is done. Each public Load method builds a path, creates a LoadData record and picks a LoadState
 * from two path-keyed dictionaries. Load then starts the bundle, queues the request behind an
 * in-flight load, or applies a finished one. Two per-frame coroutines poll
 * NowLoadingDataDictionary and LoadingWaitDataList, and ApplyObject writes each asset into its
 * registered targets and runs the queued callbacks. Texture requests for updatable resources are
 * first downloaded through DRResourceDownloadManager and resume in OnCallWhenDLFinished, and the
 * Dispose methods release loaded bundles by type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// A single component reached through Instance owns every queue and dictionary below. The scratch
/// builder _tmpStrBuilder is shared by the public load methods, so its contents hold only until the
/// next such call.
/// </summary>
public class DRAssetBundleUtility : MonoBehaviour
{
    //  calsss-------------------------
    public enum LoadState
    {
        /// <summary>
        /// FirstLoad means no record for the path is in either dictionary, so Load starts the
        /// bundle itself. Loading means a record is in NowLoadingDataDictionary, and the request
        /// waits in LoadingWaitDataList. Loaded means a record is in LoadedDataDictionary, and the
        /// request is applied at once.
        /// </summary>
        FirstLoad,
        Loading,
        Loaded,
    }

    /// <summary>
    /// Common request record. It holds what to load, the relative path used as the dictionary key,
    /// the bundle object the loader works on, and whether ApplyObject has run; subclasses add the
    /// targets to update and the callbacks to run.
    /// </summary>
    public class LoadData
    {
        public DRConstant.RoughAssetBundleType RoughType;
        public DRConstant.DetailedAssetBundleType DetailedType;
        public StringBuilder Path;
        public bool IsPriority;
        public A_BundleFile Bundle;
        public bool IsLoaded;

        public LoadData(DRConstant.RoughAssetBundleType roughType,
                        DRConstant.DetailedAssetBundleType detailedType,
                        StringBuilder path,
                        bool isPriority,
                        A_BundleFile bundle,
                        bool isLoaded = false)
        {
            this.RoughType = roughType;
            this.DetailedType = detailedType;
            this.IsPriority = isPriority;
            this.Bundle = bundle;
            this.IsLoaded = isLoaded;

            // The path is copied into a builder of its own, so callers may pass the shared
            // _tmpStrBuilder and overwrite it afterwards without changing this record's key.
            this.Path = new StringBuilder();
            this.Path.Append(path);
        }

        /// <summary>
        /// Takes only the bundle and the IsLoaded flag from a finished record with the same path.
        /// This request's own targets and callbacks stay in place, so ApplyObject then writes the
        /// shared asset into them.
        /// </summary>
        public void CopyLoadData(LoadData loadData)
        {
            this.Bundle = loadData.Bundle;
            this.IsLoaded = loadData.IsLoaded;
        }
    }

    /// <summary>
    /// Texture requests keep lists because CreateLoadTextureData lets several UITextures and
    /// materials join one record per path. ApplyObject updates all of them, and GetResponse returns
    /// the last material in the list.
    /// </summary>
    public class LoadTextureData : LoadData
    {
        public List<Material> RetMaterialList;
        public List<UITexture> RetUITexList;
        public List<System.Action> OnLoadedCallBackList;

        public LoadTextureData(
            DRConstant.RoughAssetBundleType roughType,
            DRConstant.DetailedAssetBundleType detailedType, 
            StringBuilder path, 
            bool isPriority, 
            A_BundleFile bundle, 
            UITexture retUITex, 
            Material retMaterial, 
            System.Action onLoadedCallBack = null) : base(roughType, detailedType, path, isPriority, bundle)
        {
            // Null targets and callbacks are not added, so the lists hold only entries to update;
            // a request made without a UITexture starts with an empty UITexture list.
            this.RetUITexList = new List<UITexture>();
            if (retUITex != null) this.RetUITexList.Add(retUITex);
            this.RetMaterialList = new List<Material>();
            if (retMaterial != null) this.RetMaterialList.Add(retMaterial);

            this.OnLoadedCallBackList = new List<System.Action>();
            if (onLoadedCallBack != null) this.OnLoadedCallBackList.Add(onLoadedCallBack);
        }
    }

    /// <summary>
    /// DummyParentObj is the holder GameObject returned to the caller at once. RetObj is the
    /// instance created under it when the prefab bundle is done, and it is what the callbacks
    /// receive.
    /// </summary>
    public class LoadPrefabData : LoadData
    {
        public GameObject DummyParentObj;
        public GameObject RetObj;
        public Transform ParentForPref;
        public List<System.Action<GameObject>> OnLoadedCallBackList;

        public LoadPrefabData(DRConstant.RoughAssetBundleType roughType,
                              DRConstant.DetailedAssetBundleType detailedType,
                              StringBuilder path,
                              bool isPriority,
                              A_BundleFile bundle,
                              GameObject dummyParentObj,
                              Transform parentForPref,
                              System.Action<GameObject> onLoadedCallBack = null) : base(roughType, detailedType, path, isPriority, bundle)
        {
            this.DummyParentObj = dummyParentObj;
            this.ParentForPref = parentForPref;
            this.OnLoadedCallBackList = new List<System.Action<GameObject>>();
            if (onLoadedCallBack != null) this.OnLoadedCallBackList.Add(onLoadedCallBack);
        }
    }

    /// <summary> アニメーションファイルの読み込みステートを保持する空のClip付きオブジェクト </summary>
    public class LoadingAnimClip : UnityEngine.Object
    {
        /// <summary> 参照用のAnimationClipオブジェクト </summary>
        public AnimationClip Clip;
    }

    /// <summary> AnimationClipの読み込みに必要な情報を保持する </summary>
    public class LoadAnimationClipData : LoadData
    {
        /// <summary> 参照用のアニメーションクリップ保持オブジェクト </summary>
        public LoadingAnimClip RetObj;

        /// <summary> 呼び出し元で指定された、読み込み完了後に呼ばれるコールバックリスト </summary>
        public List<System.Action> OnLoadedCallBackList;

        public LoadAnimationClipData(DRConstant.RoughAssetBundleType roughType,
                              DRConstant.DetailedAssetBundleType detailedType,
                              StringBuilder path,
                              bool isPriority,
                              A_BundleFile bundle,
                              LoadingAnimClip retObj,
                              System.Action onLoadedCallBack = null) : base(roughType, detailedType, path, isPriority, bundle)
        {
            this.RetObj = retObj;
            this.OnLoadedCallBackList = new List<System.Action>();
            if (onLoadedCallBack != null) this.OnLoadedCallBackList.Add(onLoadedCallBack);
        }
    }


    /// <summary> AnimatorControllerの読み込みに必要な情報を保持する </summary>
    public class LoadAnimationNameSettingData : LoadData
    {
        /// <summary> 参照用のDRAnimationNameSetting </summary>
        public DRAnimationNameSetting RetObj;

        /// <summary> 呼び出し元で指定された、読み込み完了後に呼ばれるコールバックリスト </summary>
        public List<System.Action> OnLoadedCallBackList;

        public LoadAnimationNameSettingData(DRConstant.RoughAssetBundleType roughType,
                              DRConstant.DetailedAssetBundleType detailedType,
                              StringBuilder path,
                              bool isPriority,
                              A_BundleFile bundle,
                              DRAnimationNameSetting retObj,
                              System.Action onLoadedCallBack = null) : base(roughType, detailedType, path, isPriority, bundle)
        {
            this.RetObj = retObj;
            this.OnLoadedCallBackList = new List<System.Action>();
            if (onLoadedCallBack != null) this.OnLoadedCallBackList.Add(onLoadedCallBack);
        }
    }

    /// <summary>
    /// Pairs a display target with the texture record it is registered in. This lets
    /// CreateLoadTextureData detach the target from an older record and lets DisposeAllTexture
    /// clear every target.
    /// </summary>
    public class LoadDataForReduction
    {
        public LoadTextureData LoadData;

        public LoadDataForReduction(LoadTextureData loadData)
        {
            this.LoadData = loadData;
        }
    }

    /// <summary>
    /// One subclass per target kind lets CreateLoadTextureData search UITextures and materials in
    /// separate lists.
    /// </summary>
    public class LoadDataTextureForReduction : LoadDataForReduction
    {
        public UITexture RetTexture;
        public LoadDataTextureForReduction(LoadTextureData loadData, UITexture retTexture) : base(loadData)
        {
            this.RetTexture = retTexture;
        }
    }

    public class LoadDataMaterialForReduction : LoadDataForReduction
    {
        public Material RetMaterial;
        public LoadDataMaterialForReduction(LoadTextureData loadData, Material retMaterial) : base(loadData)
        {
            this.RetMaterial = retMaterial;
        }
    }


    //  ---------------------
    private static DRAssetBundleUtility _Instance;
    /// <summary>
    /// Created on first access: it reuses a GameObject named _OtherObjects if GameObject.Find
    /// returns an active one, otherwise it makes one, then adds this component, which runs Awake
    /// right away. Later accesses return the same component until it is destroyed, after which a
    /// new one is made.
    /// </summary>
    public static DRAssetBundleUtility Instance
    {
        get
        {
            if (_Instance == null)
            {
                GameObject gmObj = GameObject.Find("_OtherObjects");
                if (gmObj == null)
                {
                    gmObj = new GameObject("_OtherObjects");
                }
                _Instance = gmObj.AddComponent<DRAssetBundleUtility>();
            }
            return _Instance;
        }
    }
    //  ※シェーダーのbackCullOff はtransaparent Materialで対応
    private Shader _materialShader;
    public Shader MaterialShader { get { return _materialShader; } }

    /// <summary>
    /// Holds records waiting for a download to finish; OnCallWhenDLFinished finds them by path.
    /// TryDownload checks by reference so the same record object is not queued twice.
    /// </summary>
    private List<LoadData> NowDownLoadingDataList = new List<LoadData>();
    /// <summary>
    /// Holds requests for a path that was already loading when they arrived. LoadedDataCheck
    /// applies each one once a record for its path appears in LoadedDataDictionary.
    /// </summary>
    private List<LoadData> LoadingWaitDataList = new List<LoadData>();
    private List<LoadData> LoadedEndDataList = new List<LoadData>();
    /// <summary>
    /// Records whose bundle load has been started, keyed by relative path. FirstLoadCheck moves
    /// each one into LoadedDataDictionary after applying it, and the key must be unique for
    /// Dictionary.Add to succeed.
    /// </summary>
    private Dictionary<string, LoadData> NowLoadingDataDictionary = new Dictionary<string, LoadData>();
    /// <summary>
    /// Finished records keyed by relative path. Later requests for the same path copy their bundle
    /// from here, and the Dispose methods remove entries after disposing the bundle.
    /// </summary>
    private Dictionary<string, LoadData> LoadedDataDictionary = new Dictionary<string, LoadData>();
    /// <summary>
    /// Scratch builder shared by several methods. The load methods build full paths in it,
    /// TryDownload reads it for the download request, and OnCallWhenDLFinished overwrites it, so
    /// its contents must be used before the next of these calls.
    /// </summary>
    private StringBuilder _tmpStrBuilder = new StringBuilder();

    /// <summary>
    /// Every material and UITexture currently registered with a texture record. They are used to
    /// detach reused targets and to clear all textures in DisposeAllTexture.
    /// </summary>
    private List<LoadDataMaterialForReduction> LoadedOrLoadingMaterialList = new List<LoadDataMaterialForReduction>();
    private List<LoadDataTextureForReduction> LoadedOrLoadingUITexList = new List<LoadDataTextureForReduction>();

    /// <summary>
    /// Placeholder textures shown while the real image loads; SelectLoadingTexture maps each
    /// detailed type to one of them.
    /// </summary>
    private Texture2D LoadingFullTex;
    private Texture2D LoadingFaceTex;
    private Texture2D LoadingSkillTex;
    private Texture2D LoadingGachaTicketTex;
    private Texture2D LoadingGachaRareHeaderTex;
    private Texture2D LoadingGachaRecommendTex;
    private Texture2D LoadingGachaListTex;
    private Texture2D LoadingNaviTex;
    private Texture2D LoadingBannerTex;
    private Texture2D LoadingAdBannerTex;
    private Texture2D LoadingQuestGroupTex;

    /// <summary>
    /// Each flag is set while its polling coroutine runs, so Load starts at most one of each. Each
    /// coroutine clears its own flag once its queue becomes empty.
    /// </summary>
    private bool IsFirstLoadCheckCoroutine = false;
    private bool IsLoadedCheckCoroutine = false;


    private void Awake()
    {
        // Shader.Find returns null when the shader is not in the build. InitializeNowTexObj and
        // LoadModelMaterial apply this shader to every target they set up.
        this._materialShader = Shader.Find("Unlit/Transparent Colored");
        // Resources.Load with an as cast yields null when the asset is missing or is not a
        // Texture2D. A null placeholder leaves the target without a texture while it loads.
        this.LoadingFullTex = Resources.Load("UI/Loading/Loading_Big") as Texture2D;                                //  おりじなる
        this.LoadingFaceTex = Resources.Load("UI/Loading/Loading_Icon") as Texture2D;                               //  おりじなる
        this.LoadingSkillTex = Resources.Load("UI/Loading/Loading_Bnr") as Texture2D;                               //  おりじなる
        this.LoadingGachaTicketTex = Resources.Load("UI/Loading/Loading_Gacha_TicketIllust") as Texture2D;          //  おりじなる
        this.LoadingGachaRareHeaderTex = Resources.Load("UI/Loading/Loading_Rare_Header") as Texture2D;             //  おりじなる
        this.LoadingGachaRecommendTex = Resources.Load("UI/Loading/Loading_Rare_Select") as Texture2D;              //  おりじなる
        this.LoadingGachaListTex = Resources.Load("UI/Loading/Loading_Rare_button") as Texture2D;                   //  おりじなる
        this.LoadingNaviTex = Resources.Load("UI/Loading/Loading_Cmn_NaviIcon") as Texture2D;                       //  おりじなる
        this.LoadingBannerTex = Resources.Load("UI/Loading/Loading_Bnr") as Texture2D;                              //  おりじなる
        this.LoadingAdBannerTex = Resources.Load("UI/Loading/Loading_Advertisement") as Texture2D;                  //  おりじなる.
        this.LoadingQuestGroupTex = Resources.Load("UI/Loading/Loading_Quest_AreaIcon") as Texture2D;                //  おりじなる.
    }


    /// <summary>
    /// Routes a request by state and always returns GetResponse, which for an unfinished load is
    /// the holder or material that will be filled in later. FirstLoad starts the bundle with
    /// TryLoad before IgnoreLoad checks for a duplicate, and only non-duplicates are registered for
    /// polling. Loading defers the request to LoadedDataCheck. Loaded applies it synchronously, so
    /// callbacks can run before this method returns.
    /// </summary>
    private Object Load(LoadData loadData, LoadState loadStateType)
    {
        switch (loadStateType)
        {
            case LoadState.FirstLoad:
                this.TryLoad(loadData);
                if (!IgnoreLoad(loadData))
                {
                    // Dictionary.Add throws on an existing key, which is why IgnoreLoad is checked
                    // first for texture paths.
                    this.NowLoadingDataDictionary.Add(loadData.Path.ToString(), loadData);
                    // A polling coroutine that is already running keeps looping while the
                    // dictionary is non-empty, so it also picks up this new entry.
                    if (!this.IsFirstLoadCheckCoroutine)
                    {
                        StartCoroutine(this.FirstLoadCheck());
                    }
                }
                break;

            case LoadState.Loading:
                this.LoadingWaitDataList.Add(loadData);
                if (!this.IsLoadedCheckCoroutine)
                {
                    StartCoroutine(this.LoadedDataCheck());
                }
                break;

            case LoadState.Loaded:
                LoadData ResultLoadData = null;
                // When loadData is itself the stored record, as a shared texture record can be,
                // the copy changes nothing. ApplyObject then just reapplies the texture and runs
                // any callbacks added since.
                if (this.LoadedDataDictionary.TryGetValue(loadData.Path.ToString(), out ResultLoadData))
                { 
                    loadData.CopyLoadData(ResultLoadData); 
                }
                this.ApplyObject(loadData);
                break;
        }
        return GetResponse(loadData);
    }


    /// <summary>
    /// Starts the SysGame.Bundle load for the record's bundle object according to its rough type;
    /// any other rough type starts nothing here.
    /// </summary>
    private void TryLoad(LoadData data)
    {
        switch (data.RoughType)
        {
            case DRConstant.RoughAssetBundleType.Texture:
                TryLoadTexture(data);
                break;

            case DRConstant.RoughAssetBundleType.Prefab:
                TryLoadPrefab(data);
                break;

            case DRConstant.RoughAssetBundleType.ScriptableObject:
                TryLoadAnimationNameSetting(data);
                break;
            case DRConstant.RoughAssetBundleType.AnimationClip:
                TryLoadAnimationClip(data);
                break;
        }
    }


    /// <summary>
    /// A record counts as finished only when its bundle object exists and reports isDone;
    /// FirstLoadCheck polls this once per frame.
    /// </summary>
    private bool IsLoaded(LoadData data)
    {
        return data != null && data.Bundle != null && data.Bundle.isDone;
    }


    /// <summary>
    /// Only texture requests are checked. A texture whose path is already in
    /// NowLoadingDataDictionary is not registered again, because its record is already being
    /// polled. Other types return false and depend on their Create methods choosing the Loading
    /// state for an in-flight path.
    /// </summary>
    private bool IgnoreLoad(LoadData data)
    {
        switch (data.RoughType)    //  テクスチャの場合のみ
        {            
            case DRConstant.RoughAssetBundleType.Texture:
                LoadData ResultLoadData = null;
                return this.NowLoadingDataDictionary.TryGetValue(data.Path.ToString(), out ResultLoadData);            //  重複確認(まだ使ったことない)
        }

        return false;
    }


    /// <summary>
    /// Writes a finished bundle's asset into the request's targets, marks the record loaded, then
    /// runs and clears its callbacks, so each callback fires once. A bundle of an unexpected type
    /// is skipped, but the record is still marked loaded and its callbacks still run.
    /// </summary>
    private void ApplyObject(LoadData data)
    {
        switch (data.RoughType)
        {
            case DRConstant.RoughAssetBundleType.Texture:
                LoadTextureData castLoadTextureData = data as LoadTextureData;
                if (castLoadTextureData != null)
                {
                    FileTexture FileTex = data.Bundle as FileTexture;
                    if (FileTex != null)
                    {
                        foreach (UITexture nowUITex in castLoadTextureData.RetUITexList)
                        {
                            if (nowUITex != null)
                            {
                                nowUITex.mainTexture = FileTex.Texture;
                                // Navi UITextures are switched off and on after the texture is
                                // set, the same toggle InitializeNowTexObj uses after changing a
                                // UITexture.
                                if (castLoadTextureData.DetailedType == DRConstant.DetailedAssetBundleType.TexNavi)
                                {
                                    nowUITex.enabled = false;
                                    nowUITex.enabled = true;
                                }
                            }
                        }

                        //  object parentや、黒ベタオブジェクトの親で指定をもらったUITexture以外の
                        //  Materialを持つものも同時に更新
                        foreach (Material nowMaterial in castLoadTextureData.RetMaterialList)
                        {
                            if (nowMaterial != null)
                            {
                                nowMaterial.mainTexture = FileTex.Texture;
                            }
                        }
                    }

                    castLoadTextureData.IsLoaded = true;
                }

                //  呼び出し元の判定メソッドが設定されていれば、それを呼ぶ
                if (0 < castLoadTextureData.OnLoadedCallBackList.Count)
                {
                    foreach (System.Action castAction in castLoadTextureData.OnLoadedCallBackList)
                    {
                        castAction.Invoke();
                    }
                    // Clearing the list after the calls means a later ApplyObject on a shared
                    // record runs only the callbacks added since.
                    castLoadTextureData.OnLoadedCallBackList.Clear();
                }

                //  テクスチャの更新
                foreach(UITexture nowUITex in castLoadTextureData.RetUITexList)
                {
                    nowUITex.SetDirty();
                }
                break;

            case DRConstant.RoughAssetBundleType.Prefab:
                LoadPrefabData castLoadPrefabData = data as LoadPrefabData;
                if (castLoadPrefabData != null)
                {
                    FilePrefab FilePref = data.Bundle as FilePrefab;
                    // The holder may already be destroyed, for example by
                    // DisposePrefabWithoutModel. In that case no instance is made, RetObj stays
                    // null and the callbacks receive null.
                    if (FilePref != null && castLoadPrefabData.DummyParentObj != null)
                    {
                        this.ReAttachmentShader(FilePref.Prefab);
                        // The instance is created under the holder returned to the caller, so it
                        // appears wherever the caller placed that holder.
                        castLoadPrefabData.RetObj = DRUtility.Instantiate(FilePref.Prefab, castLoadPrefabData.DummyParentObj.transform);
                        // Instances whose name contains pref_godskill start inactive, so they are
                        // not shown until something activates them.
                        if (castLoadPrefabData.RetObj.name.IndexOf("pref_godskill") >= 0)
                        {
                            castLoadPrefabData.RetObj.SetActive(false);
                        }
                    }
                    castLoadPrefabData.IsLoaded = true;
                }

                //  呼び出し元の判定メソッドが設定されていれば、それを呼ぶ
                if (0 < castLoadPrefabData.OnLoadedCallBackList.Count)
                {
                    foreach (System.Action<GameObject> castAction in castLoadPrefabData.OnLoadedCallBackList)
                    {
                        castAction.Invoke(castLoadPrefabData.RetObj);
                    }
                    castLoadPrefabData.OnLoadedCallBackList.Clear();
                }
                break;

            case DRConstant.RoughAssetBundleType.ScriptableObject:
                LoadAnimationNameSettingData castLoadNameSettingData = data as LoadAnimationNameSettingData;
                if (castLoadNameSettingData != null)
                {
                    FileAnimationNameSetting fileAnimName = data.Bundle as FileAnimationNameSetting;
                    if (fileAnimName != null)
                    {
                        // Only the AnimationNames value is copied into the setting object handed
                        // out earlier, so the caller's reference remains the one that receives the
                        // names.
                        castLoadNameSettingData.RetObj.AnimationNames = fileAnimName.AnimationNames;
                    }
                    castLoadNameSettingData.IsLoaded = true;
                }

                //  呼び出し元の判定メソッドが設定されていれば、それを呼ぶ
                if (0 < castLoadNameSettingData.OnLoadedCallBackList.Count)
                {
                    foreach (System.Action castAction in castLoadNameSettingData.OnLoadedCallBackList)
                    {
                        castAction.Invoke();
                    }
                    castLoadNameSettingData.OnLoadedCallBackList.Clear();
                }
                break;

            case DRConstant.RoughAssetBundleType.AnimationClip:
                LoadAnimationClipData castLoadAnimationData = data as LoadAnimationClipData;
                if (castLoadAnimationData != null)
                {
                    FileAnimationClip bundle = data.Bundle as FileAnimationClip;
                    if (bundle != null)
                    {
                        // The clip is placed into the holder returned by LoadAnimationClip; until
                        // then its Clip field is null.
                        castLoadAnimationData.RetObj.Clip = bundle.Clip;
                    }
                    castLoadAnimationData.IsLoaded = true;
                }

                //  呼び出し元の判定メソッドが設定されていれば、それを呼ぶ
                if (0 < castLoadAnimationData.OnLoadedCallBackList.Count)
                {
                    foreach (System.Action castAction in castLoadAnimationData.OnLoadedCallBackList)
                    {
                        castAction.Invoke();
                    }
                    castLoadAnimationData.OnLoadedCallBackList.Clear();
                }
                break;
        }
    }


    /// <summary>
    /// Chooses what a load call returns. For textures it is the last material in the record's list:
    /// the caller's own material when one was just registered, any earlier material when only a
    /// UITexture was passed, and null when the list is empty. Prefabs return the holder GameObject,
    /// and settings and clips return the holder objects that ApplyObject fills in.
    /// </summary>
    private Object GetResponse(LoadData data)
    {
        switch (data.RoughType)
        {
            case DRConstant.RoughAssetBundleType.Texture:
                LoadTextureData castLoadTextureData = data as LoadTextureData;
                return (0 < castLoadTextureData.RetMaterialList.Count)
                         ? castLoadTextureData.RetMaterialList[castLoadTextureData.RetMaterialList.Count - 1]
                         : null;

            case DRConstant.RoughAssetBundleType.Prefab:
                return (data as LoadPrefabData).DummyParentObj;

            case DRConstant.RoughAssetBundleType.ScriptableObject:
                return (data as LoadAnimationNameSettingData).RetObj;
            case DRConstant.RoughAssetBundleType.AnimationClip:
                return (data as LoadAnimationClipData).RetObj;

            default:
                return null;
        }
    }


    /// <summary>
    /// Polls once per frame until no load is in flight. The dictionary values are copied into a new
    /// list before filtering because entries are removed inside the loop, and each finished record
    /// is applied before it moves to LoadedDataDictionary.
    /// </summary>
    private IEnumerator FirstLoadCheck()
    {
        this.IsFirstLoadCheckCoroutine = true;
        List<LoadData> FindLoadDataList = new List<LoadData>();

        while (this.NowLoadingDataDictionary.Count != 0)
        {
            //  nowLoadDicから、detailTypeがPathと一致しているものを判定
            //  一致しているものが見つかったら、その一致FindLoadDataをnowLoadDicから削除､LoadsDictionaryに退避
            //  そしてloadDataに対して.Bundleにparamのものをいれる
            FindLoadDataList = new List<LoadData>(this.NowLoadingDataDictionary.Values).FindAll(delegate (LoadData data)
            {
                return IsLoaded(data);
            });

            for (int count = 0; count < FindLoadDataList.Count; count++)
            {
                this.ApplyObject(FindLoadDataList[count]);
                // Add throws if LoadedDataDictionary already holds this path, so a path may be in
                // flight only while it is not already loaded.
                this.LoadedDataDictionary.Add(FindLoadDataList[count].Path.ToString(), FindLoadDataList[count]);
                this.NowLoadingDataDictionary.Remove(FindLoadDataList[count].Path.ToString());
            }
            yield return 0;
        }

        this.IsFirstLoadCheckCoroutine = false;
    }


    /// <summary>
    /// Polls once per frame until every waiting request has found a finished record for its path.
    /// Each match copies the bundle, is applied and leaves the wait list; a request whose path
    /// never finishes keeps this coroutine running.
    /// </summary>
    private IEnumerator LoadedDataCheck()
    {
        this.IsLoadedCheckCoroutine = true;

        //  なげっぱなしもまずいから予防
        this.LoadedEndDataList.Clear();

        while (LoadingWaitDataList.Count != 0)
        {
            //  LoadingWaitListから、DetailedTypeがLoadDicにあるかチェック
            //  あるなら同じパスとデータ⇒ApplyObject⇒ExcLoadingList退避⇒ LoadingWaitList.Remove()

            LoadData ResultLoadData = null;
            for (int i = 0; i < LoadingWaitDataList.Count; i++)
            {
                if (this.LoadedDataDictionary.TryGetValue(LoadingWaitDataList[i].Path.ToString(), out ResultLoadData))
                {
                    LoadingWaitDataList[i].CopyLoadData(ResultLoadData);
                    this.ApplyObject(LoadingWaitDataList[i]);
                    LoadedEndDataList.Add(LoadingWaitDataList[i]);
                    LoadingWaitDataList.Remove(LoadingWaitDataList[i]);
                    // Removing an entry shifts the next one into index i, so i is stepped back to
                    // check it. For example, with three waiting entries and a match at 0, the
                    // former entry 1 is checked next at index 0.
                    i--;
                }
            }
            yield return 0;
        }

        this.IsLoadedCheckCoroutine = false;
    }


    /// <summary>
    /// Reads the relative image path from the data object that matches the detailed type; the two
    /// path-based types append the string itself. Data must be of the type each case casts to,
    /// otherwise the as cast gives null and reading the path throws. Unlisted types return a new
    /// empty builder.
    /// </summary>
    private StringBuilder GetImagePath(DRConstant.DetailedAssetBundleType detailedType, object data)
    {
        StringBuilder imagePath = new StringBuilder();
        switch (detailedType)
        {
            case DRConstant.DetailedAssetBundleType.TexUnitFull:
                imagePath = (data as DRData.DRDataUnit).ImageFullPath;               
                break;

            case DRConstant.DetailedAssetBundleType.TexUnitFace:
                imagePath = (data as DRData.DRDataUnit).ImageFacePath;
                break;

            case DRConstant.DetailedAssetBundleType.TexUnitSkill:
                imagePath = (data as DRData.DRDataUnit).ImageSkillPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexEquipmentFull:
                imagePath = (data as DRData.DRDataEquipment).ImageFullPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexEquipmentIcon:
                imagePath = (data as DRData.DRDataEquipment).ImageIconPath;
                break;
            
            case DRConstant.DetailedAssetBundleType.TexGachaTicketImage:
                imagePath = (data as DRData.DRDataGachaTable).ImagePath;
                break;
            
            case DRConstant.DetailedAssetBundleType.TexGachaFriendImage:
                imagePath = (data as DRData.DRDataGachaTable).ImagePath;
                break;

            case DRConstant.DetailedAssetBundleType.TexGachaRareImage:
                imagePath = (data as DRData.DRDataGachaTable).ImagePath;
                break;

            case DRConstant.DetailedAssetBundleType.TexGachaRareRecommend:
                imagePath = (data as DRData.DRDataGachaFeaturedUnit).ImageRecommendPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexGachaRareBlurb:
                imagePath = (data as DRData.DRDataGachaFeaturedUnit).ImageBlurbPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexGachaRareListImage:
                imagePath = (data as DRData.DRDataGachaTable).ImageButtonPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexGachaFragmentSoulExchangeImage:
                imagePath = (data as DRData.DRDataFragmentSoulExchangeReward).ImageBannerPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexGachaRingExchangeImage:
                imagePath = (data as DRData.DRDataRingExchangeReward).ImageBannerPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexEvent:
                imagePath = (data as DRData.DRDataEvent).ImageBannerPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexInvite:
                imagePath = (data as DRData.DRDataInvites).ImageBannerPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexSpecialPoint:
                imagePath = (data as DRData.DRDataQuestGroup).ImageSpecialPointPath;
                break;
            
            case DRConstant.DetailedAssetBundleType.TexItem:
                imagePath = (data as DRData.DRReward).ImageIconPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexHomeEvent:
                imagePath = (data as DRData.DRDataHomeEvent).ImageBannerPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexBattleItemRecipe:
                imagePath = (data as DRData.DRDataBattleItemRecipe).ImageIconPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexBattleItem:
                imagePath = (data as DRData.DRDataBattleItem).ImageIconPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexBattleMaterial:
                imagePath = (data as DRData.DRDataBattleItemMaterial).ImageIconPath;
                break;
            
            case DRConstant.DetailedAssetBundleType.TexExtremeSkill:
                imagePath = (data as DRData.DRDataUtmostSkill).ImagePath;
                break;

            case DRConstant.DetailedAssetBundleType.TexQuestGroup:
                imagePath = (data as DRData.DRDataQuestGroup).ImageIconPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexPathImageIcon:
                imagePath.Append((string)data);
                break;

            case DRConstant.DetailedAssetBundleType.TexBackground:
                imagePath.Append((string)data);
                break;
        }
        return imagePath;
    }


    /// <summary>
    /// Fetches a texture file without a display target. If IsResourcesUpdatable reports true for
    /// PLATFORM_PATH plus the image path, a record with a placeholder-free material is queued for
    /// download, and the callback runs once the later load is applied. Otherwise the callback runs
    /// at once and nothing is loaded.
    /// </summary>
    public void DownloadMaterial(DRConstant.DetailedAssetBundleType detailedType, object data, System.Action onDownloadedCallBack = null)
    {
        StringBuilder imagePath = GetImagePath(detailedType, data);
        this._tmpStrBuilder.Length = 0;
        this._tmpStrBuilder.Append(DRResourceConstant.Const.PLATFORM_PATH);
        this._tmpStrBuilder.Append(imagePath);
        if (DRUtility.IsResourcesUpdatable(this._tmpStrBuilder))
        {
            LoadData loadData = this.CreateLoadTextureData(
                                                    detailedType,
                                                    imagePath,
                                                    true,
                                                    null, null,
                                                    true,
                                                    onDownloadedCallBack
                                                    );
            // TryDownload reads _tmpStrBuilder, so it must follow the Appends above with no other
            // call that reuses the builder in between.
            TryDownload(loadData);
        }
        else
        {
            if (onDownloadedCallBack != null) onDownloadedCallBack.Invoke();
        }
    }


    /// <summary>
    /// Registers the UITexture or the material with a record for the image path; the UITexture wins
    /// when both are given. It shows the placeholder unless IgnoreLoading is set and returns the
    /// material that GetResponse picks. Downloadable files go through TryDownload and continue in
    /// OnCallWhenDLFinished; otherwise the state is read from the two dictionaries and Load runs at
    /// once.
    /// </summary>
    public Material LoadMaterial(DRConstant.DetailedAssetBundleType detailedType, object data, UITexture nowUITex, Material nowMaterial, bool IgnoreLoading = false, System.Action onLoadedCallBack = null)
    {
        StringBuilder imagePath = GetImagePath(detailedType, data);

        LoadData loadData = this.CreateLoadTextureData(
                                                detailedType,
                                                imagePath,
                                                true,
                                                nowUITex, nowMaterial,
                                                IgnoreLoading,
                                                onLoadedCallBack
                                                );

        // The builder is filled only after CreateLoadTextureData, which does not use it, and just
        // before TryDownload reads it.
        this._tmpStrBuilder.Length = 0;
        this._tmpStrBuilder.Append(DRResourceConstant.Const.PLATFORM_PATH);
        this._tmpStrBuilder.Append(imagePath);
        if (DRUtility.IsResourcesUpdatable(this._tmpStrBuilder))
        {
            TryDownload(loadData);
            return GetResponse(loadData) as Material;
        }
        else
        {
            LoadState loadState = LoadState.FirstLoad;
            LoadData loadedData = null;
            // A finished record for the path takes precedence over an in-flight one, the same
            // state choice the other load methods make.
            if (this.LoadedDataDictionary.TryGetValue(loadData.Path.ToString(), out loadedData))
            {
                loadState = LoadState.Loaded;
            }
            else if (this.NowLoadingDataDictionary.TryGetValue(loadData.Path.ToString(), out loadedData))
            {
                loadState = LoadState.Loading;
            }
            else
            {
                loadState = LoadState.FirstLoad;
            }

            return this.Load(loadData, loadState) as Material;
        }
    }


    /// <summary>
    /// Queues the record and asks DRResourceDownloadManager to fetch the full path held in
    /// _tmpStrBuilder, with OnCallWhenDLFinished as the completion handler. A record that
    /// CreateLoadTextureData reused from this list returns here without a second download request.
    /// </summary>
    private void TryDownload(LoadData loadData)
    {
        if (this.NowDownLoadingDataList.Contains(loadData))
        {
            return;
        }
        
        //  ダウンロード中のものは退避
        this.NowDownLoadingDataList.Add(loadData);
        DRResourceDownloadManager.Instance.StartDownloadForSeparate(this._tmpStrBuilder.ToString(), OnCallWhenDLFinished);
    }


    /// <summary>
    /// Turns the downloaded full path back into the relative key by removing its first
    /// PLATFORM_PATH.Length characters. For example, with a 10-character PLATFORM_PATH a
    /// 25-character full path leaves its last 15 characters, so the path must be at least that
    /// long. The first queued record with that key is removed and sent into Load with the state the
    /// dictionaries show, and a key with no queued record is ignored.
    /// </summary>
    public void OnCallWhenDLFinished(StringBuilder path)
    {
        this._tmpStrBuilder.Length = 0; 
        this._tmpStrBuilder.Append(path);
        this._tmpStrBuilder.Remove(0, DRResourceConstant.Const.PLATFORM_PATH.Length);

        LoadData FindData = null;
        for (int i = 0; i < this.NowDownLoadingDataList.Count; i++)
        {
            if (NowDownLoadingDataList[i].Path.ToString() == this._tmpStrBuilder.ToString())
            {
                FindData = this.NowDownLoadingDataList[i];
                break;
            }
        }

        if (FindData != null)
        {
            NowDownLoadingDataList.Remove(FindData);

            LoadData loadedData = null;                //　ダウンロードしたので、読み込みの一環で生成している場合が高い
            if (this.LoadedDataDictionary.TryGetValue(FindData.Path.ToString(), out loadedData))
            {
                this.Load(FindData, LoadState.Loaded);
            }
            else if (this.NowLoadingDataDictionary.TryGetValue(FindData.Path.ToString(), out loadedData))
            {
                this.Load(FindData, LoadState.Loading);
            }
            else
            {
                this.Load(FindData, LoadState.FirstLoad);
            }
        }
    }


    #region ----------Model専用Load------------

    /// <summary>
    /// Builds the model texture path from a head, body or face prefix, the file name and the bundle
    /// extension; other types get no prefix. Model types bypass path sharing in
    /// CreateLoadTextureData, so each call gets its own record and material even for the same file.
    /// No download step is taken here.
    /// </summary>
    public Material LoadModelMaterial( DRConstant.DetailedAssetBundleType detailedType , StringBuilder unitFileName , System.Action onLoadedCallBack = null )
    {
        this._tmpStrBuilder.Length = 0;
        switch( detailedType )
        {
            case DRConstant.DetailedAssetBundleType.TexUnitModelHead:
                this._tmpStrBuilder.Append( DRResourceConstant.Const.TEX_MODEL_H_PATH );
                break;

            case DRConstant.DetailedAssetBundleType.TexUnitModelBody:
                this._tmpStrBuilder.Append( DRResourceConstant.Const.TEX_MODEL_B_PATH );
                break;

            case DRConstant.DetailedAssetBundleType.TexUnitModelFace:
                this._tmpStrBuilder.Append( DRResourceConstant.Const.TEX_MODEL_F_PATH );
                break;
        }
        this._tmpStrBuilder.Append( unitFileName );
        this._tmpStrBuilder.Append( DRResourceConstant.Const.ASSETBUNDLE_EXTENSION );

        // The new Material becomes this call's result, since it is the only material on a new
        // record. With ignoreLoading set to true it carries no placeholder until the texture
        // arrives.
        LoadData loadData = this.CreateLoadTextureData(
                                                detailedType ,
                                                this._tmpStrBuilder ,
                                                true ,
                                                null , new Material( this._materialShader ) ,
                                                true ,
                                                onLoadedCallBack
                                                );

        LoadState loadState = LoadState.FirstLoad;
        LoadData loadedData = null;
        if( this.LoadedDataDictionary.TryGetValue( loadData.Path.ToString() , out loadedData ) )
        {
            loadState = LoadState.Loaded;
        }
        else if( this.NowLoadingDataDictionary.TryGetValue( loadData.Path.ToString() , out loadedData ) )
        {
            loadState = LoadState.Loading;
        }
        else
        {
            loadState = LoadState.FirstLoad;
        }

        return this.Load( loadData , loadState ) as Material;
    }

    #endregion


    /// <summary>
    /// Registers the UITexture with a navi icon record and shows the navi placeholder. The result
    /// is the record's last material, which is null unless another caller registered one for the
    /// same path.
    /// </summary>
    public Material LoadNaviMaterial( UITexture nowUITex , DRTutorialData.IconTypeID iconType = DRTutorialData.IconTypeID.Normal , System.Action onLoadedCallBack = null )
    {
        this._tmpStrBuilder.Length = 0;
        this._tmpStrBuilder.Append( DRResourceConstant.Const.TEX_NAVI_PATH );
        // The file number is the icon type's integer value plus one, zero-padded to two digits: a
        // value of 0 gives 01 and a value of 11 gives 12.
        this._tmpStrBuilder.Append( string.Format( "{0:D2}" , (int)iconType + 1 ) );
        this._tmpStrBuilder.Append( DRResourceConstant.Const.ASSETBUNDLE_EXTENSION );

        LoadData loadData = this.CreateLoadTextureData( 
                                                DRConstant.DetailedAssetBundleType.TexNavi ,
                                                this._tmpStrBuilder ,
                                                true ,
                                                nowUITex , null ,
                                                false,
                                                onLoadedCallBack
                                                );

        LoadState loadState = LoadState.FirstLoad;
        LoadData loadedData = null;
        if (this.LoadedDataDictionary.TryGetValue(loadData.Path.ToString(), out loadedData))
        {
            loadState = LoadState.Loaded;
        }
        else if (this.NowLoadingDataDictionary.TryGetValue(loadData.Path.ToString(), out loadedData))
        {
            loadState = LoadState.Loading;
        }
        else
        {
            loadState = LoadState.FirstLoad;
        }

        return this.Load(loadData, loadState) as Material;
    }



    /// <summary>
    /// Returns the record a texture request should use. That is an existing record for the same
    /// path when there is one, preferring loaded, then loading, then downloading; otherwise it is a
    /// new record with an empty FileTexture. First, the given target is detached from the record it
    /// was last registered with, so a UITexture or material reused for another image is not
    /// overwritten when the older load finishes.
    /// </summary>
    private LoadData CreateLoadTextureData(DRConstant.DetailedAssetBundleType detailedType, StringBuilder path, bool isPriority, UITexture nowUITex, Material nowMaterial, bool ignoreLoading, System.Action onLoadedCallBack)
    {
        //  ----------------------------------------------
        //  ※関連性追加
        //  現在表示しているUITextureやMaterialだけを把握する
        //  同じものが見つかったら、LoadTextureDataのRetUITextureとMaterialからポインタが削除されたものとして改めて登録する
        //  同じLoadTextureData はLoadedOrLoadingMaterialにある文だけ、ここで削除する
        if (nowUITex != null)
        {
            // Only the first pairing for this target is found. That entry is removed from both the
            // record's target list and the tracking list.
            LoadDataTextureForReduction sameTexData = LoadedOrLoadingUITexList.Find(v => v.RetTexture == nowUITex);
            if (sameTexData != null)
            {
                sameTexData.LoadData.RetUITexList.RemoveAll(v => v == nowUITex);
                LoadedOrLoadingUITexList.RemoveAll(v => v == sameTexData);
            }
        }
        else if (nowMaterial != null)
        {
            LoadDataMaterialForReduction sameMaterialData = LoadedOrLoadingMaterialList.Find(v => v.RetMaterial == nowMaterial);
            if (sameMaterialData != null)
            {
                sameMaterialData.LoadData.RetMaterialList.RemoveAll(v => v == nowMaterial);
                LoadedOrLoadingMaterialList.RemoveAll(v => v == sameMaterialData);
            }
        }

        //  ----------------------------------------------
        if ((detailedType != DRConstant.DetailedAssetBundleType.TexUnitModelHead) &&
            (detailedType != DRConstant.DetailedAssetBundleType.TexUnitModelFace) &&
            (detailedType != DRConstant.DetailedAssetBundleType.TexUnitModelBody))
        {
            string pathStr = path.ToString();
            //  同じパスを検索
            LoadData loadedData = null;
            this.LoadedDataDictionary.TryGetValue(pathStr, out loadedData);

            LoadData NowLoadingData = null;
            this.NowLoadingDataDictionary.TryGetValue(pathStr, out NowLoadingData);

            LoadData NowDownLoadingData = this.NowDownLoadingDataList.Find(v => v.Path.ToString() == pathStr);

            //  見つかったらApllyObjectを呼び出さないようにRetMaterialを追加するだけにする
            //  publicのmaterialを指定させる
            if (loadedData != null || NowLoadingData != null || NowDownLoadingData != null)
            {
                //	BtlRewardSelectPanelの挙動が件数あるとおかしくなるため、登録させない
                nowMaterial = InitializeNowTexObj(detailedType, nowUITex, nowMaterial, ignoreLoading);

                LoadTextureData castData;
                if (loadedData != null)
                {
                    castData = loadedData as LoadTextureData;
                }
                else if (NowLoadingData != null)
                {
                    castData = NowLoadingData as LoadTextureData;
                }
                else
                {
                    castData = NowDownLoadingData as LoadTextureData;
                }

                //	コンポーネント参照を保持しておく
                if (nowUITex != null)
                {
                    castData.RetUITexList.Add(nowUITex);
                }
                else if (nowMaterial != null)
                {
                    castData.RetMaterialList.Add(nowMaterial);
                }

                //	テクスチャのリサイクル用にリスト化
                if (nowUITex != null)
                {
                    this.LoadedOrLoadingUITexList.Add(new LoadDataTextureForReduction(castData, nowUITex));
                }
                else
                {
                    this.LoadedOrLoadingMaterialList.Add(new LoadDataMaterialForReduction(castData, nowMaterial));
                }

                // The callback joins the shared list. If the record is already loaded, it runs on
                // the next ApplyObject of that record, such as the Loaded branch of Load.
                if (onLoadedCallBack != null)
                {
                    castData.OnLoadedCallBackList.Add(onLoadedCallBack);
                }
                return castData;
            }
        }

        #region ----------------------
        // The new FileTexture is the object TryLoadTexture passes to SysGame.Bundle.LoadTexture
        // and whose isDone IsLoaded polls.
        nowMaterial = InitializeNowTexObj(detailedType, nowUITex, nowMaterial, ignoreLoading);

        LoadTextureData retData = new DRAssetBundleUtility.LoadTextureData(
                                        DRConstant.RoughAssetBundleType.Texture,
                                        detailedType,
                                        path,
                                        isPriority,
                                        new FileTexture(),
                                        nowUITex,
                                        nowMaterial,
                                        onLoadedCallBack
                                        );
        
        //	テクスチャのリサイクル用にリスト化
        if (nowUITex != null)
        {
            this.LoadedOrLoadingUITexList.Add(new LoadDataTextureForReduction(retData, nowUITex));
        }
        else
        {
            this.LoadedOrLoadingMaterialList.Add(new LoadDataMaterialForReduction(retData, nowMaterial));
        }

        return retData;
        #endregion
    }


    /// <summary>
    /// Prepares the display target. A UITexture gets the shared shader and, unless ignoreLoading is
    /// set, the placeholder; it is toggled off and on only when enabled, so a disabled widget stays
    /// off, and null is returned because the UITexture itself is the target. Otherwise the material
    /// gets the shader and the placeholder and is returned so the caller registers it.
    /// </summary>
    private Material InitializeNowTexObj(DRConstant.DetailedAssetBundleType detailedType, UITexture nowUITex, Material nowMaterial, bool ignoreLoading)
    {
        if (nowUITex != null)
        {
            nowUITex.shader = this._materialShader;
            if(!ignoreLoading) nowUITex.mainTexture = SelectLoadingTexture(detailedType);
            if (nowUITex.enabled)
            {
                nowUITex.enabled = false;
                nowUITex.enabled = true;
            }
            return null;
        }
        else
        {
            // When no Material is given, a new one is created. The caller receives it through
            // GetResponse.
            nowMaterial = (nowMaterial != null) ? nowMaterial : new Material(this._materialShader);
            nowMaterial.shader = this._materialShader;
            if (!ignoreLoading) nowMaterial.mainTexture = this.SelectLoadingTexture(detailedType);
            return nowMaterial;
        }
    }


    #region --- TEXTURE LOAD -------
    /// <summary>
    /// Hands the record's FileTexture to SysGame.Bundle.LoadTexture; IsLoaded later polls that
    /// object's isDone.
    /// </summary>
    private void TryLoadTexture(LoadData data)
    {
        FileTexture bundle = data.Bundle as FileTexture;
        SysGame.Bundle.LoadTexture(data.Path.ToString(), bundle, data.IsPriority);
    }

    /// <summary> attachShaderする時、LoadingTextureがUIPanelConatntsのシェーダーの影響に巻き込まれるので、ガードする </summary>
    private void RefreshUITexture(UITexture tex)
    {
        tex.enabled = false;
        tex.enabled = true;
    }

    /// <summary>
    /// Maps a detailed type to its placeholder, and several types share one: equipment icons, items
    /// and battle items all use LoadingFaceTex. Types not listed, such as model textures and
    /// TexBackground, return null, which leaves the target without a texture while it loads.
    /// </summary>
    public Texture2D SelectLoadingTexture(DRConstant.DetailedAssetBundleType type)
    {
        switch (type)
        {
            case DRConstant.DetailedAssetBundleType.TexUnitFull:
                return LoadingFullTex;

            case DRConstant.DetailedAssetBundleType.TexUnitFace:
                return LoadingFaceTex;

            case DRConstant.DetailedAssetBundleType.TexUnitSkill:
                return LoadingSkillTex;

            case DRConstant.DetailedAssetBundleType.TexEquipmentFull:
                return LoadingFullTex;

            case DRConstant.DetailedAssetBundleType.TexEquipmentIcon:
                return LoadingFaceTex;
            
            case DRConstant.DetailedAssetBundleType.TexGachaTicketImage:
                return LoadingGachaTicketTex;
            
            case DRConstant.DetailedAssetBundleType.TexGachaFriendImage:
                return LoadingFullTex;

            case DRConstant.DetailedAssetBundleType.TexGachaRareImage:
                return LoadingGachaRareHeaderTex;

            case DRConstant.DetailedAssetBundleType.TexGachaRareRecommend:
                return LoadingGachaRecommendTex;

            case DRConstant.DetailedAssetBundleType.TexGachaRareBlurb:
                return LoadingFullTex;

            case DRConstant.DetailedAssetBundleType.TexGachaRareListImage:
                return LoadingGachaListTex;

            case DRConstant.DetailedAssetBundleType.TexEvent:
                return LoadingBannerTex;
            
            case DRConstant.DetailedAssetBundleType.TexInvite:
                return LoadingBannerTex;
                 
            case DRConstant.DetailedAssetBundleType.TexSpecialPoint:
                return LoadingFaceTex;

            case DRConstant.DetailedAssetBundleType.TexItem:
                return LoadingFaceTex;

            case DRConstant.DetailedAssetBundleType.TexNavi:
                return LoadingNaviTex;
            
            case DRConstant.DetailedAssetBundleType.TexHomeEvent:
                return LoadingBannerTex;

            case DRConstant.DetailedAssetBundleType.TexGachaFragmentSoulExchangeImage:
                return LoadingGachaTicketTex;

            case DRConstant.DetailedAssetBundleType.TexGachaRingExchangeImage:
                return LoadingGachaTicketTex;

            case DRConstant.DetailedAssetBundleType.TexBattleItemRecipe:
                return LoadingFaceTex;

            case DRConstant.DetailedAssetBundleType.TexBattleItem:
                return LoadingFaceTex;

            case DRConstant.DetailedAssetBundleType.TexBattleMaterial:
                return LoadingFaceTex;

            case DRConstant.DetailedAssetBundleType.TexExtremeSkill:
                return LoadingFullTex;

            case DRConstant.DetailedAssetBundleType.TexAdBanner:
                return LoadingAdBannerTex;

            case DRConstant.DetailedAssetBundleType.TexQuestGroup:
                return LoadingQuestGroupTex;

            case DRConstant.DetailedAssetBundleType.TexPathImageIcon:
                return LoadingFullTex;
            
        }
        return null;
    }


    /// <summary>
    /// テクスチャの削除（参照開放メソッド）
    /// 注：現在もダウンロード中のファイルに関しては、リストに格納しているため、削除されない
    /// </summary>
    public void DisposeAllTexture(System.Action onFinishedDispose)
    {
        //	この時点でリストを参照しているものに対してはnullを設定させる
        for (int i = 0; i < this.LoadedOrLoadingMaterialList.Count; i++)
        {
            if (this.LoadedOrLoadingMaterialList[i] == null) continue;
            Material nowMaterial = this.LoadedOrLoadingMaterialList[i].RetMaterial;
            // A target destroyed elsewhere compares equal to null under Unity's object rules and
            // is skipped. Clearing mainTexture drops each target's reference before the bundles
            // are disposed below.
            if (nowMaterial != null)
            {
                nowMaterial.mainTexture = null;
            }
        }
        for (int i = 0; i < this.LoadedOrLoadingUITexList.Count; i++)
        {
            if (this.LoadedOrLoadingUITexList[i] == null) continue;
            UITexture nowUITexture = this.LoadedOrLoadingUITexList[i].RetTexture;
            if (nowUITexture != null)
            {
                nowUITexture.mainTexture = null;
            }
        }

        //	この時点でリストを空にする
        this.LoadedOrLoadingMaterialList.Clear();
        this.LoadedOrLoadingUITexList.Clear();

        //	この時点でリストを参照しているものに対してはnullを設定されたものであるLoadedDataDictionaryのテクスチャは破棄する
        List<LoadData> sameTypeLoadedDataList = new List<LoadData>(this.LoadedDataDictionary.Values).FindAll(v => v.RoughType == DRConstant.RoughAssetBundleType.Texture);
        // Only texture records in LoadedDataDictionary are disposed. Records still in
        // NowLoadingDataDictionary or LoadingWaitDataList stay and are applied when they finish,
        // and their own target lists are unchanged even though the tracking lists were cleared.
        for (int i = 0; i < sameTypeLoadedDataList.Count; i++)
        {
            // The loop walks the snapshot list, so entries can be removed from the dictionary
            // inside it.
            SysGame.Bundle.Dispose(sameTypeLoadedDataList[i].Path.ToString());
            this.LoadedDataDictionary.Remove(sameTypeLoadedDataList[i].Path.ToString());
        }

        // Pending download records are dropped along with the manager's queue. A download
        // completion that still arrives later finds no record in OnCallWhenDLFinished and is
        // ignored.
        this.NowDownLoadingDataList.Clear();
        
        DRResourceDownloadManager.Instance.ClearDownloadList();

        // The callback runs synchronously before this method returns.
        if (onFinishedDispose != null)
        {
            onFinishedDispose.Invoke();
        }
    }
    #endregion  //	TEXTURE LOAD


    #region --- PREFAB アセット読み込み -------
    /// <summary>
    /// リソース管理外のアセットのプレハブを削除する
    /// </summary>
    public void DisposeAllPrefab(System.Action onFinishedDispose)
    {
        // Disposes every loaded prefab bundle, including model prefabs, and removes the records.
        // The holders and instances created from them are not destroyed here, and the download
        // queue is cleared as in DisposeAllTexture.
        List<LoadData> sameTypeLoadedDataList = new List<LoadData>(this.LoadedDataDictionary.Values)
                                                .FindAll(v => v.RoughType == DRConstant.RoughAssetBundleType.Prefab);

        for (int i = 0; i < sameTypeLoadedDataList.Count; i++)
        {
            SysGame.Bundle.Dispose(sameTypeLoadedDataList[i].Path.ToString());
            this.LoadedDataDictionary.Remove(sameTypeLoadedDataList[i].Path.ToString());
        }

        this.NowDownLoadingDataList.Clear();
        DRResourceDownloadManager.Instance.ClearDownloadList();

        if (onFinishedDispose != null)
        {
            onFinishedDispose.Invoke();
        }
    }

    /// <summary>
    /// Answers only for unit full, face and skill textures given a DRDataUnit. It returns true when
    /// a record for that image path is in LoadedDataDictionary and its bundle is done; any other
    /// type or data object, or a path still loading, gives false.
    /// </summary>
    public bool IsLoaded(DRConstant.DetailedAssetBundleType type, object data)
    {
        switch (type)
        {
            case DRConstant.DetailedAssetBundleType.TexUnitFull:
            case DRConstant.DetailedAssetBundleType.TexUnitFace:
            case DRConstant.DetailedAssetBundleType.TexUnitSkill:
                DRData.DRDataUnit dataUnit = data as DRData.DRDataUnit;
                if (dataUnit != null)
                {
                    // The lookup uses the image path that matches the given unit texture type.
                    string pathStr = GetImagePath(type, dataUnit).ToString();
                    LoadData loadedData = null;
                    if (this.LoadedDataDictionary.TryGetValue(pathStr, out loadedData))
                    {
                        return IsLoaded(loadedData);
                    }
                }
                break;
        }
        return false;
    }
    #endregion


    #region --- PREFAB LOAD -------

    /// <summary>
    /// Returns the new holder GameObject at once; the prefab instance is created under it when the
    /// bundle is ready, and the callback receives that instance. Types not listed add no folder
    /// prefix. Every call creates its own holder and record, so loading a path that is already
    /// loaded instantiates another copy from the shared bundle immediately.
    /// </summary>
    public GameObject LoadPrefab(DRConstant.DetailedAssetBundleType detailedType, StringBuilder filePath, Transform createParent, System.Action<GameObject> onLoadedCallBack = null)
    {
        this._tmpStrBuilder.Length = 0;
        switch (detailedType)
        {
            case DRConstant.DetailedAssetBundleType.PrefUnitModelHead:
                this._tmpStrBuilder.Append(DRResourceConstant.Const.PREF_MODEL_H_PATH);
                break;

            case DRConstant.DetailedAssetBundleType.PrefUnitModelBody:
                this._tmpStrBuilder.Append(DRResourceConstant.Const.PREF_MODEL_B_PATH);
                break;

            case DRConstant.DetailedAssetBundleType.PrefStartDemo:
                this._tmpStrBuilder.Append(DRResourceConstant.Const.PREF_BATTLE_DEMO_PATH);
                break;

            case DRConstant.DetailedAssetBundleType.PrefBG:
                this._tmpStrBuilder.Append(DRResourceConstant.Const.PREF_BG_MAIN_PATH);
                break;

            case DRConstant.DetailedAssetBundleType.PrefDemoBG:
                this._tmpStrBuilder.Append(DRResourceConstant.Const.PREF_BG_DEMO_PATH);
                break;
        
            case DRConstant.DetailedAssetBundleType.PrefGodSkill:
                this._tmpStrBuilder.Append(DRResourceConstant.Const.PREF_GOD_SKILL_PATH);
                break;
        }
        this._tmpStrBuilder.Append(filePath);
        this._tmpStrBuilder.Append(DRResourceConstant.Const.ASSETBUNDLE_EXTENSION);

        LoadState loadState = LoadState.FirstLoad;
        // The state comes back through ref because CreateLoadPrefabData checks the dictionaries
        // with the same path string it builds the record from.
        LoadData loadData = this.CreateLoadPrefabData(detailedType, this._tmpStrBuilder, true, createParent, onLoadedCallBack, ref loadState);
        
        return this.Load(loadData, loadState) as GameObject;
    }


    /// <summary>
    /// Prefabアセットの読み込みに必要な情報の作成
    /// </summary>
    private LoadData CreateLoadPrefabData(
                                          DRConstant.DetailedAssetBundleType detailedType,  //  何を(データ種別)？
                                          StringBuilder path,                               //  どこに(パス)？
                                          bool isPriority,                                  //  どれくらい優先？
                                          Transform parentForPref ,                         //  Prefを生成する親
                                          System.Action<GameObject> onLoadedCallBack,       //  どうするか(コールバック)？
                                          ref LoadState loadState
                                          )
    {
        //  同じパスを検索
        //  LoadingList検索
        //これにより同じパスに対して同じAssetBundleが複数生成されることを防ぐ
        string str_path = path.ToString();
        // The state only decides how Load treats the new record below, never the record found
        // here. Loaded and Loading requests therefore share the bundle through CopyLoadData rather
        // than sharing a record.
        LoadData loadedData = null;
        if (this.LoadedDataDictionary.TryGetValue(str_path, out loadedData))
        {
            loadState = LoadState.Loaded;
        }
        else if (this.NowLoadingDataDictionary.TryGetValue(str_path, out loadedData))
        {
            loadState = LoadState.Loading;
        }
        else
        {
            loadState = LoadState.FirstLoad;
        }


        FilePrefab bundle = new FilePrefab();
        // The holder is named after the path and placed at the origin of parentForPref. It is what
        // the caller gets back and where the instance will appear.
        GameObject holder = new GameObject("PrefabAssetBundle" + path);
        holder.transform.parent = parentForPref;       //  シーン遷移時の確実な破棄とすり抜けのために
        holder.transform.localPosition = Vector3.zero;

        return new LoadPrefabData(DRConstant.RoughAssetBundleType.Prefab, detailedType, path, isPriority, bundle, holder , parentForPref, onLoadedCallBack);
    }


    /// <summary>
    /// Starts the prefab bundle load into the record's FilePrefab, whose isDone IsLoaded polls.
    /// </summary>
    private void TryLoadPrefab(LoadData data)
    {
        FilePrefab bundle = data.Bundle as FilePrefab;
        SysGame.Bundle.LoadPrefab(data.Path.ToString(), bundle, data.IsPriority);
    }

    /// <summary> ShaderをUnlit/Transparent Coloredで再適用するとき、pref内で独自にshaderを利用している場合は別のもので対応してあげる </summary>
    private void ReAttachmentShader(GameObject target)
    {

    }

    /// <summary> 破棄するのはLoadedListだけで、ロードしているものには手出しをしない </summary>
    public void DisposePrefabWithoutModel(System.Action onFinishedDispose)
    {
        // Selects loaded prefab records other than unit model head and body, and destroys each
        // holder, or the instance when the holder is already gone. Bundle disposal is left to a
        // coroutine because Destroy takes effect only later in the frame.
        List<LoadData> sameTypeLoadedDataList = new List<LoadData>(this.LoadedDataDictionary.Values)
                                                .FindAll(v => 
                                                v.RoughType == DRConstant.RoughAssetBundleType.Prefab && 
                                                v.DetailedType != DRConstant.DetailedAssetBundleType.PrefUnitModelHead &&
                                                v.DetailedType !=DRConstant.DetailedAssetBundleType.PrefUnitModelBody );

        for (int i = 0; i < sameTypeLoadedDataList.Count; i++)
        {
            LoadPrefabData castData = sameTypeLoadedDataList[i] as LoadPrefabData;
            if(castData.DummyParentObj != null )    Destroy(castData.DummyParentObj);
            else if(castData.RetObj != null)        Destroy(castData.RetObj);
        }

        StartCoroutine(TryDisposePrefabWithoutModel(sameTypeLoadedDataList, onFinishedDispose));
    }


    /// <summary> AssetBundleの破棄を実行するが。dummyObjが破棄されてisDoneがチェックできないため、DummyとRetObj両方のnullチェックを実施する </summary>
    private IEnumerator TryDisposePrefabWithoutModel(List<LoadData> loadedDataList, System.Action onFinishedDispose)
    {
        // Waits frame by frame until every selected holder compares equal to null, which happens
        // once Unity has carried out the Destroy calls. A record whose holder was already gone
        // does not hold the loop.
        while(loadedDataList.Find(v => (v as LoadPrefabData).DummyParentObj != null) != null)
        {
            foreach (LoadData data in loadedDataList)
            {
                LoadPrefabData prefData = data as LoadPrefabData;
                if (prefData.DummyParentObj != null || prefData.RetObj == null)
                {
                    break;
                }
            }
            yield return 0;
        }

        // Bundles are disposed and records removed only after the holders are gone; then
        // Resources.UnloadUnusedAssets frees assets that are no longer referenced.
        foreach (LoadData data in loadedDataList)
        {
            SysGame.Bundle.Dispose(data.Path.ToString());
            this.LoadedDataDictionary.Remove(data.Path.ToString());
        }
        Resources.UnloadUnusedAssets();
        
        if (onFinishedDispose != null)
        {
            onFinishedDispose.Invoke();
        }

        // GC.Collect(i) for i from 0 to 2 collects generation 0, then generations up to 1, then up
        // to 2, all after the callback has already run.
        for (int i = 0; i < 3; ++i)
        {
            System.GC.Collect(i);
        }

    }
    #endregion  //  PREFAB LOAD


    #region --- ANIMATIONNAMESETTING LOAD ---
    /// <summary> ロードされているAnimationNameを取得する。ロードされていない場合はhasAnimationNameSettingLoadedがfalseを返すので、ロードが完了してから呼ぶこと。nullが返る場合もある </summary>
    /// <param name="detailedType"></param>
    /// <param name="filePath"></param>
    /// <param name="onLoadedCallBack"></param>
    /// <returns>取得できるデータがない場合はnullが返る </returns>
    public DRAnimationNameSetting LoadAnimationNameSetting( DRConstant.DetailedAssetBundleType detailedType , StringBuilder filePath , System.Action onLoadedCallBack = null )
    {
        // Builds the body or face animation-name path; other types get no prefix. It returns a new
        // DRAnimationNameSetting for this call. ApplyObject copies the loaded names into it,
        // immediately when the path is already loaded and otherwise on a later frame, and the
        // callback runs after that copy.
        this._tmpStrBuilder.Length = 0;
        switch( detailedType )
        {
            case DRConstant.DetailedAssetBundleType.ScriptUnitModelBody:
                this._tmpStrBuilder.Append( DRResourceConstant.Const.SOBJ_MODEL_B_ANIMNAME_PATH );
                break;

            case DRConstant.DetailedAssetBundleType.ScriptUnitModelFace:
                this._tmpStrBuilder.Append( DRResourceConstant.Const.SOBJ_MODEL_F_ANIMNAME_PATH );
                break;
        }
        this._tmpStrBuilder.Append( filePath );
        this._tmpStrBuilder.Append( DRResourceConstant.Const.ASSETBUNDLE_EXTENSION );

        LoadState loadState = LoadState.FirstLoad;
        LoadData loadData = this.CreateLoadAnimationNameSettingData( detailedType , this._tmpStrBuilder , true , onLoadedCallBack , ref loadState );

        return this.Load( loadData , loadState ) as DRAnimationNameSetting;
    }


    private LoadData CreateLoadAnimationNameSettingData(
                                         DRConstant.DetailedAssetBundleType detailedType ,    //  何を(データ種別)？
                                         StringBuilder path ,                              //  どこに(パス)？
                                         bool isPriority ,                                 //  どれくらい優先？
                                         System.Action onLoadedCallBack ,                  //  どうするか(コールバック)？
                                         ref LoadState loadState
                                         )
    {
        string str_path = path.ToString();
        LoadData loadedData = null;
        if (this.LoadedDataDictionary.TryGetValue(str_path, out loadedData))
        {
            loadState = LoadState.Loaded;
        }
        else if (this.NowLoadingDataDictionary.TryGetValue(str_path, out loadedData))
        {
            loadState = LoadState.Loading;
        }
        else
        {
            loadState = LoadState.FirstLoad;
        }

        // Each request gets its own ScriptableObject instance, so callers loading the same path
        // receive different objects, each filled from the shared bundle.
        DRAnimationNameSetting setting = ScriptableObject.CreateInstance<DRAnimationNameSetting>();
        FileAnimationNameSetting bundle = new FileAnimationNameSetting();

        return new LoadAnimationNameSettingData( DRConstant.RoughAssetBundleType.ScriptableObject , detailedType , path , isPriority , bundle , setting , onLoadedCallBack );
    }


    private void TryLoadAnimationNameSetting( LoadData data )
    {
        // Passes the record's FileAnimationNameSetting to SysGame.Bundle.LoadAnimationName;
        // ApplyObject later reads AnimationNames from it.
        FileAnimationNameSetting bundle = data.Bundle as FileAnimationNameSetting;
        SysGame.Bundle.LoadAnimationName( data.Path.ToString() , bundle , data.IsPriority );
    }
    #endregion  //  ANIMATIONNAMESETTING LOAD


    #region ---ANIMATION LOAD------

    /// <summary> アニメの読み込みを実行する。ロードされているそれと、ロードされていないそれで挙動・戻り値が異なることに注意。未ロードの場合nullが返る。 </summary>
    /// <param name="detailedType"></param>
    /// <param name="filePath"></param>
    /// <param name="onLoadedCallBack"></param>
    /// <returns></returns>
    public LoadingAnimClip LoadAnimationClip(DRConstant.DetailedAssetBundleType detailedType, StringBuilder filePath, System.Action onLoadedCallBack = null)
    {
        // Only AnimUnitModelBody gets a folder prefix; any other detailed type uses the file path
        // and extension alone.
        this._tmpStrBuilder.Length = 0;
        switch (detailedType)
        {
            case DRConstant.DetailedAssetBundleType.AnimUnitModelBody:
                this._tmpStrBuilder.Append(DRResourceConstant.Const.ANIM_MODEL_B_PATH);
                break;
        }
        this._tmpStrBuilder.Append(filePath);
        this._tmpStrBuilder.Append(DRResourceConstant.Const.ASSETBUNDLE_EXTENSION);

        LoadState loadState = LoadState.FirstLoad;
        LoadData loadData = this.CreateLoadAnimationClipData(detailedType, this._tmpStrBuilder, true, onLoadedCallBack, ref loadState);

        return this.Load(loadData, loadState) as LoadingAnimClip;
    }


    private LoadData CreateLoadAnimationClipData(
                                         DRConstant.DetailedAssetBundleType detailedType,    //  何を(データ種別)？
                                         StringBuilder path,                              //  どこに(パス)？
                                         bool isPriority,                                 //  どれくらい優先？
                                         System.Action onLoadedCallBack,                  //  どうするか(コールバック)？
                                         ref LoadState loadState
                                         )
    {
        string str_path = path.ToString();
        LoadData loadedData = null;
        if (this.LoadedDataDictionary.TryGetValue(str_path, out loadedData))
        {
            loadState = LoadState.Loaded;
        }
        else if (this.NowLoadingDataDictionary.TryGetValue(str_path, out loadedData))
        {
            loadState = LoadState.Loading;
        }
        else
        {
            loadState = LoadState.FirstLoad;
        }

        // A new holder is made per request. ApplyObject sets its Clip once the bundle is done, so
        // Clip is reliable only after the callback has run.
        LoadingAnimClip clipHolder = new LoadingAnimClip();
        FileAnimationClip bundle = new FileAnimationClip();

        return new LoadAnimationClipData(DRConstant.RoughAssetBundleType.AnimationClip, detailedType, path, isPriority, bundle, clipHolder , onLoadedCallBack);
    }


    private void TryLoadAnimationClip(LoadData data)
    {
        // Passes the record's FileAnimationClip to SysGame.Bundle.LoadAnimationClip; ApplyObject
        // later reads Clip from it.
        FileAnimationClip bundle = data.Bundle as FileAnimationClip;
        SysGame.Bundle.LoadAnimationClip(data.Path.ToString(), bundle, data.IsPriority);
    }
    #endregion  //  ANIMATION LOAD
}
