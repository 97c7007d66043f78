/*
 * On Awake, fills this object's UILabel or UITexture according to Type. The value comes from the
 * active player's cut-in entry or from the unit data. It is read once and not refreshed
 * afterwards.
 */
using UnityEngine;

/* 詳細画面でスキル説明を出す.
 SettingType Texture   : 画像を表示
 SettingType SkillName : 固有スキル名を表示.
 SettingType SkillDetail  : 固有スキル説明を表示. */
public class DRSkillIntroduction : MonoBehaviour
{
    public enum SettingType
    {
        Texture,       // texture
        SkillName,     // text
        SkillDetail    // text
    };

    public SettingType Type = SettingType.Texture;
    DRData.DRDataPlayerUnitInstance UnitData;
    UITexture Tex;
    UILabel Label;

    void Awake()
    {
        // Without an active player nothing is assigned, and the UI keeps whatever it already
        // shows.
        if (DRPlayerManager.Inst.ActivePlayerCtrl == null) {
            return;
        }

        UnitData = DRPlayerManager.Inst.ActivePlayerCtrl.UnitData;

        DRActivePhaseCtrl phase = DRPhaseManager.Inst.NowPhaseCtrl as DRActivePhaseCtrl;

        // The entry is looked up by NowSortOrder. That value has to match the controller's
        // position in RefPlayerCtrls, which Init used to order the list.
        DRSkillCutinCreator.SkillCutinObjectElem targetSkillCutinObjectElem = phase.SkillCutin.GetCutinInfo(DRPlayerManager.Inst.ActivePlayerCtrl.NowSortOrder);
        if (targetSkillCutinObjectElem == null) {
            return;
        }

        switch (Type)
        {
            case SettingType.SkillName:
                Label = gameObject.GetComponent<UILabel>();
                if (Label == null)
                {
                    return;
                }
                Label.text = targetSkillCutinObjectElem.SkillCutinLabel;
                break;
            case SettingType.Texture:
                Tex = gameObject.GetComponent<UITexture>();
                if (Tex == null)
                {
                    return;
                }
                // Only the material's texture is used, cropped by a fixed UV rect.
                Tex.mainTexture = targetSkillCutinObjectElem.SkillCutinMaterial.mainTexture;
                Tex.uvRect = DRConstant.SkillCutinUVOffset;
                break;
            case SettingType.SkillDetail:
                Label = gameObject.GetComponent<UILabel>();
                if (Label == null)
                {
                    return;
                }
                // This text is read from the unit data, not from the cut-in entry.
                // ChangeCutinLabelName changes the SkillName text but not this one.
                Label.text = UnitData.ActiveSkill.SuperActionDescription;
                break;
        } // switch
    }
} // DRSkillIntroduction
