/*
 * Holds the mix settings of one audio bus: volume, pitch, mute flag, the FX chosen by type and ID,
 * a category and an FX bypass flag. The constructor sets them all, and other code reads them
 * through internal fields.
 */
using System;

/* バスクラス */
public class Bus
{
    internal float m_Volume;							// バスの全体のボリューム
    internal float m_Pitch;								// バスの全体のピッチ
    internal bool m_IsMuted;							// ミュート状態かどうか
    internal int m_FXID;								// 使用しているFXのＩＤ
    internal SoundParam.FX.Type m_FXType;				// FXのタイプ
    internal SoundParam.Bus.Category m_Category;		// バスのカテゴリ
    internal bool m_BypassFX;							// FXを通過しない

    /// <summary>
	/// コンストラクタ：指定された値で初期化を行います。
	/// </summary>
    public Bus(float Volume, float Pitch, SoundParam.FX.Type FXType, int FXID, SoundParam.Bus.Category Category, bool IsMuted = false, bool BypassFX = false)
    {
        m_Volume   = Volume;
        m_Pitch    = Pitch;
        m_FXType   = FXType;
        m_FXID     = FXID;
        m_Category = Category;
        m_IsMuted  = IsMuted;
        m_BypassFX = BypassFX;
    }
};
