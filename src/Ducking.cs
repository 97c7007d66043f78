/* オート・ダッキング管理クラス */
public class Ducking
{
    internal State m_State;			// ダッキングの状態
    internal float m_TargetVolume;	// ターゲット音量
    internal float m_ReleaseTime;	// 解放時に現状を保つ時間

    /// <summary>
    /// A new instance starts Off with a zero target volume and a zero release time.
    /// </summary>
    public Ducking() {
        m_State = State.Off;
        m_TargetVolume = 0.0f;
        m_ReleaseTime = 0.0f;
    }

/******************************************************************************
 * Enumaration
 ******************************************************************************/
    public enum State : byte
    {
        /// <summary>
        /// Off is value 0, which is also the default for any unassigned State field.
        /// </summary>
        Off = 0,    // 無効状態
        VolumeDown,
        VolumeKeep, // ボリューム変化無し
        VolumeUp,   // ボリュームを上げて行く
    }
};
