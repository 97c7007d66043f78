/*
 * Drives a slide-in menu that shows one friend's leader unit and offers favorite, unit detail,
 * delete and return actions. SetUpFriendData must run before the object is enabled, because
 * OnEnable reads FriendData to choose the favorite or non-favorite button layout. Opening and
 * closing reuse the same TweenPosition on RefMenuObj and TweenAlpha on RefDarkObj, swapping their
 * from and to values each time. When closing, the dark tween's finish calls DisableMenu, which
 * deactivates the object. The skill label and the shot-name label each run a repeating tween
 * chain, where a finished tween names the next method to call as a string.
 */
using System;
using UnityEngine;

/// <summary>
/// フレンドユニットメニューマネージャクラス
/// </summary>
public class DRFriendUnitMenuManager : MonoBehaviour
{
	/// <summary>
	/// 表示するインフォメーションボックスのオブジェクト
	/// </summary>
	public GameObject RefMenuObj = null;

	/// <summary>
	/// Dark overlay behind the menu; OnEnable fades its alpha from 0 to 0.8 and OnReturnButton
	/// fades it back to 0.
	/// </summary>
	public GameObject RefDarkObj = null;

	/// <summary>
	/// Slide-fade data used by SceneChange and handed to the delete popup's SetUpFriendData.
	/// </summary>
	public DRUIMoveSceneStart SlideFadeUIData = null;

	/// <summary>
	/// ユニットパラメータ
	/// </summary>
	[System.Serializable]
	public class UnitData
	{
		/// <summary>
		/// ユニットネームラベル
		/// </summary>
		public GameObject UnitNameObj = null;

		/// <summary>
		/// ユニットアイコン
		/// </summary>
		public GameObject UnitIconObj = null;

		/// <summary>
		/// Label that shows the localized doping total, or is emptied when the total is 0.
		/// </summary>
		public GameObject UnitDopingObj = null;

		/// <summary>
		/// ユニットレベルラベル
		/// </summary>
		public GameObject UnitLevelObj = null;

		/// <summary>
		/// Receives the HP, the HP doping count and that count times 10 in SetUpFriendData.
		/// </summary>
		public DRUnitParamterUIManager HpParameter = null;

		/// <summary>
		/// Receives the attack, the attack doping count and that count times 5.
		/// </summary>
		public DRUnitParamterUIManager AttackPowerParameter = null;

		/// <summary>
		/// Receives the recovery, the recovery doping count and that count times 3.
		/// </summary>
		public DRUnitParamterUIManager RecoveryParameter = null;

		/// <summary>
		/// Shows the leader unit's gun set description; a label 440 wide or more scrolls with
		/// ShotNameScrollTweenPosition.
		/// </summary>
		public UILabel ShotNameLabel = null;

		public TweenPosition ShotNameScrollTweenPosition = null;

		/// <summary>
		/// スキル種別スプライト
		/// </summary>
		public UISprite SkillTitleSprite = null;

		/// <summary>
		/// スキル名称
		/// </summary>
		public UILabel SkillNameLabel = null;

		/// <summary>
		/// Its finish callback alternates the display between the leader skill and the active
		/// skill.
		/// </summary>
		public TweenAlpha SkillTweenAlpha = null;
	}

	/// <summary>
	/// Assigned from outside; OnDeletedFriend calls its ReCreateFriendList.
	/// </summary>
	public DRFriendListManager FriendListManager { get; set; }

	public DRFriendUnitMenuManager.UnitData UnitDataParameter = null;

	[System.Serializable]
	public class FriendDataSt
	{
		public UILabel FriendNameLabel = null;

		public UILabel FriendIdLabel = null;

		public UISprite ElementIconObj = null;
	}

	public FriendDataSt FriendDataDataParameter = null;

	public GameObject FriendDeletePopUpObj = null;

	public GameObject RefFavoriteButtonObj = null;

	public GameObject RefUnitInformationButtonObj = null;

	public GameObject RefDeleteButtonObj = null;

	public GameObject RefReturnButtonObj = null;

	/// <summary>
	/// お気に入り解除完了を通知するdelegate
	/// </summary>
	public delegate void OnSuccessFavoriteDel();

