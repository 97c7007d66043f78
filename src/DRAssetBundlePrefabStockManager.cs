/*
 * Keeps prefab objects loaded from asset bundles as inactive children of this component's
 * transform, so they can be looked up later by file ID. AddSummonPrefab starts an asynchronous
 * load into a holder object. A coroutine then waits for the holder to get a child, moves that
 * child under this manager, destroys the holder and stores the child in the list. GetSummonPrefab
 * searches the stored objects by name. Awake publishes the instance through Inst and creates the
 * list, and OnDisable destroys every stored object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

//=========================================================================================
/// <summary>
/// アセットバンドルから取得した召喚コントローラーのプレハブを保持するマネージャー
/// </summary>	
//=========================================================================================
public class DRAssetBundlePrefabStockManager : MonoBehaviour
{
	//===========================================================
	// MonoBehaviourからの継承
	//===========================================================

	//=========================================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	//=========================================================================================
	void Awake()
	{
		// Inst is overwritten by whichever instance wakes last.
		Inst = this;
		PrefabStockList = new List<GameObject>();
	}

	//=========================================================================================
	/// <summary>
	/// 生成
	/// </summary>
	//=========================================================================================
	void OnEnable()
	{
		// The list is assigned only in Awake and here, and OnDisable empties it without setting it
		// to null, so after Awake this returns early and the same list is kept across re-enables.
		if (PrefabStockList != null)
		{
			return;
		}
		PrefabStockList = new List<GameObject>();
	}
	
	//=========================================================================================
	/// <summary>
	/// 破棄
	/// </summary>
	//=========================================================================================
	void OnDisable()
	{
		// The stored objects themselves are destroyed, so any object handed out earlier by
		// GetSummonPrefab is destroyed too.
		for (int loop = 0; loop < PrefabStockList.Count; loop++)
		{
			Destroy(PrefabStockList[loop]);
			PrefabStockList[loop] = null;
		}
		PrefabStockList.Clear();
	}
	
	//===========================================================
	// 関数
	//===========================================================
	
	
	//=========================================================================================
	/// <summary>
	/// 空のゲームオブジェクトからプレハブを分離して取得する
	/// </summary>
	/// <param name="holder"></param>
	//=========================================================================================
	IEnumerator LoadSummonPrefab(GameObject holder, OnComplete callBack)
	{
		// Polls once per frame until the asynchronous load puts a child under holder; if no child
		// ever appears, the coroutine never finishes and callBack is never called.
		while (holder.transform.childCount == 0)
		{
			yield return 0;
		}

		// Only the first child is taken.
		GameObject prefab		= holder.transform.GetChild(0).gameObject;
		// Reparenting must happen before the holder is destroyed; otherwise the prefab would be
		// destroyed along with it.
		prefab.transform.parent			= transform;
		Destroy(holder);
		// Stored objects stay inactive while held here.
		prefab.SetActive(false);
		PrefabStockList.Add(prefab);
		if (callBack != null)
		{
			callBack();
		}
	}

	public void AddSummonPrefab(StringBuilder fileID, OnComplete callBack)
	{
		// The holder is returned at once, but its content arrives later as a child, which is why
		// the coroutine waits.
		GameObject holder		= DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.PrefGodSkill, fileID, transform, null);

		if (holder == null)
		{
			// With no holder, neither the coroutine nor callBack runs.
			return;
		}

		StartCoroutine(LoadSummonPrefab(holder, callBack));
	}

	public GameObject GetSummonPrefab(string fileID)
	{
		// Returns the first match in insertion order, using a substring match: an ID of "12" also
		// matches an object named "Skill_123".
		for (int loop = 0; loop < PrefabStockList.Count; loop++)
		{
			if (PrefabStockList[loop].name.IndexOf(fileID) >= 0)
			{
				return PrefabStockList[loop];
			}
		}
		return null;
	}

	//===========================================================
	// プロパティ
	//===========================================================
	public static DRAssetBundlePrefabStockManager Inst { get; private set; }

	//===========================================================
	// デリゲート
	//===========================================================
	public delegate void OnComplete();
	
	//===========================================================
	// プライベート変数
	//===========================================================
	List<GameObject> PrefabStockList;
}
