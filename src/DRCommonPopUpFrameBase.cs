/*
 * Adds one or two configurable buttons, a back-key handler and click routing to the shared popup
 * behaviour. Setup stores the settings, writes the button captions and then calls the base Setup,
 * which runs PerformLayout. PerformLayout sizes the frame in LayoutPanel before LayoutButtons
 * runs, because the button row's height is computed from PopupSize. Show turns the buttons on to
 * match NumberOfButtons. Each click path either calls OnClickDelegate with this popup and the
 * button pressed or, with no delegate, closes the popup. HideOnly and Close clear Clickable and
 * Show sets it again, so taps during a closing animation are ignored.
 */
using UnityEngine;

public class DRCommonPopUpFrameBase : DRCommonPopUpUIBase
{
	/// <summary>
	/// Button settings shared by the concrete popups; Clone stays abstract, so only subclasses such
	/// as the message box and attachment box can be created.
	/// </summary>
	public abstract class Settings : DRCommonPopUpUIBase.Settings
	{
		// ボタン１Label
		public string Button1Text = string.Empty;
		// ボタン１スタイル
		public EButtonStyle Button1Style = EButtonStyle.Green;
		// ボタン２Label
		public string Button2Text = string.Empty;
		// ボタン２スタイル
		public EButtonStyle Button2Style = EButtonStyle.Blue;
		/// <summary>
		/// Despite the name, this is used as a width in pixels: LayoutButtons rounds it for the
		/// sprite width and uses it unrounded for the collider width.
		/// </summary>
		public float Button1WidthScale = 130.0f;
		public float Button2WidthScale = 130.0f;
		// クリックリスナ
		public OnClickDelegateType OnClickDelegate = null;
		// バックキーボタン
		public EBackKeyButtonType BackButtonType = EBackKeyButtonType.None;
		// ボタン数
		public EButtonNumber NumberOfButtons = EButtonNumber.None;

		public Settings()
		{
		}

		/// <summary>
		/// Copies every button field and lets the base copy the common ones; the handler reference
		/// is shared, so a copy calls the same handler.
		/// </summary>
		public Settings( Settings original ) : base( original )
		{
			Button1Text = original.Button1Text;
			Button2Text = original.Button2Text;
			Button1Style = original.Button1Style;
			Button2Style = original.Button2Style;
			Button1WidthScale = original.Button1WidthScale;
			Button2WidthScale = original.Button2WidthScale;
			BackButtonType = original.BackButtonType;
			OnClickDelegate = original.OnClickDelegate;
			NumberOfButtons = original.NumberOfButtons;
		}
	}
	public UISprite RefMessageBaseSprite = null;

	public GameObject RefButton1 = null;
	public UILabel RefUILabelButton1 = null;
	public UISprite RefUISpriteButton1 = null;
	public UIPlaySound RefUISoundButton1 = null;
	public BoxCollider2D RefColliderButton1 = null;

	public GameObject RefButton2 = null;
	public UILabel RefUILabelButton2 = null;
	public UISprite RefUISpriteButton2 = null;
	public UIPlaySound RefUISoundButton2 = null;
	public BoxCollider2D RefColliderButton2 = null;

	/// <summary>
	/// These are the first UILabel under each button object, found in PopUpAwake even while
	/// inactive; Setup writes the captions into them.
	/// </summary>
	protected UILabel Button1Label = null;
	protected UILabel Button2Label = null;

	public Vector2 LayoutMessageOriginal = new Vector2( 0.0f, 0.0f );
	public Vector2 LayoutBaseSizeNoButton = new Vector2( 512.0f, 176.0f );
	public Vector2 LayoutBaseSizeButton = new Vector2( 512.0f, 256 );
	/// <summary>
	/// x and z are the horizontal gaps from the centre to Button1 and Button2, and w is the gap
	/// from the frame bottom to the button row.
	/// </summary>
	public Vector4 LayoutButtonPadding = new Vector4( 28.0f, 0.0f, 28.0f, 34.0f );
	public Vector2 LayoutButtonSize = new Vector2( 160.0f, 64.0f );
	
	/// <summary>
	/// This class keeps its own typed reference to the settings, separate from the base class's
	/// private one; after Setup both point at the same object.
	/// </summary>
	private Settings PopupSettings = null;
	
	protected bool Clickable = true;
	
	//==========================================================================================
	// PopUpオブジェクトイベント受信
	//==========================================================================================
	
