/*
 * Shows one assist user's card in the quest helper list and turns taps on its unit icons into
 * either a sortie choice or, after a held press, the unit detail scene. SetUpHelperData fills the
 * card from an assist user and the list manager; for a user who is not a friend, only the first
 * leader unit is kept. Each frame, Update advances the base tweens and then the long-press timer.
 * OnEnable and OnDisable add and remove the drag gestures and the global tween events as a pair.
 * CheckHelperUnitDetail arms a press, SelectUnitButtonKeepPress times it unless a drag is under
 * way, and CheckHelperUnitSelect drops any armed press and moves to the sortie confirmation scene.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

/// <summary>
/// クエスト協力者のデータ表示スクリプト.
/// </summary>
public class DRQuestHelperUserDataWindow : DRUserDataWindowBase
{
	/// <summary>
	/// フレンド相関表示スプライト.
	/// </summary>
	[SerializeField]
	private UISprite RefUserLinkageSprite;

	/// <summary>
	/// ポイント表示スプライト.
	/// </summary>
	[SerializeField]
	private UISprite RefFriendPointSprite;

	/// <summary>
	/// リーダーユニットのデータオブジェクト.
	/// </summary>
	[SerializeField]
	private GameObject RefUnitIconDataObj;

	/// <summary>
	/// 絞り込みを行っているユニットを表示するパネル.
	/// </summary>
	[SerializeField]
	private UIPanel RefUnitFavoritePanel;

	/// <summary>
	/// リーダーユニットが使用不可の場合に表示するオブジェクト.
	/// </summary>
	[SerializeField]
	private GameObject RefLeaderUnitCautionObj;

	/// <summary>
	/// 選択したプレイヤーデータ.
	/// </summary>
	private DRDataPlayer SelectPlayerData = null;

	/// <summary>
	/// 一覧管理クラス.
	/// </summary>
	private DRQuestHelperSelectListManager QuestHelperListManager = null;

	/// <summary>
	/// フレンドかどうか.
	/// </summary>
	private bool IsFriend = false;

	/// <summary>
	/// 追加済みかどうか.
	/// </summary>
	private bool IsFinishedAdd = false;


	//ユニットボタンを押し続けた場合の処理を行うためのフラグ
	private bool IsWaitStartButtonPress = false;

	//長押し中の時間を計測
	private float WaitCounter = 0.0f;

	//ドラッグ中か
	private bool IsDragging = false;

	//長押しを行っているユニットのインスタンスデータ
	private DRDataPlayerUnitInstance PressUnitData = null;

	/// <summary>
	/// 編成スロット番号.
	/// </summary>
	private int NowIndex = 0;

	/// <summary>
	/// 追加したかどうか監視のプロパティ.
	/// </summary>
	/// <value>true 追加済み false 未追加.</value>
	public bool IsFinishedAddSlideData
	{
		// IsFinishedAdd is set only by FinishAddSlideData and is never cleared in this class, so
		// once true it stays true for this instance.
		get { return this.IsFinishedAdd; }
	}
	/// <summary>
	/// 更新.
	/// </summary>
	void Update()
	{
		// Tweens run first, including the friend point alpha, and then the press timer, which may
		// change the scene on this frame.
		UpdateUnitDataTween();
		SelectUnitButtonKeepPress();
	}



	#region Enable_Disableメソッド

	/// <summary>
	/// 有効化.
	/// </summary>
	void OnEnable()
	{
		// Press and drag state is cleared on enable, so a press that was held when the card was
		// hidden cannot carry over and open the detail scene.
		this.IsWaitStartButtonPress = false;
		this.WaitCounter = 0.0f;
		this.IsDragging = false;

		// Every handler added here is removed in OnDisable; keeping the two in step avoids double
		// subscriptions when the card is enabled again.
		Gesture.onDraggingE += OnDragging;
		Gesture.onDraggingEndE += OnDraggingEnd;

		DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
	}

	/// <summary>
	/// 無効化.
	/// </summary>
	void OnDisable()
	{
		Gesture.onDraggingE -= OnDragging;
		Gesture.onDraggingEndE -= OnDraggingEnd;

		DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
	}

	#endregion //Enable_Disableメソッド



	#region その他メソッド

	/// <summary>
	/// ドラッグの監視.
	/// </summary>
	/// <param name="di">ドラッグの情報.</param>
	private void OnDragging( DragInfo di )
	{
		//移動量
		float mov = di.delta.magnitude;
		// Moves of 4 units or less per drag event count as jitter, so a slightly shaky long press
		// is kept; a larger move sets IsDragging, which SelectUnitButtonKeepPress reads to cancel
		// the press.
		mov = ( mov < 0.0f ) ? -mov : mov;

		//動いてなかったら処理を行わない
		if ( mov <= 4.0f ) { return; }

		//ドラッグした
		IsDragging = true;
	}

	/// <summary>
	/// ドラッグが終了した時の処理.
	/// </summary>
	/// <param name="Vector2 pos">押したポジション.</param>
	private void OnDraggingEnd( Vector2 pos )
	{
		// Clearing the flag lets the next armed press be timed again.
		IsDragging = false;
	}

	/// <summary>
	/// 1番目のユニットを支援させるを行う処理.
	/// </summary>
	public void OnFirstHelperUnitSelectButtonClick()
	{
		// Button numbers are 1-based; CheckHelperUnitSelect subtracts one, so button 1 reads
		// UnitDataList[0].
		CheckHelperUnitSelect( 1 );
	}

	/// <summary>
	/// 2番目のユニットを支援させるを行う処理.
	/// </summary>
	public void OnSecondHelperUnitSelectButtonClick()
	{
		CheckHelperUnitSelect( 2 );
	}

	/// <summary>
	/// 3番目のユニットを支援させるを行う処理.
	/// </summary>
	public void OnThirdHelperUnitSelectButtonClick()
	{
		CheckHelperUnitSelect( 3 );
	}

	/// <summary>
	/// 1番目のユニットの詳細を閲覧する.
	/// </summary>
	public void OnFirstHelperUnitIconPress()
	{
		// A press only arms the long-press timer; the detail scene opens later from Update, once
		// the hold is long enough.
		CheckHelperUnitDetail( 1 );
	}

	/// <summary>
	/// 2番目のユニットの詳細を閲覧する.
	/// </summary>
	public void OnSecondHelperUnitIconPress()
	{
		CheckHelperUnitDetail( 2 );
	}

	/// <summary>
	/// 3番目のユニットの詳細を閲覧する.
	/// </summary>
	public void OnThirdHelperUnitIconPress()
	{
		CheckHelperUnitDetail( 3 );
	}

	/// <summary>
	/// データのセットアップ.
	/// </summary>
	/// <param name="manager">一覧管理クラス.</param>
	/// <param name="assistUser">支援者ユーザー.</param>
	/// <param name="nowIndex">現在の編成スロット番号.</param>
	public void SetUpHelperData( DRQuestHelperSelectListManager manager, DRAssistUser assistUser, int nowIndex )
	{
		//データ設定
		SelectPlayerData = assistUser.Player;
		// Any unit armed by the previous user is dropped, so a held press cannot open the detail
		// of a unit that is no longer shown.
		PressUnitData = null;
		NowIndex = nowIndex;
		QuestHelperListManager = manager;
		// The sort button manager comes from the list manager, so it is only available after this
		// setup.
		SortButtonManager = QuestHelperListManager.RefSortButtonManager;

		//フレンドかどうか取得
		IsFriend = assistUser.IsFriend;

		//冒険者だったら先頭以外のユニット情報を消す
		List<DRDataPlayerUnitInstance> TempUnitDataList = new List<DRDataPlayerUnitInstance>( SelectPlayerData.LeaderUnits );

		// Only the copy is edited, not the player's LeaderUnits. For a non-friend with leaders [A,
		// B, C] the loop leaves [A, null, null]; for a friend the continue skips every index and
		// all three stay.
		for ( int i = 0 ; i < TempUnitDataList.Count ; i++ )
		{
			//配列0番以外だったら処理しない
			if ( i <= 0 || IsFriend == true ) { continue; }

			//0番以外だったらnullをセットする
			TempUnitDataList[i] = null;
		}

		//先頭のデータをセット
		SetUpUnitData( QuestHelperListManager.RefSlideFadeUIData, SelectPlayerData, TempUnitDataList );

		// Null entries are skipped, so for a non-friend only index 0 is checked. Unit IDs missing
		// from the filter dictionary count as passing, so only a unit mapped to false is drawn
		// dark.
		for ( int i = 0 ; i < TempUnitDataList.Count ; i++ )
		{
			if ( TempUnitDataList[i] == null ) { continue; }

			//フィルタ情報を持っているか取得
			bool FilterFlag = QuestHelperListManager.GetUnitFilterDataDictionary().ContainsKey( TempUnitDataList[i].PlayerUnitBase.ID )
								? QuestHelperListManager.GetUnitFilterDataDictionary()[TempUnitDataList[i].PlayerUnitBase.ID]
								: true;

			// The icon list can be shorter than the leader list; extra leaders get no dimming.
			if ( i >= this.UnitDataList.Count ) { continue; }

			//リストになかった場合は暗く表示する
			DRCommonUIUtility.SwitchTextureColor( UnitDataList[i].UnitIcon, ( FilterFlag != true ) );
		}

		//リーダーユニットの上にGUIを表示させるかどうか
		RefLeaderUnitCautionObj.SetActive( IsFriend != true );

		//フレンド、冒険者ラインを切り替える
		RefFriendPointSprite.spriteName = ( IsFriend ) ? "Quest_Txt_Point_Friend" : "Quest_Txt_Point_Adventurer";

		//タイ語の場合はフレンド、冒険者を切り替える
		if ( GARVONO.JALMEVIODataObject.CurrentLang == "th" )
		{
			// Thai uses its own sprite set; every other language code takes the default names
			// below.
			RefUserLinkageSprite.spriteName = ( IsFriend ) ? "Friend_Type01_th" : "Friend_Type02_th";
		}
		else
		{
			RefUserLinkageSprite.spriteName = ( IsFriend ) ? "Friend_Type01" : "Friend_Type02";
		}

		//真ん中に来るように設定する
		RefUserLinkageSprite.MakePixelPerfect();
		// MakePixelPerfect sizes each sprite to the one just assigned, so it has to run after the
		// spriteName changes above.
		RefFriendPointSprite.MakePixelPerfect();

		//ポイントがもらえる状態か
		if ( assistUser.CanGetPoint )
		{
			// The enabled flag also gates the per-frame alpha writes in UpdateUnitDataTween.
			RefFriendPointSprite.enabled = true;

			//選択しだいアニメーションするためのアニメーション
			TweenAlpha RefAlphaTween = RefFriendPointSprite.GetComponent<TweenAlpha>();
			if ( RefAlphaTween != null )
			{
				// Restarting from the beginning makes a reused card replay the fade on each setup.
				RefAlphaTween.ResetToBeginning();
				RefAlphaTween.Play( true );
			}
		}
		else
		{
			//ポイントが配布不可の場合は画像を消す
			RefFriendPointSprite.spriteName = string.Empty;
			// A disabled sprite is also skipped by the alpha update in UpdateUnitDataTween.
			RefFriendPointSprite.enabled = false;
		}

		//お気に入りオブジェクトを設定する
		if ( UserData.FavoriteObj != null )
		{
			// The favorite marker is optional on the user data, hence the null check.
			UserData.FavoriteObj.SetActive( assistUser.Favorite );
		}
	}

	/// <summary>
	/// 監視用関数.
	/// </summary>
	public void FinishAddSlideData()
	{
		//追加した
		IsFinishedAdd = true;
	}

	/// <summary>
	/// 現在の編成スロット番号を返す.
	/// </summary>
	/// <returns>編成スロット番号.</returns>
	public int GetNowIndex()
	{
		// This returns the slot number stored by the last SetUpHelperData call.
		return NowIndex;
	}

	/// <summary>
	/// プレイヤーレベルラベルの設定.
	/// </summary>
	protected override void SettingLevelLabel()
	{
		// Both overrides are the handlers subscribed in OnEnable; they pass straight to the base
		// implementation.
		base.SettingLevelLabel();
	}

	/// <summary>
	/// サブラベル(Exp,Status)の設定.
	/// </summary>
	protected override void SettingSubDataLabel()
	{
		base.SettingSubDataLabel();
	}

	/// <summary>
	/// ユニット関係のデータのTweenの更新をかける.
	/// </summary>
	protected override void UpdateUnitDataTween()
	{
		// The alpha is read from one global tween, so every visible point sprite blinks in step.
		base.UpdateUnitDataTween();

		//フレンドポイントが有効だったら
		if ( RefFriendPointSprite.enabled )
		{
			//Tween適応
			RefFriendPointSprite.alpha = DRGlobalCalculateManager.Inst.RefFriendPointSyncTweenAlpha.value;
		}

		if ( SortButtonManager == null ) { return; }
	}

	/// <summary>
	/// 指定したユニットを選択する.
	/// </summary>
	/// <param name="selectUnit">選択するユニット.</param>
	private void UnitSelect( DRDataPlayerUnitInstance selectUnit )
	{
		//ユニットがnullだったら処理を行わない
		if ( selectUnit == null ) { return; }

		//選択したユーザーのデータを設定
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerData = SelectPlayerData;
		// The chosen user, friend flag and unit are kept in static temporary data, so the
		// confirmation scene can read them after the change.
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerIsFriend = IsFriend;
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData = selectUnit;

		//シーン移動
		DRCommonUIUtility.ChangeScene( "QuestSortieConfirmationScene", SlideFadeUIData );
	}

	/// <summary>
	/// 親からの指示によって、支援ユーザーユニットを選択する.
	/// </summary>
	/// <param name="unitNum">ユニット番号.</param>
	public void CheckHelperUnitSelect( int unitNum )
	{
		//長押し情報を初期化
		IsWaitStartButtonPress = false;

		//ユニット情報があったら初期化
		PressUnitData = null;

		// A button number above the icon count does nothing; for example, button 3 with two icons
		// returns here after the armed press has been dropped.
		if ( UnitDataList.Count < unitNum ) { return; }

		//0オリジンに変換するため-1をする
		var Index = unitNum - 1;
		//選択したと同時に詳細情報に遷移
		UnitSelect( UnitDataList[Index].UnitInstanceData );
	}

	/// <summary>
	/// 親からの指示によって、支援ユーザーの詳細情報を表示する.
	/// </summary>
	/// <param name="unitNum">ユニット番号.</param>
	public void CheckHelperUnitDetail( int unitNum )
	{
		//長押し情報を初期化
		IsWaitStartButtonPress = true;
		// The counter restarts, so each press is timed from zero.
		WaitCounter = 0.0f;

		//前回のユニットがあったら初期化しておく
		PressUnitData = null;

		// When the number is out of range, PressUnitData stays null and UnitButtonKeepPress does
		// not time anything.
		if ( UnitDataList.Count < unitNum ) { return; }

		//0オリジンに変換するため-1をする
		var Index = unitNum - 1;
		//長押し時の設定
		PressUnitData = UnitDataList[Index].UnitInstanceData;
	}

	/// <summary>
	/// ユニットが長押しで指定時間によって詳細へ移行する.
	/// </summary>
	/// <returns>結果を帰す.</returns>
	private bool UnitButtonKeepPress()
	{
		//押してなかったら処理を行わせない
		if ( IsWaitStartButtonPress == false || PressUnitData == null )
		{
			//押してなかったので初期化
			WaitCounter = 0.0f;
			// The counter is cleared on every idle frame, so a hold is not summed across separate
			// presses.
			return false;
		}

		//長押し時間カウント
		WaitCounter += Time.deltaTime;

		//時間に達しなかったら早期リターン
		if ( WaitCounter <= DRConstant.KeepPressing ) { return false; }

		//詳細への移行
		DRCommonUIUtility.ChangeUnitDetailScene( DRTemporaryGameData.DRSceneNameHistory.NowSceneName, PressUnitData, IsFriend );
		// The flag is cleared after the scene change so the transition fires once; another press
		// must re-arm it through CheckHelperUnitDetail.
		IsWaitStartButtonPress = false;
		return true;
	}

	/// <summary>
	/// ユニットの一覧を長押しをしているかを判定する.
	/// </summary>
	private void SelectUnitButtonKeepPress()
	{
		//ドラッグしていたら処理を行わない
		if ( IsDragging == true )
		{
			// A drag cancels the armed press itself, not just this frame's count; ending the drag
			// does not resume it, so a new press is needed.
			IsWaitStartButtonPress = false;
			WaitCounter = 0.0f;
			return;
		}

		//ユニット長押し処理
		UnitButtonKeepPress();
	}

	#endregion //その他メソッド
}
