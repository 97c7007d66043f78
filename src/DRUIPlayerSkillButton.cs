/*
 * Drives the player skill button: setting ActiveSkillAction picks the button's sprite from the
 * skill type, and StartScale and StopScale run or stop its scale tweens. jalmevioLocalizeUI
 * overwrites the sprite names set in the inspector, both in Start and on every ActiveSkillAction
 * set, and uses "_th" names when JALMEVIODataObject.CurrentLang is "th". IsCaneScale lets the
 * tweens start once per enable: OnEnable sets it, and StartScale and OnDisable clear it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GARVONO;

/// <summary>
/// プレイヤースキルボタン
/// </summary>
public class DRUIPlayerSkillButton : MonoBehaviour
{
    [SerializeField]
    public BoxCollider RefSkillButtonCollider;
    [SerializeField]
    public UISprite RefSkillSprite;

    [SerializeField]
    public string SkillSpriteNameDamage;
    [SerializeField]
    public string SkillSpriteNameSummon;
    [SerializeField]
    public string SkillSpriteNameShield;
    [SerializeField]
    public string SkillSpriteNameRecovery;
    [SerializeField]
    public string SkillSpriteNameSpecial;
    [SerializeField]
    public string SkillSpriteNameShotChange;
    [SerializeField]
    public string SkillSpriteNameOption;
    [SerializeField]
    public string SkillSpriteNameDelay;
    [SerializeField]
    public string SkillSpriteNamePushBack;

    // 拡大・縮小Tweener
    [SerializeField]
    public List<TweenScale> RefScales;

    /// <summary>
    /// True from OnEnable until the first StartScale or OnDisable.
    /// </summary>
    public bool IsCaneScale { get; private set; }

    private DRData.DRDataActiveSkillActionPlayer _activeSkillAction;


    private void Start()
    {
        jalmevioLocalizeUI();
    }

    /// <summary>
    /// Each call overwrites the inspector values. Delay and PushBack share one name with no "_th"
    /// form, and Option reuses the Shot name in both branches.
    /// </summary>
    private void jalmevioLocalizeUI()
    {
        if (JALMEVIODataObject.CurrentLang == "th")
        {
            SkillSpriteNameDamage = "Battle_Player_Skill_Damage_th";
            SkillSpriteNameSummon = "Battle_Player_Skill_GodSummon_th";
            SkillSpriteNameShield = "Battle_Player_Skill_Guard_th";
            SkillSpriteNameRecovery = "Battle_Player_Skill_Recovery_th";
            SkillSpriteNameSpecial = "Battle_Player_Skill_Special_th";
            SkillSpriteNameShotChange = "Battle_Player_Skill_Shot_th";
            SkillSpriteNameOption = "Battle_Player_Skill_Shot_th";
            SkillSpriteNameDelay = "Battle_Player_Skill_SpeedDown";
            SkillSpriteNamePushBack = "Battle_Player_Skill_SpeedDown";
        }
        else
        {
            SkillSpriteNameDamage = "Battle_Player_Skill_Damage";
            SkillSpriteNameSummon = "Battle_Player_Skill_GodSummon";
            SkillSpriteNameShield = "Battle_Player_Skill_Guard";
            SkillSpriteNameRecovery = "Battle_Player_Skill_Recovery";
            SkillSpriteNameSpecial = "Battle_Player_Skill_Special";
            SkillSpriteNameShotChange = "Battle_Player_Skill_Shot";
            SkillSpriteNameOption = "Battle_Player_Skill_Shot";
            SkillSpriteNameDelay = "Battle_Player_Skill_SpeedDown";
            SkillSpriteNamePushBack = "Battle_Player_Skill_SpeedDown";
        }
    }

    public DRData.DRDataActiveSkillActionPlayer ActiveSkillAction
    {
        get { return _activeSkillAction; }
        set
        {
            _activeSkillAction = value;

            // Localising again before the switch makes the chosen name follow the current
            // CurrentLang, even if the action is set before Start has run.
            jalmevioLocalizeUI();

            // A null action, or a type the switch does not list, leaves the current sprite
            // unchanged.
            if (_activeSkillAction != null)
            {
                switch (_activeSkillAction.Type)
                {
                    case DRData.EPlayerSkillType.Damage:
                        {
                            // A Damage action with IsSummon shows the summon sprite unless
                            // DisableSummonImage is set; for example, IsSummon true with
                            // DisableSummonImage true shows the damage sprite. The as cast expects
                            // Damage-typed actions to be DRDataActiveSkillActionPlayerDamage.
                            DRData.DRDataActiveSkillActionPlayerDamage damageAction = _activeSkillAction as DRData.DRDataActiveSkillActionPlayerDamage;
                            RefSkillSprite.spriteName = (damageAction.IsSummon && damageAction.DisableSummonImage == false) ? SkillSpriteNameSummon : SkillSpriteNameDamage;
                        }
                        break;

                    case DRData.EPlayerSkillType.Delay:
                        RefSkillSprite.spriteName = SkillSpriteNameDelay;
                        break;

                    case DRData.EPlayerSkillType.PushBack:
                        RefSkillSprite.spriteName = SkillSpriteNamePushBack;
                        break;

                    case DRData.EPlayerSkillType.Recover:
                        RefSkillSprite.spriteName = SkillSpriteNameRecovery;
                        break;

                    case DRData.EPlayerSkillType.Shield:
                        RefSkillSprite.spriteName = SkillSpriteNameShield;
                        break;

                    case DRData.EPlayerSkillType.ShotChange:
                        RefSkillSprite.spriteName = SkillSpriteNameShotChange;
                        break;

                    // RecoverShotTime, BreakSkillTime, ChargeSkill, ReinforceAttack and
                    // ReducedDefenseHalf all use the Special sprite.
                    case DRData.EPlayerSkillType.RecoverShotTime:
                        RefSkillSprite.spriteName = SkillSpriteNameSpecial;
                        break;

                    case DRData.EPlayerSkillType.BreakSkillTime:
                        RefSkillSprite.spriteName = SkillSpriteNameSpecial;
                        break;

                    case DRData.EPlayerSkillType.ChargeSkill:
                        RefSkillSprite.spriteName = SkillSpriteNameSpecial;
                        break;

                    case DRData.EPlayerSkillType.ReinforceAttack:
                        RefSkillSprite.spriteName = SkillSpriteNameSpecial;
                        break;

                    case DRData.EPlayerSkillType.ReducedDefenseHalf:
                        RefSkillSprite.spriteName = SkillSpriteNameSpecial;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Runs both when the GameObject is activated and when the component is enabled, and
    /// DRUIBattleUnitCommandCtrl toggles both together, so each show re-arms StartScale.
    /// </summary>
    void OnEnable()
    {
        IsCaneScale = true;
    }

    void OnDisable()
    {
        IsCaneScale = false;
    }

    /// <summary>
    /// Restarts every tween in RefScales from the beginning and plays it forward. It then clears
    /// IsCaneScale, so later calls do nothing until the button is disabled and enabled again.
    /// </summary>
    public void StartScale()
    {
        if (IsCaneScale == false)
        {
            return;
        }

        foreach (var animScale in RefScales)
        {
            animScale.enabled = true;
            animScale.ResetToBeginning();
            animScale.Play(true);
        }

        IsCaneScale = false;
    }

    /// <summary>
    /// Only disables the tweens, leaving the scale where it stopped, and does not set IsCaneScale
    /// again.
    /// </summary>
    public void StopScale()
    {
        foreach (var animScale in RefScales)
        {
            animScale.enabled = false;
        }
    }
}
