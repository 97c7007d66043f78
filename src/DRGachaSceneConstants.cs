/*
 * Holds the method-name strings used with Unity's name-based messaging in the gacha scene, plus
 * one payload class. A receiver handles a message by declaring a method whose name equals the
 * string. For example, DRFriendGachaBatchController.OnEndFriendPointChargeEffect answers
 * EndFriendPointChargeEffectMessage, and
 * DRGachaTopExchangeCommunicationController.OnClickExchangeButton answers
 * ClickExchangeButtonMessage. Changing a value or a method name breaks that link without any
 * compile error.
 */
using UnityEngine;
using DRData;

public static class DRGachaSceneConstants
{
	/// <summary>
	/// As with every constant here, the value must match the receiving method's name exactly,
	/// including the On prefix.
	/// </summary>
	public const string StopSwipeCheckMessage = "OnStopSwipeCheck";
	public const string StartSwipeCheckMessage = "OnStartSwipeCheck";

	/// <summary>
	/// レアガチャ単発発射ボタンが押されたときに来ます.
	/// 空文字の場合は処理の流れを止め、レアガチャのスタートボタンが押されました、というだけを送ります。
	/// 問題がなければ OnStartGachaCommunication を送ります。
	/// </summary>
	public const string ClickOnceRareGachaButtonMessage = "OnClickOnceRareGachaButton";

	/// <summary>
	/// レアガチャ連続発射ボタンが押されたときに来ます.
	/// 空文字の場合は処理の流れを止め、レアガチャのスタートボタンが押されました、というだけを送ります。
	/// 問題がなければ OnStartGachaCommunication を送ります。
	/// </summary>
	public const string ClickContinuityRareGachaButtonMessage = "OnClickContinuityRareGachaButton";

	/// <summary>
	/// フレンドガチャ単発発射ボタンが押されたときに来ます.
	/// 空文字の場合は処理の流れを止め、フレンドガチャのスタートボタンが押されました、というだけを送ります。
	/// 問題がなければ OnStartGachaCommunication を送ります。
	/// </summary>
	public const string ClickOnceFriendGachaButtonMessage = "OnClickOnceFriendGachaButton";

	/// <summary>
	/// フレンドガチャ連続発射ボタンが押されたときに来ます.
	/// 空文字の場合は処理の流れを止め、フレンドガチャのスタートボタンが押されました、というだけを送ります。
	/// 問題がなければ OnStartGachaCommunication を送ります。
	/// </summary>
	public const string ClickContinuityFriendGachaButtonMessage = "OnClickContinuityFriendGachaButton";

	/// <summary>
	/// フレンドガチャ高額発射ボタンが押されたときに来ます.
	/// 空文字の場合は処理の流れを止め、フレンドガチャのスタートボタンが押されました、というだけを送ります。
	/// 問題がなければ OnStartGachaCommunication を送ります。
	/// </summary>
	public const string ClickHighFriendGachaButtonMessage = "OnClickHighFriendGachaButton";

	/// <summary>
	/// チケットガチャ発射ボタンが押されたときに来ます.
	/// 空文字の場合は処理の流れを止め、チケットガチャのスタートボタンが押されました、というだけを送ります。
	/// 問題がなければ OnStartGachaCommunication を送ります。
	/// </summary>
	public const string ClickTicketGachaButtonMessage = "OnClickTicketGachaButton";

	/// <summary>
	/// チケットガチャ連続発射ボタンが押されたときに来ます.
	/// 空文字の場合は処理の流れを止め、チケットガチャのスタートボタンが押されました、というだけを送ります。
	/// 問題がなければ OnStartGachaCommunication を送ります。
	/// </summary>
	public const string ClickContinuityTicketGachaButtonMessage = "OnClickContinuityTicketGachaButton";

	/// <summary>
	///交換ボタンがクリックされたときに送ります。
	/// </summary>
	public const string ClickExchangeButtonMessage = "OnClickExchangeButton";

	
	/// <summary>
	/// This is the payload carried by ModifiedFutterButtonTypeMessage. Both properties are set only
	/// in the constructor, so a receiver gets a fixed pair of the old and new footer button types.
	/// </summary>
	public class ModifiedFutterButtonMessageArgument {
		public DRConstant.GachaFutterButtonType OldType {get; private set;}
		public DRConstant.GachaFutterButtonType NewType {get; private set;}

