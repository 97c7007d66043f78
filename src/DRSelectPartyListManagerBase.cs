/*
 * Holds the shared references, focus indices and page dot UI for the party page screens, and
 * subclasses supply the per-screen page handling. SettingPartyData reads the player's ordered
 * party list, respawns one pooled dot per party centered on 0, and returns the index to focus.
 * RepositionPartyList snaps the scroll bar, panel and list to that index. Each frame,
 * RefreshPageUI turns the list's x position into NowFocusPartyListID and updates dots and arrows
 * through SetPageUIData. CalculatePartyCost totals party and support costs for the cost label.
 */
using System.Collections.Generic;
using DRData;
using UnityEngine;

/// @ingroup Sortie
/// <summary>
/// 編成画面パーティー表示制御基底クラス
/// </summary>
public class DRSelectPartyListManagerBase : MonoBehaviour
{
#region Type

	/// <summary>
	/// 表示するパーティリストのタイプ
	/// </summary>
	public enum PartyListTypeID
	{
		/// <summary>
		/// Only Formation and Quest select a branch in RefreshPartyData. The other values make that
		/// method do nothing.
		/// </summary>
		Formation,		// 編成
		Quest,			// クエスト
		PartyUnitSelect,// パーティーユニット選択
		SupportFormation,// 助っ人編成

	}

#endregion

#region Value
	/// <summary>
	/// SlideFadeUIData
	/// スライドフェードでウィンドウを開いてクローズするデータ
	/// </summary>
	[SerializeField]
	protected DRUIMoveSceneStart	SlideFadeUIData;

	/// <summary>
	/// RefScrollListData
	/// スクロールビューを利用していリストデータ
	/// </summary>
	[SerializeField]
	protected DRScrollListData RefScrollListData;

	/// <summary>
	/// RefPartyListObj
	/// パーティ一覧表示用のスクロールビューが存在しているGameObject
	/// </summary>
	[SerializeField]
	protected GameObject RefPartyListObj;

	/// <summary>
	/// RefUICenterOfChild
	/// 編成するパーティーリストの右スクロールバー
	/// </summary>
	[SerializeField]
	protected UICenterOnChild RefUICenterOfChild;

	/// <summary>
	/// RefDotIconObj
	/// 編成パーティを表すドットアイコン
	/// </summary>
	[SerializeField]
	protected GameObject RefDotIconObj;

	/// <summary>
	/// RefPartyDataParentTransform
	/// パーティーリスト
	/// </summary>
	[SerializeField]
	protected Transform RefPartyDataParentTransform;

	/// <summary>
	/// RefDotIconParentTransform
	/// ドットアイコンのデータ親
	/// </summary>
	[SerializeField]
	protected Transform RefDotIconParentTransform;

	/// <summary>
	/// RefLeftButtonArrowTweenPosition
	/// 左ボタンの矢印のドロップダウンを表す
	/// </summary>
	[SerializeField]
	protected TweenPosition RefLeftButtonArrowTweenPosition;

	/// <summary>
	/// RefRightButtonArrowTweenPosition
	/// 右ボタンの矢印のドロップダウンを表す
	/// </summary>
	[SerializeField]
	protected TweenPosition RefRightButtonArrowTweenPosition;

	/// <summary>
	/// RefParentSlideMoveTweenPosition
	/// スライド移動のアニメーションを保持するオブジェクト
	/// </summary>
	[SerializeField]
	protected TweenPosition RefParentSlideMoveTweenPosition;

	/// <summary>
	/// RefSlideMoveTweenPosition
	/// スライド移動のアニメーションを保持するオブジェクト
	/// </summary>
	[SerializeField]
	protected TweenPosition RefSlideMoveTweenPosition;

	/// <summary>
	/// PartyListObjTransform
	/// パーティーを管理しているオブジェクトのTransform
	/// </summary>
	protected Transform PartyListObjTransform;

	/// <summary>
	/// PartyListPanel
	/// パーティーリストのPanel情報
	/// </summary>
	protected UIPanel PartyListPanel;
	
