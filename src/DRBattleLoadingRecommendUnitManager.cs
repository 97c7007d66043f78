/*
 * Fills loading-screen slots with recommended units picked at random from the featured units of
 * every active paid gacha announcement table. Picks are distinct by Unit.ID, and there are at most
 * as many as there are slots. Each filled slot gets the unit's texture, class and element icons,
 * name, stats at max level, flavor text and rarity, and the first slot left without a pick is
 * hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DRBattleLoadingRecommendUnitManager : MonoBehaviour {

	/// <summary>
	/// Holds the UI references for one display slot, serialized so they can be assigned in the
	/// Inspector.
	/// </summary>
	[System.Serializable]
	public class RecommendUnitData {
		public GameObject	RecommendUnitObject;
		public UITexture	UnitTexture;
		public UISprite		UnitClassSprite;
		public UISprite		UnitElementIconSprite;
		public UILabel		UnitNameLabel;
		public UILabel		MaxHpLabel;
		public UILabel		MaxAttackLabel;
		public UILabel		MaxRecoveryLabel;
		public UILabel		UnitFlavorLabel;
		public GameObject	RarityObject;
	}

	/// <summary>
	/// The number of entries sets how many units are picked.
	/// </summary>
	public List<RecommendUnitData>	RefRecommendUnitDataList = new List<RecommendUnitData>();

	//	初期化
	void Start () {
		List<DRDataGachaFeaturedUnit> featuredUnitList = new List<DRDataGachaFeaturedUnit>();
		// The flattened list can hold the same unit more than once when it is featured in several
		// tables, so picks are later checked by ID.
		List<DRDataGachaTable> activeGachaTableList = DRDataManager.Instance.EconomyManager.ActiveAnnouncementGachaPaidTableList;
		for(int j = 0; j < activeGachaTableList.Count; ++j) {
			for(int k = 0; k < activeGachaTableList[j].FeaturedUnitList.Count; ++k) {
				featuredUnitList.Add(activeGachaTableList[j].FeaturedUnitList[k]);
			}
		}
		List<DRDataGachaFeaturedUnit> randList = new List<DRDataGachaFeaturedUnit>();
		for(int i = 0; i < RefRecommendUnitDataList.Count; ++i) {
			if(featuredUnitList == null || featuredUnitList.Count <= 0) break;
			// This stops picking once every featured ID has been taken, so the retry loop below
			// never spins forever when there are more slots than distinct units.
			if(featuredUnitList.TrueForAll(unitData => randList.Exists(data => data.Unit.ID == unitData.Unit.ID))) break;

			long TempRecommendUnitID = 0;
			int TempIndex = 0;
			// This redraws a random index until it lands on an unused ID; with 3 distinct units
			// and 5 slots, three units are picked and the check above then ends the loop.
			do {
				TempIndex = Random.Range(0, featuredUnitList.Count);
				TempRecommendUnitID = featuredUnitList[TempIndex].Unit.ID;
			} while(randList.Find(data => data.Unit.ID == TempRecommendUnitID) != null);
			randList.Add(featuredUnitList[TempIndex]);
		}

		for (int i = 0; i < RefRecommendUnitDataList.Count; i++) {
			// When the picks run out, this slot is hidden and the method returns without visiting
			// any later slot.
			if(i > randList.Count - 1) {
				RefRecommendUnitDataList[i].RecommendUnitObject.SetActive(false);
				return;
			}
			RefRecommendUnitDataList[i].RecommendUnitObject.SetActive(true);

			DRDataPlayerUnitBase unit = randList[i].Unit;
			// The texture is loaded asynchronously from an asset bundle, keyed by the
			// featured-unit entry, into the slot's UITexture.
			DRUtility.AsyncLoadAssetBundle(
				DRConstant.DetailedAssetBundleType.TexGachaRareRecommend,
				randList[i],
				RefRecommendUnitDataList[i].UnitTexture,
				null,
				false
			);
			DRCommonUIUtility.SetUnitClassIcon(
				unit.Class, 
				RefRecommendUnitDataList[i].UnitClassSprite );
			RefRecommendUnitDataList[i].UnitElementIconSprite.spriteName = DRCommonUIUtility.GetElementSpriteName(unit.Element, false, false);
			RefRecommendUnitDataList[i].UnitNameLabel.text = unit.Name;
			// Each max stat is the base value plus the table value at LevelMax, so a base of 1000
			// plus 500 from the table shows 1500.
			RefRecommendUnitDataList[i].MaxHpLabel.text = (unit.HPBase + unit.HPTable.ValueDict.DRGetValue(unit.LevelMax, true)).ToString();
			RefRecommendUnitDataList[i].MaxAttackLabel.text = (unit.AttackBase + unit.AttackTable.ValueDict.DRGetValue(unit.LevelMax, true)).ToString();
			RefRecommendUnitDataList[i].MaxRecoveryLabel.text = (unit.RecoveryBase + unit.RecoveryTable.ValueDict.DRGetValue(unit.LevelMax, true)).ToString();
			// Literal backslash-n sequences in the description become real line breaks.
			RefRecommendUnitDataList[i].UnitFlavorLabel.text = unit.Description.Replace("\\n", "\n");
			// The rarity display is updated through a Unity message by method name, with the unit
			// data as its argument.
			RefRecommendUnitDataList[i].RarityObject.SendMessage("OnModifiedPlayerUnitBaseData", 
					unit);
		}
	}
	
	void Update () {
	}
}
