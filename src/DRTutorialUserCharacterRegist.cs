/*
 * Runs the starter character screen. Each frame it maps the scroll view's x position to a focused
 * party index (0, 1 or 2), updates the page dots and arrows, and on a change caches that party's
 * data. The arrow buttons nudge the scroll view and recenter it, and the select button opens
 * DRTutorialRegistrationPopup filled from the cached party. Either a successful registration or
 * the back button advances the tutorial, waits until tutorial mode ends, and then changes scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// キャラ選択画面の制御クラス
/// </summary>
public class DRTutorialUserCharacterRegist : MonoBehaviour
{
	//--------------------------------------------
	// Serialize field
	//--------------------------------------------
	#region Serialize field
	public UICenterOnChild		RefCenterOfChil;
	public DRTutorialCharacterRegistDotSelector RefDotSelector;
	public UIScrollView			RefScrollView;
	public	UIButton			RefFinishButton;
	public DRSceneChange		RefSceneChange;
	public GameObject			RefRegistrationPopUpObj;
	public GameObject			RefLeftArrow;
	public GameObject			RefRightArrow;
	public List<DRUserCharacterSelectUnitData> RefStarterUnits;
	#endregion
	//--------------------------------------------
	// Private field
	//--------------------------------------------
	#region Private field
	private Transform			PartyListObjTransform;
	/// <summary>
	/// Null until the focus first resolves to an index. OnPushSelectButton reads it directly.
	/// </summary>
	private DRUserCharacterSelectUnitData NowSelectUserCharacterUnitData;

	/// <summary>
	/// 現在注視しているユニットのID
	/// </summary>
	protected int				NowFocusPartyListID = -1;
	/// <summary>
	/// 前回注視していたユニットのID
	/// </summary>
	protected int				LastFocusPartyListID = -1;
	#endregion
	//--------------------------------------------
	// MonoBehaviour methods
	//--------------------------------------------
	#region MonoBehaviour methods
	
	void Update()
	{
		// The focus is computed before UpdatePartyData reads it, so the cached party matches this
		// frame's position.
		RefreshPageUI();
		UpdatePartyData();
	}
	void OnStartScene()
	{
		for (int Search = 0;Search < RefStarterUnits.Count;++Search)
		{
			// Slot i gets enum value i + 1. For example, the first starter unit gets type 1.
			RefStarterUnits[Search].InitializeUnitData((DRData.EInitialUnitsType)(Search + 1));
		}
	}
	#endregion

	//--------------------------------------------
	// Public methods
	//--------------------------------------------
	#region Public methods
	public void FinishCharacterSelect()
	{
		//★HACK★シーン遷移時にチュートリアルウィンドウが再表示されるのを防ぐ
		DRTutorialUtility.NextTutorial();
		// The scene change goes through the DRSceneChange on the finish button, and only after
		// tutorial mode has ended.
		StartCoroutine(WaitTutorialEnd(RefFinishButton));
	}
	/// <summary>
	/// 左矢印ボタンクリック時処理
	/// </summary>
	public void OnLeftButtonClick()
	{
		// This index comes from the last Update. The focus itself changes on a later frame, once
		// the scroll position has moved.
		if(1 <= NowFocusPartyListID)
		{
			// The sign of the momentum picks the direction: positive here for left, negative in
			// OnRightButtonClick for right.
			RefScrollView.currentMomentum = new Vector3(0.2f, 0, 0);

			RefCenterOfChil.Recenter();
			SetArrowButtonMove();
		}
	}
	
	/// <summary>
	/// 右矢印ボタンクリック時処理
	/// </summary>
	public void OnRightButtonClick()
	{
		if(NowFocusPartyListID < (RefStarterUnits.Count-1))
		{
			RefScrollView.currentMomentum = new Vector3(-0.2f, 0, 0);
			RefCenterOfChil.Recenter();
			SetArrowButtonMove();
		}
	}
	/// <summary>
	/// このキャラで始めるボタンをクリック時処理
	/// </summary>
	public void OnPushSelectButton()
	{
		// The popup is parented under this window. It receives a back reference so its success
		// handler can call FinishCharacterSelect.
		GameObject SpawnObj = DRUtility.Instantiate(RefRegistrationPopUpObj,gameObject.transform);
		DRPopUpOriginalBox.Settings setting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		setting.Panel = SpawnObj.GetComponent<UIPanel>();
		setting.CenterPanel = true;
		setting.Location = new Vector2(0, -5);
		setting.UseDarkFade = true;
		
		setting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
		setting.OnCloseDelegate = OnClosePopup;
		
		DRTutorialRegistrationPopup popup = SpawnObj.GetComponent<DRTutorialRegistrationPopup>();
		popup.Settings = setting;
		popup.TutorialWindow = this;
		// Reads the party cached by UpdatePartyData.
		popup.InitializePartyList(NowSelectUserCharacterUnitData.UnitGroupData);
		popup.InitializeUserName();
		popup.InitializeType(NowSelectUserCharacterUnitData.UnitType);
		DRPopUpUtility.Add(setting);
		// Dims the tutorial window to half grey while the popup is up. OnClosePopup and the
		// popup's own back handler set it back to white.
		Color DarkColor = new Color(0.5f,0.5f,0.5f);
		DRTutorialUtility.SetTutorialWindowColor(DarkColor);
	}

	public void OnPushBackButton()
	{
		//★HACK★シーン遷移時にチュートリアルウィンドウが再表示されるのを防ぐ
		DRTutorialUtility.NextTutorial();
		StartCoroutine(WaitTutorialEnd(RefSceneChange));
	}

	public void OnClosePopup()
	{
		Color NormalColor = new Color(1.0f,1.0f,1.0f);
		DRTutorialUtility.SetTutorialWindowColor(NormalColor);
	}
	#endregion
	//--------------------------------------------
	// Private methods
	//--------------------------------------------
	#region Private methods
	
	private void ButtonSceneChange(UIButton Button)
	{
		DRSceneChange SceneChanger = Button.GetComponent<DRSceneChange>();
		// Does nothing when the button has no DRSceneChange.
		if(SceneChanger)
		{
			SceneChanger.OnSceneChange();
		}
	}

	IEnumerator WaitTutorialEnd(UIButton Button)
	{
		// Polls once per frame, so the scene change happens only after tutorial mode is off.
		while(DRTutorialUtility.IsTutorialMode)
		{
			//消えるまで待機
			yield return 0;
		}
		ButtonSceneChange(Button);
	}
	IEnumerator WaitTutorialEnd(DRSceneChange Changer)
	{
		while(DRTutorialUtility.IsTutorialMode)
		{
			//消えるまで待機
			yield return 0;
		}

		Changer.OnSceneChange();
	}
	/// <summary>
	/// 矢印ボタンのUiを状態にあったものへと変化させる処理
	/// </summary>
	void SetArrowButtonMove()
	{
		// Skips until a focus index exists.
		if(NowFocusPartyListID < 0) 	{ return; }
		
		TweenPosition LeftPosition = RefLeftArrow.GetComponentInChildren<TweenPosition>();
		if(LeftPosition != null) {
			// The left tween runs only when a unit lies to the left, and the right tween only when
			// one lies to the right. Both are restarted from the beginning.
			LeftPosition.enabled = (NowFocusPartyListID <= 0) ? false : true; 
			LeftPosition.ResetToBeginning();	
			}
		
		TweenPosition RightPosition = RefRightArrow.GetComponentInChildren<TweenPosition>();
		if(RightPosition != null) 
		{
			RightPosition.enabled = (NowFocusPartyListID >= RefStarterUnits.Count-1) ? false : true;
			RightPosition.ResetToBeginning();	
			}
	}
	
	/// <summary>
	/// ユニットリストの位置に合わせて更新する
	/// </summary>
	void RefreshPageUI()
	{
		if(PartyListObjTransform == null)
		{ 
			PartyListObjTransform = RefScrollView.gameObject.transform;
		}
		// Ranges: x in (-325, 0] is index 0, (-925, -325] is 1, and (-1625, -925] is 2. For
		// example, x = -400 gives 1, and exactly -325 also gives 1.
		if(	0.0f >= PartyListObjTransform.localPosition.x &&
		   	-325.0f < PartyListObjTransform.localPosition.x)
		{
			NowFocusPartyListID = 0;
		}
		else if(	-325.0f >= PartyListObjTransform.localPosition.x &&
		         	-925.0f < PartyListObjTransform.localPosition.x)
		{
			NowFocusPartyListID = 1;
		}
		else if(	-925.0f >= PartyListObjTransform.localPosition.x && 
		    	-1625.0f < PartyListObjTransform.localPosition.x)
		{
			NowFocusPartyListID = 2;
		}
		
		//左右の矢印のアクティブ状態をセットする
		SetPageUIData(NowFocusPartyListID);
	}

	/// <summary>
	/// ページ表示（ドットと左右の矢印）を更新する
	/// </summary>
	/// <param name="index">Index.</param>
	protected void SetPageUIData(int index)
	{
		RefDotSelector.SetActiveDot(index);
		RefLeftArrow.SetActive( (index == 0) ? false : true );
		// The left arrow hides at index 0 and the right arrow at index 2. At -1 both arrows stay
		// shown and all dots are off.
		RefRightArrow.SetActive( (index == 2) ? false : true );
	}

	/// <summary>
	/// 更新時に現在選択されているパーティーを更新する
	/// </summary>
	private void UpdatePartyData()
	{
		// This also returns while both values are -1, so nothing is cached before the first focus.
		if(NowFocusPartyListID == LastFocusPartyListID)
		{
			return;
		}
		LastFocusPartyListID = NowFocusPartyListID;
		NowSelectUserCharacterUnitData = RefStarterUnits[LastFocusPartyListID].GetComponent<DRUserCharacterSelectUnitData>();
	}
	#endregion
}