	/// <summary>
	/// ParentSlideMoveObjTransform
	/// スライド移動アニメーションを持っているオブジェクトのTransform(上位) 
	/// </summary>
	protected Transform ParentSlideMoveObjTransform;
	
	/// <summary>
	/// SlideMoveObjTransform
	/// スライド移動アニメーションを持っているオブジェクトのTransform
	/// </summary>
	protected Transform SlideMoveObjTransform;

	/// <summary>
	/// PartyListManager
	/// パーティー制御クラス
	/// </summary>
	private DRPartyListManager	PartyListManager;

	/// <summary>
	/// PartyListWidth
	/// パーティーリストの横幅サイズ
	/// </summary>
	protected readonly float	PartyListWidth	= 640.0f;
	
	/// <summary>
	/// PartyOrderedList
	/// ソートしたプレイヤーパーティリスト
	/// </summary>
	protected List<DRData.DRDataParty>	PartyOrderedList	= new List<DRData.DRDataParty>( );

	/// <summary>
	/// PageDotList
	/// ページ数の数だけドットアイコンを表示するリスト
	/// </summary>
	protected List<UISprite>		PageDotList = new List<UISprite>( );

	/// <summary>
	/// NowFocusPartyListID
	/// 現在フォーカスしているパーティーリストのインデックス番号
	/// </summary>
	protected int NowFocusPartyListID = -1;

	/// <summary>
	/// LastFocusPartyListID
	/// 前にフォーカスしていたパーティーリストのインデックス番号
	/// </summary>
	protected int LastFocusPartyListID = -1;

	/// <summary>
	/// PartyDotIconWidthInterval
	/// ページドットの横間隔のサイズ差
	/// </summary>
	protected int PartyDotIconWidthInterval	= 35;
	
#endregion

#region UnityMethod

	/// <summary>
	/// OnEnable
	/// アクティブになったときの処理
	/// StartSceneだと初期化の関係上Grid連動が上手くいかないため、
	/// Grid連動処理だけ別クラスに分け、アクティブ状態ごとにオンオフを切り替える
	/// </summary>
	void OnEnable( )
	{
		// Centering and the scroll bar are switched off whenever the object is enabled or
		// disabled. RepositionPartyList turns centering back on once positions are set.
		RefUICenterOfChild.enabled			= false;
		RefScrollListData.ListScrollBar.enabled		= false;
	}
	
	/// <summary>
	/// OnDisable
	/// 非アクティブの状態になったときの処理
	/// </summary>
	void OnDisable( )
	{
		RefUICenterOfChild.enabled			= false;
		RefScrollListData.ListScrollBar.enabled		= false;
	}

#endregion

#region OriginalMethod

	/// <summary>
	/// StopArrowButton
	/// 矢印ボタンの動きを止める
	/// </summary>
	public void StopArrowButton( )
	{
		// シーンが変わった時などHUDが残ったまま動いてると困るので
		if( null == RefLeftButtonArrowTweenPosition || null == RefRightButtonArrowTweenPosition ) {
			// Both arrow tweens are required. If either one is missing, neither is touched.
			return;
		}
		
		RefLeftButtonArrowTweenPosition.enabled	= false;
		RefRightButtonArrowTweenPosition.enabled	= false;
	}

	/// <summary>
	/// ReStartArrowButton
	/// 矢印ボタンの動きを再開
	/// </summary>
	public void ReStartArrowButton( )
	{
		// 停止中の可能性がある場合を考え停止処理を行っていない場合は処理を行わない
		if( null == RefLeftButtonArrowTweenPosition || null == RefRightButtonArrowTweenPosition ) {
			// The same both-or-neither rule as in StopArrowButton applies.
			return;
		}

		RefLeftButtonArrowTweenPosition.enabled	= true;
		RefRightButtonArrowTweenPosition.enabled	= true;
	}

