/*
 * Fills a unit detail screen from whichever detail source is selected: an owned unit instance,
 * with grown stats, equipment and friend status, or a pictorial book base entry. OnStartScene runs
 * both initializers, each of which does nothing when its source is null, then
 * SwitchShotScrollClipRange lays out the special shot name. Static tween-start events on
 * DRGlobalCalculateManager switch the stat labels between separate unit and equipment columns and
 * combined totals, while Update keeps their alpha in step with a shared alpha tween. A long shot
 * name loops through a slow scroll left and a quick slide back in, chained by tween-finished
 * callbacks named by string.
 */
using UnityEngine;

/// <summary>
/// ユニット詳細[全体]
/// </summary>
public class DRUnitDataDetail : MonoBehaviour {
	#region 汎用データ

	/// <summary>必殺技名ウィンドウのスクロールタイプ</summary>
	public enum ShotScrollType {
		/// <summary>通常</summary>
		Normal,
		/// <summary>ロング</summary>
		Long,
	}
	#endregion

	public UITexture						RefUnitIconTexture;//!< @REF @IMAGE ユニット全体画像
	public UISprite							RefUnitLimitBreakSprite;//!< @REF ユニット限界突破アイコン
	public ParameterData					RefUnitParameterData;//!< @REF ユニットのパラメータ情報[ユニット]
	public ParameterData					RefEquipmentParameterData;//!< @REF ユニットのパラメータ情報[装備]
	public UILabel							RefCostLabel;//!< @REF コストラベル
	public Transform						RefShotDataTransform;//!< @REF 必殺技情報
	public UILabel							RefShotNameLabel;//!< @REF 必殺技名ラベル
	public TweenPosition					RefShotNameScrollTweenPosition;//!< @REF 必殺技名ラベルスクロールのTween処理
	public UIPanel							RefShotNamePanel;//!< @REF 必殺技名ラベルのPanel
	public UIButtonMessage					RefShotButtonMessage;//!< @REF 必殺技名ラベルのボタンメッセージ
	public DRUnitDetailShotAllTextWindow	RefCenterShotWindow;//!< @REF 必殺技全文表示ウィンドウ[中央]
	public DRUnitDetailShotAllTextWindow	RefRightShotWindow;//!< @REF 必殺技全文表示ウィンドウ[右]

	#region プライベート変数
	/// <summary>
	/// Set only by InitializePlayerUnitDetail and cleared by OnFinishScene; it gates the equipment
	/// column, the cost suffix and the per-frame alpha sync.
	/// </summary>
	private bool											IsEquipment = false;//!< 装備しているかどうか
	private DRData.DRDataPlayerUnitInstance					PlayerUnitInstanceData;//!< プレイヤーユニットインスタンスデータ
	private DRData.DRDataPlayerUnitBase						PlayerUnitBaseData;//!< プレイヤーユニットベースデータ
	private ShotScrollType									NowShotScrollType = ShotScrollType.Normal;//!< 現在の必殺技スクロールタイプ
	/// <summary>
	/// The RGB components are 0–255 values divided by 255 to fit Unity's 0–1 range; alpha is
	/// supplied separately by ResetLabelColor and the parameter setters.
	/// </summary>
	private Color											DefaultLabelColor = new Color(56.0f / 255.0f, 23.0f / 255.0f, 8.0f / 255.0f);//!< パラメータのデフォルトラベルカラー
	/// <summary>
	/// The initial value matches the Normal case in SwitchShotScrollClipRange. It is copied into
	/// the panel's baseClipRegion every frame, and its z (visible width) is tested against the
	/// label width.
	/// </summary>
	private Vector4											NowShotScrollClipRange = new Vector4(168.0f, 0.0f, 340.0f, 22.0f);//!< 現在の必殺技名スクロールClipRange
	/// <summary>
	/// Position of the shot block in the unit view; the equipment view uses
	/// EquipmentShotDataPosition, 200 units lower.
	/// </summary>
	private Vector3											UnitShotDataPosition = new Vector3(0.0f, -260.0f, 0.0f);//!< ユニットの必殺技情報表示用Position
	private Vector3											EquipmentShotDataPosition = new Vector3(0.0f, -460.0f, 0.0f);//!< 装備品の必殺技情報表示用Position
	#endregion

