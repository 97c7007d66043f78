/*
 * Holds per-scene settings on a scene root: shared UI, background, slide fade, sleep, garbage
 * collection and date-check behavior. Start acts only for the first root to run, parenting it
 * under _NowScene and handing its name to TryFirstPushScene. OnStartScene applies all the settings
 * to the shared utilities.
 */
using System;
using UnityEngine;

public class DRSceneRootComp : MonoBehaviour
{
    /// <summary>
    /// Shared UI使用する
    /// </summary>
    public bool IsEnableSharedUI;
    /// <summary>
    /// Shared UI使って、移動させない
    /// </summary>
    public bool IsIgnoreMoveUI;
    /// <summary>
    /// Shared UIのフォーカスするボタン
    /// </summary>
    public DRSharedUIUtility.GlobalButtonCategoryTypeID GlobalButtonCategoryType;
    /// <summary>
    /// Background UIのフォーカスするボタン
    /// </summary>
    public DRBackgroundUIUtility.BackgroundUIType BackgroundUI;
    /// <summary>
    /// 日付更新チェックをするかどうか
    /// </summary>
    public bool IsCheckDateChange;

    /// <summary>
    /// Moveシーン始めから演出を格納しておくデータ.
    /// </summary>
    public DRUIMoveSceneStart SlideFadeUIData;
    /// <summary>
    /// Shared UIのGlobalButtonが下から出るかどうか.
    /// </summary>
    public bool IsHomeSceneSlideFade;
    /// <summary>
    /// Shared UIのGlobalButtonが下から出るかどうか.
    /// </summary>
    public bool IsFormationSceneSlideFade;
    /// <summary>
    /// Shared UIのGlobalButtonが下から出るかどうか.
    /// </summary>
    public bool IsQuestSceneSlideFade;
    /// <summary>
    /// Shared UIのGlobalButtonが下から出るかどうか.
    /// </summary>
    public bool IsGachaSceneSlideFade;
    /// <summary>
    /// Shared UIのGlobalButtonが下から出るかどうか.
    /// </summary>
    public bool IsFriendSceneSlideFade;
    /// <summary>
    /// Shared UIのGlobalButtonが下から出るかどうか.
    /// </summary>
    public bool IsOtherSceneSlideFade;

    /// <summary>
    /// GooglePlayGameServiceを有効にするかどうか
    /// </summary>
    public bool IsEnableGooglePlay;



    #region _キャッシュ_解放関係
    /// <summary>
    /// キャッシュを破棄するかどうか
    /// </summary>
    public bool IsAllCacheDestroy;
    #endregion


    #region _メモリ削減関連
    /// <summary>
    /// メモリ初期化などを行います.
    /// </summary>
    public bool IsUnloadAssets;

    /// <summary>
    /// Assetbundleのテクスチャ全廃.
    /// </summary>
    public bool IsDisposeAssetBundleTexture;

    /// <summary>
    /// Assetbundleのprefabを全廃.
    /// </summary>
    public bool IsDisposeAssetBundlePrefab;

    /// <summary>
    /// ガベージコレクションを呼び出して、メモリのまだ使われていない領域を解放するかどうか
    /// </summary>
    public bool IsCallGC = true;

    /// <summary>
    /// 現在のメモリクリーン閾値を変更します.
    /// 端末総メモリに対する割合を指定し、総メモリの割合分をメモリ使用率が超えた時にガベージコレクタを呼び出し、メモリを解放します；
    /// メモリの消費量に対して、どのくらいの割合がガベージコレクタを呼ばせるかという比率(使用率的なもの)
    /// </summary>
    public float GarbageCollectionRateValue = 10f;
    #endregion

   /// <summary>
    /// スリープ設定.
    /// Screen.sleepTimeoutを、SleepTimeoutになるようにする.
    /// trueの場合NeverSleepする
    /// </summary>
    public bool IsNeverSleep;