	/// <summary>
	/// OnLeftButtonClick
	/// 編成画面左ボタンが押されたときにページを戻す
	/// </summary>
	public virtual void OnLeftButtonClick()
	{
	}

	/// <summary>
	/// OnRightButtonClick
	/// 編成画面右ボタンが押されたときにページを進ませる
	/// </summary>
	public virtual void OnRightButtonClick()
	{
	}

	/// <summary>
	/// GetScrollView
	/// スクロールビューをゲットする
	/// </summary>
	public UIScrollView GetScrollView( )
	{
		return RefScrollListData.ListScrollView;
	}

	/// <summary>
	/// InitializeListData
	/// リストデータの初期化
	/// </summary>
	protected virtual void InitializeListData( )
	{
	}

	/// <summary>
	/// OnPartyElementVisible
	/// パーティー要素データが表示されたときに呼ばれる
	/// </summary>
	protected virtual void OnPartyElementVisible( GameObject elementObject, int wrapIndex, int realIndex )
	{
	}

	/// <summary>
	/// SettingPartyData
	/// パーティデータのセッティング
	/// </summary>
	protected int SettingPartyData( PartyListTypeID partyListType, DRPartyListManager manager )
	{
		// Stores the manager that the Formation branch of RefreshPartyData passes to each page,
		// then runs the common setup.
		PartyListManager = manager;
		return SettingPartyData( partyListType, null, null, null );
	}

	/// <summary>
	/// SettingPartyData
	/// パーティデータのセッティング
	/// </summary>
	protected int SettingPartyData( PartyListTypeID partyListType, DRUnitSelectUIManager unitSelectUIManager,
	                               DRSelectPartyListManagerBase selectPartyListManager, DRSortButtonManager sortButtonManager )
	{
		// The transform and panel are fetched once and cached for later calls.
		if( null == PartyListObjTransform ) {
			PartyListObjTransform = RefPartyListObj.transform;
		}

		if( null == PartyListPanel ) {
			PartyListPanel = RefPartyListObj.GetComponent<UIPanel>( );
		}

		// Every index in this class refers to positions in this ordered list.
		PartyOrderedList	= DRDataManager.Instance.UnitManager.PlayerPartyOrderedList;

		// フォーカスする編成パーティのインデックスを保存(現在フォーカスされているパーティ、ソロパーティ)
		int FocusPartyIndex	= 0;

		// Old dots are returned to the pool first, so calling this again does not stack duplicate
		// dots.
		ResetPartyPoolUI( );

		// Dots start left of 0 by half their total span. With an interval of 35 and three parties,
		// MoveX starts at -35, giving dots at -35, 0 and 35.
		Transform TargetTransform;
		// 初期位置取得
		float MoveX	= PartyOrderedList.Count > 0 ? 
						-( PartyDotIconWidthInterval / 2.0f * ( PartyOrderedList.Count - 1 ) ) :
						0.0f;
		
		// パーティー数だけ実行
		for( int i = 0 ; i < PartyOrderedList.Count ; ++i ) {
			// ページ移動のドットを表示するオブジェクトを生成
			TargetTransform = DRPoolSystemUtility.SpawnObject( "UIDataPool", RefDotIconObj.transform,
			                                                        RefDotIconParentTransform );
			// 横のパラメーター数だけ横に移動させる
			TargetTransform.localPosition	= new Vector3( MoveX, 0.0f, -10.0f );
			TargetTransform.localScale		= Vector3.one;
			// Deactivating and then activating makes the pooled object pass through disable and
			// enable, even if it came back already active.
			TargetTransform.gameObject.SetActive( false );
			TargetTransform.gameObject.SetActive( true );
			
			// プレイヤーのメインパーティとフォーカスしているパーティを比較
			if( null == DRTemporaryGameData.SelectPartyUnitData.FocusPartyData ) {
				// With no stored focus, the player's main party is focused. Otherwise the stored
				// focus party is used. If no ID matches, the index stays 0, and with repeated IDs
				// the last match wins.
				if( DRDataManager.Instance.UnitManager.PlayerMainParty.ID
					== PartyOrderedList[i].ID ) {
					FocusPartyIndex	= i;
				}
			} else {
				if( DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID
					== PartyOrderedList[i].ID ) {
					FocusPartyIndex	= i;
				}
			}
			
			// ドットアイコンリストにページ数分の情報を保持
			PageDotList.Add( TargetTransform.gameObject.GetComponent<UISprite>( ) );
			
			MoveX	+= PartyDotIconWidthInterval;
		}

		// The returned index is what the caller then passes to RepositionPartyList.
		return FocusPartyIndex;
	}

