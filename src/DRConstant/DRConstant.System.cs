using DRData;

/// <summary>
/// Constants of the screens, the network and the resource loader, and the switches the debug
/// menu sets. Files reach the nested types with "using static DRConstant;".
/// </summary>
public static partial class DRConstant
{
	// --- Network ------------------------------------------------------------------------------

	/// <summary>
	/// The server calls DRCommunicationManager starts. The number is the "process" part of an
	/// error code (two digits), so it stays under 100.
	/// </summary>
	public enum ECommunicationType
	{
		GetAvailableServer,
		PostLogin,
		GetUpdateMasterTable,
		GetMasterTable,
		GetUserHome,
		PutUserInfo,
		PutUser,
		PutComment,
		PutUserStaminaRecover,
		PutUserExchangeFriendPoint,
		PutUserReviewVersion,
		GetUserSearchByInviteCode,
		PutUserParty,
		PutUserPartyPossession,
		PostUserPartyFeedback,
		DeleteFriend,
		PutFriendFavorite,
		PostFriendRequest,
		PutFriendRequestCancel,
		PutFriendRequestAccept,
		PutFriendRequestReject,
		PostFriendYell,
		GetUserPresents,
		PutUserPresentsReceive,
		PutQuestPrepare,
		PutQuestResult,
		PutQuestContinue,
		PostVideoUploadInfo,
		PostVideoViewInfo,
		PutTreasureGroupComplete,
		GetUserMission,
		PutUnitsGrown,
		PutUnitsEvolved,
		PutUnitsFavorite,
		DeleteUnit,
		PostUserInviteRegistNetwork,
		PostMagicStonePurchase,
		PostShopExchange,
		PostGachaFreeResult,
		PostGachaPaidResult,
		PostGachaTicketResult,
		GetGachaWinner,
		GetMigrateUserInfo,
		PutMigrateRegist,
		PutMigrateExecute,
		GetSecretQuestions,
		GetResourceManifest,
		PutOptionSettingRegist,
		PutTutorial,
		PutTutorialInitialUnit,
		PostTutorialGachaResult,
		GetServerState,
		GetUserSupportContact,
		GetSettings,
		PutUserFragmentSoulExchange,
		PutUserRingExchange,
		PutUserFriendPointCharge,
		PutUnitsEquipment,
		DeleteEquipment,
		PostUserBattleItem,
		PostUserBattleItemDisposal,
		GetAdvertisement,
	}

	/// <summary>
	/// The "category" part of an error code.
	/// </summary>
	public enum ECommunicationErrorCodeCategory
	{
		Communication = 1,
	}

	/// <summary>
	/// The "result" part of an error code (one digit).
	/// </summary>
	public enum ECommunicationResultCode
	{
		Success = 0,
		ConnectionError = 1,
		ApiError = 2,
		Bug = 3,
	}

	/// <summary>
	/// Outcome of a resource download and of saving it.
	/// </summary>
	public enum EDownloadResultType
	{
		Success = 0,
		FailDownloadUnknown,
		FailDownloadException,
		FailDownloadCreateMemory,
		FailDownloadDataNone,
		FailDownloadDataReceivingNetClose,
		FailDownloadServerDataReceive,
		FailDownloadStatusCodeNotPartialContent,
		FailSaveUnknown,
		FailSaveArgument,
		FailSaveArgumentNull,
		FailSavePathTooLong,
		FailSaveDirectoryNotFound,
		FailSaveIO,
		FailSaveUnauthorizedAccess,
		FailSaveNotSupported,
		FailSaveSecurity,
		FailSaveCapacity,
		FailSaveCompressEmpty,
		FailSaveDecompress,
	}

	public enum EMasterUpdateCheckType
	{
		Default = 0,
		ForceMasterUpdate,
		IgnoreMasterUpdate,
	}

	/// <summary>
	/// Whether a quest left unfinished can be resumed, and if not, why.
	/// </summary>
	public enum EQuestResumeState
	{
		None = 0,
		Resumable,
		Cleared,
		GateCleared,
		TimeLimit,
		VersionUp,
		BrokenBattleData,
		BrokenNetworkData,
		ServerError,
	}

	/// <summary>
	/// Result of a unit's growth, as the server sends it in "status".
	/// </summary>
	public enum EGrownStatus
	{
		Good = 1,
		Great = 2,
		Super = 3,
	}

	/// <summary>
	/// A support slot of a party as sent to the server: the party, the unit in the slot (null for
	/// an empty slot) and the slot's row and column.
	/// </summary>
	public class SupportSlot
	{
		public long PartyID { get; private set; }
		public DRDataPlayerUnitInstance PlayerUnitInstance { get; private set; }
		public int SlotRowNumber { get; private set; }
		public int SlotColumnNumber { get; private set; }

		public SupportSlot(long partyID, DRDataPlayerUnitInstance playerUnitInstance, int slotRowNumber, int slotColumnNumber)
		{
			PartyID = partyID;
			PlayerUnitInstance = playerUnitInstance;
			SlotRowNumber = slotRowNumber;
			SlotColumnNumber = slotColumnNumber;
		}

