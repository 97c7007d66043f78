/*
 * Places the gacha top tabs and slides them when the selection changes. OnStartScene picks the
 * first tab from the saved StartSceneSelectGachaIndex, the tutorial state and the previous scene
 * name, then InitTabPosition centers that tab and parks the rest. Toolbar buttons, swipes and
 * ClickFutterButton all go through ChangeId, which stores the new index and broadcasts
 * ModifiedFutterButtonTypeMessage; OnModifiedFutterButtonType then slides the old tab out and the
 * new one in. Tab indices and GachaFutterButtonType values are cast into each other, so the list
 * order must follow that enum.
 */
using UnityEngine;
using System.Collections.Generic;
using static DRConstant;
using DRData;

public class DRGachaTopTabManager : DRUIMonoBehaviour
{	
	//スワイプ開始位置
	[SerializeField]
	private Vector3 slideInStartScreenPosition;
	
	//スワイプ終了位置
	[SerializeField]
	private Vector3 slideOutEndScreenPosition;
	
	//リストを切り替えるタブリスト
	[SerializeField]
	private List<TweenPosition> refTabObjectList;
	
	//スワイプ中央位置
	private readonly Vector3 CenterPosition = Vector3.zero;
	
	//リストを切り替えるタブの長さ
	public int TabCount { get{ return this.refTabObjectList.Count; } }
	
	/// <summary>
	/// Must stay a valid index into refTabObjectList; ChangeId clamps it, but OnStartScene does
	/// not.
	/// </summary>
	private int currentTabIndex;
	
	public int CurrentTabIndex{ get{ return this.currentTabIndex; } }
	
