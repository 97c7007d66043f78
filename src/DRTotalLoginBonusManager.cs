/*
 * Shows the total-login reward popup when the scene starts. The reward matching the player's total
 * login count is shown, with the entry after it as the next reward. Closing the popup moves to the
 * next scheduled scene, or to HomeScene.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

/// <summary>
/// 累積ログイン報酬の処理
/// </summary>
public class DRTotalLoginBonusManager : MonoBehaviour
{
	/// <summary>
	/// ベテラン報酬取得画面のポップアップオブジェクト
	/// </summary>
	public GameObject RefGetRewardViewPopUpObj;

	#region START, UPDATE ------------------------------------------------------------------------
	/// <summary>
	/// シーン開始時の処理
	/// </summary>
	private void OnStartScene()
	{
		CreateVeteranRewardsPopUp();
	}
	#endregion

    /// <summary>
    /// ベテラン報酬ポップアップの作成
    /// </summary>
    private void CreateVeteranRewardsPopUp()
    {
        List<DRDataLoginTotalBonus> sortedBonusList = DRDataManager.Instance.EconomyManager.GetSortedLoginTotalBonus();
        int rewardCount = 0;
        List<DRReward> currentRewardList = new List<DRReward>();
        int nextRewardCount = 0;
        List<DRReward> nextRewardList = new List<DRReward>();
        for(int i=0; i<sortedBonusList.Count; i++)
        {
            // Only an entry whose Count equals LoginTotalCount is used. With counts 10, 20 and 30
            // and a total of 20, the current reward is the one at 20 and the next is the one at
            // 30.
            if(sortedBonusList[i].Count != DRDataManager.Instance.EconomyManager.LoginTotalCount)
            {
                continue;
            }

            rewardCount = sortedBonusList[i].Count;
            currentRewardList = sortedBonusList[i].RewardSet.RewardList;

            int index = i+1;

            // When the match is the last entry, the next list stays empty and the next count stays
            // 0.
            if (index < sortedBonusList.Count)
            {
                nextRewardCount = sortedBonusList[index].Count;
                nextRewardList = sortedBonusList[index].RewardSet.RewardList;
            }

            break;
        }

        // If there is no match, or the match has no rewards, the method returns without building
        // the popup. In that case no close delegate changes the scene.
        if (currentRewardList == null || currentRewardList.Count <= 0)
        {
            return;
        }
        
        GameObject rewardViewPopUp = DRUtility.Instantiate( RefGetRewardViewPopUpObj, gameObject.transform);
		DRPopUpOriginalBox.Settings setting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        setting.Panel = rewardViewPopUp.GetComponent<UIPanel>();
        setting.CenterPanel = false;
        setting.Location = new Vector2(0, 5);
		setting.OnCloseDelegate = new DRCommonPopUpUIBase.OnCloseDelegateType(OnCloseGetRewardViewPopUp);
		DRGetRewardViewPopUp rewardView = rewardViewPopUp.GetComponent<DRGetRewardViewPopUp>();
        rewardView.Settings = setting;
        rewardView.Initialize(DRGetRewardViewPopUp.RewardTypeID.VeteranRewards);
        rewardView.SettingGetRewardData(currentRewardList, rewardCount);
        rewardView.SettingNextRewardData(nextRewardList, nextRewardCount);
        
        DRPopUpUtility.Add(setting);
    }

    /// <summary>
    /// ポップアップ削除時の処理
    /// </summary>
    private void OnCloseGetRewardViewPopUp()
    {
		// Dequeue consumes the scheduled scene, so it is not visited again from the queue.
		if(DRTemporaryGameData.SceneSchedule.Scenes.Count>0)
		{
			DRCommonUIUtility.ChangeScene(DRTemporaryGameData.SceneSchedule.Scenes.Dequeue());
		}
		else
		{
			DRCommonUIUtility.ChangeScene("HomeScene");
		}
    }

}
