/*
 * Queues asset-bundle requests as FileNode objects, starts a limited batch of their load
 * coroutines each frame, and drops nodes once they finish. A static table keyed by trimmed file
 * name is shared by every instance and every node, so a file already in it is handed straight to
 * the requester. LoadScene skips that early table check and always uses the Local environment. The
 * other Load methods differ only in the node type they pass. Dispose, DisposeAll and the destroy
 * and quit hooks release table entries and unused assets.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SysBundle : MonoBehaviour
{
	private const int COROUTINE_LOAD_COUNT = 5;			// 画像を描画させるために、一度に読み込む画像の上限数
	public enum BundleEnvironment{ StreamingAssets = 0,  Local, }

	[SerializeField]
	private BundleEnvironment loadEnvironment = BundleEnvironment.Local;
	private List<FileNode> fileList = new List<FileNode>();
	public int LoadCount = COROUTINE_LOAD_COUNT;

	static private Dictionary<string,UnityEngine.Object> AssetList = new Dictionary<string,UnityEngine.Object>();

	#region ■■■■■■ MonoBehavior ■■■■■■
	
	private void Awake()
	{
		// Awake resets LoadCount, so a value set in the Inspector is replaced by the constant.
		LoadCount = COROUTINE_LOAD_COUNT;
	}

	// Update is called once per frame
	private void Update ()
	{
		if (fileList.Count == 0)
		{
			return;
		}

		// With fewer queued nodes than LoadCount, all of them are processed; otherwise LoadCount -
		// 1 are taken. For example, LoadCount 5 with 3 queued covers 3, and with 5 or 12 queued
		// covers 4.
		int rangeValue = fileList.Count < LoadCount ? fileList.Count : LoadCount -1;
		fileList.GetRange ( 0, rangeValue).ForEach((obj) => 
		                                           {
			// StartCoroutine runs LoadAssetBundle up to its first yield, which already moves proc
			// out of PreLoad, so a node is never started twice.
			if (obj.IsPreLoad == true)
				StartCoroutine(obj.LoadAssetBundle(AssetList));
		                                           } );
		fileList.RemoveAll ((obj) =>{ return obj.IsDone == true; });
	}

	private void OnDestroy()
	{
		Resources.UnloadUnusedAssets ();
	}

	private void OnApplicationQuit()
	{
		DisposeAll ();
	}

	#endregion
	
	#region ■■■■■■ public接口 ■■■■■■


	public bool Dispose(string name)
	{
		UnityEngine.Object bundle = null;
		if (AssetList.TryGetValue (name, out bundle) == false)
			return false;

		UnloadAsset (name);
		AssetList.Remove (name);
		return true; 
	}
	
	public void DisposeAll()
	{
		foreach (string name in AssetList.Keys)
		{
			UnloadAsset(name);
		}
		AssetList.Clear ();
		Resources.UnloadUnusedAssets ();
	}

	public bool Contains(string name)
	{
		return AssetList.ContainsKey (name);
	}
	
	private void UnloadAsset (string name)
	{
		// Only scene entries are stored as AssetBundle objects; other entries hold the main asset,
		// for which the cast gives null and nothing is unloaded here.
		AssetBundle assetBundle = AssetList[name] as AssetBundle;
		if (assetBundle != null)
		{
			assetBundle.Unload(false);
			Destroy (assetBundle);
			assetBundle = null;
		}
	}

	private bool ContainsFileList(string name)
	{
		return fileList.FindIndex ((obj)=>{ return obj.FileName == name; }) == -1 ? false : true;
	}
	
	public void LoadTexture (string name, FileTexture texture, bool isPriority=false)
	{
		LoadBundleFile (name, texture, FileNode.FileNodeTypes.Texture, isPriority);	
	}

	
	public void LoadPrefab (string name, FilePrefab prefab, bool isPriority=false)
	{
		LoadBundleFile(name, prefab, FileNode.FileNodeTypes.Prefab, isPriority );
	}

	public void LoadScene (string name, bool isPriority=false)
	{
		bool isFirst = ContainsFileList (name) == false;
		FileNode node = new FileNode (name, null, FileNode.FileNodeTypes.Scene, isPriority, isFirst, BundleEnvironment.Local);
		fileList.Add(node);
	}

	
	public void LoadSound (string name, FileSound sound, bool isPriority=false)
	{
		LoadBundleFile(name,sound, FileNode.FileNodeTypes.Sound, isPriority );
	}
	
	public void LoadScriptableObject (string name, FileScriptableObj scriptobj, bool isPriority=false)
	{
		LoadBundleFile (name, scriptobj, FileNode.FileNodeTypes.ScriptableObject, isPriority);
	}
	
	public void LoadAnimation (string name, FileAnimation animation, bool isPriority=false)
	{
		LoadBundleFile (name, animation, FileNode.FileNodeTypes.Animation, isPriority);
	}
	
	public void LoadAnimationName(string name, FileAnimationNameSetting animation, bool isPriority=false)
	{
		LoadBundleFile (name, animation, FileNode.FileNodeTypes.AnimationName, isPriority);
	}

	public void LoadAnimationClip (string name, FileAnimationClip animation, bool isPriority=false)
	{
		LoadBundleFile (name, animation, FileNode.FileNodeTypes.AnimationClip, isPriority);
	}

	private void LoadBundleFile (string name, A_BundleFile bundle, FileNode.FileNodeTypes type, bool isPriority)
	{
		// 既に読み込んでいるファイル名を最初に登録する
		string[] strArray = name.Split(new char[] {'.'});
		
		// 読み込むファイルの拡張子がついているか
		string resourceName = strArray.Length == 1 ? strArray[0]:strArray[0] + "."+strArray[1];
		
		UnityEngine.Object asset = null;
		
		// 既に読み込んでいた場合は読み込み済みパスを設定して終了 
		if (AssetList.TryGetValue (resourceName, out asset) == true)
		{
			bundle.bundle = asset;
			bundle.isDone = true;
			return;
		}

		// 同じファイルがあるかを調べる
		// あったら読み込みを後半から追加して、
		// なければ読み込みを前回から開始する
		bool isFirst = ( ContainsFileList (name) == false );

		// ファイルの登録
		FileNode node = new FileNode (name, bundle, type, isPriority, isFirst, loadEnvironment);
		
		if (isPriority)
		{
			// 優先した場合
			// すでに登録されている優先ファイルを後ろに登録する
			if(fileList.Count == 0)
			{
				fileList.Add (node);
			}
			else
			{
				int idx = fileList.FindLastIndex ((v) => v.IsPriority == true);
				// With no priority node queued, the new node goes in at index 1, behind the
				// current head; otherwise it goes right after the last priority node, so priority
				// requests keep their arrival order.
				if (idx == -1)
					fileList.Insert (1, node);
				else
					fileList.Insert (idx + 1, node);
			}
		}
		else if (type == FileNode.FileNodeTypes.Texture)
		{
			// テクスチャの場合は優先ロードより後ろ
			int sameNameIndex = fileList.FindIndex ((obj)=>{return obj.FileName.CompareTo(name) == 0;});

			if(sameNameIndex == -1)
			{
				// 無かったら無条件処理追加
				fileList.Add(node);
			}
			else{
				// A texture matching a queued node's FileName is placed directly after that node;
				// otherwise it goes at the end.
				fileList.Insert (sameNameIndex + 1, node);
			}
		}
		else
		{
			// リストの最後に登録する
			fileList.Add(node);
		}
	}
	#endregion
}
