/*
 * Tutorial starter for the battle result screen; its skip hooks are empty, and it can unlock the
 * first-battle-clear achievement.
 */
using UnityEngine;

/// <summary>
/// バトルリザルト チュートリアルコントロールクラス
/// </summary>
public class DRBattleResultTutorial : DRTutorialStarter
{
    public void DisableSkip() { }
    public void EnabaleSkip() { }

    /// <summary>
    /// 初プレイクリア実績処理
    /// </summary>
    public void UnlockAchievementClearBattleFirstTime()
    {
        DRGpgsUtility.Inst.UnlockAchievement(DRConstant.GpgsAchievementId.ClearBattleFirstTime);
    }
}
