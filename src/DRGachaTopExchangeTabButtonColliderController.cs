using UnityEngine;

/// <summary>
/// ガチャトップシーンの交換所のタブボタンのコライダーを操作するクラス
/// </summary>
public class DRGachaTopExchangeTabButtonColliderController : MonoBehaviour
{
	#region SerializeField
	
	/// <summary>
	/// コライダー参照
	/// </summary>
	[SerializeField]
	private Collider2D refCollider;
	
	#endregion

	/// <summary>
	/// 交換所のタブタイプが更新されたら
	/// </summary>
	private void OnModifiedExchangeTabType()
	{
		// Blocks repeated tab taps until the list has finished moving in.
		this.refCollider.enabled = false;
	}

	/// <summary>
	/// 交換対象リストの移動演出が終わったら
	/// </summary>
	private void OnCompleteExchangeDataListVisibleMove()
	{
		// Pairs with the disable above; the list controller's completion broadcast is what turns
		// input back on.
		this.refCollider.enabled = true;
	}
}
