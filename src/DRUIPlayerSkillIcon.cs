/*
 * Shows a skill icon: setting ActiveSkillAction picks SkillSprite's sprite name from the action
 * type, using the names set in the inspector as they are. Six types are mapped; any other type, or
 * a null action, leaves the sprite as it was.
 */
using UnityEngine;
using System;

/// <summary>
/// プレイヤースキルアイコン
/// </summary>
public class DRUIPlayerSkillIcon : MonoBehaviour
{
    [SerializeField]
    public UISprite SkillSprite;

    [SerializeField]
    public string SkillSpriteNameDamage;
    [SerializeField]
    public string SkillSpriteNameSummon;
    [SerializeField]
    public string SkillSpriteNameShield;
    [SerializeField]
    public string SkillSpriteNameRecovery;
    [SerializeField]
    public string SkillSpriteNameShotChange;
    [SerializeField]
    public string SkillSpriteNameOption;
    [SerializeField]
    public string SkillSpriteNameDelay;
    [SerializeField]
    public string SkillSpriteNamePushBack;

    private DRData.DRDataActiveSkillActionPlayer _activeSkillAction;

    public DRData.DRDataActiveSkillActionPlayer ActiveSkillAction
    {
        get { return _activeSkillAction; }
        set
        {
            _activeSkillAction = value;

            if (_activeSkillAction != null)
            {
                switch (_activeSkillAction.Type)
                {
                    case DRData.EPlayerSkillType.Damage:
                        {
                            // DisableSummonImage is not checked here, so every Damage action with
                            // IsSummon shows the summon sprite. The as cast expects Damage-typed
                            // actions to be DRDataActiveSkillActionPlayerDamage.
                            DRData.DRDataActiveSkillActionPlayerDamage damageAction = _activeSkillAction as DRData.DRDataActiveSkillActionPlayerDamage;
                            SkillSprite.spriteName = damageAction.IsSummon ? SkillSpriteNameSummon : SkillSpriteNameDamage;
                        }
                        break;

                    case DRData.EPlayerSkillType.Delay:
                        SkillSprite.spriteName = SkillSpriteNameDelay;
                        break;

                    case DRData.EPlayerSkillType.PushBack:
                        SkillSprite.spriteName = SkillSpriteNamePushBack;
                        break;

                    case DRData.EPlayerSkillType.Recover:
                        SkillSprite.spriteName = SkillSpriteNameRecovery;
                        break;

                    case DRData.EPlayerSkillType.Shield:
                        SkillSprite.spriteName = SkillSpriteNameShield;
                        break;

                    case DRData.EPlayerSkillType.ShotChange:
                        SkillSprite.spriteName = SkillSpriteNameShotChange;
                        break;
                }
            }
        }
    }
}