	#region UnityMethod
	/// <summary>
	/// Runs every frame: the alpha sync comes first, then the clip region is reapplied, so a range
	/// chosen by SwitchShotScrollClipRange reaches the panel on the next Update.
	/// </summary>
	void Update () {
		UpdateUnitDataTween();
		UpdateShotNameScrollClipRange();
	}

	void OnEnable() {
		// The events are reached through the type, so the handlers are removed in OnDisable to
		// stop calls into a disabled component.
		DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingUnitDefaultParameter;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingEquipmentCorrectionParameter;
	}

	void OnDisable() {
		DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingUnitDefaultParameter;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingEquipmentCorrectionParameter;
	}

	#endregion

	#region PublicMthod
	/// <summary>
	/// シーンスタート時処理
	/// </summary>
	private void OnStartScene() {
		// Order matters: both initializers fill the cached data that SetShotName reads inside
		// SwitchShotScrollClipRange. If both sources are set, the pictorial entry runs last and
		// its texture and labels win.
		InitializePlayerUnitDetail();
		InitializePictorialBookUnitDetail();
		// Rewrites the shot label text set by the initializers and decides whether the name
		// scrolls.
		SwitchShotScrollClipRange(ShotScrollType.Normal);
	}

	/// <summary>
	/// シーンストップ時処理
	/// </summary>
	private void OnFinishScene() {
		// Only the equipment flag is cleared; the cached unit data stays until the next
		// OnStartScene overwrites it.
		IsEquipment = false;
	}

	/// <summary>
	/// 必殺技名ラベルのスクロールのClipRangeを切り替える
	/// </summary>
	/// <param name="type">ShotScrollType 必殺技スクロールタイプ</param>
	/// <param name="isEquipmentShot">装備品の必殺技ならばTrue</param>
	public void SwitchShotScrollClipRange( ShotScrollType type, bool isEquipmentShot = false ) {
		// 必殺技の名前取得
		SetShotName( isEquipmentShot );

		// 処理に必要な計算を行う
		NowShotScrollType = type;
		// The tween is stopped, pinned to from = to = (0, 0, -50) and reset, so the label sits at
		// its start before the width check decides whether scrolling restarts.
		RefShotNameScrollTweenPosition.enabled = false;
		RefShotNameScrollTweenPosition.from = new Vector3( 0.0f, 0.0f, -50.0f );
		RefShotNameScrollTweenPosition.to = new Vector3( 0.0f, 0.0f, -50.0f );
		RefShotNameScrollTweenPosition.ResetToBeginning();
		switch ( NowShotScrollType ) {
		case ShotScrollType.Normal:
			// The clip region is (centre x, centre y, width, height). Normal shows 340 units and
			// Long shows 435. The button that opens the full-text window moves to the matching
			// edge and targets the centre or right window.
			NowShotScrollClipRange				= new Vector4(168.0f, 0.0f, 340.0f, 22.0f);
			RefShotButtonMessage.transform.localPosition = new Vector3( 173.0f, 0.0f, -20.0f );
			RefShotButtonMessage.target			= RefCenterShotWindow.gameObject;
			break;
		case ShotScrollType.Long:
			NowShotScrollClipRange				= new Vector4(216.0f, 0.0f, 435.0f, 22.0f);
			RefShotButtonMessage.transform.localPosition = new Vector3( 269.0f, 0.0f, -20.0f );
			RefShotButtonMessage.target			= RefRightShotWindow.gameObject;
			break;
		}

		// 処理に必要な設定を行う
		RefShotDataTransform.localPosition		= isEquipmentShot ? EquipmentShotDataPosition : UnitShotDataPosition;
		RefCenterShotWindow.gameObject.transform.localPosition = isEquipmentShot ?
			                                                     new Vector3(0.0f, -200.0f, 0.0f) : Vector3.zero;
		RefRightShotWindow.gameObject.transform.localPosition = isEquipmentShot ?
			                                                     new Vector3(0.0f, -200.0f, 0.0f) : Vector3.zero;

		// 必殺技の名前描画オブジェクトのサイズから移動を行うかどうかを判定する
		if ( RefShotNameLabel.width >= NowShotScrollClipRange.z ) {
			RefShotButtonMessage.gameObject.SetActive(true);
			// Starts the loop: a slow scroll out, after which FastTweenMoveShotNameLabel slides
			// the label back in.
			SlowTweenMoveShotNameLable();
		}
		else {
			// The tween stays stopped at its pinned start, so a short name does not move.
			RefShotButtonMessage.gameObject.SetActive(false);
		}
	}
	#endregion

