/*
 * Spawns a series of 2D effects and ends once all of them have been spawned and destroyed. Each
 * entry spawns either when the local elapsed time reaches its WaitTime, or, if IsPrevObjDestroyed
 * is set, once the previous entry has spawned and its object is gone. Spawned objects are stored
 * at the same index as their entry, so the previous-entry check can find them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 複数の2D向けエフェクトを生成するスクリプト.
/// </summary>
public class DRDecorateCreateMultiplePrefab2DCommon : DRCreatePrefab2DCommonBase 
{
	[System.Serializable]
	public class CreateInfoForArray : DRCreatePrefab2DCommonBase.CreateInfo
	{
		public float WaitTime;		// 待機時間.
		
		[HideInInspector]
		public bool IsCreated;		// 生成したかのフラグ.
		public bool IsPrevObjDestroyed;	// エフェクトが終了したらか.
	}
	
	[SerializeField]
	private CreateInfoForArray[]	DataArray;	// この中に生成したいエフェクトの情報を格納してください.
	
	/// <summary>
	/// LocalWaitTime is increased only after the spawn loop. On the first call it is 0, so entries
	/// with WaitTime 0 spawn at once.
	/// </summary>
	private float	LocalWaitTime;				// ローカルの待機時間.
	private bool	IsPlayed;					// 再生状態のフラグ.
	private List<GameObject> CreatedObjects = new List<GameObject>();	// 生成したエフェクトのオブジェクト.

	#region DataConverter.cs

	/// <summary>
	/// エフェクト情報を取得する.
	/// </summary>
	/// <returns>The create info.</returns>
	public CreateInfoForArray[] GetCreateInfo()
	{
		return DataArray;
	}
	#endregion
	
	/// <summary>
	/// エフェクトが再生された際の後半処理.
	/// </summary>
	protected override void LatterAction () 
	{
		//data.WaitTimeの時間経過する度にエフェクトを生成する.
		//前のエフェクトが終わったら生成する.
		
		for(int i = 0; i < DataArray.Length; i++)
		{
			// すでに生成し終わってたら何もしない.
			if(DataArray[i].IsCreated)
			{
				continue;
			}
			
			// 一つ前のエフェクトの終了を待つか.
			if(DataArray[i].IsPrevObjDestroyed)
			{
				// 一つ前の値を決定.
				int prevIndex = i > 0 ? i - 1 : 0;
				
				// 一つ前のエフェクトが生成し終わっていなかったら何もしない.
				if(!DataArray[prevIndex].IsCreated)
				{
					// A created flag on the previous entry guarantees CreatedObjects already has a
					// slot at prevIndex.
					continue;
				}
				
				// 一つ前のエフェクトがnullだったら生成する.
				if(CreatedObjects[prevIndex] == null)
				{
					AddCreatedObject(DataArray[i]);
				}
			}
			else
			{
				if(LocalWaitTime >= DataArray[i].WaitTime)
				{
					AddCreatedObject(DataArray[i]);
				}
			}
		}
		
		// 終了を判定する.
		if(IsEnd())
		{
			End();
		}
		
		// 経過時間をプラスする.
		LocalWaitTime += Time.deltaTime;
	}

	#region private

	/// <summary>
	/// エフェクトを生成して待機状態のリストにプラスする.
	/// </summary>
	/// <param name="data">Data.</param>
	private void AddCreatedObject(CreateInfoForArray data)
	{
		GameObject obj = CreateObj(data);
		
		// A negative DestroyTime schedules no destruction. That object stays until something else
		// destroys it, and IsEnd cannot return true until then.
		if(data.DestroyTime >= 0)
		{
			Destroy(obj, data.DestroyTime);
		}
		
		int index = System.Array.IndexOf(DataArray, data);
		// Pads the list with nulls up to the entry's index. For example, index 2 in an empty list
		// adds three nulls, then slot 2 takes the object.
		while(CreatedObjects.Count <= index)
		{
			CreatedObjects.Add(null);
		}
		CreatedObjects[index] = obj;
		data.IsCreated = true;
		IsPlayed = true;
	}
	
	/// <summary>
	/// エフェクトが終了しているかの判定する.
	/// </summary>
	/// <returns><c>true</c>, if end was ised, <c>false</c> otherwise.</returns>
	private bool IsEnd()
	{
		bool result = true;
		
		// IsPlayed stays false until the first spawn, so an effect that has spawned nothing never
		// ends.
		if(!IsPlayed)
		{
			return false;
		}
		
		foreach(CreateInfoForArray data in DataArray)
		{
			if(!data.IsCreated)
			{
				return false;
			}
		}
		
		// Padding nulls cannot block the end check, because every slot at or below a created index
		// is filled or null.
		foreach(GameObject generatedObj in CreatedObjects)
		{
			if(generatedObj != null)
			{
				result = false;
				break;
			}
		}
		
		return result;
	}
	#endregion
}
