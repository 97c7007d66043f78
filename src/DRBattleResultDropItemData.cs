/*
 * Drives one drop-item icon on the battle result screen while its flip tween runs. The owning
 * rendition calls SettingDropItemData to load the icon and reset state, and Update then polls the
 * tween each frame unless the rendition reports a pause. Once tweenFactor passes 0 the item counts
 * as DuringRotation. At 0.2 it adds itself to the shared result header and plays a sound, each
 * only once. At 0.4 it reveals the icon; a new item also marks itself finished, starts a
 * white-fade change to the acquisition scene and pauses all rotation through the rendition.
 */
using UnityEngine;


public class DRBattleResultDropItemData : MonoBehaviour {
	public enum RotateTypeID {
		Wait,
		DuringRotation,
		FinishedRotate
	}
	[SerializeField]
	private TweenRotation RefItemTweenRotation = null;
	public TweenRotation ItemTweenRotation {
		get {
			return this.RefItemTweenRotation;
		}
	}
	[SerializeField]
	private UITexture RefIconTexture = null;
	[SerializeField]
	private UISprite RefSoulIconSprite = null;

	/// <summary>
	/// Set once a new item has started the acquisition scene change. It stops CheckNewItem from
	/// starting that change twice and makes PauseItemIconRotate leave this item's tween running.
	/// </summary>
	public bool IsChangingScene { get; private set; }
	/// <summary>
	/// Guards RefreshHeaderParameter so the header counters grow at most once per item, whether
	/// reached through the tween or through FinishItemIconRotate.
	/// </summary>
	private bool IsHeaderCountUp = false;
	private bool IsPlaySE = false;
	private bool IsLastItem = false;
	private DRBattleResultGetDropItemRendition GetDropItemRendition = null;
	private DRPutQuestResultNetworkData.DropInfo DropItemData;
	public RotateTypeID RotateType { get; private set; }

	void Update(){
		if(this.GetDropItemRendition == null){
			return;
		}

		// While the rendition is paused the tween is disabled every frame, freezing the flip
		// wherever it stands.
		if(this.GetDropItemRendition.CheckPaugeItemRotate()){
			this.ItemTweenRotation.enabled = false;
			return;
		}
		
		this.CheckNewItem();
	}

