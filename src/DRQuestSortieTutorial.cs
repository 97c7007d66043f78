/*
 * Tutorial starter whose sortie action switches straight to the battle scene.
 */
using UnityEngine;

public class DRQuestSortieTutorial : DRTutorialStarter {

	public DRQuestDataListManagerBase RefQuestGroupManager;

	public void SortieBattleScene()
	{
		DRCommonUIUtility.ChangeScene("BattleScene");
	}
}