	#region BasicMethod
	/// <summary>
	/// プレイヤーユニット詳細の初期化
	/// </summary>
	private void InitializePlayerUnitDetail() {
		// プレイヤーのユニットデータ取得
		PlayerUnitInstanceData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
		// Nothing else is set when no owned unit is selected. Past this point IsEquipment becomes
		// true only for a non-friend unit that has equipment, so a friend's equipment is never
		// shown.
		if ( PlayerUnitInstanceData == null ) { return; }

		// 装備品を身に着けているかどうか判定する
		IsEquipment = PlayerUnitInstanceData.UserEquipment != null &&
			          DRTemporaryGameData.SelectDetailUnitData.IsFriendUnit != true;

		// ユニット詳細シーンのTextureを取得する
		DRUtility.AsyncLoadAssetBundle(
			DRConstant.DetailedAssetBundleType.TexUnitFace,
			PlayerUnitInstanceData.PlayerUnitBase,
			RefUnitIconTexture );

		// 各パラメータのデフォルト設定を行う
		SettingUnitDefaultParameter();

		// 必殺技の取得
		RefShotNameLabel.text = PlayerUnitInstanceData.GunSet != null ?
								PlayerUnitInstanceData.GunSet.Description : Localization.Get("Common_None");

		// 限界突破アイコンの取得
		bool		isOverRank		= false;
		// An OverRank above zero turns the limit-break icon on; the rank and the constant 10 are
		// passed through to DRCommonUIUtility.LimitBreakIcon.
		int			overRank		= 0;
		isOverRank	= PlayerUnitInstanceData != null && PlayerUnitInstanceData.PlayerUnitBase.OverRank > 0;
		overRank	= PlayerUnitInstanceData != null ? PlayerUnitInstanceData.PlayerUnitBase.OverRank : 0;
		DRCommonUIUtility.LimitBreakIcon( RefUnitLimitBreakSprite, isOverRank, overRank, 10 );
	}

	/// <summary>
	/// ユニット詳細図鑑の初期化
	/// </summary>
	private void InitializePictorialBookUnitDetail() {
		// Book entries have no growth or equipment, so the base HP, attack and recovery are shown
		// and the equipment column is blanked.
		PlayerUnitBaseData = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
		if ( PlayerUnitBaseData == null ) { return; }

		// ユニット詳細シーンのTextureを取得する
		DRUtility.AsyncLoadAssetBundle(
			DRConstant.DetailedAssetBundleType.TexUnitFace,
			PlayerUnitBaseData,
			RefUnitIconTexture );
		RefUnitParameterData.HpLabel.text			= PlayerUnitBaseData.HPBase.ToString();
		RefUnitParameterData.AttackPowerLabel.text	= PlayerUnitBaseData.AttackBase.ToString();
		RefUnitParameterData.RecoveryLabel.text		= PlayerUnitBaseData.RecoveryBase.ToString();
		// Clears the equipment column. IsEquipment is not touched here, so it keeps whatever the
		// player path or OnFinishScene left.
		ResetEquipmentParameter();
		RefCostLabel.text							= PlayerUnitBaseData.Cost.ToString();

		// Uses the same fallback as the player path: the localized "Common_None" text when the
		// entry has no gun set.
		RefShotNameLabel.text = PlayerUnitBaseData.GunSet != null ?
								PlayerUnitBaseData.GunSet.Description : Localization.Get("Common_None");

		// 限界突破アイコンの取得
		bool		isOverRank		= false;
		int			overRank		= 0;
		// Same limit-break icon rule as the player path, using the base entry's OverRank.
		isOverRank	= PlayerUnitBaseData != null && PlayerUnitBaseData.OverRank > 0;
		overRank	= PlayerUnitBaseData != null ? PlayerUnitBaseData.OverRank : 0;
		DRCommonUIUtility.LimitBreakIcon( RefUnitLimitBreakSprite, isOverRank, overRank, 10 );
	}

