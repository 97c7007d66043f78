/*
 * A message box popup with a title and a message label above the frame's buttons. Setup stores the
 * settings, writes both texts and the message pivot, then lets the base chain lay out the frame
 * and buttons. This PerformLayout then stacks the title, message and button row vertically and
 * sets the frame height from the label heights.
 */
using UnityEngine;

public class DRCommonPopUpMessageBox : DRCommonPopUpFrameBase
{
	public enum EPivotType
	{
		Left,
		Center,
		Right,
	}
	
	/// <summary>
	/// Adds the texts, font sizes and message alignment; Clone goes through the copy constructor
	/// chain, so all base fields are copied as well.
	/// </summary>
	public class Settings : DRCommonPopUpFrameBase.Settings
	{
		public string Title = string.Empty;
		public float TitleSize = 28.0f;
		public string Message = string.Empty;
		public float MessageSize = 22.0f;
		public EPivotType MessagePivotType = EPivotType.Center;

		public Settings()
		{
		}
		
		public Settings( Settings original ) : base( original )
		{
			Title = original.Title;
			TitleSize = original.TitleSize;
			Message = original.Message;
			MessageSize = original.MessageSize;
			MessagePivotType = original.MessagePivotType;
		}
		
		public override DRCommonPopUpUIBase.Settings Clone()
		{
			return new Settings( this );
		}
	}

	public GameObject RefTitleLabel;
	public GameObject RefMessageLabel;
	
	private UILabel TitleLabel;
	private UILabel MessageLabel;
	
	private Settings PopupSettings = null;

	public Vector2 LayoutMessageButtonOffset = new Vector2( 0.0f, 50.0f );
	
	//==========================================================================================
	// PopUpオブジェクトイベント受信
	//==========================================================================================

	void Awake( )
	{
		// 標準Awake処理呼び出し
		PopUpAwake( );
	}

	protected override void PopUpAwake()
	{
		base.PopUpAwake();
		
		// ウィジェット取得
		TitleLabel = RefTitleLabel.GetComponent<UILabel>();
		MessageLabel = RefMessageLabel.GetComponent<UILabel>();
	}
	
	protected override void PerformLayout()
	{
		// The base layout sizes the frame and places the buttons horizontally first; the vertical
		// positions it set are replaced below.
		base.PerformLayout();
		
		float topMargin = 30.0f;
		float nextCenter = 0.0f;
		
		// すべて移動
		RefTitleLabel.transform.localPosition = new Vector3( RefTitleLabel.transform.localPosition.x, topMargin, RefTitleLabel.transform.localPosition.z );
		RefMessageLabel.transform.localPosition = new Vector3( RefMessageLabel.transform.localPosition.x, topMargin, RefMessageLabel.transform.localPosition.z );
		RefButton1.transform.localPosition = new Vector3( RefButton1.transform.localPosition.x, topMargin, RefButton1.transform.localPosition.z );
		RefButton2.transform.localPosition = new Vector3( RefButton2.transform.localPosition.x, topMargin, RefButton2.transform.localPosition.z );
		
		// サイズ変更
		TitleLabel.fontSize = Mathf.RoundToInt(PopupSettings.TitleSize);
		MessageLabel.fontSize = Mathf.RoundToInt(PopupSettings.MessageSize);
		
		// ボタン補正
		float BottomAdjust = MessageLabel.height / 2.0f;
		nextCenter += MessageLabel.height;
		
		
		// テキスト結合
		if( PopupSettings.Title != string.Empty )
		{
			RefTitleLabel.transform.localPosition = new Vector3(
				RefTitleLabel.transform.localPosition.x,
				RefTitleLabel.transform.localPosition.y + BottomAdjust + TitleLabel.height,
				RefTitleLabel.transform.localPosition.z );
			
			nextCenter += TitleLabel.height;
		}
		else
		{
			// With no title, the frame sprite moves 20 units down from its current position
			// instead.
			RefMessageBaseSprite.gameObject.transform.localPosition = new Vector3(
				RefMessageBaseSprite.gameObject.transform.localPosition.x,
				RefMessageBaseSprite.gameObject.transform.localPosition.y - 20.0f,
				RefMessageBaseSprite.gameObject.transform.localPosition.z);
		}
		
		// 移動
		RefButton1.transform.localPosition = new Vector3(
			RefButton1.transform.localPosition.x,
			RefButton1.transform.localPosition.y - ( BottomAdjust + LayoutButtonSize.y ),
			RefButton1.transform.localPosition.z );
		
		RefButton2.transform.localPosition = new Vector3(
			RefButton2.transform.localPosition.x,
			RefButton2.transform.localPosition.y - ( BottomAdjust + LayoutButtonSize.y ),
			RefButton2.transform.localPosition.z );
		
		// The button height is added only when buttons exist; the frame height is this total plus
		// 110, which replaces the height the base applied while keeping its width.
		if( PopupSettings.NumberOfButtons != EButtonNumber.None )
		{
			nextCenter += LayoutButtonSize.y;
		}
		
		// 合計のサイズ
		RefMessageBaseSprite.height = Mathf.RoundToInt(nextCenter + 110.0f);
	}
	
	public override void Show()
	{
		base.Show();
		// メッセージがあるかどうか
		RefMessageLabel.SetActive( true );
	}

	public void Setup( Settings Settings )
	{
		// 画面表示設定コピー
		PopupSettings = Settings;

		// テキストセットアップ
		TitleLabel.text = PopupSettings.Title;
		MessageLabel.text = PopupSettings.Message;
		// Maps the setting to the NGUI pivot; any other value falls back to Center.
		switch( PopupSettings.MessagePivotType )
		{
			case EPivotType.Left:
				MessageLabel.pivot = UIWidget.Pivot.Left;
				break;
			case EPivotType.Center:
				MessageLabel.pivot = UIWidget.Pivot.Center;
				break;
			case EPivotType.Right:
				MessageLabel.pivot = UIWidget.Pivot.Right;
				break;
			default:
				MessageLabel.pivot = UIWidget.Pivot.Center;
				break;
		}

		// The settings are stored before this call, because base.Setup triggers PerformLayout,
		// which reads this class's PopupSettings.
		base.Setup( Settings );
	}

}
