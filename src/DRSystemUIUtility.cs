/*
 * Static shortcuts that forward each call to the DRSystemUIManager found on the scene object named
 * by GameObjectName. The component is looked up on first use and cached in SystemManager.
 */
using UnityEngine;

public class DRSystemUIUtility
{
    private const string GameObjectName = "05_CommonSystemUIRoot";

    private static DRSystemUIManager SystemManager = null;

    private static DRSystemUIManager SystemUIManager
    {
        get
        {
            // Unity's null check is also true for a destroyed object, so the object is looked up
            // again after a scene unload destroys it.
            if (SystemManager == null)
            {
                GameObject go = GameObject.Find(GameObjectName);
                if (go != null)
                {
                    SystemManager = go.GetComponent<DRSystemUIManager>();
                }
            }

            if (SystemManager == null)
            {
                // While the object is missing, this warning is logged on every access and null is
                // returned; the forwarders call through it without a check.
                UnityEngine.Debug.LogWarning("05_CommonSystemUIRootが見つかれませんでした。");
            }

            return SystemManager;
        }
    }

    public static void EnableApplicationReturnDataChangeCheck(bool isCheck, bool isFirstScene)
    {
        SystemUIManager.EnableApplicationReturnDataChangeCheck(isCheck, isFirstScene);
    }

    public static void IgnoreApplicationReturnDataChangeCheck(bool isIgnore)
    {
        SystemUIManager.IgnoreApplicationReturnDataChangeCheck(isIgnore);
    }

    public static void EnableDevelopCapturedModeText(bool isEnable)
    {
        SystemUIManager.EnableDevelopCapturedModeText(isEnable);
    }

    public static void EnableRecModeIcon(bool isEnable)
    {
        SystemUIManager.EnableRecModeIcon(isEnable);
    }

    public static void RegisterSystemMessage(string message)
    {
        SystemUIManager.RegisterSystemMessage(message);
    }
}
