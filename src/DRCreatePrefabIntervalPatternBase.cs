/*
 * Spawns count copies of refContent under refParent and offsets each by interval times its index.
 * With the Left pivot the offsets run from the origin; with the Center pivot they are centred on
 * x. Each Create destroys the previous copies first, and OnFinishScene also destroys them when
 * finishedSceneDestroy is set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Prefabを指定した数値分、指定した間隔(interval)でズラして生成する基底クラス
/// </summary>
public class DRCreatePrefabIntervalPatternBase : DRObserverSyncComponentBase<GameObject>
{
  [SerializeField] Transform refParent;
  [SerializeField] UIWidget.Pivot pivot = UIWidget.Pivot.Left;
  
	[SerializeField] Vector3 interval;
	[SerializeField] bool finishedSceneDestroy;

	List<GameObject> createdObjectList = new List<GameObject>();

	/// <summary>
	/// Editor-time check: any pivot other than Left or Center is reset to Left and logged.
	/// </summary>
	private void OnValidate()
	{
		if (pivot != UIWidget.Pivot.Left
			&& pivot != UIWidget.Pivot.Center)
		{
			pivot = UIWidget.Pivot.Left;
			Debug.LogException(new System.NotSupportedException("Pivotに未対応の値が入っています. [Center]か[Left]を選択してください."));
		}
	}

	private void OnFinishScene()
	{
		if (finishedSceneDestroy == false) return;
		createdObjectList.ForEach( (GameObject o) => { Destroy(o); });
	}

  /// <summary>
  /// Prefabを同一オブジェクト配下に生成する.
  /// </summary>
  protected void Create(int count)
  {
		createdObjectList.ForEach((GameObject o) => { Destroy(o); });
		createdObjectList.Clear();

    for(var i = 0; i < count; i++)
    {
			var obj = DRUtility.Instantiate(this.refContent, this.refParent);
      this.SetPosition(obj, i, count);
			createdObjectList.Add(obj);
		}
  }

	/// <summary>
	/// 座標を指定するピポットによって左詰めか中央に移動するかを判定して生成する.
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="i"></param>
	/// <param name="imax"></param>
	private void SetPosition(GameObject obj, int i, int imax)
	{
		if (pivot == UIWidget.Pivot.Left)
		{
			obj.transform.localPosition = interval * i;
		}
		else if (pivot == UIWidget.Pivot.Center)
		{
			// pivot が Center のとき. len/2:pivot位置  interval.x * (len-1 -i):右にずれる. len/2 - interval.x * 右にずれる: 中心
			var shiftX = -(interval.x * (imax - 1) / 2);
			// Only x is centred: with interval.x 100 and three copies, shiftX is -100, giving x
			// values of -100, 0 and 100, while y and z still grow from zero.
			obj.transform.localPosition = new Vector3(shiftX + interval.x * i, interval.y * i, interval.z * i);
		}
	}
}