	/// <summary>
	/// RefreshPartyData
	/// パーティーデータをリフレッシュ
	/// </summary>
	protected void RefreshPartyData( PartyListTypeID partyListType, DRPartyListData partyListData, int partyIndex, DRSelectPartyListManagerBase selectPartyListManager )
	{
		// パーティーリストのタイプによってリフレッシュ方法を変える
		if( partyListType == PartyListTypeID.Formation ) {
			// Formation pages get the manager stored by the two-argument overload. Quest pages get
			// the caller cast to DRQuestPartyListManager, which is null when the caller is some
			// other type.
			partyListData.SettingFormationPartyData( PartyOrderedList[partyIndex], SlideFadeUIData, PartyListManager, partyIndex );
		} else if( partyListType == PartyListTypeID.Quest ) {
			partyListData.SettingQuestPartyData( PartyOrderedList[partyIndex], SlideFadeUIData, selectPartyListManager as DRQuestPartyListManager, partyIndex );
		}
	}

	/// <summary>
	/// RepositionPartyList
	/// パーティーリストの再位置合わせ
	/// </summary>
	protected void RepositionPartyList( int partyIndex )
	{
		if( null == PartyListObjTransform ) {
			PartyListObjTransform = RefPartyListObj.transform;
		}

		if( null == PartyListPanel ) {
			PartyListPanel = RefPartyListObj.GetComponent<UIPanel>( );
		}

		// SliderValue値を変更してもValueSetCallBackが更新が走らない問題を解決するため、
		// 一度処理を通してスクロールバー値をセットする前eble状態を変更する
		RefScrollListData.ListScrollBar.enabled = true;

		// Viewの表示番号に合わせて、スクロールバーのValueも変更する
		float BarValue	= ( 1.0f / ( PartyOrderedList.Count - 1 ) ) * partyIndex;
		// Steps equal the party count except at index 0. For example, with five parties and index
		// 2 the value is 1/4 × 2 = 0.5. Index 0 and the last index are written directly, so a
		// single party never uses the 1/0 term.
		RefScrollListData.ListScrollBar.numberOfSteps	= partyIndex > 0 ? PartyOrderedList.Count : 0;
		if( 0 == partyIndex ) {
			RefScrollListData.ListScrollBar.value	= 0.0f;
		} else if ( partyIndex >= PartyOrderedList.Count - 1 ) {
			RefScrollListData.ListScrollBar.value	= 1.0f;
		} else {
			RefScrollListData.ListScrollBar.value	= BarValue;
		}

		// 処理実行終了のためenenble状態を戻す
		RefScrollListData.ListScrollBar.enabled = false;
		// Centering is enabled only after the bar has been written and disabled again.
		RefUICenterOfChild.enabled						= true;

		// 表示番号に合わせてViewを動かす ( パーティの横幅すべてパーティ数分を移動 * パーティ要素の番号 )
		float MoveX	= PartyListWidth * partyIndex;
		// The clip offset and the list position move by 640 per page in opposite directions; index
		// 2 gives a clip x of 1280 and a list x of -1280.
		PartyListPanel.clipOffset					= new Vector2( MoveX, PartyListPanel.clipOffset.y );
		PartyListObjTransform.localPosition	 		= new Vector3( -MoveX, PartyListObjTransform.localPosition.y, 
		                                                           PartyListObjTransform.localPosition.z );

		// ずれが生じていて矢印ボタンを押しても移動しないことがあるため位置合わせ処理を行う
		RefUICenterOfChild.Recenter( );
		
		// Re-runs the wrap placement for the new offset.
		RefScrollListData.WrapContent.WrapContent( );
	}