	/// <summary>
	/// 装備品のパラメータを初期化する
	/// </summary>
	private void ResetEquipmentParameter() {
		// Empty text hides the equipment values without deactivating their labels.
		RefEquipmentParameterData.HpLabel.text			= string.Empty;
		RefEquipmentParameterData.AttackPowerLabel.text	= string.Empty;
		RefEquipmentParameterData.RecoveryLabel.text	= string.Empty;
	}

	/// <summary>
	/// ラベルの色を初期化する
	/// </summary>
	private void ResetLabelColor() {
		// Equipped units start at the shared tween alpha, the same value UpdateUnitDataTween keeps
		// applying; all other labels are fully opaque.
		float defaultAlpha = IsEquipment ? DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value : 1.0f;
		Color labelColor = new Color( DefaultLabelColor.r, DefaultLabelColor.g, DefaultLabelColor.b, defaultAlpha );
		RefUnitParameterData.HpLabel.color				= labelColor;
		RefUnitParameterData.AttackPowerLabel.color		= labelColor;
		RefUnitParameterData.RecoveryLabel.color		= labelColor;
		RefEquipmentParameterData.HpLabel.color			= labelColor;
		RefEquipmentParameterData.AttackPowerLabel.color = labelColor;
		RefEquipmentParameterData.RecoveryLabel.color	= labelColor;
	}

	/// <summary>
	/// ユニット画面遷移開始時のパラメーター設定処理
	/// </summary>
	protected void SettingUnitDefaultParameter() {
		// The colour reset runs before the null check, so book views also get the default colour
		// at full alpha when this event handler fires.
		ResetLabelColor();

		// Also an event handler, so it must cope with being raised while no owned unit is
		// selected.
		if ( PlayerUnitInstanceData == null ) { return; }

		// パラメータの初期化
		RefUnitParameterData.HpLabel.text		= PlayerUnitInstanceData.HPWithGrown.ToString();
		RefUnitParameterData.AttackPowerLabel.text = PlayerUnitInstanceData.AttackWithGrown.ToString();
		RefUnitParameterData.RecoveryLabel.text	= PlayerUnitInstanceData.RecoveryWithGrown.ToString();

		// Stays 0 when the unit is unequipped. When equipped it becomes the equipment cost,
		// appended to the cost label as an NGUI colour-tagged suffix: a unit cost of 12 and an
		// equipment cost of 3 give "12[c][FFFF00]+3[-][/c]".
		int		subCost			= 0;
		if ( IsEquipment ) {
			// Stays 0, so each equipment label is built from the equipment's own value and 0. The
			// trailing flags are interpreted by DRCommonUIUtility.SettingCorrectionParameters.
			int nowSubValue = 0;
			Color labelColor = new Color( DefaultLabelColor.r, DefaultLabelColor.g, DefaultLabelColor.b,
			                              DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value );

			// 装備品のパラメータ初期化
			DRCommonUIUtility.SettingCorrectionParameters(
				RefEquipmentParameterData.HpLabel, PlayerUnitInstanceData.UserEquipment.MasterEquipMent.Hp,
				nowSubValue, labelColor, true, true, true, true );
			DRCommonUIUtility.SettingCorrectionParameters(
				RefEquipmentParameterData.AttackPowerLabel, PlayerUnitInstanceData.UserEquipment.MasterEquipMent.Attack,
				nowSubValue, labelColor, true, true, true, true );
			DRCommonUIUtility.SettingCorrectionParameters(
				RefEquipmentParameterData.RecoveryLabel, PlayerUnitInstanceData.UserEquipment.MasterEquipMent.RecoveryCapacity,
				nowSubValue, labelColor, true, true, true, true );

			// コストの取得
			subCost = PlayerUnitInstanceData.UserEquipment.MasterEquipMent.Cost;
		}
		else {
			// Unequipped units show nothing in the equipment column.
			ResetEquipmentParameter();
		}

		// コストの初期値を設定する
		RefCostLabel.text = IsEquipment ? PlayerUnitInstanceData.Cost.ToString() + "[c][FFFF00]+" + subCost.ToString() + "[-][/c]" :
			PlayerUnitInstanceData.Cost.ToString();
	}

