using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャのリスト作成のベースクラス
/// </summary>
public abstract class DRGachaTopListCreatorBase : DRUIMonoBehaviour
{
	#region SerializeField

	/// <summary>
	/// Nodes are pooled; Clear must despawn them rather than destroy them.
	/// </summary>
	[SerializeField]
	private PathologicalGames.SpawnPool refSpawnPool;

	[SerializeField]
	protected UIPanel refListPanel;

	/// <summary>
	/// 空のリストの時に表示するオブジェクト
	/// </summary>
	[SerializeField]
	protected List<GameObject> refEmptyListVisibleObjectList;

	/// <summary>
	/// 空のリストの時に非表示するオブジェクト
	/// </summary>
	[SerializeField]
	private List<GameObject> refEmptyListHiddenObjectList;

	/// <summary>
	/// リストノードのプレハブ
	/// </summary>
	[SerializeField]
	private GameObject prefabNode;

	/// <summary>
	/// ノード生成起点
	/// </summary>
	[SerializeField]
	protected float origin;

	/// <summary>
	/// ノード生成間隔
	/// </summary>
	[SerializeField]
	private float interval;

	#endregion

	/// <summary>
	/// This is the spawn order, which also sets each node's vertical slot.
	/// </summary>
	private List<Transform> createdNodeList = new List<Transform>();

	/// <summary>
	/// 初期化
	/// </summary>
	protected abstract void Initialize();

	/// <summary>
	/// リストが空かどうか
	/// </summary>
	protected abstract bool IsEmptyList
	{
		get;
	}

	/// <summary>
	/// シーン開始完了時、初期化する
	/// </summary>
	private void OnStartScene()
	{
		// Subclasses build their list on scene start.
		this.Initialize();
	}

	/// <summary>
	/// シーン終了時、生成したノードを削除する
	/// </summary>
	private void OnFinishScene()
	{
		// Returns the nodes to the pool so that none remain in it when the scene ends.
		this.Clear();
	}

	/// <summary>
	/// ノードの生成
	/// </summary>
	/// <param name="initializeFunc">初期化時に呼ぶ処理</param>
	public void CreateNode(Action<Transform> initializeFunc)
	{
		//ノード生成+初期化
		var node = this.refSpawnPool.Spawn(this.prefabNode.transform);
		// Nodes stack downward from origin; for example origin 0 and interval 100 place the third
		// node at y = -200.
		node.localPosition = Vector3.down * (-this.origin + this.interval * this.createdNodeList.Count);
		// Activated before the callback runs, so initialization sees an active object.
		node.gameObject.SetActive(true);
		if (initializeFunc != null)
		{
			initializeFunc(node);
		}

		//ノードを保持
		this.createdNodeList.Add(node);
	}

	/// <summary>
	/// 空のリストで表示させるオブジェクトの表示非表示イベント
	/// </summary>
	/// <param name="isEmptyList">空かどうか</param>
	protected void VisibilityEmptyListObject(bool isEmptyList)
	{
		// Shows one set of objects and hides the other, so the two are never active at once.
		this.refEmptyListVisibleObjectList.ForEach(v => v.SetActive(isEmptyList));
		this.refEmptyListHiddenObjectList.ForEach(h => h.SetActive(!isEmptyList));
	}

	/// <summary>
	/// リストをクリアする
	/// </summary>
	protected virtual void Clear()
	{
		//リストを破棄
		for (int i = 0, count = this.createdNodeList.Count; i < count; i++)
		{
			this.refSpawnPool.Despawn(this.createdNodeList[i]);
		}

		// The list is emptied so that new nodes start again at origin.
		this.createdNodeList.Clear();
	}
}
