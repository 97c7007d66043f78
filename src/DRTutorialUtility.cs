/*
 * A static facade over the tutorial UI. The manager component is looked up by GameObject name on
 * first use, cached, and every public call is forwarded to it. When the object can't be found, a
 * warning is logged and each method returns early, false or null instead of forwarding. The
 * IsTutorial flag becomes true only through a successful StartTutorial, and otherwise changes only
 * through IsTutorialMode. ResetTutorialData restores a conversation list from the data object's
 * backup.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// チュートリアルユーティリティクラス
/// </summary>
public class DRTutorialUtility
{
	//ゲームオブジェクト名
	private const string GameObjectName = "03_CommonTutorialRoot";

	//チュートリアル
    private static bool IsTutorial = false;

	//参照
    private static DRTutorialUIManager TutorialManager = null;
    /// <summary>
    /// Runs GameObject.Find again on each access while the cache is null. Unity's == treats a
    /// destroyed component as null, so once the object is destroyed the next access searches again.
    /// While nothing is found, every access logs a warning.
    /// </summary>
    private static DRTutorialUIManager TutorialUIManager
    {
		get
		{
            if (TutorialManager == null)
            {
                GameObject obj = GameObject.Find(GameObjectName);
                if (obj != null)
                {
                    TutorialManager = obj.GetComponent<DRTutorialUIManager>();
                }
            }

            if (TutorialManager == null)
            {
                Debug.LogWarning(GameObjectName + "が見つかれませんでした。");
            }

		    return TutorialManager;
		}
    }

    /// <summary>
    /// プロパティ
    /// </summary>
	public static bool IsTutorialMode
	{
		get { return IsTutorial; }
		set { IsTutorial = value; }
	}

    /*
     * メソッド
     */
    public static bool IsEndAllTutorial()
    {
        // The finished flag and the progress value must agree, so a finished flag whose progress
        // is not yet Finished still returns false.
        var Tutorial = DRData.DRDataManager.Instance.MiscManager.Tutorial;
        return (Tutorial.IsFinishedTutorial && Tutorial.TutorialProgress == DRData.ETutorialProgress.Finished);
    }

    //外部から操作:チュートリアル開始
    public static bool StartTutorial(string sceneName, List<DRTutorialData.TutorialConversationData> conversationDataList)
    {
        // Returns false without touching IsTutorial when the manager is missing or the list is
        // empty, so callers can tell whether the tutorial began.
        if (TutorialUIManager == null)
        {
            return false;
        }

        if (conversationDataList.Count == 0)
        {
            return false;
        }

        TutorialUIManager.StartTutorial(sceneName, conversationDataList);
        IsTutorial = true;
        return true;
    }

    //外部から操作:次へ
    public static void NextTutorial()
    {
        if (TutorialUIManager == null)
        {
            return;
        }

        // Stops when the manager reports no conversation data left, so no further step is
        // triggered.
        if (TutorialManager.IsEndTutorialData())
        {
            return;
        }

        //実行許可
        TutorialUIManager.AllowProgramExec();

        // Execution is allowed just before the Next-button handler is called, so the step is
        // advanced from code without the player's tap.
        TutorialUIManager.OnClickNextButton();
    }

    public static void ResetTutorialData(string sceneName, DRTutorialData tutorialData)
    {
        if(TutorialUIManager == null)
        {
            return;
        }

        // With no backup list there is nothing to restore, and the manager's current data is left
        // untouched.
        if(tutorialData.BackupConversationDataList == null)
        {
            return;
        }

        TutorialUIManager.ResetTutorialData(sceneName, tutorialData.GetBackupConversationData());
    }

    //フォーカス矢印位置設定:
    public static void SetFocusArrowPosition(Vector3 localPos)
    {
        if (TutorialUIManager == null)
        {
            return;
        }

        TutorialUIManager.SetFocusArrowPosition(localPos);
    }

    //カメラ取得:
    public static Camera GetTutorialCamera()
    {
        if (TutorialUIManager == null)
        {
            return null;
        }

        return TutorialUIManager.RefTutorialCamera;
    }

    /// <summary>
    /// チュートリアル                                                          無効化      
    /// </summary>
    public static void DisableTutorial()
    {
        if (TutorialUIManager == null)
        {
            return;
        }

        // Slides the tutorial UI out; EnableTutorial slides it back in.
        TutorialUIManager.SlideOutTutorial();
    }
    /// <summary>
    /// チュートリアル                                                          有効化
    /// </summary>
    public static void EnableTutorial()
    {
        if (TutorialUIManager == null)
        {
            return;
        }

        TutorialUIManager.SlideInTutorial();
    }

    //チュートリアルを再度表示:チームラベルがアクティブになった時に
    public static void RestartTutorial()
    {
        if (TutorialUIManager == null)
        {
            return;
        }
        TutorialManager.RestartTutorial();
    }

    //DRTutorialWindow:枠色
    //VC用
    public static void SetTutorialWindowColor(Color newcolor)
    {
        if (TutorialUIManager == null)
        {
            return;
        }

        TutorialManager.SetTutorialWindowColor(newcolor);
    }

    //チュートリアルのInputMaskの生死
    public static void SwitchInputMask(bool enable)
    {
        if (TutorialUIManager == null)
        {
            return;
        }

        // Toggles the active state of the manager's input mask object.
        TutorialManager.RefInputMaskObj.SetActive(enable);
    }

    //チュートリアル用のコピーした疑似オブジェクトを生成
    public static GameObject CreateSpawnDecoObj(GameObject src)
    {
        if (TutorialUIManager == null)
        {
            return null;
        }

        // Returns null when there is no manager, so callers must check the result.
        return TutorialManager.CreateSpawnDecoObj(src);
    }

    //フィーバー時の矢印生成
    public static void CreateBattleFeverArrow()
    {
        if (TutorialUIManager == null)
        {
            return;
        }

        TutorialUIManager.CreateFeverArrow();
    }

    //Battle終了時にフィーバーゲージの矢印生成を無効化させる
    public static void RemoveBattleFeverArrow()
    {
        if (TutorialUIManager == null)
        {
            return;
        }

        TutorialUIManager.RemoveFeverArrow();
    }
};
