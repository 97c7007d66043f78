/*
 * Keeps a table from scene names to localized text for a bottom scroll message and writes the
 * entry for the current scene into a UILabel. Start registers the component as the static
 * instance, fills the table, then calls ChangeScrollMessage once. Later calls to
 * ChangeScrollMessage re-read the current scene name from DRTemporaryGameData.DRSceneNameHistory.
 * For UnitSelectScene and EquipmentSelectScene the text is chosen from the current selection mode
 * in DRUnitSelectUIUtility or DREquipmentSelectUIUtility rather than from the table. Scene names
 * that are not in the table give an empty label.
 */
using UnityEngine;

public class DRBottomScrollMessageUI : MonoBehaviour
{
	/// <summary>
	/// Every path through ChangeScrollMessage writes to this label, so it has to be set before
	/// Start makes its first call.
	/// </summary>
	public UILabel RefScrollMessageLabel;

	/// <summary>
	/// Assigned only in Start, so Inst returns null until a component has run Start. If several
	/// components exist, the last one to run Start replaces the earlier ones.
	/// </summary>
	private static DRBottomScrollMessageUI Instance;

	/// <summary>
	/// Maps scene name strings to message strings. Localization.Get is called only once per key,
	/// inside Start, so the stored text stays in the language that was active at that moment.
	/// </summary>
	private System.Collections.Hashtable ScrollMessageHash = new System.Collections.Hashtable();

	public static DRBottomScrollMessageUI Inst
	{
		get { return Instance; }
		// Only Start writes this through the private setter.
		private set { Instance = value; }
	}

