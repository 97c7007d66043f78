/*
 * Instantiates the prefab at index id of refContents under refParent. When id is out of range or
 * that slot is empty, it logs an IndexOutOfRangeException and creates nothing.
 */
using UnityEngine;
using DRData;

/// <summary>
/// 設定した値を使って、指定の場所にPrefabを生成する汎用クラス
/// </summary>
public class DRCreatePrefabRankPatternBase : DRObserverSyncComponentListBase<GameObject>
{
  [SerializeField] Transform refParent;
  [SerializeField] bool finishedSceneDestroy;

  GameObject createdObject;

	private void OnFinishScene()
	{
		if (finishedSceneDestroy == false) return;
		Destroy(createdObject);
	}

  /// <summary>
  /// Prefabを指定された位置に生成する.
  /// </summary>
  protected void Create(int id)
  {
    var prefab = (id < 0 || id >= this.refContents.Count) ? null : this.refContents[id];

		if (prefab == null)
		{
			Debug.LogException(new System.IndexOutOfRangeException());
			return;
		}
  	createdObject = DRUtility.Instantiate(prefab, this.refParent);
	}
}
