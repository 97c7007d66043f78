/*
 * Shows a pop-up for crafting a battle item from an owned recipe and sends the create request for
 * one item or for a chosen quantity. SetUpItemCreate must run first: it stores the recipe, works
 * out how many items the owned materials allow, picks a starting quantity and fills the labels.
 * The button and input handlers keep InputCreateNum inside that limit, and
 * RefreshCollectivelyCreateNum redraws the quantity, the material totals and the grayed-out
 * buttons. After the server confirms a creation, everything is recalculated and redrawn, and
 * OnItemCreateDelegate is raised.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using DRData;

public class DRItemCreatePopUp : DRPopUpWindowBase
{
	[SerializeField] private ItemData RefItemData;
	[System.Serializable]
	public class ItemData
	{
		public UITexture Icon;
		public UILabel NameLabel;
		public UILabel DescriptionLabel;
		public UILabel PossessionValueLabel;
		public UILabel ReuseTimeValueLabel;
	}

	/// <summary>
	/// Rows are matched by index to the recipe's MaterialSets, and rows past the recipe's material
	/// count are hidden.
	/// </summary>
	[SerializeField] private List<MaterialData> RefMaterialDataList = new List<MaterialData>();
	[System.Serializable]
	public class MaterialData
	{
		public GameObject DataObj;
		public UITexture Icon;
		public UILabel NameLabel;
		public UILabel NeedPerOneValueLabel;
		public UILabel NeedPerMultipleValueLabel;
		public UILabel PossessionValueLabel;
	}

	[SerializeField] private GameObject RefSingleItemCreateButtonObj;
	[SerializeField] private GameObject RefCollectivelyItemCreateButtonObj;
	[SerializeField] private GameObject RefCountUpButtonObj;
	[SerializeField] private GameObject RefCountDownButtonObj;
	[SerializeField] private GameObject RefMaxPossibleCreateNumButtonObj;
	[SerializeField] private UIInput RefCollectivelyCreateNumInput;
	[SerializeField] private UILabel RefCollectivelyCreateNumLabel;
	[SerializeField] private UILabel RefMaximumPossibleCreateNumLabel;

	/// <summary>
	/// Upper bound for InputCreateNum, recalculated on setup and after each successful creation; 0
	/// means not even one item can be made.
	/// </summary>
	private int CreatableItemNum;
	private int InputCreateNum = 1;
	/// <summary>
	/// Caps only the starting quantity picked in SetUpItemCreate; the count-up and max buttons can
	/// go past it.
	/// </summary>
	private readonly int DefaultMaxCreatableNum = 10;

	private DRDataBattleItemRecipeOwned ItemRecipeOwnedData;

	public delegate void ItemCreateDelegate();
	/// <summary>
	/// Raised after a successful creation so the caller can refresh its own item display.
	/// </summary>
	public ItemCreateDelegate OnItemCreateDelegate;


	public void SetUpItemCreate(DRDataBattleItemRecipeOwned itemRecipeData)
	{
		ItemRecipeOwnedData = itemRecipeData;

		// CreatableItemNum must be set before RefreshCollectivelyCreateNum, because the gray-out
		// logic reads it.
		CreatableItemNum = CalculateCreatableItemNum();
		RefMaximumPossibleCreateNumLabel.text = CreatableItemNum.ToString();
		// Clamps the start quantity to at least 1 and at most 10 or the creatable count, whichever
		// is lower; for example, 25 creatable gives 10, 4 gives 4 and 0 gives 1.
		InputCreateNum = (CreatableItemNum > DefaultMaxCreatableNum) ? DefaultMaxCreatableNum : ((CreatableItemNum < 1) ? 1 : CreatableItemNum);

		RefreshCollectivelyCreateNum();
		SetUpItemData();
		SetUpMaterialData();
	}




	// =========================== Event Handler ===============



	public void OnSubmitCreateItemNum()
	{
		// Keeps only the digits, so "a1b2" becomes "12".
		string digits = Regex.Replace(RefCollectivelyCreateNumInput.value, @"[^\d]", string.Empty);

		// An empty or overflowing string makes TryParse yield 0, which the next line raises to 1.
		int.TryParse(digits, out InputCreateNum);
		InputCreateNum = (InputCreateNum < 1) ? 1 : InputCreateNum;
		// The upper clamp runs last, so it wins when CreatableItemNum is 0 and leaves the value at
		// 0.
		InputCreateNum = (InputCreateNum > CreatableItemNum) ? CreatableItemNum : InputCreateNum;

		RefreshCollectivelyCreateNum();
	}

	public void OnSingleItemCreate()
	{
		int amount = ItemRecipeOwnedData.Recipe.BattleItem.GetCurrentAmount() + 1;
		// Checks the possession cap before any request; for example, 99 owned with MaxAmount 99
		// shows the alert and sends nothing.
		if (amount > ItemRecipeOwnedData.Recipe.BattleItem.MaxAmount)
		{
			DRPopUpUtility.CreateAlertPopup(string.Empty, 30, Localization.Get("Item_Possession_Over_Message"), 24, Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.System);
			return;
		}


		DRPostUserBattleItemNetworkCtrl comm = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostUserBattleItem, false, false) as DRPostUserBattleItemNetworkCtrl;
		DRNetworkEventDefault ev = new DRNetworkEventDefault();
		ev.OnSuccess = OnSuccessItemCreateCommunication;
		// The success callback recalculates and redraws the pop-up once the server confirms.
		comm.Init(ItemRecipeOwnedData.ID, 1, ev);
	}

	public void OnCollectivelyItemCreate()
	{
		int amount = ItemRecipeOwnedData.Recipe.BattleItem.GetCurrentAmount() + InputCreateNum;
		// For example, 95 owned, MaxAmount 99 and InputCreateNum 5 gives 100, so the alert is
		// shown.
		if (amount > ItemRecipeOwnedData.Recipe.BattleItem.MaxAmount)
		{
			DRPopUpUtility.CreateAlertPopup(string.Empty, 30, Localization.Get("Item_Possession_Over_Message"), 24, Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.System);
			return;
		}


		DRPostUserBattleItemNetworkCtrl comm = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostUserBattleItem, false, false) as DRPostUserBattleItemNetworkCtrl;
		DRNetworkEventDefault ev = new DRNetworkEventDefault();
		ev.OnSuccess = OnSuccessItemCreateCommunication;
		comm.Init(ItemRecipeOwnedData.ID, InputCreateNum, ev);
	}

	public void OnMaxCreateNumButtonClick()
	{
		InputCreateNum = CreatableItemNum;
		RefreshCollectivelyCreateNum();
	}

	public void OnCountUpButtonClick()
	{
		int max = CreatableItemNum;
		// Never goes above CreatableItemNum; the lower bound is left to the count-down handler.
		InputCreateNum = (InputCreateNum + 1 > max) ? max : InputCreateNum + 1;
		RefreshCollectivelyCreateNum();
	}

	public void OnCountDownButtonClick()
	{
		InputCreateNum = (InputCreateNum - 1 < 1) ? 1 : InputCreateNum - 1;
		RefreshCollectivelyCreateNum();
	}

	public void OnCloseButtonClick()
	{
		DRPopUpUtility.Close(Settings);
	}



	// ============================ Utility ===============

	private void SetUpItemData()
	{
		// アイテム情報
		RefItemData.NameLabel.text = ItemRecipeOwnedData.Recipe.BattleItem.Name;
		// Turns literal backslash-n sequences in the description text into real line breaks.
		RefItemData.DescriptionLabel.text = ItemRecipeOwnedData.Recipe.BattleItem.Skill.Description.Replace("\\n", "\n");
		// D3 pads counts to three digits, so 7 shows as "007" and larger numbers are left as they
		// are.
		RefItemData.PossessionValueLabel.text = Localization.Format("Common_Count_Fraction_Space", ItemRecipeOwnedData.Recipe.BattleItem.GetCurrentAmount().ToString("D3"), ItemRecipeOwnedData.Recipe.BattleItem.MaxAmount.ToString("D3"));
		RefItemData.ReuseTimeValueLabel.text = Localization.Format("Common_Seconds", ItemRecipeOwnedData.Recipe.BattleItem.CoolTime);

		// アイテムアイコン変更
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexBattleItem, ItemRecipeOwnedData.Recipe.BattleItem, RefItemData.Icon);
	}

	private void SetUpMaterialData()
	{
		List<DRDataBattleItemMaterialSet> materialSetList = ItemRecipeOwnedData.Recipe.MaterialSets;
		for (int i = 0; i < RefMaterialDataList.Count; i++)
		{
			// Hides rows the recipe has no material for; the activeSelf checks avoid calling
			// SetActive when nothing changes.
			if (i > materialSetList.Count - 1)
			{
				if (RefMaterialDataList[i].DataObj.activeSelf) RefMaterialDataList[i].DataObj.SetActive(false);
				continue;
			}

			if (!RefMaterialDataList[i].DataObj.activeSelf) RefMaterialDataList[i].DataObj.SetActive(true);

			// 名前のセット
			RefMaterialDataList[i].NameLabel.text = materialSetList[i].Material.Name;
			// 一個あたりの必要数のセット
			RefMaterialDataList[i].NeedPerOneValueLabel.text = materialSetList[i].Amount.ToString();
			// 製造数にあたっての必要数のセット（製造数が変更された時にも呼ばれるようにここに入れている）
			RefMaterialDataList[i].NeedPerMultipleValueLabel.text = (materialSetList[i].Amount * InputCreateNum).ToString();
			// 所持数のセット
			RefMaterialDataList[i].PossessionValueLabel.text = materialSetList[i].Material.GetCurrentAmount().ToString();
			// Passes the owned count together with the per-item need and the material's MaxAmount
			// to pick the label colour.
			DRCommonUIUtility.SwitchMinMaxLabelColor(RefMaterialDataList[i].PossessionValueLabel, materialSetList[i].Material.GetCurrentAmount(), materialSetList[i].Amount, materialSetList[i].Material.MaxAmount);

			// アイコンのセット
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexBattleMaterial, materialSetList[i].Material, RefMaterialDataList[i].Icon);
		}
	}

	/// <summary>
	/// Tries multiples 1, 2, 3 and so on of every material's need, counting each multiple that all
	/// materials cover, and stops at the first one that fails. For example, a need of 3 with 10
	/// owned passes 3, 6 and 9 and then fails at 12, giving 3; with more than one material, the
	/// scarcest one sets the result.
	/// </summary>
	private int CalculateCreatableItemNum()
	{
		List<DRDataBattleItemMaterialSet> materialSetList = ItemRecipeOwnedData.Recipe.MaterialSets;

		// 製造できなくなるまでＬｏｏｐ
		bool failure = false;
		bool limited = false;
		int itemNum = 0;
		int magnification = 1;
		do
		{
			bool isEnoughMaterial = true;
			for (int i = 0; i < materialSetList.Count; i++)
			{
				// 必要材料個数 ＞ 所持素材
				int needNum = materialSetList[i].Amount * magnification;
				// limited stays false only if every material amount is 0 or less, including a
				// recipe with no materials; then the loop never fails on materials and needs the
				// MaxAmount stop below.
				if (materialSetList[i].Amount > 0) limited = true;
				if (needNum > materialSetList[i].Material.GetCurrentAmount())
				{
					isEnoughMaterial = false;
				}
			}

			magnification++;

			if (isEnoughMaterial) itemNum++;
			else failure = true;
			if (!limited && itemNum >= ItemRecipeOwnedData.Recipe.BattleItem.MaxAmount) failure = true;


		} while (!failure);
		
		// Returns 0 when even a single item cannot be made; a recipe whose materials need none
		// stops at the item's MaxAmount.
		return itemNum;
	}

	private void RefreshCollectivelyCreateNum()
	{
		// 作成数
		RefCollectivelyCreateNumLabel.text = Localization.Format("Common_ItemNum", InputCreateNum.ToString());
		RefCollectivelyCreateNumInput.value = InputCreateNum.ToString();

		// 素材
		List<DRDataBattleItemMaterialSet> materialSetList = ItemRecipeOwnedData.Recipe.MaterialSets;
		for (int i = 0; i < RefMaterialDataList.Count; i++)
		{
			// Hidden rows past the recipe's materials are skipped, so the list index never goes
			// past MaterialSets.
			if (i > materialSetList.Count - 1) continue;
			RefMaterialDataList[i].NeedPerMultipleValueLabel.text = (materialSetList[i].Amount * InputCreateNum).ToString();
		}

		// ボタングレーアウト設定
		bool upFlg = (InputCreateNum >= CreatableItemNum);
		bool downFlg = (InputCreateNum <= 1);
		bool createFlg = (CreatableItemNum <= 0);
		DRCommonUIUtility.ChangeButtonGrayOut(upFlg, !upFlg, RefMaxPossibleCreateNumButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(upFlg, !upFlg, RefCountUpButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(downFlg, !downFlg, RefCountDownButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(createFlg, !createFlg, RefSingleItemCreateButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(createFlg, !createFlg, RefCollectivelyItemCreateButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(createFlg, !createFlg, RefCollectivelyCreateNumInput.gameObject);
		// Sets the input text colour back to black after the gray-out calls.
		RefCollectivelyCreateNumInput.label.color = Color.black;
	}

	private void OnSuccessItemCreateCommunication()
	{
		// 再計算
		CreatableItemNum = CalculateCreatableItemNum();
		RefMaximumPossibleCreateNumLabel.text = CreatableItemNum.ToString();
		// Only lowers the quantity when it now goes past the new limit, with a floor of 1; for
		// example, 5 with a new limit of 2 becomes 2, and with a new limit of 0 becomes 1.
		InputCreateNum = (InputCreateNum > CreatableItemNum) ? ((CreatableItemNum < 1) ? 1 : CreatableItemNum) : InputCreateNum;

		// 再描画
		RefreshCollectivelyCreateNum();
		// Redraws the item and material data so the shown owned counts match what was just spent
		// and gained.
		SetUpItemData();
		SetUpMaterialData();

		// メニューウィンドウのアイテム情報も更新する
		if (OnItemCreateDelegate != null) OnItemCreateDelegate();
	}
}
