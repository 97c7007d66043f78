using UnityEngine;
using PathologicalGames;

/// <summary>
/// SpawnPoolから取得したオブジェクトに対して追加で欲しい機能を付加する基底クラス.
/// </summary>
public class DRPooledObject : MonoBehaviour
{
	#region ===== Properties =====
	/// <summary>
	/// 高速化用にあらかじめ取得しておいた自身のTransform.
	/// </summary>
    public Transform Transform { get; set; }
	
	/// <summary>
	/// 生成時に親に指定された（かもしれない）GameObject.
	/// </summary>
    public GameObject SpawnedBy {get; set;}

	/// <summary>
	/// 破棄時によばれるdelegate.
	/// </summary>
	public delegate void OnDespawnedDelegateType();

	/// <summary>
	/// 破棄時に呼ばれるdelegate.
	/// </summary>
	public OnDespawnedDelegateType OnDespawnedDelegate{ get; set; }
	#endregion
	
	#region ===== Unity Life Cycle =====
	protected virtual void Awake()
	{
		// Cleared in Awake only, so a delegate set once is kept across spawns.
		OnDespawnedDelegate = null;
	}
	
	protected virtual void Start()
	{
		// Cached in Start, so Transform is null if read before the first frame.
		Transform = gameObject.transform;
	}

    protected virtual void Update(){}
	#endregion

	// PooledObject関連

	/// <summary>
	/// 生成された時に呼ばれる.
	/// </summary>
	protected virtual void OnSpawned()
	{
	}
	
	/// <summary>
	/// 破棄された時に呼ばれる.
	/// </summary>
	protected virtual void OnDespawned()
	{
		if (OnDespawnedDelegate != null)
		{
			// Called before SpawnedBy is cleared, so the delegate can still read it.
			OnDespawnedDelegate();
		}
		
		// リセット.
		SpawnedBy = null;
	}
}
