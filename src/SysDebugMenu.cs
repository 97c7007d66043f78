/*
 * Plain data for a debug menu. SysDebugNodeList groups nodes under a name and comment. Each
 * SysDebugNode describes one control by type, comment and function name, and has fields for toggle
 * state, slider value and range (default 0 to 100), and selection. The only logic is in the
 * constructors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// デバッグメニュー格納リスト.
/// </summary>
public class SysDebugNodeList {
	internal string name;								///< メニュー名.
	internal string comment;							///< コメント.
	internal List<SysDebugNode> nodeList;               ///< ノードリスト.

	//------------------------------------
	// コンストラクタ
	//------------------------------------
	internal SysDebugNodeList(string nm, string cm, List<SysDebugNode> nl) {
		this.name     = nm;
		this.comment  = cm;
		this.nodeList = nl;
	}
}

/// <summary>
/// デバッグメニューノード.
/// </summary>
public class SysDebugNode {
	/// <summary>
	/// 制御種類.
	/// </summary>
	public enum CtrlTypes {
		Button,       ///< ボタン.
		Toggle,       ///< チェックボックス.
		Slider,       ///< スライダー.
		Select,       ///< セレクトボックス.
	}

	public CtrlTypes   ctrlType;
	public string      comment;
	public string      funcName;
	/// <summary>
	/// The constructor does not set this, so it stays null until assigned.
	/// </summary>
	public string[]    seltext;
	/// <summary>
	/// Always allocated with four entries.
	/// </summary>
	public int[]       state = new int[4];
	public bool        toggle = false;
	public float       sldValue = 0.0f;
	public float       sldMax   = 100.0f;
	public float       sldMin   = 0.0f;
	public int         selIdx = 0;
	public string      selState;
	
	//------------------------------------
	// コンストラクタ
	//------------------------------------
	public SysDebugNode(CtrlTypes ct, string cm, string fnc) {
		this.ctrlType = ct;
		this.comment  = cm;
		this.funcName = fnc;
	}
}