    #region SharedUI_BackgroundUIのデータとして使用している
    /// <summary>
    /// Shared UIの上部UIが有効かどうか.
    /// </summary>
    public bool IsEnableUpsideUI = true;
    /// <summary>
    /// Shared UIの下部UIが有効かどうか.
    /// </summary>
    public bool IsEnableBottomUI = true;
    /// <summary>
    /// Shared UIのスクロールメッセージUIが有効かどうか.
    /// </summary>
    public bool IsEnableScrollMessageUI = true;
    /// <summary>
    /// Shared UIの上部UIのタップ範囲UIが有効かどうか.
    /// </summary>
    public bool IsEnableUpsideTapRange = true;
    #endregion





    // -----  キャッシュ使用  ------ //

    /// <summary>
    /// キャッシュ使用用フラグ
    /// </summary>
    public bool IsSceneCache = true;



    // -----  キャッシュ使用  ------ //


    public static bool FirstScene = true;

    void Start()
    {
		// With communication enabled, a root whose name contains BattleScene returns at once,
		// leaving FirstScene unchanged for the next root.
		if(SysGame.CommunicationEnabled && gameObject.name.Contains("BattleScene")){
			return;
		}

        // FirstScene is static and shared by every root, and only this method sets it false. The
        // first root to reach here is pushed, and the roots that start later are skipped.
        if(FirstScene)
        {
            gameObject.transform.parent = DRSceneManager.Inst.NowSceneObj.transform;

            // The GameObject's name is used as the scene name.
            DRSceneManager.Inst.TransCtrl.TryFirstPushScene(gameObject.name);
            FirstScene = false;
        }
    }

    void OnSceneWasActivated()
    {
    }



    void OnStartScene()
    {
        DRBackgroundUIUtility.ChangeBackgroundUIType(BackgroundUI);

        DRSharedUIUtility.StartScrollMessageMove();

        DRSharedUIUtility.SetUpFocusGlobalButtonData(GlobalButtonCategoryType);
        DRSharedUIUtility.SetUpGlobalButtonSlideFadeData(SlideFadeUIData,
                                                         IsHomeSceneSlideFade,
                                                         IsFormationSceneSlideFade,
                                                         IsQuestSceneSlideFade,
                                                         IsGachaSceneSlideFade,
                                                         IsFriendSceneSlideFade,
                                                         IsOtherSceneSlideFade);
        // Badges are refreshed only when the shared UI is enabled. In the other case the whole
        // shared UI is disabled.
        if (IsEnableSharedUI == true)
        {
            DRSharedUIUtility.EnableSharedUI(IsEnableUpsideUI,
                                             IsEnableBottomUI,
                                             IsEnableScrollMessageUI,
                                             IsEnableUpsideTapRange,
                                             IsIgnoreMoveUI);
            DRSharedUIUtility.ChangeHomeBadge();
            DRSharedUIUtility.ChangeQuestBadge();
            DRSharedUIUtility.ChangeFriendBadge();
            DRSharedUIUtility.ChangeGachaBadge();
        }
        else
        {
            DRSharedUIUtility.DisableSharedUI();
        }


        if (IsNeverSleep)
        {
            // Screen.sleepTimeout is assigned only when it differs from the wanted setting.
            // IsNeverSleep false restores the system setting.
            if (Screen.sleepTimeout != SleepTimeout.NeverSleep)
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
        }
        else
        {
            if (Screen.sleepTimeout != SleepTimeout.SystemSetting)
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
        }

        // Passes the GC switch and the threshold value, which defaults to 10.
        DRGlobalCalculateManager.Inst.StartGarbageCollection(IsCallGC, GarbageCollectionRateValue);

        // Passes the static FirstScene value, which is false once some root has completed the
        // first push in Start.
        DRSystemUIUtility.EnableApplicationReturnDataChangeCheck(IsCheckDateChange, FirstScene);

        // The Google Play toggle is skipped when DRGpgsUtility has no instance.
        if (DRGpgsUtility.Inst != null)
        {
            DRGpgsUtility.Inst.SetActive(IsEnableGooglePlay);
        }
    }
}
