/*
 * Resets the pending friend request list each time the scene starts. Row objects spawned on an
 * earlier visit are returned to the FriendRequestPendingUserDataPool spawn pool and forgotten, and
 * the selection is cleared. The slide-fade animator is reinitialized before the list is built and
 * started after it.
 */
using System.Collections.Generic;
using DRData;
using PathologicalGames;
using UnityEngine;

public class DRFriendRequestPendingListManager : MonoBehaviour
{
  public GameObject RefFriendRequestPendingUserDataObj;
  public DRUIMoveSceneStart SlideFadeUIData;
  public float ListStartHeight = 211f;
  public float ListHeight = 122f;

  private List<GameObject> FriendRequestPendingDataList = new List<GameObject>();
  private List<DRSelectUnitData> SelectedUnitList = new List<DRSelectUnitData>();
  public int PossibleSelectUnitNum { get; protected set; }

  void OnStartScene()
  {
    SelectedUnitList.Clear();
    var spawnPool = PoolManager.Pools["FriendRequestPendingUserDataPool"];
    for (int i = 0; i < this.FriendRequestPendingDataList.Count; i++)
    {
      spawnPool.Despawn(this.FriendRequestPendingDataList[i].transform);
    }
    this.FriendRequestPendingDataList.Clear();
    this.SlideFadeUIData.InitializeMoveUI();
    this.CreateUnitList();
    this.SlideFadeUIData.StartMoveUI();
  }

  private void CreateUnitList()
  {
  }
}
