/*
 * Fills a confirmation popup that lists, row by row, each successive skill level-up chance of a
 * synthesis, and records whether the player confirmed or cancelled it. Initialize walks the row
 * list once, showing success counts, the skill level before and after, and a probability from
 * DRCommonUIUtility for each usable chance. Every row past the available chances, or past the
 * point where the skill would hit its maximum, is filled with hyphens instead. The Yes and No
 * buttons set IsCancelSynthetic and close the window.
 */
using System.Collections.Generic;
using DRData;


public class DRSkillLevelUpChancePopUp : DRPopUpWindowBase
{
    /// <summary>
    /// Holds the labels of one row; rows are matched to chances by their index in
    /// RefSkillLevelUpChanceDataList.
    /// </summary>
    [System.Serializable]
    public class ChanceData
    {
        public UILabel BeforeSuccessCountLabel;
        public UILabel AfterSuccessCountLabel;
        public UILabel SuccessCountArrowLabel;
        public UILabel BeforeLevelLabel;
        public UILabel AfterLevelLabel;
        public UILabel LevelArrowLabel;
        public UILabel ProbabilityLabel;
    }

    public bool IsCancelSynthetic { get; set; }

    public List<ChanceData> RefSkillLevelUpChanceDataList = new List<ChanceData>();

    public void Initialize(int skillLevelUpChanceNum, float skillLevelUpProbabilityValue,  DRDataPlayerUnitInstance baseUnit, List<DRDataPlayerUnitInstance> materialUnitList)
    {
        // Starts as cancelled, so closing the popup other than through Yes counts as a cancel.
        IsCancelSynthetic = true;
        int baseSkillLevel = baseUnit.SkillLevel;
        bool isMaxSkillLevel = (baseUnit.SkillLevel >= baseUnit.SkillLevelMax);
        // Example trace with skill level 3, max 5, three chances and four rows: row 0 shows 0→1
        // and 3→4; row 1 shows 1→2 and 4→ the max text; rows 2 and 3 become hyphen rows because
        // the level has reached 5.
        for (int i = 0; i < RefSkillLevelUpChanceDataList.Count; ++i)
        {
            // A row is blank when the skill is already maxed or the row index is at or beyond the
            // number of chances granted.
            if (isMaxSkillLevel || i >= skillLevelUpChanceNum)
            {
                RefSkillLevelUpChanceDataList[i].BeforeSuccessCountLabel.text = string.Empty;
                RefSkillLevelUpChanceDataList[i].AfterSuccessCountLabel.text = string.Empty;
                RefSkillLevelUpChanceDataList[i].SuccessCountArrowLabel.text = Localization.Get("Common_Hyphne_Small");
                RefSkillLevelUpChanceDataList[i].BeforeLevelLabel.text = string.Empty;
                RefSkillLevelUpChanceDataList[i].AfterLevelLabel.text = string.Empty;
                RefSkillLevelUpChanceDataList[i].LevelArrowLabel.text = Localization.Get("Common_Hyphne_Small");
                RefSkillLevelUpChanceDataList[i].ProbabilityLabel.text = Localization.Get("Common_Hyphne_Small");
            }
            else
            {
                var afterSkillLevel = baseSkillLevel + 1;

                RefSkillLevelUpChanceDataList[i].BeforeSuccessCountLabel.text = i.ToString();
                RefSkillLevelUpChanceDataList[i].AfterSuccessCountLabel.text = (i + 1).ToString();
                RefSkillLevelUpChanceDataList[i].SuccessCountArrowLabel.text = Localization.Get("Common_RightArrow");
                RefSkillLevelUpChanceDataList[i].BeforeLevelLabel.text = baseSkillLevel.ToString();
                // An after-level that reaches SkillLevelMax is shown as the localized max text
                // wrapped in NGUI yellow color tags instead of a number.
                RefSkillLevelUpChanceDataList[i].AfterLevelLabel.text = (afterSkillLevel < baseUnit.SkillLevelMax) ?
                    afterSkillLevel.ToString() : "[c][FFFF00]" + Localization.Get("Formation_UnitData_NextSkillLvMax") + "[-][/c]";
                RefSkillLevelUpChanceDataList[i].LevelArrowLabel.text = Localization.Get("Common_RightArrow");
                RefSkillLevelUpChanceDataList[i].ProbabilityLabel.text = string.Format(
                    Localization.Get("Common_Probability"), 
                    DRCommonUIUtility.CalculateSkillLevelUpProbability(baseUnit, materialUnitList, baseSkillLevel).ToString());

                // Advancing the running level makes the next row describe the following step.
                baseSkillLevel++;
                //次に成功したら最大まで行くなら呼ばせない
                if (baseSkillLevel >= baseUnit.SkillLevelMax)
                {
                    isMaxSkillLevel = true;
                }
            }
        }
    }

    #region ボタン処理
    public void OnYesButtonClick()
    {
        IsCancelSynthetic = false;
        ClosePopUpWindow();
    }

    public void OnNoButtonClick()
    {
        IsCancelSynthetic = true;
        ClosePopUpWindow();
    }
    #endregion
}
