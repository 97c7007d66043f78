/*
 * Owns the row of battle item slots for a battle scene and is reached through the static Inst set
 * in OnStartScene. On scene start it fills slots in order from the current formation items,
 * skipping null entries, and initializes any leftover slots as empty. After that it forwards
 * press, resume, continue, show/hide and select-frame requests to the slots that hold data.
 * SetHide slides the whole bar with a tween and then refreshes slot colliders, which read
 * IsBattleItemUIHide. GetInformationOfUsedItems compares each slot's remaining count with the
 * formation's starting amount, and SaveUsedItems passes that list to the data manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DRBattleItemManager : MonoBehaviour
{
	//--------------------------------------------------------------------------
	//
	// プロパティ
	//
	//--------------------------------------------------------------------------
	/// <summary> 自身のインスタンス </summary>
	public static DRBattleItemManager Inst
	{ 
		get;
		protected set;
	}

	/// <summary> バトルアイテムのコントローラのリスト </summary>
	public DRBattleItemCtrl[] RefBattleItemCtrls;
	/// <summary> バトルアイテムUIのルートのゲームオブジェクト </summary>
	[SerializeField]
	GameObject RefBattleItemUI;
	/// <summary> 表示された場合のX座標 </summary>
	[SerializeField]
	float BattleItemUIDefaultX;
	/// <summary> 非表示になった場合のX座標 </summary>
	[SerializeField]
	float BattleItemUIHideX;
	/// <summary> BattleItemUIが移動する秒数 </summary>
	[SerializeField]
	float BattleItemUIDuration;

	/// <summary>
	/// True only once every slot reports its summon prefab loaded. Empty slots and non-summon items
	/// count as loaded from Initialize onward.
	/// </summary>
	public bool IsEndInitializeSetting
	{
		get
		{
			bool isLoaded = true;
			foreach( DRBattleItemCtrl ctrl in RefBattleItemCtrls )
			{
				if( !ctrl.IsLoadedSummonPrefab )
				{
					isLoaded = false;
					break;
				}
			}
			
			return isLoaded;
		}
	}

	/// <summary> 非表示状態かどうか </summary>
	public bool IsBattleItemUIHide
	{
		get;
		set;
	}

	void Update()
	{
	}

	void OnStartScene()
	{
		// Must be set before InitializeBattleItemCtrls, since each slot's collider refresh reads
		// Inst.IsBattleItemUIHide.
		Inst = this;
		InitializeBattleItemCtrls();
	
		// Reset only after the slots are initialized, so during initialization they read the
		// flag's earlier value.
		IsBattleItemUIHide = false;
	}

	void OnFinishScene()
	{
	}

	#region public method
	public void OnPressedBattleItem( GameObject battleItemGameObject )
	{
		// SE再生
		SysGame.Sound.PlaySE( "SE_Btl_Button_Skill", null );

		// Turns off the fade of the current phase only when that phase is a DRActivePhaseCtrl.
		ActivePhaseShowFade( false );

		DRBattleItemCtrl ctrl = battleItemGameObject.GetComponent<DRBattleItemCtrl>();
		// A pressed object without a DRBattleItemCtrl still plays the sound and clears the fade,
		// but starts no selection.
		if( ctrl != null )
		{
			DRPhaseManager.Inst.StartBattleItemSelect( ctrl );
		}
	}

	/// <summary>
	/// コンティニューが始まったら呼ぶ
	/// </summary>
	public void OnContinueStarted()
	{
		foreach( DRBattleItemCtrl itemCtrl in RefBattleItemCtrls )
		{
			// Ends every running cooldown when a continue begins, so all stocked items become
			// usable again.
			if( 0 < itemCtrl.CooldownDuration )
			{
				itemCtrl.FinishCooldown();
			}
		}
	}

	/// <summary>
	/// 復帰時に呼ばれる
	/// </summary>
	public void BattleResume()
	{
		// Indexes RefBattleItemCtrls with the saved slot count, so the saved data must not list
		// more slots than there are controllers. Empty slots keep their initial state.
		for( int i = 0; i < DRBattleResumeManager.BattleItemData.SlotLength; ++i )
		{
			DRBattleItemCtrl itemCtrl = RefBattleItemCtrls[i];
			if( itemCtrl.BattleItemData != null )
			{
				int itemAmount = DRBattleResumeManager.BattleItemData.BattleItemSlotData[i].ItemAmount;
				float cooldownDuration = DRBattleResumeManager.BattleItemData.BattleItemSlotData[i].CooldownDuration;
				itemCtrl.Resume( itemAmount, cooldownDuration );
			}
		}
	}

	/// <summary>
	/// UIの表示非表示
	/// </summary>
	public void ShowBattleItemUI( bool show )
	{
		foreach( DRBattleItemCtrl itemCtrl in RefBattleItemCtrls )
		{
			if( itemCtrl.BattleItemData != null ) itemCtrl.ShowUI( show );
		}
	}

	/// <summary>
	/// アイテムUIを移動させて非表示状態かを設定する
	/// </summary>
	public void SetHide( bool isHide )
	{
		IsBattleItemUIHide = isHide;

		// 表示してる時に押すと、UIの移動が徐々に遅くなるので、一定の速さになるように計算して時間を決定
		float duration = Mathf.Abs( BattleItemUIHideX - BattleItemUIDefaultX );
		// Share of the path already covered away from the shown position. Example: shown X 0,
		// hidden X -200, current X -50 gives 0.25. Hiding then takes 0.75 of BattleItemUIDuration
		// and showing takes 0.25, so an interrupted slide keeps the same speed.
		float decreasingDuration = Mathf.Abs( RefBattleItemUI.transform.localPosition.x - BattleItemUIDefaultX ) / duration;
		float increasingDuration = 1f - decreasingDuration;
		float durationRate = isHide ? increasingDuration : decreasingDuration;

		// The target always has Y and Z set to zero.
		Vector3 position = isHide ? new Vector3( BattleItemUIHideX, 0, 0 ) : new Vector3( BattleItemUIDefaultX, 0, 0 );

		TweenPosition.Begin( RefBattleItemUI, BattleItemUIDuration * durationRate, position );

		// Colliders update as soon as the slide starts rather than when it ends, so buttons stop
		// responding the moment hiding begins.
		UpdateBattleItemUICollision();
	}

	/// <summary>
	/// 使用したバトルアイテムを保存する
	/// </summary>
	public void SaveUsedItems()
	{
		List<DRData.DRDataBattleItemManager.FormationItem> usedItems = GetInformationOfUsedItems();
		DRData.DRDataManager.Instance.BattleItemManager.SaveUsedItems( usedItems );
	}

	/// <summary>
	/// 使用したバトルアイテムの情報を返す
	/// </summary>
	public List<DRData.DRDataBattleItemManager.FormationItem> GetInformationOfUsedItems()
	{
		List<DRData.DRDataBattleItemManager.FormationItem> usedItems = new List<DRData.DRDataBattleItemManager.FormationItem>();

		DRData.DRDataBattleItemManager.FormationItem[] currentItems = DRData.DRDataManager.Instance.BattleItemManager.CurrentFormationItems;
		foreach( DRBattleItemCtrl ctrl in Inst.RefBattleItemCtrls )
		{
			if( ctrl.BattleItemData != null )
			{
				// どのアイテムなのか
				long id = ctrl.BattleItemData.ID;
				// Finds the formation entry for this item by ID, skipping null entries; the first
				// match wins.
				DRData.DRDataBattleItemManager.FormationItem baseItem = Array.Find( currentItems, ( item ) => { return ( item != null && item.Item.ID == id ); } );

				// ベースとなる配置アイテムが存在しない
				if( baseItem == null ) continue;

				// 開始時所持数と現在所持数の差分だけ使用されている
				int useAmount = baseItem.Amount - ctrl.ItemAmount;
				DRData.DRDataBattleItemManager.FormationItem useItem = new DRData.DRDataBattleItemManager.FormationItem( id, useAmount );
				usedItems.Add( useItem );
			}
		}
		
		return usedItems;
	}

	/// <summary>
	/// 設定されているバトルアイテムタイルをすべて選択状態でなくす
	/// </summary>
	public void DisableAllSelectFrame()
	{
		foreach( DRBattleItemCtrl ctrl in RefBattleItemCtrls )
		{
			if( ctrl.BattleItemData != null ) ctrl.SetSelectFrameActive( false );
		}
	}
	#endregion

	void InitializeBattleItemCtrls()
	{
		// ここで行ってるのはUIのみなので、プレハブの読み込みはしない
		DRData.DRDataBattleItemManager.FormationItem[] initItems = DRData.DRDataManager.Instance.BattleItemManager.CurrentFormationItems;
		int length = initItems.Length;
		int itemNum = 0;
		for( int i = 0; i < length; ++i )
		{
			DRData.DRDataBattleItemManager.FormationItem item = initItems[i];
			if( item != null ) 
			{
				// itemNum advances only on non-null entries, so a formation of [A, null, B] puts A
				// in slot 0 and B in slot 1. The formation must hold no more non-null items than
				// there are controllers.
				RefBattleItemCtrls[itemNum].Initialize( item.Item, item.Amount );
				++itemNum;
			}
		}

		// Every slot left over after the formation items is initialized as empty.
		for( ; itemNum < RefBattleItemCtrls.Length; ++itemNum )
		{
			RefBattleItemCtrls[itemNum].Initialize();
		}
	}

	void ActivePhaseShowFade( bool show )
	{
		DRActivePhaseCtrl ctrl = DRPhaseManager.Inst.NowPhaseCtrl as DRActivePhaseCtrl;
		if( ctrl != null ) ctrl.ShowFade( show );
	}

	void UpdateBattleItemUICollision()
	{
		foreach( DRBattleItemCtrl ctrl in RefBattleItemCtrls )
		{
			if( ctrl.BattleItemData != null ) ctrl.UpdateCollision();
		}
	}
}
