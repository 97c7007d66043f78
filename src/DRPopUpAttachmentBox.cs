/*
 * A popup frame that hosts a UIPanel supplied by the caller. Setup moves the panel under
 * RefAttachUIRoot before the shared setup runs layout. LayoutPanel measures the panel's widget
 * bounds and sizes the frame from them plus padding and margins, or from SizeOverride, then widens
 * and heightens it for the buttons. LayoutButtons substitutes the settings' button padding. At the
 * end of a hide, the panel is detached and, if DestroyPanelOnClose is set, destroyed.
 */
using UnityEngine;

public class DRPopUpAttachmentBox : DRCommonPopUpFrameBase
{
	public class Settings : DRCommonPopUpFrameBase.Settings
	{
		/// <summary>
		/// ポップアップに追加するパネル
		/// </summary>
		public UIPanel Panel = null;
		
		/// <summary>
		/// パネルの余白
		/// </summary>
		public Vector4 PanelPadding = new Vector4( 10.0f, 10.0f, 10.0f, 10.0f );

		/// <summary>
		/// ボタンの余白
		/// </summary>
		public Vector4 ButtonPadding = new Vector4( 20.0f, 0.0f, 20.0f, 28.0f );

		/// <summary>
		/// X方向のコンテンツセンタリング.
		/// </summary>
		public bool CenterX = false;

		/// <summary>
		/// A non-zero value replaces the measured size; zero, the default, sizes the frame from the
		/// panel's bounds.
		/// </summary>
		public Vector2 SizeOverride = Vector2.zero;

		/// <summary>
		/// クローズ時にアタッチパネルを解放するか
		/// </summary>
		public bool DestroyPanelOnClose = true;

		// クローン
		public override DRCommonPopUpUIBase.Settings Clone()
		{
			return new Settings(this);
		}

		// 標準コンストラクタ（何もしない）
		public Settings()
		{
		}
		
		// オブジェクトコピーコンストラクタ (直近選択された親クラスを呼出し)
		public Settings( Settings original ) : base(original)
		{
			Panel = original.Panel;
			SizeOverride = original.SizeOverride;
			DestroyPanelOnClose = original.DestroyPanelOnClose;
			PanelPadding = original.PanelPadding;
			ButtonPadding = original.ButtonPadding;
			CenterX = original.CenterX;
		}
	}
	
	public GameObject RefAttachUIRoot = null;
	