	//各タブの初期位置、アクティブ状態を設定
	void OnStartScene()
	{
		
		// During the tutorial, the rare gacha tab and the tutorial table are forced regardless of
		// what was saved.
		if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
		{
			DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData = DRDataManager.Instance.EconomyManager.GachaTutorialTable;
			DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int) DRConstant.GachaFutterButtonType.RareGacha;
			this.currentTabIndex = DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex;
		}
		else
		{
			//フォーカスするガチャが切り替わっていれば、タブの位置も切り替える
			if (DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex)
			{
				this.currentTabIndex = DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex;
			}
			else
			{
				//タブの初期化位置
				switch(DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex)
				{
				// For Friend, Ticket and FragmentSoul, the saved tab is kept only when returning
				// from one of the listed scenes; otherwise the screen opens on RareList. Saved
				// values with no case here are kept unchanged.
				case (int)DRConstant.GachaFutterButtonType.Friend:
					{
						//ガチャ感謝結果画面から戻ってきた場合はそのまま遷移
						//ユニット詳細/アイテム獲得不可能画面から戻ってきた場合も、そのまま遷移
						if(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "ContinuityGachaResultScene" && 
						   DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitDetailScene" &&
						   DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "ItemAcquisitionScene")
						{
							DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int) DRConstant.GachaFutterButtonType.RareList;
						}
					}
					break;
				case (int)DRConstant.GachaFutterButtonType.RareList:
					DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int) DRConstant.GachaFutterButtonType.RareList;
					break;
				case (int)DRConstant.GachaFutterButtonType.RareGacha:
					{
						//常設ガチャの排出リストを取得する
						if (DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData != null)
						{
							// The rare gacha tab survives only if the selected table is still
							// active at server time and is still found by ID in
							// ActiveGachaPaidTableList. A failed check switches to RareList, and
							// the break leaves the switch. Even when both checks pass, it stays on
							// RareGacha only when returning from one of the scenes listed in the
							// expression below.
							if (!DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.IsActive(DRServerTime.Time))
							{
								DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int) DRConstant.GachaFutterButtonType.RareList;
								break;
							}
							
							DRDataGachaTable currentRareGachaTable = DRDataManager.Instance.EconomyManager.ActiveGachaPaidTableList.Find((DRDataGachaTable data) =>
							{
								return (data.ID == DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.ID);	
							});
							
							if (currentRareGachaTable == null)
							{
								DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int) DRConstant.GachaFutterButtonType.RareList;
								break;
							}
							
							//詳細/プレミアムガチャ購入から戻ってきた場合はフォーカスを移動させない
							DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = 
								(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitDetailScene" && 
								 DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "PurchaseMagicStoneScene" &&
								 DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "WebViewScene" &&
								 DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "ItemAcquisitionScene" &&
								// 一発抽選ガチャのフォーカスを表示するように変更
								 DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "ContinuityGachaResultScene") ? (int) DRConstant.GachaFutterButtonType.RareList : (int) DRConstant.GachaFutterButtonType.RareGacha;
						}
						else
						{
							DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int)DRConstant.GachaFutterButtonType.RareList;
						}
					}
					break;
				case (int)DRConstant.GachaFutterButtonType.Ticket:
					//ガチャ感謝結果画面から戻ってきた場合はそのまま
					//ユニット詳細/アイテム獲得不可能画面から戻ってきた場合も、そのまま遷移
					if(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "ContinuityGachaResultScene" && 
					   DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitDetailScene" &&
					   DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "ItemAcquisitionScene")
					{
						DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int) DRConstant.GachaFutterButtonType.RareList;
					}
					break;
				case (int)DRConstant.GachaFutterButtonType.FragmentSoul:
					//ユニット詳細/プレミアムガチャ購入から戻ってきた場合はそのまま
					if(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitDetailScene" &&
					 	DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "WebViewScene")
					{
						DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int) DRConstant.GachaFutterButtonType.RareList;
					}
					break;
				}
				
				this.currentTabIndex = DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex;
			}
		}
		
		// Cleared on every path, so a forced index set before this scene start applies to this
		// start only and not to later ones.
		DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = false;
		
		this.InitTabPosition();
	}
		
	//タブ切り替えツールバー(右)を押下
	private void OnClickTabSlideRightButton()
	{
		this.ChangeId(this.currentTabIndex + 1);
	}
	
	//タブ切り替えツールバー(左)を押下
	private void OnClickTabSlideLeftButton()
	{
		this.ChangeId(this.currentTabIndex - 1);
	}
	
	//タブを切り替える
	private void OnModifiedFutterButtonType(DRGachaSceneConstants.ModifiedFutterButtonMessageArgument arg)
	{
		// ChangeId has already set currentTabIndex to the new tab before this message arrives, so
		// only the old index is taken from the argument.
		this.ChangeTab((int) arg.OldType);
	}
	
	//リストを切り替えるスワイプ動作(右)
	private void OnRightSwipe()
	{
		// A right swipe goes to the previous tab, while the right toolbar button goes to the next
		// one.
		this.ChangeId(this.currentTabIndex - 1);
	}
	
	//リストを切り替えるスワイプ動作(左)
	private void OnLeftSwipe()
	{
		this.ChangeId(this.currentTabIndex + 1);
	}
	
	//タブ切り替え後、移動を完了した古いタブを規定の位置まで移動させる
	private void OnCompleteOldTabMove(TweenPosition tab)
	{
		// Puts the tab that slid out back at the start position, so every hidden tab waits in the
		// same place for its next slide in.
		tab.cachedTransform.localPosition = this.slideInStartScreenPosition;
	}
	
	//タブ切り替え後、移動を完了した新しいタブの移動を許可する
	private void OnCompleteNewTabMove(TweenPosition tab)
	{
		BroadcastMessage(gameObject, DRGachaSceneConstants.CompleteTabMoveMessage);
	}
	
	//外部からガチャ切り替えのためにスワイプ処理
	public void ClickFutterButton(GachaFutterButtonType type)
	{
		ChangeId((int)type);
	}
	
	//各タブの初期位置、アクティブ状態を設定
	private void InitTabPosition()
	{
		//　最初のタブを中央に配置し、以外を画面外へ
		this.refTabObjectList.ForEach(delegate(TweenPosition t)
		{
			t.transform.localPosition = this.slideInStartScreenPosition;
		});

		// Indexed without a range check, so currentTabIndex must already be valid here. The
		// broadcast below always passes 0 as the old type, so the first tab is announced through
		// the same message as a user change.
		this.refTabObjectList[this.currentTabIndex].transform.localPosition = CenterPosition;
		
		//　初期表示のタブをメッセージで通知
		this.BroadcastModifiedFutterButtonTypeMessage(0, this.currentTabIndex);
	}
	
	//ガチャページの切り替え
	private void ChangeTab(int oldIndex)
	{
		//　切り替え動作
		this.MoveOldTab(oldIndex);
		this.MoveNewTab(oldIndex);
		
		BroadcastMessage(gameObject, DRGachaSceneConstants.StartTabMoveMessage);
	}
	
	//古いタブを移動させる
	private void MoveOldTab(int oldIndex)
	{
		//　新しいタブが古いタブより先にある場合は左へ移動させる
		Vector3 oldTabTargetPosition = (this.currentTabIndex > oldIndex) ? this.slideOutEndScreenPosition : this.slideInStartScreenPosition;
		// Example going from tab 1 to tab 2: since 2 > 1, tab 1 slides from the center to
		// slideOutEndScreenPosition, and MoveNewTab brings tab 2 from slideInStartScreenPosition
		// to the center. Going back from 2 to 1 swaps both ends.
		this.MoveTab(this.refTabObjectList[oldIndex], CenterPosition, oldTabTargetPosition, "OnCompleteOldTabMove");
	}
	
	//新しいタブを移動させる
	private void MoveNewTab(int oldIndex)
	{
		//　新しいタブが古いタブより先にある場合は右から移動させる
		Vector3 newTabStartPosition = (this.currentTabIndex < oldIndex) ? this.slideOutEndScreenPosition : this.slideInStartScreenPosition;
		this.MoveTab(this.refTabObjectList[this.currentTabIndex], newTabStartPosition, CenterPosition, "OnCompleteNewTabMove");
	}
	
	//移動処理
	private void MoveTab(TweenPosition tab, Vector3 from, Vector3 to, string callWhenFinished)
	{
		tab.from = from;
		tab.to = to;
		tab.duration = 0.2f;
		tab.ResetToBeginning();
		tab.Play(true);
		tab.callWhenFinished = callWhenFinished;
	}
	
	//別のタブに切り替える処理
	private void ChangeId(int id)
	{
		//　タブの範囲外の場合は、範囲内に収まる値にしてから処理を行う
		id = Mathf.Clamp(id, 0, this.refTabObjectList.Count - 1);
		
		//　変更が無い場合は何もしない
		if(this.currentTabIndex == id)
		{
			// Example with four tabs at index 3: a left swipe asks for 4, the clamp above turns it
			// into 3, and the call ends here without sending a message.
			return;
		}

		//　日付変更が起こっていたら処理を行わない
		if (DRDateChangeCheck.Inst.CheckDateChange())
		{
			// When a date change is detected, the switch is refused and the index stays as it was.
			return;
		}
		
		int beforeId = this.currentTabIndex;
		this.currentTabIndex = id;
		// Saved so that the next start of this scene can open on the same tab.
		DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = id;
		
		DRDateChangeCheck.Inst.UpdateSceneOpenTime();
		
		this.BroadcastModifiedFutterButtonTypeMessage(beforeId, this.currentTabIndex);
	}
	
	//今選択されているタブの状態を送信する
	private void BroadcastModifiedFutterButtonTypeMessage(int oldType, int newType)
	{
		BroadcastMessage(gameObject, DRGachaSceneConstants.ModifiedFutterButtonTypeMessage, new DRGachaSceneConstants.ModifiedFutterButtonMessageArgument(
			(GachaFutterButtonType) oldType,
			(GachaFutterButtonType) newType));
	}
}
