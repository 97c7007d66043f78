/*
 * Spawns each configured prefab once its WaitTime has passed. The spawn that completes the set
 * also schedules this object's removal.
 */
using UnityEngine;

/// <summary>
/// 指定したTransform配下にエフェクトを生成するスクリプト（3D向け）.
/// </summary>
public class DRDecorateCreateSamePrefab : DRDecorateCreatePrefabBase 
{
	[SerializeField]
	private SetDatas[] Datas;
	
	private float LocalWaitTime;		// ローカルの待機時間.
	private int CreateCount;			// 生成数.
	
	protected override void LatterAction () 
	{
		// Elapsed time is added before the checks, so even WaitTime 0 waits for one frame's
		// deltaTime.
		LocalWaitTime += Time.deltaTime;
		
		for(int i = 0; i < Datas.Length; i++)
		{
			// 生成終了していたら、何もしない.
			if(Datas[i].IsEnd)
			{
				continue;
			}
			
			if(LocalWaitTime >= Datas[i].WaitTime)
			{
				Datas[i].IsEnd = true;
				CreateCount++;
				// Several entries can fire in the same frame. Whichever spawn brings CreateCount
				// up to Datas.Length passes true, and its DestroyTime decides when this object
				// goes.
				Create(Datas[i], CreateCount == Datas.Length ? true : false);
			}
		}
	}
	
	[System.Serializable]
	protected class SetDatas : DRDecorateCreatePrefabBase.SetData
	{
		public float WaitTime;		// 待機時間.
		[HideInInspector]
		public bool IsEnd;			// 生成終了のフラグ.
	}
}