	/// <summary>
	/// RefreshPageUI
	/// ページUIのリフレッシュ
	/// </summary>
	protected void RefreshPageUI( )
	{
		if( null == PartyListObjTransform ) {
			PartyListObjTransform	= RefPartyListObj.transform;
		}

		// オリジンから配置されているオブジェクトの位置を確認し、現在選択中のオブジェクトを取得
		float	Value	= 0.0f;
		// This walks page boundaries from the origin: page 0 covers x in (-320, 0], a middle page
		// covers a 640-wide band, and the last page takes everything at or below its start. With
		// three parties: page 0 is (-320, 0], page 1 is (-960, -320], and page 2 is x ≤ -960. A
		// positive x matches nothing and leaves Now unchanged.
		for( int PartyIndex = 0 ; PartyIndex < PartyOrderedList.Count ; ++PartyIndex ) {
			// パーティの横幅
			float PartyWidth	= PartyListWidth;

			// 初要素の場合は横幅の半分で判定
			if( 0 == PartyIndex ) {
				if( PartyListObjTransform.localPosition.x <= 0.0f ) {
					if( PartyListObjTransform.localPosition.x > Value - ( PartyWidth / 2.0f ) ) {
						SetNowFocusPartyListID( PartyIndex );
						break;
					}
				}

				// The first page only uses half a width, so the next band starts at -320.
				PartyWidth	/= 2.0f;
			} else if ( PartyIndex >= PartyOrderedList.Count - 1 ) {
				if( PartyListObjTransform.localPosition.x <= Value ) {
					SetNowFocusPartyListID( PartyIndex );
					break;
				}
			} else {
				if( PartyListObjTransform.localPosition.x <= Value ) {
					if( PartyListObjTransform.localPosition.x > Value - PartyWidth ) {
						SetNowFocusPartyListID( PartyIndex );
						break;
					}
				}
			}
			
			Value	-= PartyWidth;
		}

		// ページごとの情報を変更
		SetPageUIData( NowFocusPartyListID );
	}

	/// <summary>
	/// CheckDisplayableParty
	/// 表示可能なパーティーの確認
	/// </summary>
	protected virtual void CheckDisplayableParty( )
	{
		// スライド移動の中心位置を設定
		if( null == SlideMoveObjTransform ) {
			// The slide tween is required. The parent tween is optional and is cached only when
			// present.
			SlideMoveObjTransform		= RefSlideMoveTweenPosition.gameObject.transform;
		}

		// 親側にTween系コンポーネントが設定されていた場合
		if( null == ParentSlideMoveObjTransform && null != RefParentSlideMoveTweenPosition ) {
			ParentSlideMoveObjTransform	= RefParentSlideMoveTweenPosition.gameObject.transform;
		}
	}

	/// <summary>
	/// CalculatePartyCost
	/// パーティーのコストの合計値を求める
	/// 引数のデータをもとに算出
	/// </summary>
	protected int CalculatePartyCost( List<DRDataPlayerUnitInstance> partyUnitDataList, List<DRDataPlayerUnitInstance> supportUnitDataList )
	{
		// Null lists and null entries contribute 0. Party units count their TotalCost, while
		// support units count their Cost.
		int PartyCost = 0;
		
		if( null != partyUnitDataList ) {
			for( int i = 0 ; i < partyUnitDataList.Count ; ++i ) {
				if( null == partyUnitDataList[i] ) {
					continue;
				}
				PartyCost += partyUnitDataList[i].TotalCost;
			}
		}
		
		if( null != supportUnitDataList ) {
			for( int i = 0 ; i < supportUnitDataList.Count ; ++i ) {
				if( null == supportUnitDataList[i] ) {
					continue;
				}
				PartyCost += supportUnitDataList[i].Cost;
			}
		}

		return PartyCost;
	}

