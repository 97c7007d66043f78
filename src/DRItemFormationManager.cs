/*
 * Keeps the battle-item formation slots in step with the data manager's saved formation and shows
 * them in the slot widgets. Initialize copies the current formation, falls back to
 * BattleItemFormationCount empty slots, and binds every widget, giving any widget past the array
 * an empty slot. The supplement button fills each used slot and saves, and a slot tap opens the
 * item menu with that slot's amount.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DRItemFormationManager : MonoBehaviour
{
	[SerializeField] private GameObject RefItemFormationButtonObj;
	[SerializeField] private GameObject RefSupplementationButtonObj;

	[SerializeField] private GameObject RefItemFormationPopUpObj;
	[SerializeField] private DRItemMenuWindow RefItemMenuWindow;

	[SerializeField] private List<DRFormationItemData> RefItemDataList = new List<DRFormationItemData>();

	/// <summary>
	/// Indexed by slot; a null entry means the slot is empty.
	/// </summary>
	private DRDataBattleItemManager.FormationItem[] FormationItemArray = new DRDataBattleItemManager.FormationItem[DRConstant.BattleItemFormationCount];



	private void OnStartScene()
	{
		Initialize();
	}

	public void Initialize()
	{
		// 現在のカレント情報を読み取る
		FormationItemArray = DRDataManager.Instance.BattleItemManager.CurrentFormationItems;

		// 空でしたら初期化
		if (FormationItemArray == null || FormationItemArray.Length <= 0)
		{
			FormationItemArray = new DRDataBattleItemManager.FormationItem[DRConstant.BattleItemFormationCount];
			// A new array already holds nulls.
			for (int i = 0; i < DRConstant.BattleItemFormationCount; i++)
			{
				FormationItemArray[i] = null;
			}
		}

		for (int i = 0; i < RefItemDataList.Count; i++)
		{
			// Each widget calls back with its SlotType, which SelectFormationItemSlot uses as the
			// index into this array and into RefItemDataList.
			RefItemDataList[i].OnItemSelectDelegate = SelectFormationItemSlot;
			if (i > FormationItemArray.Length - 1)
			{
				RefItemDataList[i].SetUpItemData(null, false);
			}
			else
			{
				RefItemDataList[i].SetUpItemData(FormationItemArray[i], false);
			}
		}
	}



	//=============================== Event Handler ===============================



	public void OnItemFormationButtonClick()
	{
		GameObject go = DRUtility.Instantiate(RefItemFormationPopUpObj, this.gameObject.transform);
		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel = go.GetComponent<UIPanel>();
		settings.CenterPanel = false;
		settings.Location = new Vector2(0.0f, 5.0f);
		DRItemFormationPopUp formation = go.GetComponent<DRItemFormationPopUp>();
		formation.Settings = settings;
		// The pop-up gets this manager so it can work with the formation it shows.
		formation.SetUpItemFormation(this);
		DRPopUpUtility.Add(settings);
	}

	public void OnItemSupplementationButtonClick()
	{
		// 所持数分、編成枠を埋める
		for (int i = 0; i < FormationItemArray.Length; i++)
		{
			if (FormationItemArray[i] == null) continue;

			long id = FormationItemArray[i].Item.ID;
			// Fills to whichever is smaller, the formation cap or the owned count; for example, a
			// cap of 3 with 5 owned gives 3.
			int amount = FormationItemArray[i].Item.MaxFormationAmount < FormationItemArray[i].Item.GetCurrentAmount() ? FormationItemArray[i].Item.MaxFormationAmount : FormationItemArray[i].Item.GetCurrentAmount();
			FormationItemArray[i] = new DRDataBattleItemManager.FormationItem(id, amount);
		}
		// 保存し、再描画
		DRDataManager.Instance.BattleItemManager.SaveItemFormation(FormationItemArray);
		// Initialize reloads from the data manager, so the widgets show the formation that was
		// just saved.
		Initialize();
	}

	private void SelectFormationItemSlot(DRDataBattleItem itemData, DRFormationItemData.SlotType slotType)
	{
		if (itemData == null) return;

		// 該当アイテムが編成されているか
		int amount = (FormationItemArray[(int)slotType] != null) ? FormationItemArray[(int)slotType].Amount : 0;
		RefItemMenuWindow.OpenItemMenuWindow(itemData, amount, RefItemDataList[(int)slotType].GetItemIconTexture(), RefItemDataList[(int)slotType].transform.localPosition);
	}



}