		/// <summary>
		/// An emptied slot, as the dissolve handlers report it (they pass null for the units).
		/// </summary>
		public SupportSlot(long partyID, long[] unitIDs, int slotRowNumber, int slotColumnNumber)
			: this(partyID, (DRDataPlayerUnitInstance)null, slotRowNumber, slotColumnNumber)
		{
		}
	}

	// --- Asset bundles ------------------------------------------------------------------------

	public enum RoughAssetBundleType
	{
		Texture = 0,
		Prefab,
		ScriptableObject,
		AnimationClip,
	}

	public enum DetailedAssetBundleType
	{
		TexUnitFace = 0,
		TexUnitFull,
		TexUnitSkill,
		TexUnitModelBody,
		TexUnitModelHead,
		TexUnitModelFace,
		TexNavi,
		TexItem,
		TexEquipmentIcon,
		TexEquipmentFull,
		TexExtremeSkill,
		TexBattleItem,
		TexBattleItemRecipe,
		TexBattleMaterial,
		TexBackground,
		TexEvent,
		TexHomeEvent,
		TexQuestGroup,
		TexSpecialPoint,
		TexPathImageIcon,
		TexAdBanner,
		TexInvite,
		TexGachaFriendImage,
		TexGachaRareImage,
		TexGachaRareListImage,
		TexGachaRareBlurb,
		TexGachaRareRecommend,
		TexGachaTicketImage,
		TexGachaFragmentSoulExchangeImage,
		TexGachaRingExchangeImage,
		PrefUnitModelBody,
		PrefUnitModelHead,
		PrefBG,
		PrefDemoBG,
		PrefStartDemo,
		PrefGodSkill,
		ScriptUnitModelBody,
		ScriptUnitModelFace,
		AnimUnitModelBody,
	}

	/// <summary>
	/// When an asset is loaded ahead of use.
	/// </summary>
	public enum PreLoadType
	{
		WhenBootTitle = 0,
		WhenHome,
		WhenInstantiateSceneMg,
	}

	// --- Scenes -------------------------------------------------------------------------------

	/// <summary>
	/// Scene names passed to the scene loader as text.
	/// </summary>
	public static class DRSceneName
	{
		public const string ResourceDownloadScene = "ResourceDownloadScene";
	}

	/// <summary>
	/// Scenes named through ToString(), so each name is the scene's name.
	/// </summary>
	public enum SceneName
	{
		FormationTopScene = 0,
		UnitSelectScene,
		EquipmentSelectScene,
		AttachEquipScene,
	}

	public const string SCENE_NAME_UNIT_SELECT = "UnitSelectScene";
	public const string SCENE_NAME_UNIT_DETAIL = "UnitDetailScene";

	// --- Gacha --------------------------------------------------------------------------------

	public enum SelectGachaTypeID
	{
		None = 0,
		FriendGacha,
		FriendContinuationGacha,
		HighFriendGacha,
		RareGacha,
		RareContinuationGacha,
		TicketGacha,
		TicketContinuationGacha,
		EquipmentTicketGacha,
		EquipmentTicketContinuationGacha,
		/// <summary>
		/// No gacha chosen: the same value as None.
		/// </summary>
		Undefined = None,
	}

	/// <summary>
	/// Tabs of the gacha top screen; the value is the tab's index (Friend 0, Rare 1, Ticket 3).
	/// </summary>
	public enum GachaFutterButtonType
	{
		Friend = 0,
		RareList = 1,
		RareGacha = 2,
		Ticket = 3,
		FragmentSoul = 4,
		/// <summary>
		/// A rare gacha picked from the list opens its own tab.
		/// </summary>
		Rare = RareGacha,
	}

	// --- Other --------------------------------------------------------------------------------

	public enum GpgsAchievementId
	{
		ClearTutorial = 0,
		ClearBattleFirstTime,
		UnitGrownFirstTime,
		EvolvedFirstTime,
		FerverFirstTime,
	}

	/// <summary>
	/// Seconds a unit icon must be held for a long press.
	/// </summary>
	public static readonly float KeepPressing = 0.5f;

	public static class Database
	{
		/// <summary>
		/// Formats of the date and time text in the database and the server's data.
		/// </summary>
		public static readonly string[] DateTimeFormats = { "yyyy-MM-dd HH:mm:ss", "yyyy/MM/dd HH:mm:ss", "yyyy-MM-dd'T'HH:mm:ss", "yyyy-MM-dd'T'HH:mm:ssK", "yyyy-MM-dd" };
	}

	// --- Switches the debug menu and the battle set ------------------------------------------

	public static float DebugConnectionTimeOut = 0f;
	public static bool DebugPlayerConsumeSkillGauge = true;
	public static EDownloadResultType DummyDownloadResult = EDownloadResultType.Success;
	public static EMasterUpdateCheckType MasterUpdateCheckType = EMasterUpdateCheckType.Default;
	public static bool OutOfSession = false;
	public static int ServerDateAdd = 0;
	public static int ServerHourAdd = 0;
	public static bool UnitChangeTimeFreeze = false;
	public static bool ImproveChangeIconAlways = false;
	public static bool ImprovePlayerMoveSameFinger = false;
	public static bool ImproveSideActiveGauge = false;
	public static bool ImproveSideActiveGaugeHorizontal = true;
}
