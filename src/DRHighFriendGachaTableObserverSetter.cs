/*
 * Assigns the active high friend-point gacha table to the observer when the scene starts and
 * whenever Set is called.
 */
using UnityEngine;

public class DRHighFriendGachaTableObserverSetter : MonoBehaviour
{
	[SerializeField]
	DRGachaTableObserver refObserver;

	void OnStartScene()
	{
		Set();
	}

	public void Set()
	{       
		refObserver.Content = DRData.DRDataManager.Instance.EconomyManager.ActiveGachaHighFriendPointTable;
	}
}
