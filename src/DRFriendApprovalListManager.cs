/*
 * Resets a pooled approval list on scene start. It clears the selected units and returns every
 * previously spawned row to the FriendApprovalUserDataPool spawn pool. It then runs the list build
 * between the slide UI's InitializeMoveUI and StartMoveUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Rand = System.Random;

public class DRFriendApprovalListManager : MonoBehaviour
{
    public GameObject               RefFriendApprovalUserDataObj;
    public DRUIMoveSceneStart       SlideFadeUIData;
    public float ListStartHeight                    = 211.0f;
    public float ListHeight                         = 122.0f;
    public int PossibleSelectUnitNum                { get; protected set; }

    private List<GameObject>        FriendApprovalDataList = new List<GameObject>();
    private List<DRSelectUnitData>  SelectedUnitList = new List<DRSelectUnitData>();

    private void OnStartScene() {
        SelectedUnitList.Clear();

        // すでに作ってあるデータは削除
        PathologicalGames.SpawnPool spawnPool   = PathologicalGames.PoolManager.Pools["FriendApprovalUserDataPool"];
        
        // Despawning before Clear hands each row back to the pool; clearing first would drop the
        // references and leave the rows spawned.
        for (int i = 0; i < FriendApprovalDataList.Count; i++) {
            spawnPool.Despawn(FriendApprovalDataList[i].transform);
        }

        FriendApprovalDataList.Clear();

        SlideFadeUIData.InitializeMoveUI();

        CreateUnitList();

        SlideFadeUIData.StartMoveUI();
    }

    private void CreateUnitList(){
    }
}
