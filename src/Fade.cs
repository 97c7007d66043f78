/* フェード管理クラス */
public class Fade
{
    /// <summary>
    /// m_Type packs the target into the high nibble and the parameter into the low nibble; for
    /// example TargetBus | ParamPitch is 0x11, from which GetFadeTarget gives 0x10 and GetFadeParam
    /// gives 0x01.
    /// </summary>
    public const byte TargetMask       = 0xF0;
    public const byte ParamMask        = 0x0F;
    public const byte TargetCue        = 0x00;
    public const byte TargetBus        = 0x10;
    public const byte ParamVolume      = 0x00;
    public const byte ParamPitch       = 0x01;
    public const byte ParamPan         = 0x02;

    internal State m_State;		// フェードの状態
    /// <summary>
    /// Read as a control ID when the target nibble is TargetCue, and as a bus number when it is
    /// TargetBus.
    /// </summary>
    internal int   m_CtrlIDorBusNo;// CtrlID又はBusのポインタ
    internal float m_Time;		// 目標までのフェードタイム
    internal float m_SourceValue;// 現在のフェードパラメータの値
    internal float m_TargetValue;// 目標のフェードパラメータの値
    internal bool  m_IsStop;		// フェード終了後に停止するかどうか
    internal byte  m_Type;		// フェードのタイプ(any key in Fade.* ) //Type = (Target(Cue/Bus) | Param(Volume/Pitch/Pan) )

    // コンストラクタ
    public Fade(int CtrlIDorBusNo, float Time, float SourceValue, float TargetValue, bool IsStop, byte Type) {
        // Every fade starts Working; nothing in this class moves it to End.
        m_State        = State.Working;
        m_CtrlIDorBusNo= CtrlIDorBusNo;
        m_Time         = Time;
        m_SourceValue  = SourceValue;
        m_TargetValue  = TargetValue;
        m_IsStop       = IsStop;
        m_Type         = Type;
    }

    // Helper static functions
    public static byte GetFadeTarget(byte Type) { return (byte)(Type & TargetMask); }
    public static byte GetFadeParam(byte Type)  { return (byte)(Type & ParamMask);  }

/******************************************************************************
 * Enumaration
 ******************************************************************************/
    public enum State : byte
    {
        Off = 0,    // 無効状態
        Working,    // 処理中
        End,        // 終端
    }
};