	void Start ()
	{
		// Registered before the table is filled, so Inst is already set for the rest of Start.
		Inst = this;

		// Home
		ScrollMessageHash.Add("HomeScene", (Localization.Get("ScrollMessage_HomeScene"))); // HomeScene

		// FormationTopScene
		ScrollMessageHash.Add("FormationTopScene",
		                      (Localization.Get("ScrollMessage_Formation_TopScene"))); // FormationTopScene

		// Keys must match NowSceneName exactly, including case. Hashtable.Add throws on a
		// duplicate key, so adding a scene name twice would stop Start before ChangeScrollMessage
		// runs.
		ScrollMessageHash.Add("ReinforcedSyntheticScene",
		                      (Localization.Get("ScrollMessage_Formation_ReinforcedSyntheticScene")));
		ScrollMessageHash.Add("EvolutionSyntheticScene",
		                      (Localization.Get("ScrollMessage_Formation_EvolutionSyntheticScene")));
		ScrollMessageHash.Add("EvolutionPatternSelectScene",
		                      (Localization.Get("ScrollMessage_Formation_EvolutionPatternSelectScene")));
		ScrollMessageHash.Add("ReincarnationSyntheticScene",
		                      (Localization.Get("ScrollMessage_Formation_ReincarnationSyntheticScene")));

		// UnitSelectScene、Category毎に変更する
		ScrollMessageHash.Add("UnitSelectScene", (string.Empty)); 
		
		// UnitDetailScene
		ScrollMessageHash.Add("UnitDetailScene", (string.Empty));
		
		// AttachEquipScene
		ScrollMessageHash.Add("AttachEquipScene", (Localization.Get("ScrollMessage_Formation_AttachEquipScene")));

		// EquipmentSelectScene、Category毎に変更する
		ScrollMessageHash.Add("EquipmentSelectScene", (string.Empty));
		
		// EquipmentDetailScene
		ScrollMessageHash.Add("EquipmentDetailScene", (string.Empty));

		// Quest
		// MainQuestCategoryScene
		ScrollMessageHash.Add("MainQuestCategoryScene", (Localization.Get("ScrollMessage_Quest_MainQuestGroupScene")));
		// MainQuestGroupScene
		ScrollMessageHash.Add("MainQuestGroupScene", (Localization.Get("ScrollMessage_Quest_MainQuestGroupScene")));
		// SpecialQuestGroupScene
		ScrollMessageHash.Add("SpecialQuestGroupScene", (Localization.Get("ScrollMessage_Quest_SpecialQuestGroupScene")));
		// FriendQuestGroupScene
		ScrollMessageHash.Add("FriendQuestGroupScene", (Localization.Get("ScrollMessage_Quest_FriendQuestGroupScene")));
		// FriendQuestScene
		ScrollMessageHash.Add("FriendQuestScene", (Localization.Get("ScrollMessage_Quest_FriendQuestSelectScene")));
		// GateQuestCategoryScene
		ScrollMessageHash.Add("GateQuestCategoryScene", (Localization.Get("ScrollMessage_Quest_GateQuestCategory")));
		// GateQuestGroupScene
		ScrollMessageHash.Add("GateQuestGroupScene", (Localization.Get("ScrollMessage_Quest_GateQuestCategory")));
		// QuestSelectScene
		ScrollMessageHash.Add("QuestSelectScene", (Localization.Get("ScrollMessage_Quest_QuestSelectScene")));
		// QuestHelperSelectScene
		ScrollMessageHash.Add("QuestHelperSelectScene", (Localization.Get("ScrollMessage_Quest_HelperSelectScene")));
		// QuestSortieConfirmationScene
		ScrollMessageHash.Add("QuestSortieConfirmationScene",
		                      (Localization.Get("ScrollMessage_Quest_SortieConfirmationScene")));

		// Multiplay
		// QuestModeSelectScene
		ScrollMessageHash.Add("QuestModeSelectScene", (Localization.Get("ScrollMessage_Multiplay_ModeSelectScene")));
		// QuestMultiplayTypeSelectScene
		ScrollMessageHash.Add("QuestMultiplayTypeSelectScene",
		                      (Localization.Get("ScrollMessage_Multiplay_TypeSelectScene")));
		// ParentUserListScene
		ScrollMessageHash.Add("ParentUserListScene", (Localization.Get("ScrollMessage_Multiplay_ParentListScene")));
		// ChildUserSelectScene
		ScrollMessageHash.Add("ChildUserSelectScene", (Localization.Get("ScrollMessage_Multiplay_ChildListScene")));
		// ParticipationWaitScene
		ScrollMessageHash.Add("ParticipationWaitScene",
		                      (Localization.Get("ScrollMessage_multiplay_ParticipationWaitScene")));
		// MultiplayQuestSortieConfirmationScene
		ScrollMessageHash.Add("MultiplayQuestSortieConfirmationScene",
		                      (Localization.Get("ScrollMessage_Multiplay_SortieConfirmationScene")));

		// Mission
		// AllMissionScene
		ScrollMessageHash.Add("AllMissionScene", (Localization.Get("ScrollMessage_Mission_AllMissionScene")));
		// IncompleteMissionScene
		ScrollMessageHash.Add("IncompleteMissionScene",
		                      (Localization.Get("ScrollMessage_Mission_IncompleteMissionScene")));
		// CompletedMissionScene
		ScrollMessageHash.Add("CompletedMissionScene", (Localization.Get("ScrollMessage_Mission_CompletedMissionScene")));

		// Item
		// ItemRecipeListScene
		ScrollMessageHash.Add("ItemRecipeListScene", (Localization.Get("ScrollMessage_Item_RecipeScene")));
		// ItemMaterialListScene
		ScrollMessageHash.Add("ItemMaterialListScene", (Localization.Get("ScrollMessage_Item_MaterialScene")));

		// Gacha
		// GachaTopScene
		ScrollMessageHash.Add("GachaTopScene", (Localization.Get("ScrollMessage_Gacha_TopScene")));
		// GachaRecommendUnitScene
		ScrollMessageHash.Add("GachaRecommendUnitScene", (string.Empty));
		// ContinuityGachaResultScene
		ScrollMessageHash.Add("ContinuityGachaResultScene", (string.Empty));

		// Friend
		// FriendTopScene
		ScrollMessageHash.Add("FriendTopScene", (Localization.Get("ScrollMessage_Friend_TopScene")));
		// FriendListScene
		ScrollMessageHash.Add("FriendListScene", (Localization.Get("ScrollMessage_Friend_FriendListScene")));
		// FriendApprovalAndFriendRequestPendingScene
		ScrollMessageHash.Add("FriendApprovalAndFriendRequestPendingScene",
		                      (Localization.Get("ScrollMessage_Friend_ApprovalAndFriendRequestPendingScene")));
		// FriendSearchIDScene
		ScrollMessageHash.Add("FriendSearchIDScene", (Localization.Get("ScrollMessage_Friend_IDSearchScene")));
		// SNSLinkageScene
		ScrollMessageHash.Add("SNSLinkageScene", (Localization.Get("ScrollMessage_Friend_SNSScene")));
		// SNSPostFormScene
		ScrollMessageHash.Add("SNSPostFormScene", (string.Empty));

		// Other
		// OtherTopScene
		ScrollMessageHash.Add("OtherTopScene", (Localization.Get("ScrollMessage_Other_TopScene")));
		// PurchaseMagicStoneScene
		ScrollMessageHash.Add("PurchaseMagicStoneScene", (Localization.Get("ScrollMessage_Other_ShopScene")));
		// RankUpBonusScene
		ScrollMessageHash.Add("RankUpBonusScene", (Localization.Get("ScrollMessage_Other_RankUpScene")));
		// MainHelpCategoryScene
		ScrollMessageHash.Add("MainHelpCategoryScene", (Localization.Get("ScrollMessage_Other_HelpScene")));
		// SubHelpCategoryScene
		ScrollMessageHash.Add("SubHelpCategoryScene", (Localization.Get("ScrollMessage_Other_HelpScene")));
		// HelpWindowScene
		ScrollMessageHash.Add("HelpWindowScene", (string.Empty));
		// OptionScene
		ScrollMessageHash.Add("OptionScene", (Localization.Get("ScrollMessage_Other_OptionScene")));
		// ProfileEditingScene
		ScrollMessageHash.Add("ProfileEditingScene", (Localization.Get("ScrollMessage_Other_ProfileEditScene")));
		// SupportScene
		ScrollMessageHash.Add("SupportScene", (Localization.Get("ScrollMessage_Other_SupportScene")));
		// UserInvitationScene
		ScrollMessageHash.Add("UserInvitationScene", (Localization.Get("ScrollMessage_Other_UserInvitationScene")));
		// CreditAndTermsOfUseTopScene
		ScrollMessageHash.Add("CreditAndTermsOfUseTopScene",
		                      (Localization.Get("ScrollMessage_Other_CreditAndTermsOfUseTopScene")));
		// DataMigrationScene
		ScrollMessageHash.Add("DataMigrationScene", (Localization.Get("ScrollMessage_Other_DataMigrationScene")));

		// LoginBonusAndVeteranRewardsScene
		ScrollMessageHash.Add("LoginBonusAndVeteranRewardsScene", (string.Empty));

		// Shows the message for whichever scene is current when this component starts. After that
		// the label changes only when something calls ChangeScrollMessage again.
		ChangeScrollMessage();
	}

