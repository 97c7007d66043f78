/*
 * Lists equipment in a popup as pooled rows stacked downward. Each Initialize overload first
 * despawns the previous call's rows back to the "GetEquipmentDataPool" pool. It then spawns one
 * row per list item, lets the row's DREquipmentData component fill itself, and steps the y
 * position down by 72, starting from 248. The two overloads differ only in taking
 * DRDataUserEquipment or DRDataEquipment entries.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// 装備取得リストポップアップ
/// </summary>
public class DRPopUpGetEquipmentList : DRPopUpWindowBase
{
    /// <summary>
    /// 装備取得リストプレファブ参照
    /// </summary>
    public GameObject RefEquipmentDataObj;

    /// <summary>
    /// プール参照
    /// </summary>
    private SpawnPool GetEquipmentDataPool;

    /// <summary>
    /// 装備リスト
    /// </summary>
    private List<GameObject> EquipmentDataList = new List<GameObject>();

    /// <summary>
    /// 現在の高さ
    /// </summary>
    private float NowHeight;

    /// <summary>
    /// Yの初期値
    /// </summary>
    private float YStartHeight = 248f;

    /// <summary>
    /// 設置間隔
    /// </summary>
    private float HeightInterval = 72f;

    /// <summary>
    /// 装備選択管理枠
    /// </summary>
    public DREquipmentSelectManager EquipmentSelectManager
    {
        get;
        set;
    }

    /// <summary>
    /// Start
    /// </summary>
    private void Start()
    {
        this.Invoke("Initialize", .16f);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(List<DRData.DRDataUserEquipment> equipmentDataList)
    {
        ResetListParameter();

        for (var i = 0; i < equipmentDataList.Count; i++)
        {
            // Spawns a row from the RefEquipmentDataObj prefab. Rows go at y 248, 176, 104 and so
            // on, so three items leave NowHeight at 32.
            Transform newEquipmentInfoObj = GetEquipmentDataPool.Spawn(RefEquipmentDataObj.transform);
            newEquipmentInfoObj.localPosition = new Vector3(0, NowHeight, 0);

            //装備データを設定
            newEquipmentInfoObj.gameObject.GetComponent<DREquipmentData>().SettingEquipmentData(equipmentDataList[i]);

            // Kept so that the next ResetListParameter can despawn it.
            EquipmentDataList.Add(newEquipmentInfoObj.gameObject);
            NowHeight -= HeightInterval;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(List<DRData.DRDataEquipment> equipmentDataList)
    {
        ResetListParameter();

        for (var i = 0; i < equipmentDataList.Count; i++)
        {
            Transform newEquipmentInfoObj = GetEquipmentDataPool.Spawn(RefEquipmentDataObj.transform);
            newEquipmentInfoObj.localPosition = new Vector3(0, NowHeight, 0);

            //装備データを設定
            newEquipmentInfoObj.gameObject.GetComponent<DREquipmentData>().SettingEquipmentData(equipmentDataList[i]);

            EquipmentDataList.Add(newEquipmentInfoObj.gameObject);
            NowHeight -= HeightInterval;
        }
    }

	/// <summary>
	/// 閉じるボタンクリック
	/// </summary>
	public void OnCloseButtonClick()
	{
        //自身を閉じる
        DRPopUpUtility.Close(this.Settings);
	}

    /// <summary>
    /// リスト再構成
    /// </summary>
    private void ResetListParameter()
    {
        // Looked up by name from PoolManager on every reset, so a pool with that name must exist
        // before Initialize runs.
        GetEquipmentDataPool = PathologicalGames.PoolManager.Pools["GetEquipmentDataPool"];
        for (var i = 0; i < EquipmentDataList.Count; i++)
        {
            //Discard
            GetEquipmentDataPool.Despawn(EquipmentDataList[i].transform);
        }
        EquipmentDataList.Clear();
        // Start position and spacing are restored on every reset, so each call lays rows out from
        // the same origin.
        YStartHeight = 248f;
        HeightInterval = 72;

        NowHeight = YStartHeight;        
    }
}