	private Settings PopupSettings = null;
	/// <summary>
	/// An extra fixed gap around the panel, added on top of the settings' PanelPadding.
	/// </summary>
	public Vector4 LayoutPanelMargin = new Vector4( 2.0f, 2.0f, 2.0f, 2.0f );
	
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
	}
	
	protected override void PerformLayout()
	{
		base.PerformLayout();
	}
	
	protected override void LayoutPanel()
	{
		// The hierarchy is switched on for the bounds measurement and switched off right after, so
		// the popup stays hidden until Show.
		RefRootAll.SetActive( true );
		RefRootContents.SetActive( true );
		RefAttachUIRoot.SetActive( true );
		PopupSettings.Panel.gameObject.SetActive( true );
		
		// アタッチする画面の大きさをもとに、画面枠のサイズと位置関係を計算する
		Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(PopupSettings.Panel.transform);
		Vector3 attachedSize = bound.size;
		
		RefAttachUIRoot.SetActive( false );
		RefRootContents.SetActive( false );
		RefRootAll.SetActive( false );
		
		// コンテンツの大きさを取得する
		if( PopupSettings.SizeOverride == Vector2.zero )
		{
			// For example, a panel 300×200 with the default 10 padding and 2 margin on each side
			// gives a frame of 300 + 10 + 10 + 2 + 2 = 324 by 224.
			PopupSize = attachedSize;
			// アタッチされたベースフレームのサイズを計算する
			// 余白を使用して計算する
			PopupSize.x += PopupSettings.PanelPadding.x + PopupSettings.PanelPadding.z + LayoutPanelMargin.x + LayoutPanelMargin.z;
			PopupSize.y += PopupSettings.PanelPadding.y + PopupSettings.PanelPadding.w + LayoutPanelMargin.y + LayoutPanelMargin.w;
		}
		else
		{
			PopupSize = PopupSettings.SizeOverride;
			if( PopupSettings.CenterX )
			{
				// With an override and CenterX, the leftover width is split evenly into left and
				// right padding and written back into the settings object; for example, an
				// override 400 wide with a 300-wide panel leaves 96, so 48 per side.
				float padding = PopupSize.x - attachedSize.x - LayoutPanelMargin.x - LayoutPanelMargin.z;
				
				PopupSettings.PanelPadding.x = padding / 2.0f;
				PopupSettings.PanelPadding.z = padding / 2.0f;
			}
		}
		// 配置位置
		Vector3 pos = RefAttachUIRoot.transform.localPosition;
		// アタッチ画面の中心位置が変わる場合は追加で調整
		if( PopupSettings.CenterPanel )
		{
			// CenterPanel starts from the negated bounds centre, so the content's centre sits on
			// the attach root's origin.
			pos.x = -bound.center.x;
			pos.y = -bound.center.y;
		}
		
		if( PopupSettings.NumberOfButtons != EButtonNumber.None )
		{
			if( PopupSettings.SizeOverride == Vector2.zero )
			{
				// コンテンツサイズにボタンの領域を足す
				PopupSize.y += PopupSettings.ButtonPadding.y + PopupSettings.ButtonPadding.w + LayoutButtonSize.y;
			}
			// ボタンの余白に合わせた再配置
			pos.x += ( attachedSize.x / 2.0f - PopupSize.x / 2.0f + PopupSettings.PanelPadding.x + LayoutPanelMargin.x );
			pos.y += ( PopupSize.y / 2.0f - attachedSize.y / 2.0f - PopupSettings.PanelPadding.y - LayoutPanelMargin.y );
			
			// 通常ならＸは0になる
			
			// ボタンの数によってフレームの幅を広げる
			float buttonAreaX = LayoutButtonSize.x + PopupSettings.ButtonPadding.x + PopupSettings.ButtonPadding.z;
			float totalButtonAreaX = 0.0f;
			
			switch( PopupSettings.NumberOfButtons )
			{
				case EButtonNumber.One:	// 一つボタン配置
					totalButtonAreaX = buttonAreaX;
					break;
				case EButtonNumber.Two:	// 二つボタン配置
					totalButtonAreaX = 2.0f * buttonAreaX;
					break;
			}

			// 横のサイズで、押しタイトルの大きいほうを使用する
			if( PopupSettings.SizeOverride == Vector2.zero )
			{
				PopupSize.x = Mathf.Max( PopupSize.x, totalButtonAreaX );
			}
		}
		else
		{
			// ボタンの余白に合わせた再配置
			pos.x += ( attachedSize.x / 2.0f - PopupSize.x / 2.0f + PopupSettings.PanelPadding.x + LayoutPanelMargin.x );
			pos.y += ( PopupSize.y / 2.0f - attachedSize.y / 2.0f - PopupSettings.PanelPadding.y - LayoutPanelMargin.y );
		}
		
		RefAttachUIRoot.transform.localPosition = pos;
		
		// ポップアップフレームの大きさを変更する
		LayoutFrame( PopupSize );
	}
	
	protected override void LayoutButtons()
	{
		// ボタンパディングを変更してから再配置
		LayoutButtonPadding = PopupSettings.ButtonPadding;
		
		base.LayoutButtons();
	}
	
	/// <summary>
	/// Runs at the end of HideOnly, not Close. The panel is detached before the base deactivates
	/// the root, and the reference is cleared either way, so a new Setup is needed before the popup
	/// is shown again.
	/// </summary>
	protected override void CompleteHide()
	{
		// 親の削除
		PopupSettings.Panel.transform.parent = null;
		
		if( PopupSettings.DestroyPanelOnClose == true )
		{
			// 一発きり用ならコンポーネントを破棄
			Destroy( PopupSettings.Panel.gameObject );
		}
		//ダイレクトに紐づけられたオブジェクトを削除
		PopupSettings.Panel = null;
		
		base.CompleteHide();
	}
	
	public override void Show()
	{
		base.Show();
		// アタッチパネルを表示する
		RefAttachUIRoot.SetActive( true );
		// Activates the attach root and the panel object itself, both left off by LayoutPanel.
		PopupSettings.Panel.gameObject.SetActive( true );
	}
	
	public void Setup( Settings Settings )
	{
		// 画面表示設定コピー
		PopupSettings = Settings;
		
		// Reparents the panel under the attach root with a zero offset and unit scale, so its
		// bounds measure in the root's space.
		PopupSettings.Panel.transform.parent = RefAttachUIRoot.transform;
		PopupSettings.Panel.transform.localPosition = Vector3.zero;
		PopupSettings.Panel.transform.localScale = Vector3.one;
		
		// 共通
		base.Setup( Settings );
	}
	
	/// <summary>
	/// Requires a panel from Setup; the new depth changes the panel's draw order, and Refresh
	/// applies it.
	/// </summary>
	public void SetPanelDepth( int depth )
	{
		PopupSettings.Panel.depth = depth;
		PopupSettings.Panel.Refresh();
	}
}
