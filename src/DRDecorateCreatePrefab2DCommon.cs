/*
 * Spawns one 2D effect on the first trigger, then ends once that object no longer exists.
 */
using UnityEngine;

/// <summary>
/// エフェクトを指定Transformの子部分に生成するScript（2D向け）.
/// </summary>
public class DRDecorateCreatePrefab2DCommon : DRCreatePrefab2DCommonBase 
{
	[SerializeField]
	private CreateInfo	Data;
	
	private GameObject  CreatedObj;		// 生成したエフェクトオブジェクト.
	private bool 		IsCreated;		// 生成したかのフラグ.

	
	/// <summary>
	/// エフェクトが再生された際の後半処理.
	/// </summary>
	protected override void LatterAction()
	{
		if(!IsCreated)
		{
			CreatedObj = CreateObj(Data);
			
			// When DestroyTime is negative, nothing here removes the object. End then waits for
			// other code to destroy it.
			if(Data.DestroyTime >= 0)
			{
				Destroy(CreatedObj, Data.DestroyTime);
			}

			IsCreated = true;
		}
		else
		{
			// 生成したエフェクトが存在しなくなったら、終了処理を行う.
			if(CreatedObj == null)
			{
				End();
			}
		}

	}
}