	void Awake( )
	{
		// 標準Awake処理呼び出し
		PopUpAwake( );
	}
	
	
	/// <summary>
	/// 更新関数
	/// </summary>
	private void Update()
	{
		if( Input.GetKeyUp( KeyCode.Escape ) == false )
		{
			return;
		}
		
		// Before Setup there are no settings, so the key is ignored.
		if( PopupSettings == null )
		{
			return;
		}
		
		//ポップアップに閉じるボタンが無い場合は何もしない
		if( PopupSettings.NumberOfButtons == EButtonNumber.None ) return;
		
		// Priority gate: a Game popup ignores the key while a System or Communication popup
		// exists, a System popup ignores it while a Communication popup exists, and a
		// Communication popup always handles it, so lower-priority popups leave the key to higher
		// ones.
		if( PopupSettings.PriorityLevel == EPriorityLevel.Game )
		{
			if( DRPopUpUIManager.Inst.IsCreatedSystemPopUp() || DRPopUpUIManager.Inst.IsCreatedCommunicationPopUp() )
			{
				return;
			}
		}

		if( PopupSettings.PriorityLevel == EPriorityLevel.System )
		{
			if( DRPopUpUIManager.Inst.IsCreatedCommunicationPopUp() )
			{
				return;
			}
		}
		
		// Mirrors the button click routing: the delegate receives the chosen button, or the popup
		// closes.
		switch( PopupSettings.BackButtonType )
		{
			case EBackKeyButtonType.Button1:
				if( PopupSettings.OnClickDelegate != null )
				{
					PopupSettings.OnClickDelegate( this, EButtonType.Button1 );
				}
				else
				{
					Close();
				}
				break;
			case EBackKeyButtonType.Button2:
				if( PopupSettings.OnClickDelegate != null )
				{
					PopupSettings.OnClickDelegate( this, EButtonType.Button2 );
				}
				else
				{
					Close();
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// The labels are fetched before base.PopUpAwake deactivates RefRootAll; passing true includes
	/// inactive children, and [0] requires each button to contain a UILabel.
	/// </summary>
	protected override void PopUpAwake() 
	{
		// ボタンのコンポーネント取得
		Button1Label = RefButton1.GetComponentsInChildren<UILabel>( true )[0];
		Button2Label = RefButton2.GetComponentsInChildren<UILabel>( true )[0];
		
		base.PopUpAwake();
	}

	/// <summary>
	/// Order matters: LayoutPanel sets PopupSize, which LayoutButtons reads; base.PerformLayout
	/// then moves the whole content to Settings.Location.
	/// </summary>
	protected override void PerformLayout()
	{
		// 枠のサイズを変更する
		LayoutPanel();

		// ボタンの配置
		LayoutButtons();
		
		base.PerformLayout();
	}
	
	/// <summary>
	/// Only picks between the two fixed frame sizes: with the defaults, 512×176 with no buttons and
	/// 512×256 with one or two.
	/// </summary>
	protected virtual void LayoutPanel()
	{
		// コントロールによって枠の位置
		switch( PopupSettings.NumberOfButtons )
		{
			case EButtonNumber.None:
				PopupSize = LayoutBaseSizeNoButton;
				break;
			case EButtonNumber.One:
			case EButtonNumber.Two:
				PopupSize = LayoutBaseSizeButton;
				break;
		}
		LayoutFrame( PopupSize );
	}
	
	protected virtual void LayoutButtons()
	{
		Vector3 pos = Vector3.zero;
		// ボタンコントロールが必要ならここのボタン配置
		// yが一定
		float buttonPosY = -PopupSize.y / 2.0f + LayoutButtonSize.y / 2.0f + LayoutButtonPadding.w;
		
		switch( PopupSettings.NumberOfButtons )
		{
			case EButtonNumber.None:
				// do nothing
				break;
			case EButtonNumber.One:
				// 一つボタンを中心に置く
				pos = RefButton1.transform.localPosition;
				pos.x = 0.0f;
				pos.y = buttonPosY;
				RefButton1.transform.localPosition = pos;
				// The sprite width is rounded to whole pixels, and the collider takes the sprite's
				// height so the touch area matches the drawn button.
				RefUISpriteButton1.width = Mathf.RoundToInt(PopupSettings.Button1WidthScale);
				RefColliderButton1.size = new Vector3(PopupSettings.Button1WidthScale, RefUISpriteButton1.height, 1.0f);
				// Blue and Green map to their click sound labels; Gray gets an empty label.
				RefUISoundButton1.SoundLabel = ( PopupSettings.Button1Style == EButtonStyle.Blue ) ? "SE_Cmn_Button_Blue" : ( PopupSettings.Button1Style == EButtonStyle.Green ) ? "SE_Cmn_Button_Green" : string.Empty;
				// ボタンのスタイル変更
				SetButtonStyle( EButtonNumber.One, PopupSettings.Button1Style );
				break;
			case EButtonNumber.Two:
				// 二つのボタンを配置
				// 一つ
				pos = RefButton1.transform.localPosition;
				// With the defaults, Button1 sits at x = 160/2 + 28 = 108 and Button2 at x =
				// -(160/2 + 28) = -108, so Button1 is on the positive side.
				pos.x = LayoutButtonSize.x / 2.0f + LayoutButtonPadding.x;
				pos.y = buttonPosY;
				RefButton1.transform.localPosition = pos;
				RefUISpriteButton1.width = Mathf.RoundToInt(PopupSettings.Button1WidthScale);
				RefColliderButton1.size = new Vector3(PopupSettings.Button1WidthScale, RefUISpriteButton1.height, 1.0f);
				RefUISoundButton1.SoundLabel = ( PopupSettings.Button1Style == EButtonStyle.Blue ) ? "SE_Cmn_Button_Blue" : ( PopupSettings.Button1Style == EButtonStyle.Green ) ? "SE_Cmn_Button_Green" : string.Empty;
				// もう一つ
				pos = RefButton2.transform.localPosition;
				pos.x = ( LayoutButtonSize.x / 2.0f + LayoutButtonPadding.z ) * -1.0f;
				pos.y = buttonPosY;
				RefButton2.transform.localPosition = pos;
				RefUISpriteButton2.width = Mathf.RoundToInt(PopupSettings.Button2WidthScale);
				RefColliderButton2.size = new Vector3(PopupSettings.Button2WidthScale, RefUISpriteButton2.height, 1.0f);
				RefUISoundButton2.SoundLabel = ( PopupSettings.Button2Style == EButtonStyle.Blue ) ? "SE_Cmn_Button_Blue" : ( PopupSettings.Button2Style == EButtonStyle.Green ) ? "SE_Cmn_Button_Green" : string.Empty;
				
				// ボタンのスタイル変更
				SetButtonStyle( EButtonNumber.One, PopupSettings.Button1Style );
				SetButtonStyle( EButtonNumber.Two, PopupSettings.Button2Style );
				break;
		}
	}
	
	/// <summary>
	/// Swaps the chosen button's sprite to the art for the style; a ButtonNumber of None leaves sp
	/// null, so nothing changes.
	/// </summary>
	protected virtual void SetButtonStyle( EButtonNumber ButtonNumber, EButtonStyle ButtonStyle )
	{
		UISprite sp = null;
		switch( ButtonNumber )
		{
		case EButtonNumber.One:
			sp = RefUISpriteButton1;
			break;
		case EButtonNumber.Two:
			sp = RefUISpriteButton2;
			break;
		}
		
		if( sp != null )
		{
			switch( ButtonStyle )
			{
				case EButtonStyle.Green:
					sp.spriteName = "Cmn_Button_Default01";
					break;
				case EButtonStyle.Blue:
					sp.spriteName = "Cmn_Button_Default02";
					break;
				case EButtonStyle.Gray:
					sp.spriteName = "Cmn_Button_Default03";
					break;
			}
		}
	}
	
	protected virtual void LayoutFrame( Vector2 Size )
	{
		// NGUI widget dimensions are whole numbers, so the size is rounded; for example, 512.4
		// becomes 512.
		RefMessageBaseSprite.SetDimensions( Mathf.RoundToInt(Size.x), Mathf.RoundToInt(Size.y) );
	}

	//==========================================================================================
	// PopUpマネージャーメソッド
	//==========================================================================================
	
	void OnSceneWasActivated()
	{
		// Keeps the popup hidden when the scene becomes active; only Show makes it visible again.
		RefRootAll.SetActive( false );
	}
	
	void OnSceneWasDeactivated()
	{

	}
	
	/// <summary>
	/// A tap on the message body counts only when the popup has no buttons; otherwise it is
	/// ignored.
	/// </summary>
	public void OnClickMessage()
	{
		// コントロールが無い場合メッセージをタップしたら閉じる
		if( PopupSettings.NumberOfButtons == EButtonNumber.None )
		{
			// ノークリック状態では処理しない
			if( Clickable == false )
			{
				return;
			}
			// クリックイベントがあればクリックイベントを呼ぶ
			if( PopupSettings.OnClickDelegate != null )
			{
				// The handler receives this popup and MessageWindow and is responsible for closing
				// it.
				PopupSettings.OnClickDelegate( this, EButtonType.MessageWindow );
			}
			else
			{
				// なければ閉じる
				Close();
			}
		}
	}
	
	public void OnClickButton1()
	{
		// ノークリック状態では処理しない
		if( Clickable == false )
		{
			return;
		}
		// クリックイベントがあればクリックイベントを呼ぶ
		if( PopupSettings.OnClickDelegate != null )
		{
			PopupSettings.OnClickDelegate( this, EButtonType.Button1 );
		}
		else
		{
			// なければ閉じる
			Close();
		}
	}
	
	public void OnClickButton2()
	{
		// ノークリック状態では処理しない
		if( Clickable == false )
		{
			return;
		}
		// クリックイベントがあればクリックイベントを呼ぶ
		if( PopupSettings.OnClickDelegate != null )
		{
			PopupSettings.OnClickDelegate( this, EButtonType.Button2 );
		}
		else
		{
			// なければ閉じる
			Close();
		}
	}
	
	public override void Show()
	{
		base.Show();
		// ルートゲームオブジェクトは確実に見えるようにする
		RefRootAll.SetActive( true );
		RefRootContents.SetActive( true );

		// フレームを表示するかどうか
		RefMessageBaseSprite.gameObject.SetActive( true );
		switch( PopupSettings.NumberOfButtons )
		{
			case EButtonNumber.None:
				RefButton1.gameObject.SetActive( false );
				RefButton2.gameObject.SetActive( false );
				break;
			case EButtonNumber.One:
				RefButton1.gameObject.SetActive( true );
				RefButton2.gameObject.SetActive( false );
				break;
			case EButtonNumber.Two:
				RefButton1.gameObject.SetActive( true );
				RefButton2.gameObject.SetActive( true );
				break;
		}
		
		// インプットをロックする
		if( PopupSettings.UseInputMask )
		{
			RefInputMask.SetActive( true );
		}
		
		// ダークフェードを使うかどうか
		if( PopupSettings.UseDarkFade )
		{
			RefDarkFade.gameObject.SetActive( true );
		}
		
		// スケールフェード
		if( PopupSettings.UseScaleFade )
		{
			// Restarts the scale-in from the captured starting scale at factor 0, using unscaled
			// time in BattleScene as the base does.
			RefTweenScale.callWhenFinished = null;
			RefTweenScale.from = TweenScaleOriginalFrom;
			RefTweenScale.to = TweenScaleOriginalTo;
			RefTweenScale.ignoreTimeScale = DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "BattleScene";
			RefTweenScale.ResetToBeginning();
			RefTweenScale.tweenFactor = 0.0f;
			RefTweenScale.Play( true );
		}
		else
		{
			RefTweenScale.value = TweenScaleOriginalTo;
		}
		
		// クリック制限解除
		Clickable = true;
	}
	
	/// <summary>
	/// 表示をやめる……
	/// </summary>
	public override void HideOnly()
	{
		// クリック制限
		Clickable = false;
		// Clickable is cleared first, so clicks during the shrink animation are ignored until the
		// next Show.
		base.HideOnly();
	}
	
	/// <summary>
	/// 表示を停止して閉じる
	/// </summary>
	public override void Close()
	{
		// クリック制限
		Clickable = false;
		// Clickable is cleared first, so no second click can reach the handler while the close
		// animation runs.
		base.Close();
	}
	
	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup( Settings Settings )
	{
		// 画面表示設定コピー
		PopupSettings = Settings;
		
		// テキストセットアップ
		Button1Label.text = PopupSettings.Button1Text;
		Button2Label.text = PopupSettings.Button2Text;
		
		// PopupSettings must be assigned before this call, because base.Setup runs PerformLayout,
		// whose overrides here read this class's PopupSettings.
		base.Setup( Settings );
	}
	
	/// <summary>
	/// ボタンスタイルの列挙定義
	/// </summary>
	public enum EButtonStyle
	{
		Green,
		Blue,
		Gray,
	}

	/// <summary>
	/// クリックリスナデリゲート
	/// </summary>
	public delegate void OnClickDelegateType( DRCommonPopUpFrameBase popupFrame, EButtonType buttonType );

}
