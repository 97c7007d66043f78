/*
 * Holds an item's move, create and influence components so callers reach them through one object.
 * Homing requests go to the move component and hits go to the other two, so Set has to run before
 * either call.
 */
using UnityEngine;
using DRData;

public class DRItemObserver : MonoBehaviour
{
	public long ID
	{
		get;
		private set;
	}
	public DRConstant.ItemType ItemType
	{
		get;
		private set;
	}
	public DRItemMoveComp ItemMove
	{
		get;
		private set;
	}
	public DRItemCreateComp ItemCreate
	{
		get;
		private set;
	}
	public DRItemInfluenceComp ItemInfluence
	{
		get;
		private set;
	}

	public void SettingHoming()
	{
		this.ItemMove.SettingHoming();
	}

	public void NotifyHit(DRPlayerCtrl playerCtrl)
	{
		// The create component is notified before the influence component.
		this.ItemCreate.Catch(playerCtrl);
		this.ItemInfluence.Catch(playerCtrl);
	}

	public void Set(DRItemMoveComp move, DRItemCreateComp create, DRItemInfluenceComp influence)
	{
		ItemMove = move;
		ItemCreate = create;
		ItemInfluence = influence;
	}
}
