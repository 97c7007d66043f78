/*
 * Runs steps of the synthesis-screen tutorial: it gives the current conversation's first focus
 * button a 100×100 2D collider, advances the tutorial when the exp gauge finishes, opens the quest
 * scene and tops up gold so the player can pay a combine cost. Advancing on the gauge is a
 * two-step handshake: WaitEndDireceExpGaguge must be called before OnEndDirectExpGauge, or the end
 * event is ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using DRData;

public class DRSyntheticSceneTutorial : DRTutorialStarter
{
	private bool IsWaitDirectExpGauge;
	
	public DRSyntheticSceneTutorial()
		: base()
	{
	}
	
    public void AdditionalBoxCollider()
   	{
        DRTutorialData tutorialData = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();

    	//BoxColliderを追加
   		BoxCollider2D boxCollider = tutorialData.ConversationDataList[0].FocusButtonObj.AddComponent<BoxCollider2D>();
  		if (boxCollider != null)
   		{
    		// The Vector3 converts implicitly to the collider's Vector2 size, so the z value of 1
    		// is dropped.
    		boxCollider.size = new Vector3(100, 100, 1);
   		}
   	}
	
	public void WaitEndDireceExpGaguge()
    {
        IsWaitDirectExpGauge = true;
    }

    public void OnEndDirectExpGauge()
    {
        // The flag is cleared before NextTutorial, so a repeated end event cannot advance the
        // tutorial twice.
        if (IsWaitDirectExpGauge)
        {
            IsWaitDirectExpGauge = false;
            NextTutorial();
        }
    }
	
	public void GoToMainQuestGroupScene()
    {
        DRSceneChange questSceneTransitionButton = DRSharedUIUtility.GetSlideFadeButtonData().QuestSceneButton;
        questSceneTransitionButton.OnSceneChange();
    }
  
    public void AddGold()
    {
        DRDataEconomyManager economyManager = DRDataManager.Instance.EconomyManager;
        
        // initialGold is the gold that would remain after paying the combine cost at the base
        // unit's current level.
        int initialGold = economyManager.Gold - DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.CombineGoldTable.ValueDict.DRGetValue(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel, true);

        // Only a shortfall is covered, and the grant is exactly that shortfall. With 300 gold and
        // a cost of 500, initialGold is -200, addGold is 200 and finalGold is 500. If the player
        // already has enough gold, nothing is written.
        if(initialGold < 0)
        {
            int addGold = -initialGold;
            int finalGold = economyManager.Gold + addGold;
            
            var param = new DRDataDictionary<string, string>();
            param.Add("gold_amount", finalGold.ToString());
            // The new total is sent as a string under gold_amount for the current player ID in
            // users, and then the cached currency values are reset.
            economyManager.UpdateData("users", DRDataUserManager.PlayerID, param);
            economyManager.ResetCurrencyParameters();
        }
    }
}