	public void SettingDropItemData(DRPutQuestResultNetworkData.DropInfo dropItemData, DRBattleResultGetDropItemRendition rendition, bool isLastItem){
		this.IsChangingScene = false;
		this.IsHeaderCountUp = false;
		this.IsPlaySE = false;
		this.IsLastItem = isLastItem;
		this.RotateType = RotateTypeID.Wait;
		this.DropItemData = dropItemData;
		this.GetDropItemRendition = rendition;
		this.RefItemTweenRotation.enabled = false;
		// A tweenFactor of 0 puts the tween back at its start, so a reused slot flips from the
		// beginning.
		this.RefItemTweenRotation.tweenFactor = 0;
		switch(this.DropItemData.Type) {
			case DRPutQuestResultNetworkData.EDropType.Unit:
				DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexUnitFace, dropItemData.Unit, this.RefIconTexture );
				this.RefSoulIconSprite.spriteName = DRCommonUIUtility.GetUnitSoulIconName( dropItemData.Unit.Rank );
			break;
			case DRPutQuestResultNetworkData.EDropType.Equipment:
				DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexEquipmentIcon, dropItemData.Equipment, this.RefIconTexture );
				this.RefSoulIconSprite.spriteName = DRCommonUIUtility.GetTreasureChestIconName(dropItemData.Equipment.Rarity);
			break;
			case DRPutQuestResultNetworkData.EDropType.Item:
				DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexItem, dropItemData.Item, this.RefIconTexture );
				// Item drops always use the chest icon for SSR rarity.
				this.RefSoulIconSprite.spriteName = DRCommonUIUtility.GetTreasureChestIconName((int)DRData.ERarity.SSR);
			break;
		}
		// Only the sprite shows until the flip reveals the texture, either at 0.4 progress or
		// through ActiveUnitIcon.
		this.RefSoulIconSprite.gameObject.SetActive(true);
		this.RefIconTexture.gameObject.SetActive(false);
	}

	public void FinishItemIconRotate() {
		this.RotateType = RotateTypeID.FinishedRotate;
		this.RefreshHeaderParameter();
		// Only the last item in the list swaps the skip button for the next button.
		if(!this.IsLastItem) {
			return;
		}
		
		this.GetDropItemRendition.SwitchScreenSkipButton(false);
		this.GetDropItemRendition.SwitchScreenNextButton(true);
	}

	public void ResetData(){
		this.IsChangingScene = false;
		this.IsHeaderCountUp = false;
		this.IsPlaySE = false;
		this.IsLastItem = false;
		this.RotateType = RotateTypeID.Wait;
	}

	public bool IsNewFindItem(){
		return this.DropItemData.IsNew;
	}

	public DRPutQuestResultNetworkData.DropInfo GetDropItemData(){
		return this.DropItemData;
	}

	public void ActiveUnitIcon(){
		this.RefIconTexture.gameObject.SetActive(true);
		this.RefSoulIconSprite.gameObject.SetActive(false);
		this.RefIconTexture.SetDirty();
	}

	private void CheckNewItem(){
		if(this.RotateType == RotateTypeID.FinishedRotate){
			return;
		}
		if(this.ItemTweenRotation.tweenFactor > 0){
			this.RotateType = RotateTypeID.DuringRotation;
		}
		
		// Example: at tweenFactor 0.25 the header count and sound happen but the icon stays
		// hidden. At 0.4 or more, both threshold blocks run in the same frame.
		if(this.ItemTweenRotation.tweenFactor >= 0.2f){
			//Update Result UI Header
			this.RefreshHeaderParameter();
			
			if(IsPlaySE == false){
				string soundType = "SE_UI_Unit";
				switch(this.DropItemData.Type){
					case DRPutQuestResultNetworkData.EDropType.Unit:
						soundType = "SE_UI_Unit";
						break;
					case DRPutQuestResultNetworkData.EDropType.Equipment:
					case DRPutQuestResultNetworkData.EDropType.Item:
						soundType = "SE_UI_Equip";
						break;
				}

				SysGame.Sound.PlaySE(soundType);
				IsPlaySE = true;
			}
		}
		if(this.ItemTweenRotation.tweenFactor >= 0.4f){
			if(!this.RefIconTexture.gameObject.activeSelf){
				this.RefIconTexture.gameObject.SetActive(true);
			}

			// Items that are not new, or that already started a scene change, stop here and let
			// their tween finish.
			if(!this.DropItemData.IsNew ||  this.IsChangingScene == true){
				return;
			}
			
			this.RotateType = RotateTypeID.FinishedRotate;
			IsChangingScene = true;

			// The Item type has no case here, so a new Item is still marked finished and pauses
			// rotation but starts no scene change.
			switch(this.DropItemData.Type) {
				case DRPutQuestResultNetworkData.EDropType.Unit:
					DRItemAcquisitionSceneUtility.Change(DropItemData.Unit, this.ItemAcquisitionSceneChangeScene, DRFadeManager.FadeType.WhiteFade);
					break;
				case DRPutQuestResultNetworkData.EDropType.Equipment:
					DRItemAcquisitionSceneUtility.Change(DropItemData.Equipment, this.ItemAcquisitionSceneChangeScene, DRFadeManager.FadeType.WhiteFade);
					break;
			}

			this.GetDropItemRendition.PauseItemIconRotate();
		}
	}

	private void ItemAcquisitionSceneChangeScene(){
		DRCommonUIUtility.ChangeScene("BattleResultScene");
	}

	private void RefreshHeaderParameter(){
		if(this.IsHeaderCountUp){
			return;
		}

		// Item drops set the guard without changing any header counter.
		switch(this.DropItemData.Type){
			case DRPutQuestResultNetworkData.EDropType.Unit:
				++DRSharedUIUtility.GetHeaderResultData().UnitNum;
				break;
			case DRPutQuestResultNetworkData.EDropType.Equipment:
				++DRSharedUIUtility.GetHeaderResultData().EquipmentNum;
				break;
			case DRPutQuestResultNetworkData.EDropType.Item:
				break;
		}

		this.IsHeaderCountUp = true;
	}
}
