/*
 * Static front end that forwards fade calls to the DRFadeManager on the scene object named by
 * GameObjectName. The manager is found by name on first use and cached, and a warning is logged on
 * each access where it is still not found.
 */
using UnityEngine;

public class DRFadeUtility
{
	private const string GameObjectName = "04_CommonFadeRoot";

	private static DRFadeManager FadeManager = null;

    private static DRFadeManager FadeUIManager
    {
        get
        {
            // The name search repeats on each access until it succeeds; a destroyed manager
            // compares equal to null under Unity's rules, so it is searched for again.
            if (FadeManager == null)
            {
                GameObject fadeUIRoot = GameObject.Find(GameObjectName);
                if (fadeUIRoot != null)
                {
                    FadeManager = fadeUIRoot.GetComponent<DRFadeManager>();
                }
            }

            if (FadeManager == null)
            {
                Debug.LogWarning(GameObjectName + "が見つかれませんでした。");
            }
            return FadeManager;
        }
    }

    public static void StartFadeOut(DRFadeManager.FadeType type)
    {
        // A fade-out request is ignored while a fade is playing (until FinishedFadeIn), so the
        // first requested type wins.
        if (FadeUIManager.IsFadePlaying)
        {
            return;
        }
        FadeUIManager.StartFadeOut(type);
    }

    public static void StartFadeIn()
    {
        FadeUIManager.StartFadeIn();
    }

    public static bool CheckFadeOutStarted()
    {
        return FadeUIManager.IsFadeOutStarted;
    }

    public static void SetSlideFadeTargetData(DRUIMoveSceneStart moveUIData)
    {
        FadeUIManager.SetSlideFadeTargetData(moveUIData);
    }

    public static void SetEnableFadeCollision(bool enable)
    {
        FadeUIManager.SetEnableFadeCollision(enable);
    }

    public static bool CheckEnableFadeCollision()
    {
        // Reports whether the collider is active in the hierarchy, not just whether its own active
        // flag is set.
        return FadeUIManager.RefBackgroundCollider.activeInHierarchy;
    }
}
