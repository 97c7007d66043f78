/*
 * Describes one playback instance of a cue: its ID, the owning and source game objects, its own
 * copy of the cue settings, a lifecycle state, counters, and the current volume, pitch and pan.
 * The parameterless constructor gives an unused block with ID -1 and state None. The main
 * constructor copies the cue and marks the block Reserved, after which ControlBlockManager finds
 * the block by m_ID and updates its state and parameters.
 */
using UnityEngine;

/* コントロールブロック クラス */
public class ControlBlock
{
    internal int m_ID;				// コントロールブロックのＩＤ
    internal SoundParam.Cue m_Cue;	// Cueの実体
    internal GameObject m_ParentObject;	// Cueの親ゲームオブジェクト
    internal GameObject m_SourceObject;	// 再生に紐づいているゲームオブジェクト
    internal State m_State;			// Cueの状態
    internal float m_PlayCount;		// プレイカウンタ
    internal float m_StopCount;		// ストップカウンタ
    internal float m_CreatedTime;	// プレイが発生した時間
    internal float m_StopWaitTime;	// Stopしてから、発声停止までの時間

    internal int m_CurrentFileIndex;// 現在再生しているファイルのインデックス
    internal int m_PlayPosition;	// 現在再生しているAudioSource内でのオーディオクリップの再生位置を取得/設定
    internal int m_LoopCount;		// ループ回数のカウンタ
    /// <summary>
    /// Always three entries, in the order noted; ControlBlockManager.SetPlayParameter overwrites
    /// all three.
    /// </summary>
    internal float[] m_Params = new float[3];	// [0]: Volume  [1]: Pitch  [2]: Pan

    public ControlBlock() {
        m_ID           = -1;
        m_Cue          = null;
        m_ParentObject = null;
        m_SourceObject = null;
        m_State        = State.None;
        m_StopCount    = 0;
        m_PlayCount    = 0;
        m_StopWaitTime = 0;
        m_CurrentFileIndex = -1;
        m_PlayPosition = 0;
        m_LoopCount = 0;
        m_Params[0] = 1.0f;
        m_Params[1] = 0;
        m_Params[2] = 0;
    }

    public ControlBlock(int id, GameObject parentObject, GameObject sourceObject, SoundParam.Cue cue) {
        // On a null cue the constructor logs and returns early, so the block keeps m_ID 0, state
        // None, a null cue and all three params at 0.
        if (cue == null) {
            SdDebug.LogError("ControlBlock: cue is null.");
            return;
        }
        m_ID = id;
        m_ParentObject = parentObject;
        m_SourceObject = sourceObject;

		// The volume, pitch, pan and ducking settings are passed as newly constructed Rand and
		// Ducking objects, so changing those objects does not touch the ones held by the cue
		// passed in; m_Files is passed as is.
		m_Cue = new SoundParam.Cue(cue.m_Label,
		                    	   cue.m_Files,
		                    	   cue.m_FileNum,
		                    	   cue.m_PlayMode,
		                    	   cue.m_OutputBus,
		                    	   cue.m_Is3DSound,
		                    	   cue.m_BypassFX,
		                    	   cue.m_RollOff,
		                    	   cue.m_MinDistance,
		                    	   cue.m_MaxDistance,
		                    	   cue.m_Loop,
		                    	   cue.m_StopMode,
		                    	   cue.m_Delay,
		                    	   cue.m_Priority,
		                    	   cue.m_Pause,
		                    	   cue.m_Limit,
		                    	   cue.m_PlayType,
		                    	   cue.m_UseObjInstID,
		                    	   new SoundParam.Cue.Rand(cue.m_Volume.m_Value, cue.m_Volume.m_Range),
		                    	   new SoundParam.Cue.Rand(cue.m_Pitch.m_Value, cue.m_Pitch.m_Range),
		                    	   new SoundParam.Cue.Rand(cue.m_Pan.m_Value, cue.m_Pan.m_Range),
		                    	   new SoundParam.Cue.Ducking(cue.m_Ducking.m_TargetBus,
		                    	                              cue.m_Ducking.m_TargetVolume,
		                    	                              cue.m_Ducking.m_FadeInTime,
		                    	                              cue.m_Ducking.m_FadeOutTime));

		m_State = State.Reserved;
        m_StopCount = 0;
        m_PlayCount = 0;
        m_CreatedTime = Time.deltaTime;
        m_StopWaitTime = 0;
        m_CurrentFileIndex = 0;
        m_PlayPosition = 0;
        m_LoopCount = 0;
        // Only the cue's base values are used here; the random ranges copied above are not applied
        // at this point.
        m_Params[0] = cue.m_Volume.m_Value;
        m_Params[1] = cue.m_Pitch.m_Value;
        m_Params[2] = cue.m_Pan.m_Value;
    }

/******************************************************************************
 * Enumaration
 ******************************************************************************/
    /* コントロールブロックの状態 */
    // ・状態によって使用できる処理が制限される
    public enum State : byte
    {
        None = 0,   // 未再生状態
        Reserved,   // 再生処理されたが、まだポートを開けていない
        Preplay,    // 前処理中
        Playing,    // 再生中
        Prestop,    // 停止のための前処理中
        Stopping,   // 停止処理中
        Stopped,    // 停止
        Pause,      // ポーズ
    };
}