	/// <summary>
	/// Resolves the label text in three ways. A name that is not in the table clears the label.
	/// UnitSelectScene and EquipmentSelectScene are passed to the per-mode methods. Any other name
	/// uses its stored string. For example, "MainQuestGroupScene" and "MainQuestCategoryScene" both
	/// show the text for ScrollMessage_Quest_MainQuestGroupScene, because both were added with that
	/// key.
	/// </summary>
	public void ChangeScrollMessage()
	{
		// Hashtable.ContainsKey throws ArgumentNullException when given a null key, so
		// NowSceneName must be set before this runs.
		if (!ScrollMessageHash.ContainsKey(DRTemporaryGameData.DRSceneNameHistory.NowSceneName))
		{
			// Clearing the label here keeps the previous scene's message from lingering on a
			// screen that has no entry.
			RefScrollMessageLabel.text = string.Empty;
			return;
		}
		
		// These two names are stored with string.Empty, and those stored values are never read.
		// Their text depends on the selection mode that was set before the list was opened.
		if (DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "UnitSelectScene")
		{
			CheckSelectUnitSceneType();
		}
		else if (DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "EquipmentSelectScene")
		{
			CheckSelectEquipmentSceneType();
		}
		else
		{
			// Unknown names have already returned above, so the lookup side is the one taken. An
			// entry added as string.Empty, such as HelpWindowScene, still counts as known and
			// gives a blank label.
			RefScrollMessageLabel.text = ScrollMessageHash.ContainsKey(DRTemporaryGameData.DRSceneNameHistory.NowSceneName)
				? ScrollMessageHash[DRTemporaryGameData.DRSceneNameHistory.NowSceneName].ToString()
				: string.Empty;
		}
	}

