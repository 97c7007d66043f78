/*
 * Drives the arousal ability strip on the unit detail screen. On scene start it copies the ability
 * list of the selected owned unit or book entry into fixed icon slots, locking each by limit-break
 * rank, and hides the detail window. A clicked icon calls SwitchArousalAbilityWindow, which fills
 * the panel matching the ability type and scales the window open; the close button scales it shut.
 * IsTweenWindow blocks both open and close while a scale tween runs, and the finish callbacks,
 * named by string, clear it. RefreshWindowArrow keeps at most one arrow under the icons visible.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユニット詳細画面 - 解放アビリティ管理クラス
/// </summary>
public class DRUnitDetailArousalAbilityManager : MonoBehaviour {

	#region クラス
	/// <summary>
	/// 解放アビリティの一通りのデータ
	/// </summary>
	[System.Serializable]
	public class ArousalAbilityData {
		/// <summary>
		/// Pairs one icon slot with the arrow shown under it; a slot's position in the list is the
		/// icon index used by RefreshWindowArrow.
		/// </summary>
		public DRUnitDetailArousalAbilityData					 AbilityIconData;//!< 解放アビリティのアイコンデータ
		public GameObject										 WindowArrowObj;//!< ウィンドウ矢印のオブジェクト
	}

	#region サブクラス
	/// <summary>
	/// [上限レベル上昇]ウィンドウデータ
	/// </summary>
	[System.Serializable]
	public class UpperLimitLevelAbilityWindowData {
		/// <summary>
		/// Each window data class starts with DataObj, the panel root that
		/// SettingArousalAbilityData shows or hides by ability type.
		/// </summary>
		public GameObject										DataObj; //!< オブジェクト
		public UISprite											LockStatusIconSprite;//!< @REF 解除/未解除の確認アイコンスプライト
		public UILabel											AbilityTypeLabel;//!< @REF 解放アビリティのタイプタイトル
		public UILabel											LevelLabel;//!< @REF 解放アビリティによって増えるユニットの上限レベル
	}

	/// <summary>
	/// [アクティブスキル]ウィンドウデータ
	/// </summary>
	[System.Serializable]
	public class ActiveSkillAbilityWindowData {
		public GameObject										DataObj; //!< オブジェクト
		public UISprite 										LockStatusIconSprite; //!< @REF 解除/未解除の確認アイコンスプライト
		public UILabel											AbilityTypeLabel;//!< @REF 解放アビリティのタイプタイトル
		public UILabel											SkillNameLabel;//!< @REF アクティかスキルの名前表示
		public UILabel											SkillDescriptionLabel;//!< @REF アクティブスキルの説明分
		public UILabel											SkillLevelLabel;//!< @REF 解放されるアクティブスキルのレベル
		public UILabel											SkillResourceLabel;//!< @REF アクティブスキルの属性
	}

	/// <summary>
	/// [リーダースキル]ウィンドウデータ
	/// </summary>
	[System.Serializable]
	public class LeaderSkillAbilityWindowData {
		public GameObject										DataObj; //!< オブジェクト
		public UISprite											LockStatusIconSprite; //!< @REF 解除/未解除の確認アイコンスプライト
		public UILabel											AbilityTypeLabel;//!< @REF 解放アビリティのタイプタイトル
		public UILabel											SkillNameLabel;//!< @REF リーダースキルの名前表示
		public UILabel											SkillDescriptionLabel;//!< @REF リーダースキルの説明分
	}

	/// <summary>
	/// [サポートスキル]ウィンドウデータ
	/// </summary>
	[System.Serializable]
	public class SupportSkillAbilityWindowData {
		public GameObject										DataObj; //!< オブジェクト
		public UISprite											LockStatusIconSprite; //!< @REF 解除/未解除の確認アイコンスプライト
		public UILabel											AbilityTypeLabel;//!< @REF 解放アビリティのタイプタイトル
		public UILabel											SkillNameLabel;//!< @REF サポートスキルの名前表示
		public UILabel											SkillDescriptionLabel;//!< @REF サポートスキルの説明分
	}
	#endregion // サブクラス
	#endregion // クラス

	#region SerializeField
	[SerializeField] GameObject									RefCloseButtonObj;//!< @REF 解除アビリティウィンドウページを閉じるためのオブジェクト
	[SerializeField] TweenScale									RefWindowTweenScale;//!< @REF 解除アビリティウィンドウページのTween処理
	[SerializeField] UpperLimitLevelAbilityWindowData			RefUpperLimitLevelData;//!< @REF [上限レベル上昇]ウィンドウデータ
	[SerializeField] ActiveSkillAbilityWindowData				RefActiveSkillData;//!< @REF [アクティブスキル]ウィンドウデータ
	[SerializeField] LeaderSkillAbilityWindowData				RefLeaderSkillData;//!< @REF [リーダースキル]ウィンドウデータ
	[SerializeField] SupportSkillAbilityWindowData				RefSupportSkillData;//!< @REF [サポートスキル]ウィンドウデータ
	/// <summary>
	/// Slot order decides placement, because abilities fill the last slots (see
	/// SettingArousalAbility).
	/// </summary>
	[SerializeField] List<ArousalAbilityData>					RefArousalAbilityDataList = new List<ArousalAbilityData>();//!< 解除アビリティのデータリスト
	#endregion

	#region Privateメンバ変数
	private bool												IsOpenWindow = false;//!< ウィンドウが開かれているならばtrue
	/// <summary>
	/// While true, open and close requests are ignored; only the tween finish callbacks and
	/// OnStartScene clear it.
	/// </summary>
	private bool												IsTweenWindow = false;//!< 現在ウィンドウがTween処理されていればtrue
	private float												ArousalAbilityHeightInterval = 58.0f;//!< 解除アビリティアイコンの有効配置時の高さの間隔
	private DRData.DRDataArousalAbility							NowSelectArousalAbilityData;//!< 現在選択されている解放アビリティデータ
	private List<DRData.DRDataArousalAbility>					ArousalAbilityList = new List<DRData.DRDataArousalAbility>();//!< 解放アビリティのリスト
	#endregion

	#region PublicMethod
	#region Begin - End
	private void OnStartScene() {
		IsOpenWindow = false;
		IsTweenWindow = false;
		RefWindowTweenScale.gameObject.SetActive(false);
		RefWindowTweenScale.ResetToBeginning();
		RefCloseButtonObj.SetActive(false);
		// Force-disable hides every arrow; the index 0 has no effect in that mode.
		RefreshWindowArrow( 0, true );

		// Both initializers run, and each returns early when its source is null; if both sources
		// are set, the book entry runs last and wins.
		InitializePlayerUnitDetail();
		InitializePictorialBookUnitDetail();
	}
	#endregion

	public void OnWindowCloseButtonClick() {
		// A close request during any tween, including an open still in progress, is ignored.
		if ( IsTweenWindow ) { return; }
		IsTweenWindow = true;
		// Scales from one to zero; OnFinishedWindowCloseTween then hides the window and the close
		// button.
		DRCommonUIUtility.PlayTweenScale( RefWindowTweenScale, Vector3.one, Vector3.zero, this.gameObject, "OnFinishedWindowCloseTween");
	}

	/// <summary>
	/// 解放アビリティウィンドウの切り替え
	/// </summary>
	/// <param name="selectArousalAbility">選択された解放アビリティのデータ</param>
	/// <param name="isLock">ロックされていればtrue</param>
	public void SwitchArousalAbilityWindow( DRData.DRDataArousalAbility selectArousalAbility, bool isLock ) {
		if ( IsTweenWindow ) { return; }
		if ( !RefCloseButtonObj.activeSelf ) {
			RefCloseButtonObj.SetActive( true );
		}
		if ( !RefWindowTweenScale.gameObject.activeSelf ) {
			RefWindowTweenScale.gameObject.SetActive( true );
		}
		NowSelectArousalAbilityData = selectArousalAbility;
		SettingArousalAbilityData( isLock );

		// When the window is already open, the content is swapped in place without a tween, and
		// the open finish handler is called directly to keep IsTweenWindow false.
		if ( IsOpenWindow ) {
			OnFinishedWindowOpenTween();
			return;
		}

		IsOpenWindow = true;
		IsTweenWindow = true;
		// Scales from zero to one; input is unblocked by OnFinishedWindowOpenTween when the tween
		// ends.
		DRCommonUIUtility.PlayTweenScale( RefWindowTweenScale, Vector3.zero, Vector3.one, this.gameObject, "OnFinishedWindowOpenTween");
	}
	#endregion

	#region BusicMethod
	/// <summary>
	/// [プレイヤーユニットデータ](ユニット詳細)の初期化
	/// </summary>
	private void InitializePlayerUnitDetail() {
		// プレイヤーのユニットデータ取得
		DRData.DRDataPlayerUnitInstance playerUnitInstanceData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
		if ( playerUnitInstanceData == null ) { return; }

		ArousalAbilityList.Clear();
		// The List constructor copies the unit base's abilities into a new list, so this list can
		// be changed without touching the source collection.
		ArousalAbilityList = new List<DRData.DRDataArousalAbility>( playerUnitInstanceData.PlayerUnitBase.ArousalAbilities );

		// 各アビリティの有効化
		SettingArousalAbility( playerUnitInstanceData.PlayerUnitBase.OverRank );
	}

	/// <summary>
	/// [プレイヤーユニットデータ](ユニット詳細-図鑑)の初期化
	/// </summary>
	private void InitializePictorialBookUnitDetail() {
		DRData.DRDataPlayerUnitBase playerUnitBaseData = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
		if ( playerUnitBaseData == null ) { return; }

		ArousalAbilityList.Clear();
		ArousalAbilityList = new List<DRData.DRDataArousalAbility>( playerUnitBaseData.ArousalAbilities );

		// 各アビリティの有効化
		SettingArousalAbility( playerUnitBaseData.OverRank );
	}

	/// <summary>
	/// ユニットの解除アビリティの有効化
	/// </summary>
	/// <param name="nowUnitOverRank">現在のユニットの限界突破段階</param>
	private void SettingArousalAbility( int nowUnitOverRank ) {
		// n is the number of leading slots left empty, so the abilities land in the last slots.
		// For example, 5 slots and 3 abilities give n = 2: slots 0–1 are hidden and slots 2–4 get
		// abilities 0–2. With more abilities than slots, n is negative and only as many abilities
		// as there are slots are shown.
		int n = RefArousalAbilityDataList.Count - ArousalAbilityList.Count;
		// An empty ability list hides every slot.
		bool isZero = ArousalAbilityList.Count <= 0;
		int abilityIndex = 0;

		for ( int i = 0 ; i < RefArousalAbilityDataList.Count ; i++ ) {
			if ( i < n || isZero ) {
				RefArousalAbilityDataList[i].AbilityIconData.gameObject.SetActive(false);
			}
			else if ( abilityIndex > ArousalAbilityList.Count - 1 ) {
				// Hides any slot left without an ability.
				RefArousalAbilityDataList[i].AbilityIconData.gameObject.SetActive(false);
			}
			else {
				// Locked when the unit has no limit break or is below the ability's required
				// OverRank. Rank 2 unlocks abilities needing 1 or 2 but not 3, and rank 0 locks
				// every ability, even one requiring 0.
				RefArousalAbilityDataList[i].AbilityIconData.gameObject.SetActive(true);
				// 限界突破段階が0か、指定している限界突破段階に達していなければロックされている
				bool isLock = nowUnitOverRank == 0 || nowUnitOverRank < ArousalAbilityList[abilityIndex].OverRank;
				// The slot index i, not abilityIndex, becomes the icon index, matching
				// RefreshWindowArrow's loop over the same slot list.
				RefArousalAbilityDataList[i].AbilityIconData.Initialize
					( this, i, ArousalAbilityList[abilityIndex], isLock );
				abilityIndex++;
			}
		}
	}

	/// <summary>
	/// ウィンドウ切り替え用Tween終了時
	/// </summary>
	private void OnFinishedWindowOpenTween() {
		// Only clears the guard; IsOpenWindow was already set when the tween started.
		IsTweenWindow = false;
	}

	/// <summary>
	/// ウィンドウ閉鎖用Tween終了時
	/// </summary>
	private void OnFinishedWindowCloseTween() {
		// Resets both flags and hides the window and the close button, returning to the state
		// OnStartScene sets up.
		IsTweenWindow = false;
		IsOpenWindow = false;
		RefCloseButtonObj.SetActive( false );
		RefWindowTweenScale.gameObject.SetActive( false );
	}

	/// <summary>
	/// 解放アビリティウィンドウにデータを設定する
	/// </summary>
	/// <param name="isLock">bool ロックされているならばtrue</param>
	private void SettingArousalAbilityData( bool isLock ) {
		// 有効化
		if ( NowSelectArousalAbilityData == null ) { return; }
		// Each panel is shown only when the type matches, so a type not listed here leaves all
		// four hidden and the switch below fills nothing. A null selection returns above and
		// leaves the panels as they were.
		RefUpperLimitLevelData.DataObj.SetActive( NowSelectArousalAbilityData.Type == DRData.EArousalAbilityType.UpperLimitLevel );
		RefActiveSkillData.DataObj.SetActive( NowSelectArousalAbilityData.Type == DRData.EArousalAbilityType.ActiveSkill );
		RefLeaderSkillData.DataObj.SetActive( NowSelectArousalAbilityData.Type == DRData.EArousalAbilityType.LeaderSkill );
		RefSupportSkillData.DataObj.SetActive( NowSelectArousalAbilityData.Type == DRData.EArousalAbilityType.SupportSkill );

		// 設定
		switch ( NowSelectArousalAbilityData.Type ) {
		case DRData.EArousalAbilityType.UpperLimitLevel:
			SettingUpperLimitLevelData( isLock );
			break;
		case DRData.EArousalAbilityType.ActiveSkill:
			SettingActiveSkillData( isLock );
			break;
		case DRData.EArousalAbilityType.LeaderSkill:
			SettingLeaderSkillData( isLock );
			break;
		case DRData.EArousalAbilityType.SupportSkill:
			SettingSupportSkillData( isLock );
			break;
		}
	}

	/// <summary>
	/// [上限レベル上昇]解放アビリティデータの設定
	/// </summary>
	/// <param name="isLock">bool ロックされているならばtrue</param>
	private void SettingUpperLimitLevelData( bool isLock ) {
		RefUpperLimitLevelData.AbilityTypeLabel.text = NowSelectArousalAbilityData.Title;
		string statusName = string.Empty;
		if ( isLock ) {
			// The lock badge sprite has a separate name when CurrentLang is "th"; only this panel
			// uses that variant, and the other three always use the plain names.
			statusName = GARVONO.JALMEVIODataObject.CurrentLang == "th" ? "Card_Arousal_Txt_Lock_th" : "Card_Arousal_Txt_Lock";
		}
		else {
			statusName = GARVONO.JALMEVIODataObject.CurrentLang == "th" ? "Card_Arousal_Txt_UnLock_th" : "Card_Arousal_Txt_UnLock";
		}
		RefUpperLimitLevelData.LockStatusIconSprite.spriteName = statusName;
		// MakePixelPerfect resizes the widget to the pixel size of the sprite just chosen.
		RefUpperLimitLevelData.LockStatusIconSprite.MakePixelPerfect();
		// The level is inserted into the localized "Common_Upper_Limit_Level" format string.
		RefUpperLimitLevelData.LevelLabel.text = Localization.Format( "Common_Upper_Limit_Level", NowSelectArousalAbilityData.Level.ToString() );
	}

	/// <summary>
	/// [アクティブスキル]解放アビリティデータの設定
	/// </summary>
	/// <param name="isLock">bool ロックされているならばtrue</param>
	private void SettingActiveSkillData( bool isLock ) {
		RefActiveSkillData.AbilityTypeLabel.text = NowSelectArousalAbilityData.Title;
		RefActiveSkillData.LockStatusIconSprite.spriteName = isLock ? "Card_Arousal_Txt_Lock" : "Card_Arousal_Txt_UnLock";
		RefActiveSkillData.LockStatusIconSprite.MakePixelPerfect();
		RefActiveSkillData.SkillNameLabel.text = NowSelectArousalAbilityData.ActiveSkill.Name;
		// The data stores line breaks as a literal backslash-n, which is replaced here with real
		// newlines; the leader and support panels do the same.
		RefActiveSkillData.SkillDescriptionLabel.text = NowSelectArousalAbilityData.ActiveSkill.Description.Replace( "\\n", "\n" );
		RefActiveSkillData.SkillLevelLabel.text = NowSelectArousalAbilityData.ActiveSkill.MaxSkillLevel.ToString();
		// The gauge requirement is nullable, and "0" is shown when it has no value.
		RefActiveSkillData.SkillResourceLabel.text = NowSelectArousalAbilityData.ActiveSkill.GaugeRequired.HasValue ?
			NowSelectArousalAbilityData.ActiveSkill.GaugeRequired.Value.ToString() : "0";
	}

	/// <summary>
	/// [リーダースキル]解放アビリティデータの設定
	/// </summary>
	/// <param name="isLock">bool ロックされているならばtrue</param>
	private void SettingLeaderSkillData( bool isLock ) {
		RefLeaderSkillData.AbilityTypeLabel.text = NowSelectArousalAbilityData.Title;
		RefLeaderSkillData.LockStatusIconSprite.spriteName = isLock ? "Card_Arousal_Txt_Lock" : "Card_Arousal_Txt_UnLock";
		RefLeaderSkillData.LockStatusIconSprite.MakePixelPerfect();
		RefLeaderSkillData.SkillNameLabel.text = NowSelectArousalAbilityData.LeaderSkill.Name;
		RefLeaderSkillData.SkillDescriptionLabel.text = NowSelectArousalAbilityData.LeaderSkill.Description.Replace( "\\n", "\n" );
	}

	/// <summary>
	/// [サポートスキル]解放アビリティデータの設定
	/// </summary>
	/// <param name="isLock">bool ロックされているならばtrue</param>
	private void SettingSupportSkillData( bool isLock ) {
		RefSupportSkillData.AbilityTypeLabel.text = NowSelectArousalAbilityData.Title;
		RefSupportSkillData.LockStatusIconSprite.spriteName = isLock ? "Card_Arousal_Txt_Lock" : "Card_Arousal_Txt_UnLock";
		RefSupportSkillData.LockStatusIconSprite.MakePixelPerfect();
		RefSupportSkillData.SkillNameLabel.text = NowSelectArousalAbilityData.SupportSkill.Name;
		RefSupportSkillData.SkillDescriptionLabel.text = NowSelectArousalAbilityData.SupportSkill.Description.Replace( "\\n", "\n" );
	}

	/// <summary>
	/// アイコンの下のウィンドウ用矢印を再設定する
	/// 現在クリックしたアイコンの矢印を有効にする
	/// </summary>
	/// <param name="targetIconIndex">クリックされた解放アビリティのアイコンインデックス</param>
	/// <param name="isForceDisable">装飾を強制的に無効化するか true : 無効</param>
	public void RefreshWindowArrow( int targetIconIndex, bool isForceDisable = false ) {
		for ( int i = 0 ; i < RefArousalAbilityDataList.Count ; i++ ) {
			// Only the clicked icon's arrow is on, and none when isForceDisable is true; an index
			// outside the list hides every arrow.
			bool		targetIndex	= i == targetIconIndex && isForceDisable != true;
			// SetActive is called only when the arrow's state actually changes.
			if ( RefArousalAbilityDataList[i].WindowArrowObj.activeSelf != targetIndex ) {
				RefArousalAbilityDataList[i].WindowArrowObj.SetActive( targetIndex );
			}
		}
	}
	#endregion
}
