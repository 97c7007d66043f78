/*
 * A one-shot loader component. A start method launches one of three coroutines by name, and each
 * additively loads a scene asynchronously and waits for it. Each coroutine reports in a different
 * way (to DRSceneTransCtrl, into the scene cache, or by setting DRSceneManager.IsLoadedCommonUI)
 * and then destroys the component. IsLoading becomes true in Awake and false only for the normal
 * and boot loads.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// シーンのロード等をしてくれるクラス
/// </summary>
public class DRSceneLoader : MonoBehaviour
{
    /// <summary>
    /// ロードが終わったかどうか
    /// </summary>
    public bool IsLoading { get; protected set; }
	
    /// <summary>
    /// Awake.
    /// </summary>
    void Awake()
    {
        // A loader counts as loading from the moment it is added, before any load has started.
        IsLoading = true;
    }

    /// <summary>
    /// ロードを始める
    /// </summary>
    /// <param name="sceneName"></param>
    public void StartLoad(string sceneName, bool onlyCache = false)
    {
        if (onlyCache == false)
        {
            // The string form of StartCoroutine needs the method name to match exactly, and it
            // passes a single argument.
            StartCoroutine("UpdateLoadingScene", sceneName);
        }
        else
        {
            StartCoroutine("UpdateLoadingOnlyCacheScene", sceneName);
        }
    }

    /// <summary>
    /// ロードを始める(最初のロード時)
    /// </summary>
    /// <param name="sceneName"></param>
    public void StartLoadBootScene(string sceneName)
    {
        StartCoroutine("UpdateLoadingBootScene", sceneName);
    }

    /// <summary>
    /// シーン追加ロード更新
    /// </summary>
    /// <param name="sceneName"></param>
    /// <returns></returns>
    protected System.Collections.IEnumerator UpdateLoadingScene(string sceneName)
    {
        // シーンを非同期読み込みで始める
        AsyncOperation async = Application.LoadLevelAdditiveAsync(sceneName);
        while (async.isDone == false)
        {
            // ローディング中は他の動作はしない
            yield return 0;
        }
        IsLoading = false;
        DRSceneTransCtrl.Inst.OnLoadedScene(sceneName);
        // Destroy(this) removes only this component, and the GameObject it sits on remains.
        Destroy(this);
    }

    /// <summary>
    /// シーン追加ロード更新(キャッシュのみ)
    /// </summary>
    /// <param name="sceneName"></param>
    /// <returns></returns>
    protected System.Collections.IEnumerator UpdateLoadingOnlyCacheScene(string sceneName)
    {
        // シーンを非同期読み込みで始める
        AsyncOperation async = Application.LoadLevelAdditiveAsync(sceneName);
        while (async.isDone == false)
        {
            // ローディング中は他の動作はしない
            yield return 0;
        }
        // Expects the loaded scene to contain an active object named after it plus Root, for
        // example HomeScene gives HomeSceneRoot. Otherwise Find returns null and null is cached.
        var sceneRootObj = GameObject.Find(sceneName + "Root");
        DRSceneCachesCtrl.Inst.Cache(sceneName, sceneRootObj);

        Destroy(this);
    }

    /// <summary>
    /// アプリケーション起動時のシーン追加ロード更新
    /// </summary>
    /// <param name="sceneName"></param>
    /// <returns></returns>
    protected System.Collections.IEnumerator UpdateLoadingBootScene(string sceneName)
    {
        // シーンを非同期読み込みで始める
        AsyncOperation async = Application.LoadLevelAdditiveAsync(sceneName);
        while (async.isDone == false)
        {
            // ローディング中は他の動作はしない
            yield return 0;
        }
        IsLoading = false;
        DRSceneManager.IsLoadedCommonUI = true;
        Destroy(this);
    }
}