	/// <summary>
	/// Maps DRUnitSelectUIUtility.SelectType to a localization key. Each key is checked with
	/// Localization.Exists before Get, so a key missing from the localization data leaves the text
	/// empty. Modes not listed in the switch also leave it empty.
	/// </summary>
	private void CheckSelectUnitSceneType()
	{
		// This stays empty for any mode without a case or whose key does not exist.
		var txt = string.Empty;

		switch (DRUnitSelectUIUtility.SelectType)
		{
		// SoloPartyの中にParty対象として表示して欲しい
		case DRUnitSelectUIUtility.SelectTypeID.SoloParty:
			// SoloParty uses the party unit selection text, as the Japanese comment above
			// requests.
			if (Localization.Exists("ScrollMessage_Formation_PartyUnitSelectScene"))
				txt = Localization.Get("ScrollMessage_Formation_PartyUnitSelectScene");
			break;
		// 強化合成：ベース
		case DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticBase:
			if (Localization.Exists("ScrollMessage_Formation_ReinforcedBaseUnitSelectScene"))
				txt = Localization.Get("ScrollMessage_Formation_ReinforcedBaseUnitSelectScene");
			break;
		// 強化合成：素材
		case DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticMaterial:
			if (Localization.Exists("ScrollMessage_Formation_ReinforcedMaterialUnitSelectScene"))
				txt = Localization.Get("ScrollMessage_Formation_ReinforcedMaterialUnitSelectScene");
			break;
		// 進化合成：ベース
		case DRUnitSelectUIUtility.SelectTypeID.EvolutionBase:
			if (Localization.Exists("ScrollMessage_Formation_EvolutionBaseUnitSelectScene"))
				txt = Localization.Get("ScrollMessage_Formation_EvolutionBaseUnitSelectScene");
			break;
		// ユニット売却
		case DRUnitSelectUIUtility.SelectTypeID.Sale:
			if (Localization.Exists("ScrollMessage_Formation_UnitSaleScene"))
				txt = Localization.Get("ScrollMessage_Formation_UnitSaleScene");
			break;
		// ユニットプレビュー
		case DRUnitSelectUIUtility.SelectTypeID.Posession:
			// The enum member is spelled Posession, while the localization key uses Possession.
			if (Localization.Exists("ScrollMessage_Formation_PossessionUnitScene"))
				txt = Localization.Get("ScrollMessage_Formation_PossessionUnitScene");
			break;
		// 絵巻
		case DRUnitSelectUIUtility.SelectTypeID.PictorialBook:
			if (Localization.Exists("ScrollMessage_Formation_PictorialBookScene"))
				txt = Localization.Get("ScrollMessage_Formation_PictorialBookScene");
			break;
		// 装着：ベース
		case DRUnitSelectUIUtility.SelectTypeID.AttachEquipmentBase:
			if (Localization.Exists("ScrollMessage_Formation_AttachEquipUnitSelectScene"))
				txt = Localization.Get("ScrollMessage_Formation_AttachEquipUnitSelectScene");
			break;
		// サポートユニット
		case DRUnitSelectUIUtility.SelectTypeID.SupportUnit:
			if (Localization.Exists("ScrollMessage_Formation_SupportUnit"))
				txt = Localization.Get("ScrollMessage_Formation_SupportUnit");
			break;
		}

		// The label is written even when txt is empty, which clears text left over from a previous
		// mode or scene.
		RefScrollMessageLabel.text = txt;
	}

	/// <summary>
	/// Follows the same pattern as CheckSelectUnitSceneType, keyed on
	/// DREquipmentSelectUIUtility.ListType. It covers three modes: owned equipment, equipment sale
	/// and choosing equipment to attach.
	/// </summary>
	private void CheckSelectEquipmentSceneType()
	{
		// Any ListType without a case keeps this empty value.
		var txt = string.Empty;

		switch (DREquipmentSelectUIUtility.ListType)
		{
		// 所持装備
		case DREquipmentSelectUIUtility.ListTypeID.PossessionEquipment:
			if (Localization.Exists("ScrollMessage_Formation_PossessionEquipmentScene"))
				txt = Localization.Get("ScrollMessage_Formation_PossessionEquipmentScene");
			break;
		// 装備売却
		case DREquipmentSelectUIUtility.ListTypeID.EquipmentSale:
			if (Localization.Exists("ScrollMessage_Formation_EquipmentSaleScene"))
				txt = Localization.Get("ScrollMessage_Formation_EquipmentSaleScene");
			break;
		// 装着装備
		case DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment:
			// Picking equipment to attach uses the general EquipmentSelectScene key, not a key
			// specific to attaching.
			if (Localization.Exists("ScrollMessage_Formation_EquipmentSelectScene"))
				txt = Localization.Get("ScrollMessage_Formation_EquipmentSelectScene");
			break;
		}

		// As with unit selection, this overwrites the label unconditionally, so an unmatched mode
		// shows nothing.
		RefScrollMessageLabel.text = txt;
	}
}
