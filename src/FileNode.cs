/*
 * Loads one asset bundle as a Unity coroutine through a WWW request, sharing a name-to-object
 * table with every other node so that a file already loaded is reused instead of fetched.
 * SysBundle queues the nodes and starts LoadAssetBundle, which moves proc from PreLoad through the
 * loading states to Done. IsPreLoad and IsDone let the queue know when to start a node and when to
 * drop it. Non-scene results go into the caller's A_BundleFile, while scenes are stored as their
 * bundle and loaded additively by their last path segment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
/**************************************/
// アセットバンドル読み込みクラス
/**************************************/
public class FileNode
{
	public enum FileNodeTypes{ None=0, Texture, Prefab, Scene, Sound, Animation, ScriptableObject, AnimationName, AnimationClip }
	public enum LoadProc{ PreLoad=0, StartLoad, Loading, AlreadyLoaded, Error, Complete, Done, LoadWait=-1 }

	private LoadProc proc = LoadProc.PreLoad;
	private string url = string.Empty;
	private WWW www;
	private FileNodeTypes type;
	private SysBundle.BundleEnvironment loadEnv;
	private string fileName;
	private A_BundleFile bundle;

	
	/**************************************/
	// コンストラクタ
	/**************************************/
	public FileNode( string name , A_BundleFile bundle, FileNodeTypes ft, bool isPriority, bool isFirst, SysBundle.BundleEnvironment loadEnv = SysBundle.BundleEnvironment.Local )
	{
		type = ft;
		this.bundle = bundle;
		this.loadEnv = loadEnv;
		IsPriority = isPriority;
		IsFirst = isFirst;
		proc = LoadProc.PreLoad;
		url = string.Empty;
		www = null;
		
		
		// 読み込むファイル名を記録する
		string[] strArray = name.Split(new char[] {'.'});
		
		// 読み込むファイルの拡張子がついているか
		fileName = strArray.Length == 1 ? strArray[0]:strArray[0] + "."+strArray[1];

		DebugFileNodeLog ("Create FileNode : "+name);
	}

	public bool IsPriority{ get; private set; }
	public string FileName
	{
		get	{ return fileName;}
	}
	public string URL
	{
		get { return url; }
	}

	public bool IsFirst
	{
		get;private set;
	}
	
	public bool IsPreLoad
	{
		get { return proc == LoadProc.PreLoad; }
	}
	
	public bool IsDone
	{
		get { return proc == LoadProc.Done; }
	}

	/**************************************/
	// バンドルファイル読み込みプロセス
	/**************************************/
	public IEnumerator LoadAssetBundle(Dictionary<string,UnityEngine.Object> assetList)
	{
		// このファイル名を読み込んでいるやつが居るかもしれないので
		// 居たら実行を止めるよーん
		if (IsFirst == false)
		{
			// A node that is not the first for its name yields one frame before consulting the
			// shared table below, so an earlier node's result can be picked up from there.
			proc = LoadProc.LoadWait;
			yield return assetList.ContainsKey (fileName);
		}

		UnityEngine.Object loadedAsset = null;
		proc = ( assetList.TryGetValue( fileName, out loadedAsset ) == true ? LoadProc.AlreadyLoaded : LoadProc.StartLoad );
		// A hit in the shared table finishes synchronously, without creating a WWW request.
		if( proc == LoadProc.AlreadyLoaded )
		{
			DebugFileNodeLog( "Load Memory : " +fileName );
			if (type == FileNodeTypes.Scene)
				InstantiateLoadedScene (assetList, loadedAsset);
			else
				InstantiateLoadedAsset (assetList, loadedAsset);

			proc = LoadProc.Done;
			yield break;
		}

		url = GetPlatformBundlePath() + fileName;
		www = new WWW(url);
		proc = LoadProc.Loading;

		// 終了待ち
		yield return www;
		// WWW reports failure only through its error string; on failure nothing is added to the
		// shared table, so a later request for the same name fetches again.
		proc = ( string.IsNullOrEmpty( www.error ) == true ? LoadProc.Complete : LoadProc.Error );
		if( proc == LoadProc.Error )
		{
			DebugFileNodeLogError("AssetBundleError:" + www.error + "\nFileName: "+ fileName,true);
			if (bundle != null)
			{
				bundle.error    = www.error;
				bundle.isDone   = true;
				bundle.bundle  = null;
			}
		}
		else
		{
			DebugFileNodeLog("Done : " + fileName);
			if (type == FileNodeTypes.Scene)
				InstantiateLoadedScene (assetList, www.assetBundle);
			else
			{
				InstantiateLoadedAsset (assetList, www.assetBundle.mainAsset);
				// Unload(false) frees the bundle itself but keeps mainAsset, which the table and
				// the caller still reference.
				www.assetBundle.Unload (false);
			}
		}
		
		// HTTP 終了
		if (www != null)
		{
			www.Dispose ();
			www = null;
		}

		proc = LoadProc.Done;

	}

