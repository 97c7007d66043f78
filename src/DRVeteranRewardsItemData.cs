/*
 * One veteran reward cell. SetUpRewardData shows the required total login days, marks the reward
 * as obtained when the player's total login count reaches that number, and loads the icon of the
 * first reward. Clicking the icon opens a popup that lists every reward in the set.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;
using static DRConstant;

public class DRVeteranRewardsItemData : MonoBehaviour {

	public UITexture	RefRewardIcomTexture;
	public UISprite		RefGetIconSprite;
	public UILabel		RefDayLabel;
	public GameObject	RefRarityEffectObj;
	public GameObject	RefRewardNameListPopUpObj;
	private DRDataLoginTotalBonus	LoginTotalBonus;

	public void SetUpRewardData(DRDataLoginTotalBonus loginTotalBonusData)
	{
		LoginTotalBonus						= loginTotalBonusData;
		
		// Shown when the required count is no more than the player's total. For example, a 30-day
		// bonus is marked for a player with 31 login days.
		RefGetIconSprite.gameObject.SetActive(LoginTotalBonus.Count <= DRDataManager.Instance.EconomyManager.LoginTotalCount);

		RefDayLabel.text = Localization.Format("Privilege_Day",LoginTotalBonus.Count.ToString());

		// Loads the icon asynchronously from an asset bundle and uses only the first reward of the
		// set.
		DRUtility.AsyncLoadAssetBundle(DetailedAssetBundleType.TexItem,LoginTotalBonus.RewardSet.RewardList[0],RefRewardIcomTexture);
	}

	public void OnIconButtonClick()
	{
		// Relies on SetUpRewardData having run first, because LoginTotalBonus is read below.
		GameObject popUpObj												= DRUtility.Instantiate(RefRewardNameListPopUpObj,this.gameObject.transform);
		DRPopUpOriginalBox.Settings popUpSetting						= DRPopUpUtility.GetDefaultOriginalPopupSettings();
		popUpSetting.Panel												= popUpObj.GetComponent<UIPanel>();
		popUpSetting.PriorityLevel										= DRCommonPopUpUIBase.EPriorityLevel.Game;
		popUpSetting.CenterPanel										= false;
		// The popup is not centered and sits 5 units above this cell.
		popUpSetting.Location											= new Vector2(0,5f);

		
		DRRewardNameListPopUp popUpWindow								= popUpObj.GetComponent<DRRewardNameListPopUp>();
		popUpWindow.Settings											= popUpSetting;
		
		List<DRReward> rewardDataList									= new List<DRReward>();
		// Copies the rewards into a new list so the popup gets its own list instead of the bonus's
		// list.
		rewardDataList.AddRange(LoginTotalBonus.RewardSet.RewardList);
		popUpWindow.Initialize											(rewardDataList);
		
		DRPopUpUtility.Add												(popUpSetting);
	}
}