	/// <summary>
	/// SetPageUIData
	/// ページUIデータの設定
	/// </summary>
	protected void SetPageUIData( int index )
	{
		// ドットアイコンの状態を変更
		UpdatePageDotIcon( index );

		// 画面端の時には操作ボタンを非表示
		bool IsLeftButtonActive	= index != 0;
		// With index -1, the left arrow stays visible, and the right arrow stays visible unless
		// the list is empty.
		bool IsRightButtonActive	= index != DRDataManager.Instance.UnitManager.PlayerPartyOrderedList.Count - 1;

		// The active state is written only when it differs from the current one.
		if( RefLeftButtonArrowTweenPosition.gameObject.activeSelf != IsLeftButtonActive ) {
			RefLeftButtonArrowTweenPosition.gameObject.SetActive( IsLeftButtonActive );
		}
		if( RefRightButtonArrowTweenPosition.gameObject.activeSelf != IsRightButtonActive ) {
			RefRightButtonArrowTweenPosition.gameObject.SetActive( IsRightButtonActive );
		}
	}

	/// <summary>
	/// UpdatePageDotIcon
	/// ページドットアイコンのアップデート
	/// </summary>
	protected void UpdatePageDotIcon( int index )
	{
		// Exactly the dot at the index gets the on sprite, and an index of -1 turns all dots off.
		// MakePixelPerfect resizes each dot to its new sprite.
		for( int i = 0 ; i < PageDotList.Count ; ++i ) {
			PageDotList[i].spriteName	= i == index ? "Cmn_PageDot_On" : "Cmn_PageDot_Off";
			PageDotList[i].MakePixelPerfect( );
		}
	}

	/// <summary>
	/// SetArrowButtonMove
	/// 左右矢印ボタンの飛び移動等を制御
	/// </summary>
	protected void SetArrowButtonMove( )
	{
		// 編成パーティーが未選択の状態の時は何もしない
		if( NowFocusPartyListID < 0 ) {
			// Nothing happens while no party has been focused yet (-1).
			return;
		}

		// At the first page the left arrow's bounce stops, and at the last page the right arrow's
		// bounce stops. Both arrows restart from their start position.
		if( null != RefLeftButtonArrowTweenPosition ) {
			// 左側要素を表示中の場合は矢印の飛び移動を停止する
			RefLeftButtonArrowTweenPosition.enabled	= ( 0 >= NowFocusPartyListID ) ? false : true;
			// 座標を初期位置に戻す
			RefLeftButtonArrowTweenPosition.ResetToBeginning( );
		}

		if( null != RefRightButtonArrowTweenPosition ) {
			// 右側要素を表示中の場合は矢印の飛び移動を停止する
			RefRightButtonArrowTweenPosition.enabled	= ( PartyOrderedList.Count - 1 <= NowFocusPartyListID ) ? false : true;
			// 座標を初期位置に戻す
			RefRightButtonArrowTweenPosition.ResetToBeginning( );
		}
	}

	/// <summary>
	/// ResetPartyPoolUI
	/// パーティUIプールリソースリセット
	/// </summary>
	protected void ResetPartyPoolUI( )
	{
		// ページのUIをドロップ
		for( int i = 0 ; i < PageDotList.Count ; ++i ) {
			// Dots are returned to the shared pool, and the list is cleared so the next
			// SettingPartyData starts empty.
			DRPoolSystemUtility.DespawnObject( "UIDataPool", PageDotList[i].gameObject );
		}
		PageDotList.Clear( );
	}

	/// <summary>
	/// SetNowFocusPartyListID
	/// 現在フォーカスしているパーティーの番号をセット
	/// </summary>
	protected void SetNowFocusPartyListID( int value )
	{
		// RefreshPageUI is what sets this each frame. UpdatePartyData later copies it into
		// LastFocusPartyListID.
		NowFocusPartyListID		= value;
	}
	
#endregion
}
