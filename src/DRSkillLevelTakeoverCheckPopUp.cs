/// <summary>
/// A yes/no popup that shows a skill name before and after evolution, with a message chosen by
/// whether skill level carries over; each button records the choice in IsDecision and closes the
/// popup, and callers read it through IsYesButtonClick.
/// </summary>
public class DRSkillLevelTakeoverCheckPopUp : DRPopUpWindowBase
{
    public UILabel RefBeforeSkillNameLabel;
    public UILabel RefAfterSkillNameLabel;
    public UILabel RefDescriptionLabel;

    private bool IsDecision = false;

    //画面生成前処理
    public void Initialize(string beforeSkillName, string afterSkillName, bool isSkillLevelTakeover)
    {
        RefBeforeSkillNameLabel.text = beforeSkillName;
        RefAfterSkillNameLabel.text = afterSkillName;
        RefDescriptionLabel.text = isSkillLevelTakeover ? Localization.Get("Formation_Evolution_Takeover_Skill_Level_Message") : Localization.Get("Formation_Evolution_No_Takeover_Skill_Level_Message");
    }

    #region ボタン系メソッド
    public void OnNoButtonClick()
    {
        IsDecision = false;
        DRPopUpUtility.Close(Settings);
    }

    public void OnYesButtonClick()
    {
        IsDecision = true;
        DRPopUpUtility.Close(Settings);
    }

    public bool IsYesButtonClick { get { return IsDecision; } }
    #endregion
}
