/*
 * A singleton that creates the _SceneRoot object and adds itself on first access. Its Awake
 * restores or detects the UI language, builds _SceneCaches and _NowScene under that root and grabs
 * the cache and transition controllers. When SysGame does not exist yet, Awake also runs one-time
 * game setup, and it always starts an additive load of CommonSystemUIScene.
 */
using UnityEngine;


public class DRSceneManager : MonoBehaviour
{
    #region Singleton
    /// <summary>
    /// シングルトンのインスタンスにアクセスする
    /// </summary>
    private static DRSceneManager instance;
    /// <summary>
    /// AddComponent runs Awake immediately, and Awake parents objects under SceneRootObj. That only
    /// works because SceneRootObj is assigned before AddComponent.
    /// </summary>
    public static DRSceneManager Inst
    {
        get
        {
            if (instance == null)
            {
                SceneRootObj = new GameObject("_SceneRoot");
                instance = SceneRootObj.AddComponent<DRSceneManager>();
            }
            return instance;
        }
    }
    #endregion


    #region Public Varialbes
    /// <summary>
    /// SceneManagerのスクリプトが、今動いてるシーンで複数動いている場合に、
    /// 不要なゲーム自動の重複生成がは発生して、起動時にBootTitleが再描された
    /// もちろんシーン破棄がおこなっているが、
    /// "static"にすることで、相違を防いだ
    /// </summary>
    public static GameObject SceneRootObj { get; protected set; }
    public GameObject SceneCachesObj { get; protected set; }         // 実行中のシーンオブジェクト（アクティブなシーンオブジェクトをバックアップ）
    public GameObject NowSceneObj { get; protected set; }  // 実行中のシーンオブジェクト（アクティブなシーンオブジェクトをバックアップ）

    public DRSceneCachesCtrl CachesCtrl { get; protected set; }            // SceneCacheCtrl

    public DRSceneTransCtrl TransCtrl { get; protected set; }            // シーン遷移
    #endregion


    #region PopUpUIVariables
    /// <summary>
    /// PopUpUISceneのroot
    /// </summary>
    public GameObject PopUpUIRootObj { get; protected set; }
    /// <summary>
    ///  PopUpUI管理用
    /// </summary>
    public DRPopUpUIManager PopUpUIManager { get; protected set; }
    #endregion


    #region SystemUIVariables
    /// <summary>
    /// SystemUIScenaのroot
    /// </summary>
    public GameObject SystemUIRootObj { get; protected set; }
    /// <summary>
    ///  SystemUI管理用
    /// </summary>
    public DRSystemUIManager SystemUIManager { get; protected set; }
    #endregion


    /// <summary>
    /// CommonSystemUISceneが読み込まれたかどうか
    /// </summary>
    public static bool IsLoadedCommonUI { get; set; }

    /// <summary>
    /// Scene切り替え時のInit処理をしたかどうか
    /// </summary>
    public static bool IsSceneInitialize { get; set; }


    #region Private Variables
    /// <summary>
    /// CommonSystemUISceneのローダー
    /// </summary>
    DRSceneLoader SystemUISceneLoader;

    #endregion


    public void Awake()
    {
        // On first run the device locale is detected and saved under lang; after that the saved
        // value is used.
        if(!PlayerPrefs.HasKey("lang"))
        {
            Debug.Log("init lang");
            Localization.language = GARVONO.JALMEVIOUtilities.GetLocaleLanguages();
            PlayerPrefs.SetString("lang",Localization.language);
        }
        else
        {
            Localization.language = PlayerPrefs.GetString("lang");
        }

        SceneCachesObj = new GameObject("_SceneCaches");
        NowSceneObj = new GameObject("_NowScene");

        SceneCachesObj.transform.parent = SceneRootObj.transform;
        NowSceneObj.transform.parent = SceneRootObj.transform;

        CachesCtrl = DRSceneCachesCtrl.Inst;
        TransCtrl = DRSceneTransCtrl.Inst;

        // GameManager Create
        if (SysGame.IsCreate == false)
        {
            SysGame.Create();

            SysGame.Sound.LoadSound("Startup");
            SysGame.Sound.LoadSound("Common");
			
			//DB
			DRDatabaseManager.Instance.Start();
			
            //環境
            if(SysGame.CommunicationEnabled == false)
            {
                DRUtility.Data.SetupInitializeFromLocalData();
            }
            SysGame.Config = new Preferences();
            SysGame.Config.Init();

            Application.targetFrameRate = 30;

            DRGetDeviceCtrl.Instance.Init();
        }


        // CommonSystemUIScene.
        this.SystemUISceneLoader = SceneRootObj.AddComponent<DRSceneLoader>();
        SystemUISceneLoader.StartLoadBootScene("CommonSystemUIScene");
    }



    public void Start()
    {
        DRPreResourceLoadCtrl.Instance.Initialize();
    }


}
