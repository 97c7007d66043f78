using UnityEngine;

public class DRClipboard {
    public static void CopyString(string text) {
#if UNITY_EDITOR
        UnityEditor.EditorGUIUtility.systemCopyBuffer = text;
#elif UNITY_IOS
		CopyText(text);
#elif UNITY_ANDROID
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity =  unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");      
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            AndroidJavaObject clipboard = activity.Call<AndroidJavaObject>("getSystemService", "clipboard");
            AndroidJavaClass clipDataClass = new AndroidJavaClass("android.content.ClipData");
            AndroidJavaObject clip = clipDataClass.CallStatic<AndroidJavaObject>("newPlainText", "simple text", text);
            clipboard.Call("setPrimaryClip", clip);
        })
    );
#endif
    }

    public static string PasteString() {
#if UNITY_EDITOR
        return UnityEditor.EditorGUIUtility.systemCopyBuffer;
#elif UNITY_IOS
		return PasteText();
#elif UNITY_ANDROID
        return string.Empty;
#else
        return string.Empty;
#endif
    }

#if UNITY_IOS
	[System.Runtime.InteropServices.DllImport ("__Internal")]
	private static extern void CopyText(string text);
	
	[System.Runtime.InteropServices.DllImport ("__Internal")]
	private static extern string PasteText();
#endif
}
