/*
 * Builds an in-game IMGUI debug menu and removes itself at Start outside debug builds. Tabs and
 * their controls are read from a comma-separated text resource at Start, and each control names a
 * function that code registers in a static table through AddFunc. OnGUI draws on a 640x960 virtual
 * canvas. Each control calls its function with Init when its tab is opened, with Act when the user
 * changes it, and with None on every other redraw. Shift+V hides or shows the overlay, and
 * Activate reads false outside debug builds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class SysDebug : MonoBehaviour
{

	public delegate void DebugFunc(SysDebugNode node, DebugFuncAct act);
	public enum DebugFuncAct { None, Init, Act }

	// 関数テーブル
	private static Dictionary<string, DebugFunc> funcTbl = new Dictionary<string, DebugFunc>();

	/// <summary>
	/// Number of tab buttons shown at once; the arrow buttons scroll menuIdx over the rest.
	/// </summary>
	private const int MENU_NUM = 4;
	private const string PROFILE_TEXT_FORMAT = "{0} / {1} MB : {2:f1} %";
	private const string DEBUG_SETTING_TEXT = "Debug/DebugSetting";

	[SerializeField] GameObject SysProfile;
	[SerializeField] GameObject GestureData;
	[SerializeField] GUISkin skin;

	private List<SysDebugNodeList> nodeList;
	private Texture2D fadeTex;
	private int menuIdx = 0;
	private int sel = 0;
	private int frame = 0;
	private float frameRate = 0.0f;
	private float totalTime = 0.0f;
	private static bool activate = false;
	private static bool draw = true;
	
	/// <summary>
	/// The virtual canvas that GetScreenMatrix scales to the real screen; all GUI rects below are
	/// in these units.
	/// </summary>
	private readonly static Rect SCREEN_RECT = new Rect (0, 0, 640, 960);
	
	private static GameObject profile;
	private static GameObject gesture;

	// アクセス
	public static SysDebug Instance { get; private set; }
	public static bool Activate { get{ return Debug.isDebugBuild ? activate : false;} set{ activate = value; } }
	public static bool Draw { get { return draw; } set{ draw = value;} }
	public static GameObject ProfileDataObj{ get { return profile; } }
	public static GameObject GestureDataObj{ get { return gesture; } }
	public GUISkin Skin { get { return skin; } }

	// 関数の登録
	public static void AddFunc(string funcName, DebugFunc func)
	{
		// Dictionary.Add throws if the name is already registered.
		funcTbl.Add(funcName, func);
	}

	#region ■■■■■■ MonoBehaviour ■■■■■■
	
	//-----------------------------------------------------------------------
	// Awake
	//-----------------------------------------------------------------------
	void Awake ()
	{
		Instance = this;
	}
	
	//-----------------------------------------------------------------------
	// Start
	//-----------------------------------------------------------------------
	void Start ()
	{
	
		if (Debug.isDebugBuild == false)
		{
			Destroy (this);
			return ;
		}
		
		gesture = GestureData;
	
		SetupNodeList ();
	
		// 関数テーブルを初期化
		funcTbl.Clear ();
		new DRDebugSetting ().Add ();
	
		// 画面を暗くするためのテクスチャを動的に作成
		fadeTex = new Texture2D (1, 1);
		fadeTex.SetPixel (0, 0, new Color (0, 0, 0, 0.5f));
		fadeTex.Apply ();
	}

	void Update ()
	{
		SwitchDebugMenu ();
	}
	
	//-----------------------------------------------------------------------
	// OnGUI
	//-----------------------------------------------------------------------
	void OnGUI ()
	{
		LogDraw ();

		if (Draw == false)
		{
			// Hiding the overlay also closes the menu, so the menu starts closed when Shift+V
			// shows the overlay again.
			if(activate == true)
				activate = false;
			return;
		}
		DrawGUI ();
	}
	
	#endregion
	
	//--------------------------------------------------------------
	// CallFunc
	//--------------------------------------------------------------
	private void CallFunc (SysDebugNode node, DebugFuncAct act)
	{
		if (string.IsNullOrEmpty (node.funcName) == true)
			return;
		// A name never registered, or a null delegate stored under the name, both give null.
		DebugFunc func;
		funcTbl.TryGetValue (node.funcName, out func);
		if (func == null)
			Debug.Log ("SysDebug: Not fount " + node.funcName);
		else
			func (node, act);
	
	}
	
	//-----------------------------------------------------------------------
	// SetupNodeList
	//-----------------------------------------------------------------------
	private void SetupNodeList ()
	{
	
		nodeList = new List<SysDebugNodeList> ();
	
		TextAsset data = Resources.Load (DEBUG_SETTING_TEXT) as TextAsset;
		if (data == null)
			return;
		// Lines are split on newlines and blank ones removed before any index is taken, so the
		// indices below count non-empty lines only.
		List<string> stl = new List<string> (data.text.Split ('\n'));
		int debugTabTotalNum;
		stl.RemoveAll ((arg) => {
		    return string.IsNullOrEmpty (arg);
		});
		// Every line before the first one containing "TAB" is a tab header of at least two
		// comma-separated fields; if no line contains "TAB", the index is -1 and no tab is
		// created.
		debugTabTotalNum = stl.FindIndex ((arg) => {
		    return arg.Contains ("TAB");  	// エレガント
		});

		for (int j = 0; j < debugTabTotalNum; j++) {
			string[] tabFields = stl [j].Split (',');
			SysDebugNodeList tab = new SysDebugNodeList (tabFields [0], tabFields [1], null);
			nodeList.Add (tab);
		}

		foreach (SysDebugNodeList tmpList in nodeList) {
			SysDebugNodeList obj = tmpList;
			// Each tab's controls follow its "TAB:" + name line and run until the next line
			// containing "TAB" or the end of the text.
			int tabStartLabel = stl.FindIndex ((arg) => {
			    return arg.Contains ("TAB:" + obj.name);
			});
			if (tabStartLabel == -1)
				continue;
			tabStartLabel++;
						
			List<SysDebugNode> workNode = new List<SysDebugNode> ();

			while (stl [tabStartLabel].Contains ("TAB") == false) {
				string[] stNode = stl [tabStartLabel].Split (',');
				// Lines with fewer than three fields are skipped silently.
				if (stNode.Length < 3) {
					tabStartLabel++;
					if (tabStartLabel >= stl.Count)
						break ;
					continue;
				}
					
				SysDebugNode.CtrlTypes ctrlType = SysDebugNode.CtrlTypes.Button;
				// Field 2 picks the control type; any unrecognised value leaves it a Button.
				switch (stNode [2]) {
				case "Toggle":
					ctrlType = SysDebugNode.CtrlTypes.Toggle;
					break ;
				case "Slider":
					ctrlType = SysDebugNode.CtrlTypes.Slider;
					break ;
				case "Select":
					ctrlType =  SysDebugNode.CtrlTypes.Select;
					break ;
				}
	
				SysDebugNode node = new SysDebugNode (ctrlType, stNode [0], stNode [1]);
				switch (node.ctrlType) {
				case SysDebugNode.CtrlTypes.Toggle:
					// Only the exact text "true" turns the toggle on.
					node.toggle = stNode [3] == "true" ? true : false;
					break ;
				case SysDebugNode.CtrlTypes.Slider:
					// Fields 3 and 4 are the slider's minimum and maximum; for example,
					// "a,b,Slider,0,10" gives a 0 to 10 slider.
					node.sldMin = float.Parse (stNode [3]);
					node.sldMax = float.Parse (stNode [4]);
					break ;
				case SysDebugNode.CtrlTypes.Select:
					// Every field from index 3 on becomes an option; for example,
					// "a,b,Select,Low,Mid,High" yields three options.
					node.seltext = new string[(stNode.Length - 3)];
					for (int i = 0, len = stNode.Length-3; i < len; i++)
						node.seltext [i] = stNode [i + 3];
					break ;
				}
	
				workNode.Add (node);
	
				tabStartLabel++;
				if (tabStartLabel >= stl.Count)
					break ;
				
			}
			
			obj.nodeList = workNode;
		}
	
		data = null;
		stl.Clear ();
		Resources.UnloadUnusedAssets ();
	}
	
	//-----------------------------------------------------------------------
	// DrawGUI
	//-----------------------------------------------------------------------
	private void DrawGUI ()
	{
		bool forceCall = false;
		GUI.matrix = GetScreenMatrix (640, 960);
		GUI.color = new Color (1, 1, 1, 1);
		GUI.skin = skin;
		GUI.depth = -11;
		// メインボタン
		if (GUI.Button (new Rect (0, 0, 70, 60), "DBG")) {
			activate = !activate;
			// forceCall makes the block below send Init to the current tab's controls when the
			// menu is opened.
			forceCall = true;
			// Gesture data is disabled while the menu is open and re-enabled when it closes.
			GestureData.SetActive (!activate);
		}
		if (activate == false)
			return;
		GUI.DrawTexture (SCREEN_RECT, fadeTex);
	
		frame++;
		totalTime += Time.deltaTime;
		// Frames are counted over windows of at least a quarter second; for example, 15 frames in
		// 0.26 s shows about 57.69 FPS.
		if (totalTime >= 0.25f) {
			frameRate = frame / totalTime;
			frame = 0;
			totalTime = 0f;
		}

		float totalSize = SystemInfo.systemMemorySize;
		uint usedSize = UnityEngine.Profiler.usedHeapSize / (1024 * 1024);
		// Both values are in megabytes; for example, 256 MB used of 2048 gives 12.5 %.
		float ratio = (float)usedSize / totalSize * 100f;

		// プロファイル
		GUI.Label (new Rect (260, 20, 320, 40), frameRate.ToString ("f2") + " FPS");	
		GUI.Label (new Rect (360, 20, 320, 40), string.Format (PROFILE_TEXT_FORMAT, usedSize, totalSize, ratio));
	
		
		if (menuIdx > 0) {
			if (GUI.Button (new Rect (0, 70, 60, 70), "<")) {
				menuIdx--;
			}
		} else {
			GUI.Button (new Rect (0, 70, 60, 70), string.Empty);
		}
		// Scrolling right stops once the last MENU_NUM tabs are shown; for example, six tabs allow
		// menuIdx 0 to 2. A blank button keeps the layout when an arrow is unavailable.
		if (menuIdx < nodeList.Count - MENU_NUM) {
			if (GUI.Button (new Rect (580, 70, 60, 70), "  >")) {
				menuIdx++;
			}
		} else {
			GUI.Button (new Rect (580, 70, 60, 70), string.Empty);
		}
	
		List<String> stl = new List<String> ();
		for (int i = 0; i < MENU_NUM; i++) {
			if (i + menuIdx >= nodeList.Count)
				break;
			stl.Add (nodeList [i + menuIdx].name);
		}
	
		// The toolbar works in page positions, so the selected tab is converted to one and the
		// toolbar's result is converted back to a tab index.
		int pageSel = sel - menuIdx;
		int newPageSel = GUI.Toolbar (new Rect (60, 70, 520, 70), pageSel, stl.ToArray ());
		if (newPageSel != pageSel || forceCall) {
			ChangeTab (menuIdx + newPageSel);
		}
	
		GUI.Label (new Rect (80, 20, 640, 40), nodeList [sel].comment);
	
		// Rows start 64 units in, 512 wide and 76.8 tall, and step 96 units down per control.
		Rect rect = new Rect (SCREEN_RECT.width * 0.1f, 180, SCREEN_RECT.width * 0.8f, SCREEN_RECT.height * 0.08f);
	
		foreach (SysDebugNode node in nodeList[sel].nodeList) {
			DebugFuncAct action = DebugFuncAct.None;
			switch (node.ctrlType) {
			case SysDebugNode.CtrlTypes.Button:
			default:
				if (GUI.Button (rect, node.comment)) {
					action = DebugFuncAct.Act;
				}
				// CallFunc runs on every redraw for each visible control, with None unless the
				// user acted, so registered functions must handle None.
				CallFunc(node, action);
				break ;
			case SysDebugNode.CtrlTypes.Toggle:
				Rect strRect = rect;
				strRect.y += 15;
				bool newVal = GUI.Toggle (strRect, node.toggle, " " + node.comment);
				if (newVal != node.toggle) {
					node.toggle = newVal;
					action = DebugFuncAct.Act;
				}
				CallFunc(node, action);
				break ;
			case SysDebugNode.CtrlTypes.Slider:
				int old_val = (int)node.sldValue;
				Rect str_rect = rect;
				str_rect.x -= 20;
				str_rect.y += 15;
				GUI.Label (str_rect, node.comment + ":" + old_val.ToString ());
				str_rect.x += 150;
				str_rect.y += 10;
				str_rect.width -= 130;
				node.sldValue = GUI.HorizontalSlider (str_rect, node.sldValue, node.sldMin, node.sldMax);
				// Act fires only when the integer part changes; for example, 2.4 to 2.9 sends
				// None, but 2.9 to 3.1 sends Act.
				if (old_val != (int)node.sldValue)
					action = DebugFuncAct.Act;
				CallFunc(node, action);
				break ;
			case SysDebugNode.CtrlTypes.Select:
				Rect wtextRect = rect;	
				wtextRect.x -= 40;
				wtextRect.y += 15;
				GUI.Label (wtextRect, node.comment + node.selState);

				wtextRect.x += 120; 
				wtextRect.y -= 15; 
				// Option buttons share the row width minus 40; for example, three options on a
				// 512-wide row get about 157.3 each.
				wtextRect.width = ((wtextRect.width -40) / node.seltext.Length);
				for (int i = 0; i < node.seltext.Length; i++) {
					if (GUI.Button (wtextRect, node.seltext [i])) {
						node.selIdx = i;
						action = DebugFuncAct.Act;
					}
						
					wtextRect.x += wtextRect.width;
				}
				CallFunc(node, action);
				break ;
			}
				
			rect.y += (SCREEN_RECT.height * 0.1f);
		}
	}
	
	//-----------------------------------------------------------------------
	// GetScreenMatrix
	//-----------------------------------------------------------------------
	private Matrix4x4 GetScreenMatrix (float w, float h)
	{
		float ratio = 1.0f;
		float offset_w = 0.0f;
		float offset_h = 0.0f;
		// Scales uniformly by the tighter axis and centres the result; for example, a 1080x1920
		// screen gives ratio 1.6875 and a vertical offset of 150.
		if ((w / Screen.width) > (h / Screen.height)) {
			ratio = Screen.width / w;
			offset_h = (Screen.height - h * ratio) * 0.5f;
		} else {
			ratio = Screen.height / h;
			offset_w = (Screen.width - w * ratio) * 0.5f;
		}
		return Matrix4x4.TRS (new Vector3 (offset_w, offset_h, 0.0f), Quaternion.identity, new Vector3 (ratio, ratio, 1.0f));
	}
	
	
	#region ■■■■■■ public接口 ■■■■■■
	
	public void ChangeTab (int index)
	{
		sel = index;
		// Switching tabs sends Init to every control of the newly selected tab.
		foreach (SysDebugNode node in nodeList[sel].nodeList) {
			CallFunc (node, DebugFuncAct.Init);
		}
	}
	
	public void ChangeTab (string tabName)
	{
		// Matches tab names exactly, and the resulting index goes straight to ChangeTab(int).
		ChangeTab (nodeList.FindIndex ((SysDebugNodeList n) => {
		    return n.name == tabName;
		}));
	}
	
	/**************************************/
	// SysDebugLog描画管理
	/**************************************/
	private void LogDraw(){
		
		// The log overlay draws whenever its own switch is on, independent of Draw and of the
		// debug menu.
		if(SysDebugLog.LogDrawSw == false)
			return;
		
		GUI.matrix = GetScreenMatrix (640, 960);
		GUI.color = Color.white;
		GUI.skin = skin;
		SysDebugLog.Draw ();
		
	}
	
	
	//-----------------------------------------------------------------------
	// デバッグメニュー切り替え
	//-----------------------------------------------------------------------
	private void SwitchDebugMenu()
	{
		if (Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift)) {
			if (Input.GetKeyDown (KeyCode.V)) {
				Draw = !Draw;
			}
		}
	}
	
	
	#endregion
}
