/*
 * Keeps the last 38 messages in a static ring buffer, also sends each one to the Unity console,
 * and draws the buffer with IMGUI. Log writes at logIndex and wraps to 0, so once full the slot at
 * logIndex holds the oldest entry. Draw starts from that slot and walks the buffer once, oldest to
 * newest, skipping empty slots.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class SysDebugLog {
	private static string[] debugLog = new string[38];
	private static int logIndex      = 0;
	private static bool logDrawSw    = false;
	
	public static string[] DebugLog {
		get { return debugLog; }
	}

	public static int LogIndex {
		get { return logIndex; }
	}
	
	public static bool LogDrawSw {
		get { return logDrawSw; }
		set { logDrawSw = value; }
	}

	//------------------------------------
	// デバッグログ
	//------------------------------------
	public static void Log(object message)
	{
		// A null message throws NullReferenceException at ToString.
		Log(message.ToString());
	}

	//------------------------------------
	// デバッグログ
	//------------------------------------
	private static void Log(string message)
	{
		Debug.Log(message);
		
		debugLog[LogIndex] = message;
		logIndex ++;

		// The 39th message wraps to slot 0 and overwrites the oldest entry.
		if(logIndex >= debugLog.Length) {
			logIndex = 0;
		}
	}

	//------------------------------------
	// 表示関数
	//------------------------------------
	public static void Draw() 
	{		
		// GUI calls only work inside OnGUI, so Draw must be called from there. Each non-empty line
		// moves down 20 pixels from y = 180.
		float      sy = 180; //表示開始Y座標
		GUI.Box(new Rect(0,sy,640,960), string.Empty);
        
		int logIndex = LogIndex;
		int logCount = DebugLog.Length;
		
		for(int i=0; i<logCount; ++i) { 
			if(!string.IsNullOrEmpty(DebugLog[logIndex])) {
				GUI.Label(new Rect(20, sy, 640, 40), DebugLog[logIndex]);
				sy += 20;
			}
			logIndex ++;

			if(logIndex >= DebugLog.Length) {
				logIndex = 0;
			}
		}
	}
}
