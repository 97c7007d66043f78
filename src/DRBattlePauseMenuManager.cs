/*
 * Fills the pause menu's quest name and wave label on each enable, and leaves both unchanged when
 * no quest is current.
 */
using UnityEngine;

public class DRBattlePauseMenuManager : MonoBehaviour 
{
	[SerializeField] public UILabel RefQuestNameLabel;
	[SerializeField] public UILabel RefWaveLabel;
	
	private void OnEnable() 
	{
		if (DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest == null)
			return;

		RefQuestNameLabel.text = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.Name;
		// NowTournament counts from zero, so index 1 in a three-wave route is shown as 2 of 3.
		RefWaveLabel.text = string.Format(Localization.Get("Pause_Root_BattleCount"), DRPhaseManager.Inst.NowTournament + 1, DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route.WaveList.Count);
	}
}
