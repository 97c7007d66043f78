/*
 * Creates and tracks one network controller for each requested communication. StartCommunication
 * maps a communication type to a NetworkBase component and adds it to a shared host GameObject. It
 * then copies the popup flags and the type onto the component and records it in NowCommunications.
 * StopCommunication removes a controller from that list and destroys the component. The host
 * object is found by name or created the first time it is needed, then cached in a static field
 * that both methods use through the property.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// イベント通信を管理するためのクラス
/// </summary>
public static class DRCommunicationManager
{
	/// <summary>
	/// 現在遂行中の通信
	/// </summary>
	public static List<NetworkBase> NowCommunications;

	/// <summary>
	/// Null until ShouldInsertNetworkCtrlObj is first read. It is also looked up again if the
	/// cached object has been destroyed.
	/// </summary>
	private static GameObject _shouldInsertNetworkCtrlObj;

	/// <summary>
	/// DRCommunicationManagerコンストラクタ
	/// </summary>
	static DRCommunicationManager()
	{
		// The static constructor runs once, before the class is first used, so NowCommunications
		// is never null when StartCommunication adds to it.
		DRCommunicationManager.NowCommunications = new List<NetworkBase>();
		_shouldInsertNetworkCtrlObj = null;
		UnityEngine.Debug.Log( "Init DRCommunicationManager" );
	}

	/// <summary>
	/// 各通信制御用スクリプトをAddComponentするゲームオブジェクト
	/// </summary>
	public static GameObject ShouldInsertNetworkCtrlObj
	{
		get
		{
			// Unity's == null is also true for a destroyed GameObject. If the host was destroyed,
			// for example by a scene unload, the next read finds or builds it again instead of
			// returning a dead reference.
			if ( DRCommunicationManager._shouldInsertNetworkCtrlObj == null )
			{
				// An existing object with this name is reused, so controllers share whichever
				// "_OtherObjects" is in the scene, and a new one is made only when none exists.
				GameObject findObj = GameObject.Find( "_OtherObjects" );

				if ( findObj == null )
				{
					findObj = new GameObject( "_OtherObjects" );
				}

				DRCommunicationManager._shouldInsertNetworkCtrlObj = findObj;
			}

			return DRCommunicationManager._shouldInsertNetworkCtrlObj;
		}
	}

	/// <summary>
	/// 指定された通信処理を開始する
	/// </summary>
	/// <param name="type">通信方法</param>
	/// <param name="IgnoreCommunincationWaitPopUp">通信中ポップアップを非表示にするか</param>
	/// <param name="IgnoreCloseSuccessCommunincationPopUp">通信完了ポップアップを非表示にするか</param>
	/// <returns>生成したネットワーク制御スクリプトのインスタンス</returns>
	public static NetworkBase StartCommunication(DRConstant.ECommunicationType type, bool IgnoreCommunincationWaitPopUp = false, bool IgnoreCloseSuccessCommunincationPopUp = false )
	{
		NetworkBase ret = null;

		// Each call adds a new component, even for a type already running. Two calls with the same
		// type give two separate controllers on the same host, and both are tracked.
		switch ( type )
		{
			case DRConstant.ECommunicationType.GetAvailableServer:
                // Every case follows this pattern: read the shared host through the property,
                // which may create it, then add the controller type that matches the case.
                ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRGetAvailableServerNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PostLogin:
                ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPostLoginNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.GetUpdateMasterTable:
                ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRGetUpdateMasterNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.GetMasterTable:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRGetMasterNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.GetUserHome:
                ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRGetUserHomeNetworkCtrl>();
				break;

			// This case is spread over extra blank lines but works like the others.
			case DRConstant.ECommunicationType.PutUserInfo:

                ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutUserInformationNetworkCtrl>();

				break;

			case DRConstant.ECommunicationType.PutUser:
                ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutUserNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PutComment:
                ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutUserCommentNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.PutUserStaminaRecover:
                ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutUserStaminaRecoverNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PutUserExchangeFriendPoint:
                ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutUserExchangeFriendPointNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PutUserReviewVersion:
                ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutUserReviewVersionNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.GetUserSearchByInviteCode:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRGetUserSearchByInviteCodeNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PutUserParty:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutUserPartyNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PutUserPartyPossession:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutUserPartyPossessionNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PostUserPartyFeedback:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPostUserPartyFeedbackNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.DeleteFriend:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRDeleteFriendNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.PutFriendFavorite:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutFriendFavoriteNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.PostFriendRequest:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPostFriendRequestNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.PutFriendRequestCancel:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutFriendRequestCancelNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.PutFriendRequestAccept:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutFriendRequestAcceptNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.PutFriendRequestReject:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutFriendRequestRejectNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.PostFriendYell:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPostFriendYellNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.GetUserPresents:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRGetUserPresentsNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PutUserPresentsReceive:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutUserPresentReceiveNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PutQuestPrepare:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutQuestPrepareNetworkCtrl>();
				break;

			// Each quest step, such as prepare, result and continue, has its own controller type,
			// so each call gets a fresh component for that step.
			case DRConstant.ECommunicationType.PutQuestResult:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutQuestResultNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.PutQuestContinue:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutQuestContinueNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.PostVideoUploadInfo:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPostVideoUploadInfoNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.PostVideoViewInfo:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPostVideoViewInfoNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.PutTreasureGroupComplete:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutTreasureGroupCompleteNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.GetUserMission:
                ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRGetUserMissionNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PutUnitsGrown:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutUnitsGrownNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PutUnitsEvolved:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutUnitsEvolvedNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PutUnitsFavorite:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutUnitsFavoriteNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.DeleteUnit:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRDeleteUnitNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PostUserInviteRegistNetwork:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPostUserInviteRegistNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PostMagicStonePurchase:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPostMagicStonePurchaseNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.PostShopExchange:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPostShopExchangeNetworkCtrl>();
				break;
				
			// The free, paid and ticket gacha results each map to a separate controller, and
			// winners lookup is another.
			case DRConstant.ECommunicationType.PostGachaFreeResult:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPostGachaFreeResultNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PostGachaPaidResult:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPostGachaPaidResultNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PostGachaTicketResult:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPostGachaTicketResultNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.GetGachaWinner:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRGetGachaWinnersNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.GetMigrateUserInfo:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRGetMigrateUserInfoNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PutMigrateRegist:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutMigrateRegistNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PutMigrateExecute:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutMigrateExecuteNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.GetSecretQuestions:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRGetSecretQuestionsNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.GetResourceManifest:
                ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRGetResourceManifestNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PutOptionSettingRegist:
                ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutOptionSettingRegistNetworkCtrl>();
				break;
			// The tutorial steps have their own types here, apart from the non-tutorial ones.
			case DRConstant.ECommunicationType.PutTutorial:
                ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutTutorialNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.PutTutorialInitialUnit:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutTutorialInitialUnitNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.PostTutorialGachaResult:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPostTutorialGachaResultNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.GetServerState:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRGetServerStateNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.GetUserSupportContact:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRGetUserSupportContactNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.GetSettings:
                ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRGetSettingsNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PutUserFragmentSoulExchange:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutUserFragmentSoulExchangeNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PutUserRingExchange:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutUserRingExchangeNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PutUserFriendPointCharge:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutUserFriendPointChargeNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.PutUnitsEquipment:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPutUnitsEquipmentNetworkCtrl>();
				break;
			case DRConstant.ECommunicationType.DeleteEquipment:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRDeleteEquipmentNetworkCtrl>();
				break;

			case DRConstant.ECommunicationType.PostUserBattleItem:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPostUserBattleItemNetworkCtrl>();
				break;
				
			case DRConstant.ECommunicationType.PostUserBattleItemDisposal:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRPostUserBattleItemDisposalNetworkCtrl>();
				break;

			// This is the last listed type. Any value of ECommunicationType not named in a case
			// falls through with ret still null.
			case DRConstant.ECommunicationType.GetAdvertisement:
				ret = DRCommunicationManager.ShouldInsertNetworkCtrlObj.AddComponent<DRGetAdvertisementNetworkCtrl>();
				break;
		}

		// For an unlisted type nothing is added to the host or the list, and null is returned, so
		// callers have to check the result.
		if ( ret != null )
		{
			// These values are set right after AddComponent. Unity calls Start on a new component
			// only later, so the flags and Type are in place before it runs, though Awake has
			// already run by this point.
			ret.IgnoreCommunincationWaitPopUp = IgnoreCommunincationWaitPopUp;
			ret.IgnoreCloseSuccessCommunincationPopUp = IgnoreCloseSuccessCommunincationPopUp;
			// After Type is set, the controller is added to NowCommunications, and it stays there
			// until StopCommunication is called with this same instance.
			ret.Type = type;

			// 現在遂行中リストに追加
			DRCommunicationManager.NowCommunications.Add( ret );
		}

		return ret;
	}

	/// <summary>
	/// 指定された通信処理を停止する
	/// </summary>
	/// <param name="stopNetWorkInst">止めたい通信のスクリプトインスタンス</param>
	/// <returns></returns>
	public static bool StopCommunication( NetworkBase stopNetWorkInst )
	{
		// Remove returns false for an instance that is not in the list: one already stopped, never
		// started, or null. In that case nothing is destroyed. Destroy removes only the component,
		// not the host, and Unity carries it out at the end of the frame.
		if ( DRCommunicationManager.NowCommunications.Remove( stopNetWorkInst ) )
		{
			UnityEngine.Object.Destroy ( stopNetWorkInst );
			return true;
		}
		else
		{
			return false;
		}
	}
}