	/// <summary>
	/// 装備品補正値の時のパラメーター設定処理
	/// </summary>
	protected void SettingEquipmentCorrectionParameter() {
		// 装備品がない時値を元に戻して終了する
		if ( !IsEquipment ) {
			// Falls back to the separate-column layout, so both tween events give the same display
			// for unequipped units.
			SettingUnitDefaultParameter();
			return;
		}

		// The combined view: the unit column shows HP, Attack and Recovery (passed as both values)
		// instead of the grown values, the cost switches to TotalCost, and the equipment column is
		// emptied.
		Color labelColor = new Color( DefaultLabelColor.r, DefaultLabelColor.g, DefaultLabelColor.b,
		                              DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value );

		// 装備品装着でのパラメータ初期化
		DRCommonUIUtility.SettingCorrectionParameters(
			RefUnitParameterData.HpLabel, PlayerUnitInstanceData.HP, PlayerUnitInstanceData.HP, labelColor, false, false, true, true );
		DRCommonUIUtility.SettingCorrectionParameters(
			RefUnitParameterData.AttackPowerLabel, PlayerUnitInstanceData.Attack, PlayerUnitInstanceData.Attack, labelColor, false, false, true, true );
		DRCommonUIUtility.SettingCorrectionParameters(
			RefUnitParameterData.RecoveryLabel, PlayerUnitInstanceData.Recovery, PlayerUnitInstanceData.Recovery, labelColor, false, false, true, true );

		// コストの取得
		RefCostLabel.text = PlayerUnitInstanceData.TotalCost.ToString();

		// 装備品のパラメータ初期化
		ResetEquipmentParameter();
	}

	/// <summary>
	/// パラメータのアルファ値の切り替え処理
	/// </summary>
	protected virtual void UpdateUnitDataTween() {
		// Unequipped units skip this and keep the alpha set by ResetLabelColor. When equipped, the
		// cost label also follows the shared alpha here, although ResetLabelColor never colours
		// it.
		if ( IsEquipment ) {
			// ユニットパラメータ
			RefUnitParameterData.HpLabel.alpha				= DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			RefUnitParameterData.AttackPowerLabel.alpha		= DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			RefUnitParameterData.RecoveryLabel.alpha		= DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			// コストラベル
			RefCostLabel.alpha								= DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			// 装備品のパラメータ
			RefEquipmentParameterData.HpLabel.alpha			= DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;	
			RefEquipmentParameterData.AttackPowerLabel.alpha= DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			RefEquipmentParameterData.RecoveryLabel.alpha	= DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;	
		}
	}

	/// <summary>
	/// 必殺技名スクロールの処理を確認する
	/// </summary>
	private void CheckShotNameScroll() {
		RefShotNameScrollTweenPosition.ResetToBeginning();
		RefShotNameScrollTweenPosition.from = new Vector3( 0.0f, 0.0f, -50.0f );
		RefShotNameScrollTweenPosition.to = new Vector3( 0.0f, 0.0f, -50.0f );
		RefShotNameScrollTweenPosition.Play(true);
	}

	/// <summary>
	/// 必殺技名ラベルを一定速度で移動させる処理
	/// </summary>
	private void FastTweenMoveShotNameLabel() {
		// The quick return stroke: after 0.5 s the label eases in from x = 545 to 0 over 0.8 s.
		RefShotNameScrollTweenPosition.method = UITweener.Method.EaseInOut;
		RefShotNameScrollTweenPosition.style = UITweener.Style.Once;
		RefShotNameScrollTweenPosition.delay = 0.5f;
		RefShotNameScrollTweenPosition.duration = 0.8f;
		RefShotNameScrollTweenPosition.from = new Vector3( 545.0f, 0.0f, -50.0f );
		RefShotNameScrollTweenPosition.to = new Vector3( 0.0f, 0.0f, -50.0f );
		RefShotNameScrollTweenPosition.eventReceiver = this.gameObject;
		// Chains back to the slow scroll only while the label is at least as wide as the panel's
		// visible width; otherwise the empty callback name ends the loop. The callback is named by
		// string, so renaming SlowTweenMoveShotNameLable breaks the chain.
		RefShotNameScrollTweenPosition.callWhenFinished = RefShotNameLabel.width >= RefShotNamePanel.baseClipRegion.z ?
			"SlowTweenMoveShotNameLable" : string.Empty;
		// Reset before Play so the tween starts over with the new from, to and delay.
		RefShotNameScrollTweenPosition.ResetToBeginning();
		RefShotNameScrollTweenPosition.Play(true);
	}

