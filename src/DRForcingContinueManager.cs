/*
 * Sets the forced give-up warning text each time the object is enabled, choosing among three
 * localized messages from the quest's time limit and the player's HP.
 */
using UnityEngine;

/// <summary>
/// 強制ギブアップ文章管理クラス
/// </summary>
public class DRForcingContinueManager : MonoBehaviour
{
	// 説明文
	[SerializeField] private UILabel RefWarningLabel;
	
	// 有効になったら
	void OnEnable()
	{
		var questData = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest;

		if ( questData.Quest.TimeLimit != null )
		{
			// HP at or below zero picks the damage-death text; otherwise the time limit ran out.
			RefWarningLabel.text = (DRPlayerManager.Inst.PlayerHP <= 0)
				                   ? Localization.Get("Battle_Continue_TimeLimitBattle_DamageDead")
				                   : Localization.Get("Battle_Continue_TimeLimitBattle_TimeLimitDead");
		}
		else
		{
			RefWarningLabel.text = Localization.Get("Pause_Retire_Text05");
		}
	}
}