	private void InstantiateLoadedAsset (Dictionary<string,UnityEngine.Object> assetList, UnityEngine.Object asset)
	{
		DebugFileNodeLog( "Instantiate Loaded Asset : " + FileName );
		
		// bundle is dereferenced without a null check here, so non-scene nodes need a non-null
		// A_BundleFile.
		bundle.bundle = asset;
		// 既に読み込んでいるか
		if( assetList.ContainsKey( fileName ) == false ){
			// 読み込んでいなかったら、追加
			assetList.Add( fileName, bundle.bundle );
		}
		bundle.isDone = true; 
	}

	private void InstantiateLoadedScene(Dictionary<string,UnityEngine.Object> assetList, UnityEngine.Object asset)
	{
		DebugFileNodeLog( "Instantiate Loaded Scene : " + FileName );
		// 読み込んでいるか
		// 宣言しなくてもシーンはロードできるだぜ
		if( assetList.ContainsKey( fileName ) == false ){
			// 読み込んでいなかったら、追加
			assetList.Add( fileName, asset);
		}
		
		// Only the last '/' segment is passed as the level name, e.g. "scenes/town" loads level
		// "town".
		string[] stArray = fileName.Split(new char[] {'/'});
		Application.LoadLevelAdditiveAsync( stArray[stArray.Length - 1] );
		if (bundle != null)
			bundle.isDone = true;
	}

	/**************************************/
	// HTTP Dispose
	/**************************************/
	public void Dispose()
	{
		// www is cleared when LoadAssetBundle finishes, so this only acts on a request still in
		// progress.
		if (www == null)
			return;

		if(type != FileNodeTypes.Scene)
			www.assetBundle.Unload (false);

		if (www != null)
		{
			www.Dispose ();
			www = null;
		}
	}
	
	/**********************************************************/
	// バンドルが格納される場所をプラットフォームごとに変更
	/**********************************************************/
	private string GetPlatformBundlePath()
	{


		StringBuilder builder = new StringBuilder();
		builder.Length = 0;

		if ( loadEnv == SysBundle.BundleEnvironment.StreamingAssets )
		{
			builder.Append (Application.streamingAssetsPath);
			builder.Append ("/");
		}
		else if (loadEnv == SysBundle.BundleEnvironment.Local)
		{
			builder.Append(SysGame.File.FileContentPath);
		}
		
		if (loadEnv == SysBundle.BundleEnvironment.Local)
		{
			builder.Insert (0, "file://");
		}

		builder.Append("a/");
		
		return builder.ToString ();
	}


	private static void DebugFileNodeLog (string str)
	{
	}
	
	private static void DebugFileNodeLogError (string str, bool force=false)
	{
		// Only forced errors reach the Unity console; unforced calls, like every DebugFileNodeLog
		// call, print nothing.
		if (force == true)
		{
			Debug.LogError (str);
			return;
		}

	}

}
