/*
 * Fills the battle result panel when enabled: exp and money labels, a money title that reads as
 * points or gold, and continue button layout and prices. A coroutine then waits for a named spawn
 * pool, returns the previous icons to it and spawns one icon per sorted drop in a grid five icons
 * wide. DropItemIconList keeps the spawned icons between enables so the next layout can despawn
 * them. The vertical scroll bar value is reset to 0 after the layout, one second after enable, and
 * when OnFinishedSlideMove is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DRGetItemDataManager : MonoBehaviour
{
	[System.Serializable]
	public class DropItemData
	{
		public UISprite RefItemIconSprite;
	}
	
	public UILabel GetExpLabel;
	public UILabel GetGoldLabel;
	public UILabel GetGoldTitleLabel;
	public GameObject NoneGetUnitLabelObj;
	
	public GameObject DropItemIconObj;
	public UIScrollView ScrollView;
	
	public Vector3 StartPosition = Vector3.zero;
	/// <summary>
	/// Used both as the column step and the row step of the icon grid.
	/// </summary>
	public float IconInterval = 100;

	private List<GameObject> DropItemIconList = new List<GameObject>();
	
	public Transform ContinueButtonTransform;
	public Transform SpecialContinueButtonTransform;
	public Transform NoContinueButtonTransform;
	
	public UILabel ContinueButtonLabel;
	public UILabel SpecialContinueButtonLabel;
	
	public string PoolName;
	/// <summary>
	/// Assigned only after the pool with PoolName exists, so ResetDropIconList runs only after that
	/// wait.
	/// </summary>
	private PathologicalGames.SpawnPool DropItemPool;
	
	/// <summary>
	/// Continue and no-continue sit at ±110 when the special button is hidden; with it shown,
	/// continue is centred and the other two sit at ±180.
	/// </summary>
	private float ContinueWidthPosition = 110;
	private float SpecialContinueWidthPosition = 180;
	
	void OnEnable()
	{
		GetExpLabel.text = DRPlayerManager.Inst.RefPlayerExp.ToString();
		GetGoldLabel.text = DRPlayerManager.Inst.RefMoney.ToString();
		
		// The title keeps its previous text when there is no current quest.
		if (DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest != null)
		{
			GetGoldTitleLabel.text = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Group.SpecialPointTable != null ?
				Localization.Get("Pause_Item_Point") : Localization.Get("Pause_Item_Gold");
		}
		
		DRPlayerManager.Inst.GetBattleDrop.SortBattleDropList();
		List<DRBattleDropData.GetBattleDropInfo> DropList = DRPlayerManager.Inst.GetBattleDrop.GetBattleDropList;
		
		if (NoneGetUnitLabelObj != null)
		{
			NoneGetUnitLabelObj.SetActive(DropList.Count <= 0);
		}
		
		// Layout and labels are updated only when these four references are set;
		// ContinueButtonLabel is not checked.
		if (ContinueButtonTransform != null && SpecialContinueButtonTransform != null
				&& NoContinueButtonTransform != null && SpecialContinueButtonLabel != null)
		{
			// Like the title check above, this checks PlayerCurrentQuest for null before reading it.
			if (DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest != null &&
				DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.IsSpecialContinueImpossible == false)
			{
				SpecialContinueButtonTransform.gameObject.SetActive(true);
				
				ContinueButtonTransform.localPosition = Vector3.zero;
				SpecialContinueButtonTransform.localPosition =
					new Vector3(SpecialContinueWidthPosition, SpecialContinueButtonTransform.localPosition.y, SpecialContinueButtonTransform.localPosition.z);
				NoContinueButtonTransform.localPosition =
					new Vector3(-SpecialContinueWidthPosition, NoContinueButtonTransform.localPosition.y, NoContinueButtonTransform.localPosition.z);
			}
			else
			{
				SpecialContinueButtonTransform.gameObject.SetActive(false);

				ContinueButtonTransform.localPosition =
					new Vector3(ContinueWidthPosition, ContinueButtonTransform.localPosition.y, ContinueButtonTransform.localPosition.z);
				NoContinueButtonTransform.localPosition =
					new Vector3(-ContinueWidthPosition, NoContinueButtonTransform.localPosition.y, NoContinueButtonTransform.localPosition.z);
			}

			// Free continues left, for example a maximum of 1 with 0 used gives 1.
			int FreeContinueCount = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.FreeContinueCountMax - DRPlayerManager.Inst.GetContinueCount;
			
			// For example, level 5 against a rank maximum of 10, with one free continue left and
			// the tutorial finished, shows "Common_Free".
			bool FirstFree = 
				(DRData.DRDataManager.Instance.ParameterManager.BattleParameters.FreeContinueRankMax >= DRData.DRDataManager.Instance.UserManager.Player.Level &&
				 FreeContinueCount > 0 &&
				 DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == true);
			
			ContinueButtonLabel.text = FirstFree ? Localization.Get("Common_Free") : Localization.Format("Battle_Continue_Use_Button", "10");
			SpecialContinueButtonLabel.text = Localization.Format("Battle_Continue_Use_Button",
				DRData.DRDataManager.Instance.EconomyManager.CostSpecialContinue.ToString());
		}

		// Both coroutines start in the same frame; the second resets the scroll bar after one
		// second even if icon creation is still waiting for the pool.
		StartCoroutine(CreateDropItemIconList(DropList));
		StartCoroutine(WaitScrollViewReset());
		
	}
	
	public void OnFinishedSlideMove()
	{
		ScrollView.verticalScrollBar.value = 0;
	}
	
	private void ResetDropIconList()
	{
		for (int i = 0; i < DropItemIconList.Count; i++)
		{
			DropItemPool.Despawn(DropItemIconList[i].transform);
		}
		DropItemIconList.Clear();
	}
	
	private IEnumerator CreateDropItemIconList(List<DRBattleDropData.GetBattleDropInfo> dropList)
	{
		// Yields one frame at a time while the pool is not yet registered.
		while (PathologicalGames.PoolManager.Pools.ContainsKey(PoolName) == false)
		{
			yield return 0;
		}
		
		DropItemPool = PathologicalGames.PoolManager.Pools[PoolName];
		
		// Despawns the icons from the previous enable so they do not pile up.
		ResetDropIconList();
		
		int WidthCount = 0;
		float NowWidth = StartPosition.x;
		float NowHeight = StartPosition.y;
		
		for (int i = 0; i < dropList.Count; i++)
		{
			Transform Inst = DropItemPool.Spawn(DropItemIconObj.transform);
			
			// Each row holds five icons: the sixth (i = 5) returns to StartPosition.x, one
			// IconInterval lower.
			if (WidthCount >= 5)
			{
				NowWidth = StartPosition.x;
				NowHeight -= IconInterval;
				WidthCount = 0;
			}
			Inst.localPosition = new Vector3(NowWidth, NowHeight, -20);
			Inst.localScale = Vector3.one;

			UISprite Icon = Inst.GetComponent<UISprite>();
			switch (dropList[i].Type)
			{
			case DRBattleDropData.GetBattleDropInfo.BattleDropType.Unit:
				DRCommonUIUtility.ChangeUnitSoulIcon(Icon, dropList[i].DropUnit.UnitData);
				break;
			case DRBattleDropData.GetBattleDropInfo.BattleDropType.Equipment:
				DRCommonUIUtility.ChangeTreasureChestIcon(Icon, dropList[i].DropEquipment);
				break;
			case DRBattleDropData.GetBattleDropInfo.BattleDropType.Item:
				// Item drops always show the rarity-R chest icon.
				Icon.spriteName = DRCommonUIUtility.GetTreasureChestIconName((int)DRData.ERarity.R);
				break;
			}
			
			DropItemIconList.Add(Inst.gameObject);
			
			WidthCount++;
			NowWidth += IconInterval;
		}
		
		// Reset once all icons are placed.
		ScrollView.verticalScrollBar.value = 0;
	}
	
	private IEnumerator WaitScrollViewReset()
	{
		yield return new WaitForSeconds(1.0f);
		// Runs one second after enable whether or not the icons are finished.
		ScrollView.verticalScrollBar.value = 0;
	}
}
