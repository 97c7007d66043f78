/*
 * Shows one unit slot on a party card of the quest party screen. SetUpUnitData binds the unit (or
 * null for an empty slot), the list manager and the party and slot indices, works out whether the
 * party or the unit is out on sortie, and refreshes labels, icons and the click message. A click
 * opens the manager's unit menu only when the card is centred. The support number button opens a
 * popup for the support slot at PartyIndex and PartyUnitIndex. Update applies the shared tween
 * alpha and, for a party on sortie, switches the status icon between returning and returned.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

/// <summary>
/// 編成ユニットのデータ表示スクリプト.
/// </summary>
public class DRQuestPartyUnitData : DRSelectableUnitIconBase
{
	/// <summary>
	/// 登録編成データの参照.
	/// </summary>
	public DRPartyListData RefPartyListData = null;

	/// <summary>
	/// 編成一覧管理.
	/// </summary>
	private DRQuestPartyListManager PartyListManager = null;

	/// <summary>
	/// ヘルパーユニットかどうか.
	/// </summary>
	private bool IsHelperUnit = false;

	/// <summary>
	/// 現在表示している編成情報一覧の添え字番号.
	/// </summary>
	private int PartyIndex = 0;

	/// <summary>
	/// 編成スロット番号.
	/// </summary>
	private int PartyUnitIndex = 0;

	/// <summary>
	/// サポートユニット選択画面参照.
	/// </summary>
	private DRSupportUnitPopUp SupportUnitPopUp = null;

	/// <summary>
	/// サポートユニット番号スプライトのゲームオブジェクト.
	/// </summary>
	public GameObject RefSupportUnitPopUpObj = null;

	/// <summary>
	/// 現在の編成が出撃しているかどうか.
	/// </summary>
	private bool IsNowPartySortie = false;

	/// <summary>
	/// ユニットが現在の編成で出撃しているかどうか.
	/// </summary>
	private bool IsNowUnitSortie = false;

	/// <summary>
	/// 編成の出撃ロックオブジェクト.
	/// </summary>
	public GameObject RefSortieLockObj = null;

	/// <summary>
	/// 出撃ロックの帰還中と帰還済みの表示に使用するスプライト.
	/// </summary>
	public UISprite RefSortieStatusIconSprite = null;

	/// <summary>
	/// ロック用のスプライト.
	/// </summary>
	public UISprite RefSortieUnitIconSprite = null;

	#region Unity標準関数

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
		//Tween設定
		UpdateUnitDataTween();
		// The blink alpha comes from one global tween, so every sortie icon blinks in step.
		UpdateUnitOptionDataTween();

		//タップして出撃しているかどうか
		if ( RefSortieUnitIconSprite != null && RefSortieUnitIconSprite.gameObject.activeSelf ) {
			//点滅させるため
			RefSortieUnitIconSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
		}

		//帰還情報を設定
		CheckReturnedUnit();
	}

	/// <summary>
	/// 有効化.
	/// </summary>
	private void OnEnable()
	{
		// The base enable work always runs; the tween subscriptions depend on the unit count label
		// mode.
		OnEnableObject();

		//ユニットカウント表示だったら処理を行わない
		if ( IsEnableHaveUnitCountLabel ) { return; }

		//Tween処理
		DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
		// The same flag check in OnDisable keeps the add and the remove paired.
		DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
	}

	/// <summary>
	/// 無効化.
	/// </summary>
	private void OnDisable()
	{
		OnDisableObject();

		//ユニットカウント表示だったら処理を行わない
		if ( IsEnableHaveUnitCountLabel ) { return; }

		//Tween処理
		DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
	}

	#endregion //Unity標準関数

	#region ボタンイベント関数

	/// <summary>
	/// ユニットを設定する.
	/// </summary>
	/// <param name="unitData">ユニットデータ.( nullで初期化 )</param>
	/// <param name="manager">クエストの編成一覧管理クラス.</param>
	/// <param name="slideFadeUIData">設定用データ.</param>
	/// <param name="partyIndex">編成データの添え字番号.</param>
	/// <param name="partyUnitIndex">編成表示しているユニットの添え字番号.</param>
	/// <param name="isNowSortie">編成データが出撃していたらtrue 出撃してなかったら false.</param>
	/// <param name="isHelperUnit">支援ユーザーユニットかどうか.</param>
	public void SetUpUnitData( DRDataPlayerUnitInstance unitData, DRQuestPartyListManager manager, DRUIMoveSceneStart slideFadeUIData, int partyIndex, int partyUnitIndex, bool isNowSortie, bool isHelperUnit = false )
	{
		//ユニット情報を設定する.
		PlayerUnitData = unitData;

		//データ設定
		PartyListManager = manager;
		// Fields are stored before any label or icon refresh below, since those methods read them.
		SlideFadeUIData = slideFadeUIData;
		PartyIndex = partyIndex;
		PartyUnitIndex = partyUnitIndex;
		IsNowPartySortie = isNowSortie;
		IsHelperUnit = isHelperUnit;

		//ユニットを挿入するテクスチャの設定
		UnitData.UnitIconTexture.gameObject.SetActive( ( PlayerUnitData != null ) );
		// The no-card object is optional and is shown only for an empty slot.
		if ( UnitData.NoCardDataObj != null )
		{
			UnitData.NoCardDataObj.SetActive( ( PlayerUnitData == null ) );
		}

		//ボタン情報を初期化
		UnitIconButtonDataList.Clear();
		ButtonMessageList.Clear();
		// The list is cleared and refilled from the button's components on each setup, so repeated
		// setups do not add duplicates.
		ButtonMessageList.AddRange( UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>() );

		//ロックの初期化
		if ( RefSortieLockObj != null )
		{
			// The lock covers the whole card when this party is on sortie.
			RefSortieLockObj.SetActive( IsNowPartySortie );
		}

		//現在のユニットが出撃しているかどうか判定
		IsNowUnitSortie = ( IsNowPartySortie == false && PlayerUnitData != null && PlayerUnitData.PartyList.Find( ( data ) => { return data.SortieStatus != null == true; } ) != null );

		//出撃中アイコンの設定
		if ( RefSortieUnitIconSprite != null )
		{
			// IsNowUnitSortie is true only when this party is not on sortie but the unit is in
			// another party that is. For example, for a unit in parties 1 and 3 with party 3 out,
			// party 1's card blinks while party 3's card shows the lock instead.
			RefSortieUnitIconSprite.gameObject.SetActive( IsNowUnitSortie );
		}

		//データの設定
		SettingLevelLabel();
		SettingSkillLevelLabel();
		SettingEquipmentIcon();
		SettingLimitBreakIcon( false );
		// The click message is set before the icon buttons, so both use the freshly cleared lists.
		SettingButtonMessage( "OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick );
		SettingIconButton( UnitIconButtonDataList );

		//ユニットが設定されていたら
		if ( PlayerUnitData != null )
		{
			//アセットバンドル側の設定を行う.
			SettingUnitAssetBundle( null );
		}
	}

	/// <summary>
	/// ユニット選択ボタンをクリックしたときの処理.
	/// </summary>
	public void OnUnitSelectButtonClick()
	{
		//ユニットが設定されて居なかったら戻る
		if ( PlayerUnitData == null ) return;

		//Xローカル座標が異なっていたら戻る
		if ( Mathf.RoundToInt( PartyListManager.GetScrollView().transform.localPosition.x + RefPartyListData.transform.localPosition.x ) != 0 ) return;

		//ユニットのメニューを開く
		PartyListManager.OpenUnitMenuWindow( PlayerUnitData, UnitData.UnitIconTexture.mainTexture, this.gameObject.transform.localPosition, IsNowPartySortie, IsNowUnitSortie, IsHelperUnit );

		//ユニット情報をタップしたときのボタン
		UnitSelectButtonClick();
	}

	/// <summary>
	/// サポートユニット番号ボタンを押したときの処理.
	/// </summary>
	public void OnSupportUnitNumButtonClick()
	{
		//サポートユニット詳細ウィンドウの生成
		GameObject PopUpObj = DRUtility.Instantiate( RefSupportUnitPopUpObj, this.gameObject.transform );
		DRPopUpOriginalBox.Settings NewPopUpSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		NewPopUpSettings.Panel = PopUpObj.GetComponent<UIPanel>();
		NewPopUpSettings.CenterPanel = false;
		NewPopUpSettings.Location = new Vector2( 0.0f, 0.0f );
		NewPopUpSettings.UseDarkFade = true;
		NewPopUpSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
		NewPopUpSettings.OnCloseDelegate = OnCloseSupportUnitPopupDelegate;
		SupportUnitPopUp = PopUpObj.GetComponent<DRSupportUnitPopUp>();
		SupportUnitPopUp.Settings = NewPopUpSettings;
		// The support slot is read from the live PlayerPartyOrderedList at PartyIndex and
		// PartyUnitIndex, not from RefPartyListData.
		SupportUnitPopUp.Initialize
		(
			PlayerUnitData, DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[PartyIndex].SupportSlots[PartyUnitIndex], false
		);
		// The popup is registered only after its settings and Initialize are in place; closing it
		// calls OnCloseSupportUnitPopupDelegate.
		DRPopUpUtility.Add( NewPopUpSettings );
	}

	/// <summary>
	/// サポートユニット選択ポップアップのデリゲートクローズ処理.
	/// </summary>
	private void OnCloseSupportUnitPopupDelegate()
	{
		//処理できない物は弾く
		if ( SupportUnitPopUp == null ) { return; }
		// Only a close that asked to go to support formation changes scene. With a formation
		// change, the flag-check path is used; otherwise the scene changes directly.
		if ( !SupportUnitPopUp.IsGoToSupportFormation ) { return; }

		//編成変更したかどうか
		if ( SupportUnitPopUp.IsCheckFormationChange )
		{
			//編成変更後の遷移を行わないシーンチェンジ前処理
			SupportUnitPopUp.RefSceneChange.OnFlagCheckSceneChange();
		}
		else
		{
			//シーンチェンジ
			SupportUnitPopUp.RefSceneChange.OnSceneChange();
		}
	}

	#endregion //ボタンイベント関数

	#region その他関数

	/// <summary>
	/// 帰還し終わってるかチェックして直接変更する.
	/// </summary>
	private void CheckReturnedUnit()
	{
		//未登録化をチェック
		if ( RefSortieLockObj == null || RefSortieStatusIconSprite == null ) { return; }

		//ユニットを持っていない場合は処理を行わない
		if ( PlayerUnitData == null ) { return; }

		//出撃していなかったら処理を行わない
		if ( IsNowPartySortie == false ) { return; }

		//帰還中だったらそのままにしておくがそうでないなら帰還済みにしておく
		RefSortieStatusIconSprite.spriteName = ( RefPartyListData.IsReturnedParty() == true ) ? "Card_Add_GateReturned" : "Card_Add_GateReturning";

		//真ん中に来るように設定する
		RefSortieStatusIconSprite.MakePixelPerfect();
	}

	#endregion //その他関数
}