		public ModifiedFutterButtonMessageArgument(DRConstant.GachaFutterButtonType oldType, DRConstant.GachaFutterButtonType newType) {
			OldType = oldType;
			NewType = newType;
		}
	}
	/// <summary>
	/// フッターのタイプが変更されたときに送ります。
	/// "newType"と"oldType"が入ったクラスが引数に渡ります。
	/// </summary>
	public const string ModifiedFutterButtonTypeMessage = "OnModifiedFutterButtonType";

	/// <summary>
	/// 右方向へのタブが発射されたときに送ります。
	/// </summary>
	public const string ClickTabSlideRightButtonMessage = "OnClickTabSlideRightButton";

	/// <summary>
	/// 左方向へのタブが発射されたときに送ります。
	/// </summary>
	public const string ClickTabSlideLeftButtonMessage = "OnClickTabSlideLeftButton";

	/// <summary>
	/// 交換タブのタイプが変更されたときに来ます.
	/// タブを変更する必要がある場合は、これが送られたタイミングでタブの切替を行ってください。
	/// これが送られたあとに文字列でタブの名前が変更される、不具合などが発生している可能性があります。
	/// 変更するタブは新しいタブになります。
	/// </summary>
	public const string ModifiedExchangeTabTypeMessage = "OnModifiedExchangeTabType";

	/// <summary>
	/// タブ移動時に中に居る交換データリストスクロールオブジェクトの移動が完了した時に来ます.
	/// </summary>
	public const string CompleteExchangeDataListVisibleMoveMessage = "OnCompleteExchangeDataListVisibleMove";



	/// <summary>
	/// 右方向へのスワイプを認知したときに送られます.
	/// </summary>
	public const string RightSwipeMessage = "OnRightSwipe";

	/// <summary>
	/// 左方向へのスワイプを認知したときに送られます.
	/// </summary>
	public const string LeftSwipeMessage = "OnLeftSwipe";

	/// <summary>
	/// These values are plain method names like the others, so a receiver must declare
	/// OnStartGachaCommunication or OnSuccessGachaCommunication exactly.
	/// </summary>
	public const string StartGachaCommunicationMessage = "OnStartGachaCommunication";
	public const string SuccessGachaCommunicationMessage = "OnSuccessGachaCommunication";

	
	/// <summary>
	/// DRGachaTopExchangeCommunicationController broadcasts this with the List of DRDataPresent
	/// returned by the fragment soul exchange, so a receiving method takes that list as its single
	/// parameter.
	/// </summary>
	public const string SuccessFragmentSoulExchangeCommunicationMessage = "OnSuccessFragmentSoulExchangeCommunication";

	
	/// <summary>
	/// DRGachaTopExchangeCommunicationController broadcasts this with the List of DRDataPresent
	/// returned by the ring exchange, so receivers take that list as their parameter.
	/// </summary>
	public const string SuccessRingExchangeCommunicationMessage = "OnSuccessRingExchangeCommunication";


	/// <summary>
	/// 任意のポップアップを開くと送られます.
	/// </summary>
	public const string OpenAnyPopupMessage = "OnOpenAnyPopup";

	/// <summary>
	/// 任意のポップアップを閉じると送られます.
	/// </summary>
	public const string CloseAnyPopupMessage = "OnCloseAnyPopup";

	/// <summary>
	/// タブの移動を開始すると送られます.
	/// </summary>
	public const string StartTabMoveMessage = "OnStartTabMove";

	/// <summary>
	/// タブの移動を完了すると送られます.
	/// </summary>
	public const string CompleteTabMoveMessage = "OnCompleteTabMove";

	
	public const string StartFriendPointChargeCommunicationMessage = "OnStartFriendPointChargeCommunication";
	public const string SuccessFriendPointChargeCommunicationMessage = "OnSuccessFriendPointChargeCommunication";

	
	public const string StartFriendPointChargeEffectMessage = "OnStartFriendPointChargeEffect";
	/// <summary>
	/// DRFriendGachaBatchController handles this message by recounting possible friend draws and
	/// refreshing its badge.
	/// </summary>
	public const string EndFriendPointChargeEffectMessage = "OnEndFriendPointChargeEffect";

	public const string AcquiredPresentMessage = "OnAcquiredPresent";
}
