/*
 * Shows a yes/no confirmation popup for one DRDataArousalAbility and records the answer.
 * Initialize must run first. It clears IsArousalEvolution, turns on only the layout block whose
 * Type matches, and passes the data to the matching Setting method, which fills that block's
 * labels. OnYesButtonClick sets IsArousalEvolution to true before closing, while No closes with it
 * still false. Code that reads the field after the popup closes can therefore tell the two answers
 * apart. The four nested serializable classes only group the Inspector references for each layout
 * block.
 */
using DRData;
using System;
using UnityEngine;

/// <summary>
/// 開放進化確認ポップアップ 
/// </summary>
public class DRArousalEvolutionCheckPopUp : DRPopUpWindowBase
{
    /// <summary>
    /// 上限レベル解放画面データ
    /// </summary>
    [Serializable]
	public class UpperLimitLevelAbilityWindowData
	{
        /// <summary>
        /// レイアウト用GameObject
        /// </summary>
        public GameObject DataObj;

        /// <summary>
        /// 能力タイトルラベル
        /// </summary>
        public UILabel AbilityTypeLabel;

        /// <summary>
        /// レベルラベル
        /// </summary>
		public UILabel LevelLabel;
		
	}	

    /// <summary>
    /// アクティブスキル解放画面データ
    /// </summary>
    [Serializable]
    public class ActiveSkillAbilityWindowData
    {
        /// <summary>
        /// レイアウト用GameObject
        /// </summary>
        public GameObject DataObj;

        /// <summary>
        /// 能力タイトルラベル
        /// </summary>
        public UILabel AbilityTypeLabel;

        /// <summary>
        /// スキル名ラベル
        /// </summary>
        public UILabel SkillNameLabel;

        /// <summary>
        /// 効果説明ラベル
        /// </summary>
        public UILabel SkillDescriptionLabel;

        /// <summary>
        /// 最大レベルラベル
        /// </summary>
        public UILabel SkillLevelLabel;

        /// <summary>
        /// 所持リソース数ラベル
        /// </summary>
        public UILabel SkillResourceLabel;
    }

    /// <summary>
    /// ソーシャルアビリティ解放画面データ
    /// </summary>
    [Serializable]
    public class LeaderSkillAbilityWindowData
    {
        /// <summary>
        /// レイアウト用GameObject
        /// </summary>
        public GameObject DataObj;

        /// <summary>
        /// 能力タイトルラベル
        /// </summary>
        public UILabel AbilityTypeLabel;

        /// <summary>
        /// スキル名ラベル
        /// </summary>
        public UILabel SkillNameLabel;

        /// <summary>
        /// 効果説明ラベル
        /// </summary>
        public UILabel SkillDescriptionLabel;
    }

    /// <summary>
    /// サポートスキル解放画面データ
    /// </summary>
    [Serializable]
    public class SupportSkillAbilityWindowData
    {
        /// <summary>
        /// レイアウト用GameObject
        /// </summary>
        public GameObject DataObj;

        /// <summary>
        /// 能力タイトルラベル
        /// </summary>
        public UILabel AbilityTypeLabel;

        /// <summary>
        /// スキル名ラベル
        /// </summary>
        public UILabel SkillNameLabel;

        /// <summary>
        /// 効果説明ラベル
        /// </summary>
        public UILabel SkillDescriptionLabel;
    }
    
    /// <summary>
    /// 上限レベル解放データ
    /// </summary>
	[SerializeField]
	private UpperLimitLevelAbilityWindowData RefUpperLimitLevelData;

	/// <summary>
    /// アクティブスキル解放データ
    /// </summary>
    [SerializeField]
    private ActiveSkillAbilityWindowData RefActiveSkillData;

    /// <summary>
    /// ソーシャルアビリティ解放データ
    /// </summary>
    [SerializeField]
    private LeaderSkillAbilityWindowData RefLeaderSkillData;

    /// <summary>
    /// サポートスキル解放データ
    /// </summary>
    [SerializeField]
    private SupportSkillAbilityWindowData RefSupportSkillData;