	/// <summary>
	/// ボタンのポジションパラメータ
	/// </summary>
	[System.Serializable]
	public class ButtonPositionData
	{
		/// <summary>
		/// お気に入り登録していないユニットの時のお気に入りボタンのポジション
		/// </summary>
		public Vector3 NoFavoriteUnitFavoriteButtonPos = Vector3.zero;

		/// <summary>
		/// お気に入り登録していないユニットの時のユニット情報ボタンのポジション
		/// </summary>
		public Vector3 NoFavoriteUnitInformationButtonPos = Vector3.zero;

		/// <summary>
		/// お気に入り登録していないユニットの時のユニット解雇ボタンのポジション
		/// </summary>
		public Vector3 NoFavoriteUnitDeleteButtonPos = Vector3.zero;

		/// <summary>
		/// お気に入り登録していないユニットの時の戻るボタンのポジション
		/// </summary>
		public Vector3 NoFavoriteUnitReturnButtonPos = Vector3.zero;

		/// <summary>
		/// お気に入り登録しているユニットの時のお気に入りボタンのポジション
		/// </summary>
		public Vector3 FavoriteUnitFavoriteButtonPos = Vector3.zero;

		/// <summary>
		/// お気に入り登録しているユニットの時のユニット情報ボタンのポジション
		/// </summary>
		public Vector3 FavoriteUnitInformationButtonPos = Vector3.zero;

		/// <summary>
		/// お気に入り登録しているユニットの時の戻るボタンのポジション
		/// </summary>
		public Vector3 FavoriteUnitReturnButtonPos = Vector3.zero;
	}

	/// <summary>
	/// ボタンのポジションパラメータ
	/// </summary>
	public ButtonPositionData RefButtonPositionData = null;

	/// <summary>
	/// Friend shown by the menu; set only in SetUpFriendData and read by OnEnable and every button
	/// handler.
	/// </summary>
	private DRData.DRDataFriend FriendData = null;

	/// <summary>
	/// Delegate run after a favorite toggle succeeds, right after the close animation starts.
	/// </summary>
	private DRFriendUnitMenuManager.OnSuccessFavoriteDel OnSuccessFav = null;

	//------------------------------

	/// <summary>
	/// 起動時処理
	/// </summary>
	private void Start()
	{
		// Rewinds the shared menu tween to its start when the component first starts.
		TweenPosition menuTween = RefMenuObj.GetComponent<TweenPosition>();
		menuTween.ResetToBeginning();
	}
	/// <summary>
	/// Enable時処理
	/// </summary>
	private void OnEnable()
	{
		// Puts the menu at x 800, the tween's start point, so it waits off to the side during the
		// 0.1 s delay instead of showing at its last position.
		RefMenuObj.transform.localPosition = new Vector3(800.0f,0.0f,0.0f);
		RefDarkObj.SetActive(true);
		SysGame.Sound.PlaySE("SE_UI_Slide", null);
		TweenPosition menuTween = RefMenuObj.GetComponent<TweenPosition>( );
		menuTween.delay = 0.1f;
		menuTween.from = new Vector3(800.0f,0.0f,0.0f);
		menuTween.to = new Vector3(0.0f,0.0f,0.0f);
		menuTween.ResetToBeginning();
		menuTween.Play(true);
		TweenAlpha darkTween = RefDarkObj.GetComponent<TweenAlpha>( );
		darkTween.from = 0.0f;
		darkTween.to = 0.8f;
		// The empty callback clears the DisableMenu name that OnReturnButton left on this same
		// tween; without it the fade-in would deactivate the menu when it ends.
		darkTween.eventReceiver = this.gameObject;
		darkTween.callWhenFinished = string.Empty;
		darkTween.ResetToBeginning();
		darkTween.Play(true);

		//------------------

		if( FriendData.Favorite )
		{
			// Favorite friends get the release label and no delete button, and three buttons move
			// to the favorite positions; the hidden delete button keeps its old position.
			RefFavoriteButtonObj.GetComponentInChildren<UILabel>().text = Localization.Get("Formation_Unit_Favorite_Release");
			RefDeleteButtonObj.SetActive( false );

			RefFavoriteButtonObj.transform.localPosition = RefButtonPositionData.FavoriteUnitFavoriteButtonPos;
			RefUnitInformationButtonObj.transform.localPosition = RefButtonPositionData.FavoriteUnitInformationButtonPos;
			RefReturnButtonObj.transform.localPosition = RefButtonPositionData.FavoriteUnitReturnButtonPos;
		}
		else
		{
			// Non-favorites get the register label, and all four buttons move to their
			// non-favorite positions.
			RefFavoriteButtonObj.GetComponentInChildren<UILabel>().text = Localization.Get("Formation_Unit_Favorite");
			RefDeleteButtonObj.SetActive( true );

			RefFavoriteButtonObj.transform.localPosition = RefButtonPositionData.NoFavoriteUnitFavoriteButtonPos;
			RefUnitInformationButtonObj.transform.localPosition = RefButtonPositionData.NoFavoriteUnitInformationButtonPos;
			RefDeleteButtonObj.transform.localPosition = RefButtonPositionData.NoFavoriteUnitDeleteButtonPos;
			RefReturnButtonObj.transform.localPosition = RefButtonPositionData.NoFavoriteUnitReturnButtonPos;
		}

		// 退職完了時の表示
		DRData.DRDataFriend retirementFriendData = DRTemporaryGameData.DeleteFriendUserData.FriendUserData;
		// A friend left in the shared delete data, which OnDeleteButton fills, reopens the delete
		// popup whenever the menu is enabled; OnDisable clears it.
		if (retirementFriendData != null)
		{
			OpenFriendDeletePopup();
		}
	}

