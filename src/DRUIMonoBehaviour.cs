/*
 * Base MonoBehaviour whose static helpers broadcast a method name, with or without a parameter, to
 * the current scene object and all of its children. Receivers are optional by default, so a name
 * that nothing implements is ignored. Log and the broadcast logging hook have empty bodies.
 */
using UnityEngine;

public class DRUIMonoBehaviour : MonoBehaviour
{
	public void Log( object message )
	{
	}

	public static void BroadcastMessage( UnityEngine.Object sender, string methodName, SendMessageOptions options = SendMessageOptions.DontRequireReceiver )
	{
		BroadcastLog( sender, methodName );
		DRSceneManager.Inst.NowSceneObj.BroadcastMessage( methodName, options );
	}
	public static void BroadcastMessage( UnityEngine.Object sender, string methodName, object parameter, SendMessageOptions options = SendMessageOptions.DontRequireReceiver )
	{
		BroadcastLog( sender, methodName );
		DRSceneManager.Inst.NowSceneObj.BroadcastMessage( methodName, parameter, options );
	}

	private static void BroadcastLog( UnityEngine.Object sender, string methodName )
	{
		// ゲーム処理の続行に関わる処理ではないので、空にしています。
	}
}
