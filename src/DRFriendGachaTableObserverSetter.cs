/*
 * Assigns the active friend-point gacha table to the serialized observer when the scene starts,
 * and again whenever Set is called.
 */
using UnityEngine;

public class DRFriendGachaTableObserverSetter : MonoBehaviour
{
	[SerializeField]
	DRGachaTableObserver refObserver;
	
	void OnStartScene()
	{
		Set();
	}

	public void Set()
	{
		refObserver.Content = DRData.DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable;
	}
}