	/// <summary>
	/// 必殺技名ラベルを遅い速度でループさせて戻す処理
	/// </summary>
	private void SlowTweenMoveShotNameLable() {
		RefShotNameScrollTweenPosition.method = UITweener.Method.Linear;
		RefShotNameScrollTweenPosition.style = UITweener.Style.Once;
		RefShotNameScrollTweenPosition.delay = 3.0f;
		// The duration adds 1 s per 80 units of width to a 9 s base. For example, a 400-wide label
		// takes 9 + 5 = 14 s, after a 3 s pause.
		RefShotNameScrollTweenPosition.duration = 9.0f + RefShotNameLabel.width / 80.0f;
		RefShotNameScrollTweenPosition.from = new Vector3( 0.0f, 0.0f, -50.0f );
		// Moves the label left by its own width plus 20.
		RefShotNameScrollTweenPosition.to = new Vector3( -RefShotNameLabel.width - 20.0f, 0.0f, -50.0f );
		RefShotNameScrollTweenPosition.eventReceiver = this.gameObject;
		// Always chains to the fast slide, which then decides whether the loop continues.
		RefShotNameScrollTweenPosition.callWhenFinished = "FastTweenMoveShotNameLabel";
		RefShotNameScrollTweenPosition.ResetToBeginning();
		RefShotNameScrollTweenPosition.Play(true);
	}

	/// <summary>
	/// 必殺技名スクロールのClipRangeを更新する
	/// </summary>
	private void UpdateShotNameScrollClipRange() {
		// Reapplied every frame, so it overrides any other change to the panel's clip region.
		RefShotNamePanel.baseClipRegion = NowShotScrollClipRange;
	}

	/// <summary>
	/// 必殺技の名前を設定する
	/// </summary>
	/// <param name="isEquipmentShot">装備品の必殺技ならばtrue</param>
	private void SetShotName( bool isEquipmentShot ) {
		DRData.DRDataGunSet gunSetData = null;

		// 装備品表示の場合装備品に依存する表示をする
		string setName = isEquipmentShot ? Localization.Get("Common_NoChange") : Localization.Get("Common_None");
		// Equipment view of an owned unit: shows the equipment's gun set, the "Common_NoChange"
		// text when the equipment has none, or an empty label when there is no equipment.
		if ( isEquipmentShot && PlayerUnitInstanceData != null ) {
			gunSetData = PlayerUnitInstanceData.UserEquipment != null ? PlayerUnitInstanceData.UserEquipment.MasterEquipMent.GunSet : null;
			if ( PlayerUnitInstanceData.UserEquipment == null ) {
				setName = string.Empty;
			}
		}
		else if ( isEquipmentShot && PlayerUnitBaseData != null ) {
			// Equipment view of a book entry always shows an empty label.
			setName = string.Empty;
		}
		else if ( PlayerUnitInstanceData != null ) {
			// Unit view: uses the unit's own gun set, falling back to "Common_None". An owned unit
			// is checked before a book entry, so it wins if both are set.
			gunSetData = PlayerUnitInstanceData.GunSet;
		}
		else if ( PlayerUnitBaseData != null ) {
			gunSetData = PlayerUnitBaseData.GunSet;
		}

		// ガンセット名から名前を取得する
		RefShotNameLabel.text = gunSetData != null ? gunSetData.Description : setName;

		// 必殺技全文ウィンドウの命名
		RefCenterShotWindow.SetShotNameAllText( RefShotNameLabel.text );
		// Both full-text windows receive the same text, whichever one the button targets.
		RefRightShotWindow.SetShotNameAllText( RefShotNameLabel.text );
	}
	#endregion

	#region 内部クラス
	/// <summary>
	/// パラメータのデータ
	/// </summary>
	[System.Serializable]
	public class ParameterData {
		/// <summary>
		/// Serializable, so the unit and equipment columns can be wired in the inspector with the
		/// same three-label shape.
		/// </summary>
		public UILabel	HpLabel;//!< HPラベル
		public UILabel	AttackPowerLabel;//!< 攻撃力ラベル
		public UILabel	RecoveryLabel;//!< 回復力ラベル
	}
	#endregion
}
