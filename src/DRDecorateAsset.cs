using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// エフェクトアセット部分のScript.
/// </summary>
[System.Serializable]
public class DRDecorateAsset : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		// The asset destroys itself once it has no child effects left.
		if(IsDead)
		{
			Destroy();
		}
	}
	
	/// <summary>
	/// Calls the registered clean-up action, if there is one, whenever the object is destroyed.
	/// </summary>
	void OnDestroy()
	{
		if(DisposeFunc != null)
		{
			DisposeFunc();
		}
	}
	#region public

	/// <summary>
	/// エフェクト関連オブジェクト（子オブジェクト）のアクティブ状態を設定する関数.
	/// </summary>
	/// <param name="isActive">If set to <c>true</c> is active.</param>
	public void SetAllActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}
	#endregion
	
	#region member
	//エフェクト管理リスト.
	private List<DRDecorateBase> decorateList;
	
	// 変更時処理.
	System.Action disposeFunc = null;
	
	#region プロパティブ

	/// <summary>
	/// エフェクト終了時処理の関数を設定・取得.
	/// </summary>
	/// <value>The dispose func.</value>
	public System.Action DisposeFunc
	{
		get
		{
			return disposeFunc;
		}
		
		set
		{
			disposeFunc = value;
		}
	}
	
	#endregion
	#region private

	/// <summary>
	/// エフェクト終了時の処理.
	/// </summary>
	void Destroy()
	{
		// 自身をDestroyする
		Destroy(this.gameObject);
	}
	
	#region プロパティブ

	/// <summary>
	/// エフェクトがすでに破棄されているかを設定・取得.
	/// </summary>
	/// <value><c>true</c> if this instance is dead; otherwise, <c>false</c>.</value>
	private bool IsDead
	{
		get
		{
			// True whenever no children remain, including when the asset was built with none.
			return this.transform.childCount <= 0;
		}
	}
	#endregion
	#endregion
	#endregion
}
