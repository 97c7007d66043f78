using UnityEngine;

/// <summary>
/// オリジナルなポップアップ.
/// </summary>
public class DRPopUpOriginalBox : DRCommonPopUpUIBase
{
	/// <summary>
	/// サイズ調整用.
	/// </summary>
	public GameObject RefAttachUIRoot;

	/// <summary>
	/// ポップアップの設定.
	/// </summary>
	private Settings PopupSettings;

	/// <summary>
	/// 設定クラス.
	/// </summary>
	public class Settings : DRCommonPopUpUIBase.Settings
	{
		/// <summary>
		/// ポップアップに表示するパネル.
		/// </summary>
		public UIPanel Panel;

		/// <summary>
		/// パネル破棄するかどうか.
		/// </summary>
		public bool DestroyPanelOnClose = true;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public Settings()
		{
		}

		/// <summary>
		/// 設定に使用するコンストラクタ.
		/// </summary>
		/// <param name="original">値を設定したい設定クラス</param>
		public Settings(Settings original)
			: base(original)
		{
			this.Panel = original.Panel;
			this.DestroyPanelOnClose = original.DestroyPanelOnClose;
		}

		/// <summary>
		/// クローン.
		/// </summary>
		/// <returns></returns>
		public override DRCommonPopUpUIBase.Settings Clone()
		{
			return new Settings(this);
		}
	}

	/// <summary>
	/// Awake.
	/// </summary>
	private void Awake()
	{
		// 親クラスのAwakeを呼ぶ.
		this.PopUpAwake();
	}

	/// <summary>
	/// Awake.
	/// </summary>
	protected override void PopUpAwake()
	{
		base.PopUpAwake();
	}

	/// <summary>
	/// 各パーツのサイズ調整後のレイアウト処理.
	/// </summary>
	protected override void PerformLayout()
	{
		// UIPanelのサイズによってポップアップのサイズを調整する.
		this.LayoutSizePanel();

		// 親クラスのレイアウトを呼び出す.
		base.PerformLayout();
	}

	/// <summary>
	/// UIPanelのサイズによってポップアップのサイズを調整する.
	/// </summary>
	protected void LayoutSizePanel()
	{
		// アクティブにしないとサイズ計算が動かない.
		this.RefRootAll.SetActive(true);
		// NGUI does not measure widgets under inactive objects, so the whole chain is turned on
		// before measuring.
		this.RefRootContents.SetActive(true);
		this.RefAttachUIRoot.SetActive(true);
		this.PopupSettings.Panel.gameObject.SetActive(true);

		// Panelのサイズを取得した後、ポップアップをサイズ調整する.
		Bounds panelBound = NGUIMath.CalculateRelativeWidgetBounds(this.PopupSettings.Panel.transform);
		Vector3 panelSize = panelBound.size;

		// 元に戻す.
		this.RefAttachUIRoot.SetActive(false);
		this.RefRootContents.SetActive(false);
		this.RefRootAll.SetActive(false);

		// PanelのサイズをUIの最小サイズにする.
		this.PopupSize = panelSize;

		// PanelをUI上のポジションに設定する.
		Vector3 contentsLocalPosition = this.RefAttachUIRoot.transform.localPosition;
		// Location sets only x and y; the current z of the attach root is kept.
		contentsLocalPosition.x = this.PopupSettings.Location.x;
		contentsLocalPosition.y = this.PopupSettings.Location.y;

		if (this.PopupSettings.CenterPanel == true)
		{
			// Subtracting the bounds centre moves the panel's visual middle onto Location; for
			// example, a center of (10, -4) and Location (0, 5) give (-10, 9).
			contentsLocalPosition.x -= panelBound.center.x;
			contentsLocalPosition.y -= panelBound.center.y;

			// The new position is only written when CenterPanel is set, so without it Location has
			// no effect here.
			this.RefAttachUIRoot.transform.localPosition = contentsLocalPosition;
		}
	}

	/// <summary>
	/// 完全に閉じた時のコールバック.
	/// 表から見えない&操作不能になったとき.
	/// </summary>
	protected override void CompleteClose()
	{
		// 親クラスの処理.
		base.CompleteClose();

		// UIから削除.
		this.PopupSettings.Panel.transform.parent = null;
		if (this.PopupSettings.DestroyPanelOnClose == true)
		{
			Object.Destroy(this.PopupSettings.Panel.gameObject);
		}

		this.PopupSettings.Panel = null;
	}

	/// <summary>
	/// 表示する.
	/// </summary>
	public override void Show()
	{
		// 親クラスの呼出.
		base.Show();

		// アクティブにする.
		this.RefAttachUIRoot.SetActive(true);
		this.PopupSettings.Panel.gameObject.SetActive(true);
	}

	/// <summary>
	/// 設定処理.
	/// </summary>
	/// <param name="Settings">設定.</param>
	public void Setup(Settings Settings)
	{
		// 設定を保持.
		this.PopupSettings = Settings;

		// 表示するパネルの親要素の設定.
		this.PopupSettings.Panel.transform.parent = this.RefAttachUIRoot.transform;
		// The panel is reset under the attach root before base Setup runs, because PerformLayout
		// measures it in that place.
		this.PopupSettings.Panel.transform.localPosition = Vector3.zero;
		this.PopupSettings.Panel.transform.localScale = Vector3.one;

		// 基底クラスの設定.
		base.Setup(Settings);
	}

	/// <summary>
	/// ポップアップの深度設定.
	/// </summary>
	/// <param name="depth">深度</param>
	public void SetPanelDepth(int depth)
	{
		this.PopupSettings.Panel.depth = depth;
		// Refresh makes NGUI rebuild with the new depth right away.
		this.PopupSettings.Panel.Refresh();
	}
}
