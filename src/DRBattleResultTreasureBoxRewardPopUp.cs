/*
 * A popup that shows a treasure's name, and an icon chosen from the element of the treasure's
 * quest group.
 */
using UnityEngine;

public class DRBattleResultTreasureBoxRewardPopUp : DRPopUpWindowBase
{
    public UILabel RefTreasureNameLabel;

    public UISprite RefTreasureIconSprite;

    public void SettingTreasureData( DRData.DRDataTreasure treasureData )
    {
        RefTreasureNameLabel.text = treasureData.Name;

        RefTreasureIconSprite.spriteName = DRCommonUIUtility.GetTreasureSpriteName( treasureData.Quest.QuestGroup.Element, true );
    }

}