    /// <summary>
    /// 開放・進化実行可能か
    /// </summary>
    public bool IsArousalEvolution;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="arousalAbilityData"></param>
    public void Initialize(DRDataArousalAbility arousalAbilityData)
    {
        // Reset on every Initialize so a reused popup never carries a previous Yes forward; only
        // OnYesButtonClick sets it to true.
        IsArousalEvolution = false; // 既定は実行不可とする
        // Each block is shown only when Type equals its own enum value, so at most one of the four
        // is visible. A Type outside these four hides all of them, and the switch below then fills
        // nothing.
        RefUpperLimitLevelData.DataObj.SetActive(arousalAbilityData.Type == EArousalAbilityType.UpperLimitLevel);
        RefActiveSkillData.DataObj.SetActive(arousalAbilityData.Type == EArousalAbilityType.ActiveSkill);
        RefLeaderSkillData.DataObj.SetActive(arousalAbilityData.Type == EArousalAbilityType.LeaderSkill);
        RefSupportSkillData.DataObj.SetActive(arousalAbilityData.Type == EArousalAbilityType.SupportSkill);

        // Only the matching Setting method runs. This matters because each one dereferences its
        // own sub-object of the data (ActiveSkill, LeaderSkill or SupportSkill) without a null
        // check, so that sub-object must be present whenever Type selects it.
        switch (arousalAbilityData.Type)
        {
            case EArousalAbilityType.UpperLimitLevel:
                SettingUpperLimitLevelData(arousalAbilityData);
                break;
            case EArousalAbilityType.ActiveSkill:
                SettingActiveSkillData(arousalAbilityData);
                break;
            case EArousalAbilityType.LeaderSkill:
                SettingLeaderSkillData(arousalAbilityData);
                break;
            case EArousalAbilityType.SupportSkill:
                SettingSupportSkillData(arousalAbilityData);
                break;
        }
    }
	
    /// <summary>
    /// 「はい」ボタンクリック
    /// </summary>
    public void OnYesButtonClick()
    {
        // Set before Close so the flag is already true by the time the popup closes.
        IsArousalEvolution = true; // 実行可能
        DRPopUpUtility.Close(Settings);
    }

    /// <summary>
    /// 「いいえ」ボタンクリック
    /// </summary>
    public void OnNoButtonClick()
    {
        // Leaves IsArousalEvolution at the false value that Initialize gave it.
        DRPopUpUtility.Close(Settings);
    }
    
    /// <summary>
    /// 上限レベル解放データ設定
    /// </summary>
    /// <param name="arousalAbilityData">開放進化ユニット能力データ</param>
    private void SettingUpperLimitLevelData(DRDataArousalAbility arousalAbilityData)
    {
        RefUpperLimitLevelData.AbilityTypeLabel.text = arousalAbilityData.Title;
        // The level is turned into text and placed into the localized "Common_Upper_Limit_Level"
        // template; for example, Level 80 is passed as the string "80".
        RefUpperLimitLevelData.LevelLabel.text = Localization.Format("Common_Upper_Limit_Level", arousalAbilityData.Level.ToString());

    }

    /// <summary>
    /// アクティブスキル解放データ設定
    /// </summary>
    /// <param name="arousalAbilityData">開放進化ユニット能力データ</param>
    private void SettingActiveSkillData(DRDataArousalAbility arousalAbilityData)
    {
        RefActiveSkillData.AbilityTypeLabel.text = arousalAbilityData.Title;
        RefActiveSkillData.SkillNameLabel.text = arousalAbilityData.ActiveSkill.Name;
        // The stored description marks line breaks with the two characters backslash and n.
        // Replace turns each such pair into a real newline, so text stored as A, backslash, n, B
        // displays as A and B on two lines.
        RefActiveSkillData.SkillDescriptionLabel.text = arousalAbilityData.ActiveSkill.Description.Replace("\\n", "\n"); // 改行文字の置換
        RefActiveSkillData.SkillLevelLabel.text = arousalAbilityData.ActiveSkill.MaxSkillLevel.ToString();
        // GaugeRequired is nullable: a value of 3 shows "3", and a missing value shows "0" rather
        // than an empty label.
        RefActiveSkillData.SkillResourceLabel.text = arousalAbilityData.ActiveSkill.GaugeRequired.HasValue ? arousalAbilityData.ActiveSkill.GaugeRequired.Value.ToString() : "0"; // 所持リソース数欄は NULLパターン有り
    }

    /// <summary>
    /// ソーシャルアビリティ解放データ設定
    /// </summary>
    /// <param name="arousalAbilityData">開放進化ユニット能力データ</param>
    private void SettingLeaderSkillData(DRDataArousalAbility arousalAbilityData)
    {
        RefLeaderSkillData.AbilityTypeLabel.text = arousalAbilityData.Title;
        RefLeaderSkillData.SkillNameLabel.text = arousalAbilityData.LeaderSkill.Name;
        RefLeaderSkillData.SkillDescriptionLabel.text = arousalAbilityData.LeaderSkill.Description.Replace("\\n", "\n"); // 改行文字の置換
    }

    /// <summary>
    /// サポートスキル解放データ設定
    /// </summary>
    /// <param name="arousalAbilityData">開放進化ユニット能力データ</param>
    private void SettingSupportSkillData(DRDataArousalAbility arousalAbilityData)
    {
        RefSupportSkillData.AbilityTypeLabel.text = arousalAbilityData.Title;
        RefSupportSkillData.SkillNameLabel.text = arousalAbilityData.SupportSkill.Name;
        RefSupportSkillData.SkillDescriptionLabel.text = arousalAbilityData.SupportSkill.Description.Replace("\\n", "\n"); // 改行文字の置換
    }
}