	/// <summary>
	/// Clears the pending delete data so that the next open does not reopen the popup.
	/// </summary>
	private void OnDisable()
	{
		// 退職データ初期化
		DRTemporaryGameData.DeleteFriendUserData.ResetDeleteFriendUserData();
	}

	/// <summary>
	/// フレンドお気に入り登録のボタン連携処理
	/// </summary>
	public void OnFavoriteButton()
	{
		// Sends a favorite toggle for the friend's player ID. The requested state is the opposite
		// of the current flag, so a favorite friend gets UnFavorite.
		var comm = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutFriendFavorite) as DRPutFriendFavoriteNetworkCtrl;
		DRPutFriendFavoriteNetworkCtrl.EState state = ( FriendData.Favorite ) ? DRPutFriendFavoriteNetworkCtrl.EState.UnFavorite : DRPutFriendFavoriteNetworkCtrl.EState.Favorite;

		var networkEvent = new DRNetworkEventDefault();
		networkEvent.OnSuccess = this.OnSuccess;
		comm.Init( FriendData.Player.ID,  state, networkEvent );
	}

	/// <summary>
	/// Runs when the favorite request succeeds: it starts the close animation, then calls the
	/// delegate given to SetUpFriendData.
	/// </summary>
	private void OnSuccess()
	{
		//戻る演出
		OnReturnButton();

		OnSuccessFav();
	}

	/// <summary>
	/// ユニット詳細画面起動ボタンのコールバック関数
	/// </summary>
	public void OnUnitDetailButton( )
	{
		//ユニット詳細画面に一時的なフラグを渡しておく
		DRTemporaryGameData.FriendMenuPropearty.IsMoveToUnitDetailFromFriendDetail = true;

		// Opens unit detail for the leader unit from the current scene name; the flag set above
		// must be in place before the scene change.
		DRCommonUIUtility.ChangeUnitDetailScene( DRTemporaryGameData.DRSceneNameHistory.NowSceneName, FriendData.LeaderUnit, true );

	}

	/// <summary>
	/// ユニット解雇ボタンの処理
	/// </summary>
	public void OnDeleteButton()
	{
		// Stores the friend in the shared delete data before opening the popup, because the popup
		// reads its friend from there and OnEnable uses it to reopen.
		DRTemporaryGameData.DeleteFriendUserData.FriendUserData = FriendData;
		OpenFriendDeletePopup();
	}

	//------------------
	/// <summary>
	/// メニューを閉じる処理
	/// </summary>
	public void OnReturnButton()
	{
		// Reverse of the opening: the menu slides from 0 back to x 800 and the overlay fades from
		// 0.8 to 0.
		TweenPosition menuTween = RefMenuObj.GetComponent<TweenPosition>( );
		menuTween.from = new Vector3(0.0f,0.0f,0.0f);
		menuTween.to = new Vector3(800.0f,0.0f,0.0f);
		menuTween.ResetToBeginning();
		menuTween.Play(true);
		TweenAlpha darkTween = RefDarkObj.GetComponent<TweenAlpha>( );
		darkTween.from = 0.8f;
		darkTween.to = 0.0f;
		darkTween.eventReceiver = this.gameObject;
		// When the fade ends, the tween calls DisableMenu by name on this object, which
		// deactivates it and so triggers OnDisable.
		darkTween.callWhenFinished = "DisableMenu";
		darkTween.ResetToBeginning();
		darkTween.Play(true);
	}

	/// <summary>
	/// Called from the delete popup's close callback after a successful delete: it rebuilds the
	/// friend list, then closes the menu.
	/// </summary>
	public void OnDeletedFriend()
	{
		FriendListManager.ReCreateFriendList();
		OnReturnButton();
	}

	/// <summary>
	/// Fills every label, icon and parameter for the given friend and stores the favorite callback;
	/// call it before activating the menu.
	/// </summary>
	public void SetUpFriendData(DRData.DRDataFriend data, DRFriendUnitMenuManager.OnSuccessFavoriteDel inOnSuccessDel)
	{
		//パラメータセット
		FriendData = data;
		OnSuccessFav = inOnSuccessDel;

		//ユニットデータの更新
		UITexture unitTexture = UnitDataParameter.UnitIconObj.GetComponent<UITexture>( );
		// The leader's face texture loads asynchronously into the icon, so the icon can change
		// after this method returns.
		DRUtility.AsyncLoadAssetBundle(
			DRConstant.DetailedAssetBundleType.TexUnitFace,
			FriendData.LeaderUnit,
			unitTexture,
			null );

		FriendDataDataParameter.FriendNameLabel.text = FriendData.Player.Name;
		// The localized ID template is formatted with the friend's invite code.
		FriendDataDataParameter.FriendIdLabel.text = string.Format( Localization.Get("Common_ID"), FriendData.Player.InviteCode );
		// The player's SecretType is cast to an element to pick the icon sprite.
		FriendDataDataParameter.ElementIconObj.GetComponent<UISprite>().spriteName = DRCommonUIUtility.GetElementSpriteName( ( DRData.EElement )data.Player.SecretType, true, false );
		UnitDataParameter.UnitNameObj.GetComponent<UILabel>( ).text = FriendData.LeaderUnit.Name;
		UnitDataParameter.UnitLevelObj.GetComponent<UILabel>( ).text = FriendData.LeaderUnit.Level.ToString();

		// Sum of the three doping counts. For example, 2 HP, 1 attack and 0 recovery give 3, which
		// replaces {0} in the doping label.
		int dopingNum = FriendData.LeaderUnit.DopingNumHP + FriendData.LeaderUnit.DopingNumAttack + FriendData.LeaderUnit.DopingNumRecovery;
		if( dopingNum > 0 )
		{
			UnitDataParameter.UnitDopingObj.GetComponent<UILabel>().text = Localization.Get("Common_Now_Doping").Replace("{0}",dopingNum.ToString());
		}
		else
		{
			UnitDataParameter.UnitDopingObj.GetComponent<UILabel>().text = string.Empty;
		}

		// The third argument is the doping count times 10 for HP, 5 for attack and 3 for recovery,
		// so 2 HP dopings pass 20.
		UnitDataParameter.HpParameter.SettingPlayerUnitParameterData(FriendData.LeaderUnit.HP, FriendData.LeaderUnit.DopingNumHP, FriendData.LeaderUnit.DopingNumHP*10);
		UnitDataParameter.AttackPowerParameter.SettingPlayerUnitParameterData(FriendData.LeaderUnit.Attack, FriendData.LeaderUnit.DopingNumAttack, FriendData.LeaderUnit.DopingNumAttack*5);
		UnitDataParameter.RecoveryParameter.SettingPlayerUnitParameterData(FriendData.LeaderUnit.Recovery, FriendData.LeaderUnit.DopingNumRecovery, FriendData.LeaderUnit.DopingNumRecovery*3);

		// Puts the shot-name label back at x 0 and stops its scroll tween, so scrolling left over
		// from a previous friend does not carry on.
		UnitDataParameter.ShotNameLabel.gameObject.transform.localPosition = new Vector3( 0.0f, 0.0f, -50.0f );
		UnitDataParameter.ShotNameScrollTweenPosition.enabled = false;
		UnitDataParameter.ShotNameLabel.text = FriendData.LeaderUnit.GunSet != null ? FriendData.LeaderUnit.GunSet.Description : Localization.Get("Common_None");
		// Only labels 440 wide or more scroll; shorter ones stay still.
		if( UnitDataParameter.ShotNameLabel.width >= 440.0f )
		{
			this.SlowTweenMoveShotNameLable( );
		}
		// Starts the skill display loop with the leader skill.
		SettingLeaderSkillData();
	}

	/// <summary>
	/// Target of the close fade's finish callback, which calls it by name.
	/// </summary>
	private void DisableMenu()
	{
		this.gameObject.SetActive( false );
	}

	/// <summary>
	/// Pushes a scene with a slide fade that uses SlideFadeUIData; a null or empty name does
	/// nothing.
	/// </summary>
	private void SceneChange(string nextSceneName)
	{
		if(string.IsNullOrEmpty(nextSceneName))
		{
			return;
		}

		// シーン遷移アニメーション
		DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);
		DRSceneTransCtrl.Inst.PushScene(nextSceneName, DRFadeManager.FadeType.SlideFade);
	}

	private void OpenFriendDeletePopup()
	{
		// Instantiates the popup prefab under this object and sets it up as a game-priority popup
		// with a dark fade and no centering.
		GameObject popupObject = DRUtility.Instantiate(FriendDeletePopUpObj, this.gameObject.transform);
		DRPopUpOriginalBox.Settings popupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

		popupSettings.Panel = popupObject.GetComponent<UIPanel>();
		popupSettings.CenterPanel = false;
		popupSettings.UseDarkFade = true;
		popupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
		DRFriendDeletePopup FriendDeletePopUp = popupObject.GetComponent<DRFriendDeletePopup>();
		// ポップアップを閉じたときのコールバック追加
		DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate = new DRCommonPopUpUIBase.OnCloseDelegateType(
			() =>
			{
				// 退職成功でリスト再生成
				if (FriendDeletePopUp.IsDeleteSuccess )
				{
					// Only a successful delete rebuilds the list and closes the menu; closing the
					// popup any other way leaves the menu open.
					OnDeletedFriend( );
				}
				return;
			});
		popupSettings.OnCloseDelegate = closeDelegate;

		// Unity's boolean check on the component. When the prefab has no DRFriendDeletePopup, the
		// settings are still added, but the popup gets no friend data and no manager.
		if (FriendDeletePopUp)
		{
			FriendDeletePopUp.Settings = popupSettings;
			// The friend comes from the shared delete data, not from FriendData, so OnDeleteButton
			// or OnEnable must have filled it.
			FriendDeletePopUp.SetUpFriendData(SlideFadeUIData, DRTemporaryGameData.DeleteFriendUserData.FriendUserData);
			FriendDeletePopUp.UnitMenuManager = this;
		}
		// ポップアップ作成
		DRPopUpUtility.Add(popupSettings);
	}

	/// <summary>
	/// Shows the leader skill name, or the localized none text, then queues SettingActiveSkillData
	/// to run when the alpha tween ends.
	/// </summary>
	private void SettingLeaderSkillData()
	{
		UnitDataParameter.SkillTitleSprite.spriteName = "Card_IndexTxt_Skill_Leader";
		UnitDataParameter.SkillTitleSprite.MakePixelPerfect();
		UnitDataParameter.SkillNameLabel.text = FriendData.LeaderUnit.LeaderSkill != null ? FriendData.LeaderUnit.LeaderSkill.Name : Localization.Get("Common_None");
		UnitDataParameter.SkillNameLabel.gameObject.transform.localPosition = new Vector3( -125.0f, -2.0f, -10.0f );
		SwitchSkillData( "SettingActiveSkillData" );
	}

	/// <summary>
	/// Shows the active skill and queues SettingLeaderSkillData, so the two methods keep
	/// alternating each time the tween finishes.
	/// </summary>
	private void SettingActiveSkillData()
	{
		UnitDataParameter.SkillTitleSprite.spriteName = "Card_IndexTxt_Skill";
		UnitDataParameter.SkillTitleSprite.MakePixelPerfect();
		UnitDataParameter.SkillNameLabel.text = FriendData.LeaderUnit.ActiveSkill != null ? FriendData.LeaderUnit.ActiveSkill.Name : Localization.Get("Common_None");
		UnitDataParameter.SkillNameLabel.gameObject.transform.localPosition = new Vector3( -200.0f, -2.0f, -10.0f );
		SwitchSkillData( "SettingLeaderSkillData" );
	}

	/// <summary>
	/// Restarts the skill alpha tween from factor 0, with the given method name as its finish
	/// callback.
	/// </summary>
	private void SwitchSkillData( string callWhenFinished )
	{
		UnitDataParameter.SkillTweenAlpha.eventReceiver = this.gameObject;
		UnitDataParameter.SkillTweenAlpha.callWhenFinished = callWhenFinished;
		UnitDataParameter.SkillTweenAlpha.ResetToBeginning();
		UnitDataParameter.SkillTweenAlpha.tweenFactor = 0.0f;
		UnitDataParameter.SkillTweenAlpha.Play(true);
	}

	/// <summary>
	/// Fast return pass: after 0.5 s the label eases from x 440 back to 0 over 0.8 s, then hands
	/// off to the slow scroll again while the label is still 440 wide or more.
	/// </summary>
	private void FastTweenMoveShotNameLabel()
	{
		UnitDataParameter.ShotNameScrollTweenPosition.method = UITweener.Method.EaseInOut;
		UnitDataParameter.ShotNameScrollTweenPosition.style = UITweener.Style.Once;
		UnitDataParameter.ShotNameScrollTweenPosition.delay = 0.5f;
		UnitDataParameter.ShotNameScrollTweenPosition.duration = 0.8f;
		UnitDataParameter.ShotNameScrollTweenPosition.from = new Vector3( 440.0f, 0.0f, -50.0f );
		UnitDataParameter.ShotNameScrollTweenPosition.to = new Vector3( 0.0f, 0.0f, -50.0f );
		UnitDataParameter.ShotNameScrollTweenPosition.eventReceiver = this.gameObject;
		UnitDataParameter.ShotNameScrollTweenPosition.callWhenFinished = ( UnitDataParameter.ShotNameLabel.width >= 440.0f ) ? "SlowTweenMoveShotNameLable" : string.Empty;
		UnitDataParameter.ShotNameScrollTweenPosition.ResetToBeginning();
		UnitDataParameter.ShotNameScrollTweenPosition.Play(true);
	}

	/// <summary>
	/// Slow pass: after 3 s the label moves linearly from 0 to minus its width minus 20, over 9 s
	/// plus width divided by 80. A 480-wide label ends at -500 after 15 s.
	/// </summary>
	private void SlowTweenMoveShotNameLable()
	{
		float labelWidth = UnitDataParameter.ShotNameLabel.width;
		UnitDataParameter.ShotNameScrollTweenPosition.method = UITweener.Method.Linear;
		UnitDataParameter.ShotNameScrollTweenPosition.style = UITweener.Style.Once;
		UnitDataParameter.ShotNameScrollTweenPosition.delay = 3.0f;
		UnitDataParameter.ShotNameScrollTweenPosition.duration = 9.0f + ( labelWidth / 80.0f );
		UnitDataParameter.ShotNameScrollTweenPosition.from = new Vector3( 0.0f, 0.0f, -50.0f );
		UnitDataParameter.ShotNameScrollTweenPosition.to = new Vector3( (-labelWidth) - 20.0f, 0.0f, -50.0f );
		UnitDataParameter.ShotNameScrollTweenPosition.eventReceiver = this.gameObject;
		// While the width stays at 440 or more, the fast pass follows, so slow and fast passes
		// repeat in turn.
		UnitDataParameter.ShotNameScrollTweenPosition.callWhenFinished = ( labelWidth >= 440.0f ) ? "FastTweenMoveShotNameLabel" : string.Empty;
		UnitDataParameter.ShotNameScrollTweenPosition.ResetToBeginning();
		UnitDataParameter.ShotNameScrollTweenPosition.Play(true);
	}
}
