/*
 * Holds the settings, the layout hook and the show, hide and close animations shared by all
 * popups. PopUpAwake records the tween's start and end scales and hides the root. Setup stores the
 * settings, swaps the close listener and calls the virtual PerformLayout. Show turns on the roots,
 * input mask and dark fade and plays the scale-in. HideOnly and Close play the tween in reverse;
 * when it finishes, or right away if scale fading is off, CompleteHide or CompleteClose
 * deactivates the root and calls OnHideDelegate or OnCloseDelegate. Setup must run before Show,
 * HideOnly or Close, since they read the stored settings.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRCommonPopUpUIBase : MonoBehaviour
{
	/// <summary>
	/// 共通設定定義
	/// </summary>
	public abstract class Settings
	{
		public EPriorityLevel PriorityLevel;
		/// <summary>
		/// 入力ブロック用マスクスプライトを表示するか
		/// </summary>
		public bool UseInputMask = true;

		/// <summary>
		/// 背面暗転スプライトを表示するか
		/// </summary>
		public bool UseDarkFade = true;

		/// <summary>
		/// 背面暗転スプライトの座標
		/// </summary>
		public Vector3 DarkFadeLocation = new Vector3( 0.0f, -240.0f, 0.0f ) * 2;
		
		/// <summary>
		/// 背面暗転スプライトのスケール
		/// </summary>
		public Vector3 DarkFadeScale = new Vector3( 640.0f, 960.0f, 1.0f );
		
		/// <summary>
		/// スケールアップによるサイドフェードイン
		/// </summary>
		public bool UseScaleFade = true;

		/// <summary>
		/// ポップアップ全体の座標
		/// </summary>
		public Vector2 Location = Vector2.zero;

		/// <summary>
		/// パネルを中心に配置するかどうかのフラグ
		/// </summary>
		public bool CenterPanel = true;

		/// <summary>
		/// When false, Show skips the popup open sound.
		/// </summary>
		public bool PlayShowSound = true;
		
		// クローン
		public abstract Settings Clone();

		// 標準コンストラクタ（何もしない）
		public Settings()
		{
		}
		
		// オブジェクトコピーコンストラクタ(これが他の継承クラスを呼ぶ役割)
		public Settings( Settings original )
		{
			// Each concrete copy constructor chain ends here, so every common field is copied,
			// including the close listener reference.
			Location = original.Location;
			UseScaleFade = original.UseScaleFade;
			DarkFadeLocation = original.DarkFadeLocation;
			DarkFadeScale = original.DarkFadeScale;
			UseDarkFade = original.UseDarkFade;
			UseInputMask = original.UseInputMask;
			PriorityLevel = original.PriorityLevel;
			OnCloseDelegate = original.OnCloseDelegate;
			CenterPanel = original.CenterPanel;
			PlayShowSound = original.PlayShowSound;
		}

		/// <summary>
		/// Setup joins this to the popup's own OnCloseDelegate, and the next Setup removes it
		/// again.
		/// </summary>
		public OnCloseDelegateType OnCloseDelegate;
	}

	/// <summary>
	/// ボタンの数
	/// </summary>
	public enum EButtonNumber
	{
		None,
		One,
		Two,
	}
	
	/// <summary>
	/// バックキーでクリック扱いになるボタンタイプ
	/// </summary>
	public enum EBackKeyButtonType
	{
		None,
		Button1,
		Button2,
	}
	
	/// <summary>
	/// ボタンタイプ
	/// </summary>
	public enum EButtonType
	{
		MessageWindow,
		Button1,
		Button2,
	}
	
	/// <summary>
	/// 優先レベル
	/// </summary>
	public enum EPriorityLevel
	{
		/// <summary>
		/// ゲーム本体からの呼び出し
		/// </summary>
		Game,
		/// <summary>
		/// システムからの呼び出し(運営・メンテ)
		/// </summary>
		System,
		/// <summary>
		/// 通話からの呼び出し
		/// </summary>
		Communication,
	}

	public TweenScale RefTweenScale = null;
	public GameObject RefRootAll = null;
	public GameObject RefRootContents = null;
	public GameObject RefInputMask = null;
	public UISprite RefDarkFade = null;
	
	/// <summary>
	/// Set when a close or hide starts and cleared in CompleteClose or CompleteHide; without scale
	/// fading, both happen at once.
	/// </summary>
	public bool IsClosing = false;
	public bool IsHiding = false;
	
	/// <summary>
	/// The shown and hidden scales read from the tween in PopUpAwake. Close and HideOnly swap them
	/// to animate back and Show restores them, so they must be captured before any animation
	/// changes from and to.
	/// </summary>
	protected Vector3 TweenScaleOriginalTo;
	protected Vector3 TweenScaleOriginalFrom;
	protected Vector2 PopupSize;
	
	protected bool WasShowSoundPlayed = false;
	
	private Settings PopupSettings = null;
	
	#region リスナー定義
	
	public delegate void OnClickDelegateType( EButtonType buttonType );
	public delegate void OnHideDelegateType();
	public delegate void OnCloseDelegateType();
	
	/// <summary>
	/// リスナ
	/// </summary>
	public OnHideDelegateType OnHideDelegate = null;
	public OnCloseDelegateType OnCloseDelegate = null;
	
	#endregion
	
	//==========================================================================================
	
	void Awake()
	{
		PopUpAwake();
	}
	
	/// <summary>
	/// eventReceiver points the tween's finish events at this object, and deactivating RefRootAll
	/// keeps the popup invisible until Show.
	/// </summary>
	protected virtual void PopUpAwake()
	{
		TweenScaleOriginalTo = RefTweenScale.to;
		TweenScaleOriginalFrom = RefTweenScale.from;
		
		// OnFinishedでこのゲームオブジェクトのイベントを受けるようにする
		RefTweenScale.eventReceiver = gameObject;
		// 強制的に見えなくする
		RefRootAll.SetActive( false );
	}
	
	/// <summary>
	/// Only the content's x and y change, and z keeps its value; for example, Location (0, 100)
	/// puts the content 100 units above the root.
	/// </summary>
	protected virtual void PerformLayout()
	{
		Vector3 pos = Vector3.zero;
		pos = RefRootContents.transform.localPosition;
		pos.x = PopupSettings.Location.x;	// X軸の移動はここで行う
		pos.y = PopupSettings.Location.y;	// Y軸の移動はここで行う
		RefRootContents.transform.localPosition = pos;
	}

	void OnSceneWasActivated()
	{
		RefRootAll.SetActive( false );
	}
	
	void OnSceneWasDeactivated()
	{

	}
	
	public virtual void Show()
	{
		// The open sound plays on Show only when PlayShowSound is set.
		if( PopupSettings.PlayShowSound )
		{
			SysGame.Sound.PlaySE( "SE_Cmn_Popup", null );
		}
		RefRootAll.SetActive( true );
		RefRootContents.SetActive( true );
		
		// 入力制限
		RefInputMask.SetActive( PopupSettings.UseInputMask );
		
		// ダークフェード
		RefDarkFade.gameObject.SetActive( PopupSettings.UseDarkFade );
		// The SetActive call above already covers both cases. When the fade is used, it is placed
		// at DarkFadeLocation, (0, -480, 0) by default, and sized in whole pixels, 640 by 960 by
		// default.
		if( PopupSettings.UseDarkFade )
		{
			// ダークフェードを使う場合
			RefDarkFade.gameObject.SetActive( true );
			// ダークフェードの座標を計算します
			RefDarkFade.gameObject.transform.localPosition = PopupSettings.DarkFadeLocation;
			RefDarkFade.SetDimensions( Mathf.RoundToInt(PopupSettings.DarkFadeScale.x), Mathf.RoundToInt(PopupSettings.DarkFadeScale.y) );
		}
		
		// Replacing the finished-callback list drops any CompleteHide or CompleteClose left by an
		// earlier hide or close, so the end of the scale-in does not close the popup.
		RefTweenScale.onFinished = new List<EventDelegate>();
		// スケールフェード
		if( PopupSettings.UseScaleFade )
		{
			RefTweenScale.callWhenFinished = null;
			RefTweenScale.from = TweenScaleOriginalFrom;
			RefTweenScale.to = TweenScaleOriginalTo;
			// In the scene named BattleScene the tween runs on unscaled time, so it still plays
			// when the time scale there is changed or set to zero.
			RefTweenScale.ignoreTimeScale = DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "BattleScene";
			RefTweenScale.ResetToBeginning();
			// Rewinding to factor 0 makes the scale-in always start from the captured from scale.
			RefTweenScale.tweenFactor = 0.0f;
			RefTweenScale.Play( true );
		}
		else
		{
			// Without fading, the popup jumps straight to its shown scale.
			RefTweenScale.value = TweenScaleOriginalTo;
		}
	}
	
	/// <summary>
	/// 表示を止める
	/// </summary>
	public virtual void HideOnly()
	{
		IsHiding = true;
		
		RefTweenScale.onFinished = new List<EventDelegate>();
		// スケールフェード
		if( PopupSettings.UseScaleFade )
		{
			// A one-shot callback: CompleteHide runs once when the shrink tween ends and is then
			// removed from the list.
			EventDelegate.Add( RefTweenScale.onFinished, CompleteHide, true );

			// サイズを元に戻してアニメーション
			RefTweenScale.from = TweenScaleOriginalTo;
			RefTweenScale.to = TweenScaleOriginalFrom;
			RefTweenScale.ignoreTimeScale = DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "BattleScene";
			RefTweenScale.ResetToBeginning();
			RefTweenScale.tweenFactor = 0.0f;
			RefTweenScale.Play( true );
		}
		else
		{
			CompleteHide();
		}
	}
	
	/// <summary>
	/// 表示を止めて見えなくする
	/// </summary>
	public virtual void Close()
	{
		IsClosing = true;
		
		RefTweenScale.onFinished = new List<EventDelegate>();
		// スケールフェード
		if( PopupSettings.UseScaleFade )
		{
			// 完了時
			EventDelegate.Add( RefTweenScale.onFinished, CompleteClose, true );
			
			// サイズを元に戻してアニメーション
			RefTweenScale.from = TweenScaleOriginalTo;
			RefTweenScale.to = TweenScaleOriginalFrom;
			RefTweenScale.ignoreTimeScale = DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "BattleScene";
			RefTweenScale.ResetToBeginning();
			RefTweenScale.tweenFactor = 0.0f;
			RefTweenScale.Play( true );
		}
		else
		{
			CompleteClose();
		}
	}
	
	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup( Settings Settings )
	{
		// 前回の終了時リスナを外す
		if( PopupSettings != null )
		{
			// Removes the previous settings' close listener, so repeated Setup calls do not stack
			// handlers on the same popup.
			OnCloseDelegate -= PopupSettings.OnCloseDelegate;
		}

		// 画面表示設定コピー
		PopupSettings = Settings;
		
		// 終了時リスナ
		OnCloseDelegate += Settings.OnCloseDelegate;

		// ウィンドウコンポーネントを配置
		PerformLayout();

	}
	
	/// <summary>
	/// Clears IsHiding, hides the root and calls OnHideDelegate; unlike CompleteClose, it does not
	/// call the close listener.
	/// </summary>
	protected virtual void CompleteHide()
	{
		// 隠しました
		IsHiding = false;
		
		RefRootAll.SetActive( false );
		
		if( OnHideDelegate != null )
		{
			OnHideDelegate();
		}
	}
	
	protected virtual void CompleteClose()
	{
		IsClosing = false;
		
		// 閉じました
		RefRootAll.SetActive( false );

		// The multicast close listener also contains the settings' OnCloseDelegate that Setup
		// joined to it.
		if( OnCloseDelegate != null )
		{
			OnCloseDelegate();
		}
	}

}
