/*
 * Base for effect parts. It finds the nearest ancestor holding a DRDecorateAsset and gives
 * subclasses End to destroy their own object.
 */
using UnityEngine;

public abstract class DRDecorateBase : MonoBehaviour
{
	// 自分の親（アセットスクリプト）.
	private DRDecorateAsset myParent;
	
	#region protected
	
	protected DRDecorateAsset MyParent 
	{
		get 
		{
			Transform thisParent = this.transform.parent;
			
			// The walk starts at the direct parent, so this object must have a parent. If no
			// ancestor has the asset component, the result is null. The search runs again on every
			// access.
			do
			{
				myParent = thisParent.GetComponent<DRDecorateAsset>();
				thisParent = thisParent.parent;
			}while(thisParent != null && myParent == null);
			
			return this.myParent;
		}
	}
	
	/// <summary>
	/// 自オブジェクトを破棄する.
	/// </summary>
	protected void End()
	{
		Destroy(gameObject);
	}
	
	#endregion
}
