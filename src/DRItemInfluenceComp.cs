/*
 * Applies the gameplay result of a caught drop to the shared player manager. Catch sets the fever
 * flag for fever items; otherwise it picks a handler by drop type, which changes money, team HP,
 * SP or combo-shot state and plays a pickup sound. The OnArrive handlers count and record unit,
 * equipment and reward drops. The Ref*Master data must be set through the Setting* calls before
 * Catch or arrival runs.
 */
using UnityEngine;
using DRData;

/// <summary>
/// ソウル取得時の影響を適応させる処理
/// </summary>
public class DRItemInfluenceComp : DRItemCompBase
{

    /// <summary>
    /// Counts the unit and records its data together with the owning enemy.
    /// </summary>
    protected void OnArriveUnitUI()
    {
        this.PlayerManager.GetUnitCount++;
        this.PlayerManager.AddGetUnitData(RefUnitMaster, Owner);
    }

    /// <summary>
    /// Counts the equipment and records its data together with the owning enemy.
    /// </summary>
    protected void OnArriveEquipUI()
    {
        this.PlayerManager.GetEquipCount++;
        this.PlayerManager.AddGetEquipmentData(RefEquipMaster, Owner);
    }

    /// <summary>
    /// Rewards increase GetItemCount and are recorded together with the owning enemy.
    /// </summary>
    protected void OnArriveRewardUI()
    {
        this.PlayerManager.GetItemCount++;
        this.PlayerManager.AddGetItemData(RefRewardMaster, Owner);
    }

    /**
     * ゴールドを取得した時の状態異常をここに定義
     */
    protected void InfluenceGold()
    {
        // Negative amounts become 0, and a gold quest event multiplies the amount; for example,
        // Amount 50 with Factor 1.5 gives 75.
        float amount = 0.0f;
        amount = (RefItemMaster.Amount > 0.0f) ? RefItemMaster.Amount : 0.0f;

        // ゴールドイベント倍率
        DRPhaseManager phMgr = DRPhaseManager.Inst;
        DRDataQuestEvent qEvent = phMgr.NowQuestEventData;
        if (qEvent != null
            && qEvent.Type == EQuestEventType.Gold)
        {
            amount *= phMgr.NowQuestEventData.Factor;
        }
        // The amount is truncated to int when added. The total is then capped at the route's
        // GoldMax, so 980 + 75 with a cap of 1000 gives 1000.
        this.PlayerManager.RefMoney += (int)amount;

        // 上限
        int moneyMax = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route.GoldMax;
        this.PlayerManager.RefMoney = (this.PlayerManager.RefMoney > moneyMax) ? moneyMax : this.PlayerManager.RefMoney;

        //音
        SysGame.Sound.PlaySE("SE_Btl_Get_Item_Gold", this.gameObject);
    }

    /// <summary>
    /// ハートを取得した時の状態異常をここに定義
    /// </summary>
    protected void InfluenceRecover()
    {
        // エフェクト
        if (!DRTutorialUtility.IsEndAllTutorial())
        {
            // The recovery hint is broadcast only while tutorials are unfinished.
            DRUtility.RootBroadcastMessage("OnCatchRecovery", SendMessageOptions.DontRequireReceiver);
        }

        DRPlayerManager pm = this.PlayerManager;
        // No healing happens once team HP is 0 or less; the hint above has already been sent.
        if(pm.PlayerHP <= 0)
        {
            return;
        }

        // プレイヤー毎回復量
        float recovPerPlayer = 0.0f;
        foreach (DRPlayerCtrl ctrl in pm.RefPlayerCtrls)
        {
            if (ctrl == null)
                continue;

            // Per player: Recovery × (1 + support correction) × party buff + leader buff,
            // truncated. For example, 100 × 1.2 × 1.5 + 10 gives 190. Null slots are skipped.
            float recoveryBase = ctrl.UnitData.Recovery * (1 + ctrl.SupportSkillCtrl.UnitCorrectionSumRatio);
            float recoveryPartyRatio = ctrl.ReceivedLeaderSkillEffect.BuffPartyRecover;
            float recoveryLeaderRatio = ctrl.ReceivedLeaderSkillEffect.BuffLeaderRecover;
            recovPerPlayer += (int)(recoveryBase * recoveryPartyRatio + recoveryLeaderRatio);

            //リーダースキル(スキルゲージ獲得時にSPを獲得)
            float gainSpAddValue = RefItemMaster.Amount * ctrl.ReceivedLeaderSkillEffect.GainSpByHeartResource;
            // Players whose leader effect turns hearts into SP gain Amount × that ratio in SP.
            if (gainSpAddValue > 0.0f)
            {
                ctrl.NowSPValue += gainSpAddValue;
            }
        }

        // 影響
        float recov = recovPerPlayer * RefItemMaster.Amount;
        // The summed recovery is multiplied by Amount and passed to TakeDamage as a negative value
        // to heal; a true result is logged as a death caused by an item.
        if (pm.TakeDamage(null, (int)recov * -1, true, DRConstant.AnimType.SkillInfluenceDamage, true, DRConstant.DamageSoundType.DefaultDamage) == true)
        {
            DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byItemHP);
        }

        //音
        SysGame.Sound.PlaySE("SE_Btl_Get_Item_HP", this.gameObject);
    }

    /// <summary>
    /// HP/MPを取得した時の状態異常をここに定義
    /// </summary>
    protected void InfluenceSkill()
    {
        // エフェクト
        if (!DRTutorialUtility.IsEndAllTutorial())
        {
            DRUtility.RootBroadcastMessage("OnCatchSP", SendMessageOptions.DontRequireReceiver);
        }

        DRPlayerManager playerManager = this.PlayerManager;

        // The combo count is capped at 100, so the multiplier ranges from 1 to 2; for example,
        // combo 40 with Amount 10 gives 14 SP to each non-null player.
        int combo = DRHitComboUtility.HitComboCount;
        if (combo >= 100)
        {
            combo = 100;
        }

        float comboRatio = 1.0f + combo / 100f;
        float skillValue = RefItemMaster.Amount * comboRatio;

        for (int i = 0; i < playerManager.RefPlayerCtrls.Length; ++i)
        {
            if (playerManager.RefPlayerCtrls[i] == null)
                continue;

            playerManager.RefPlayerCtrls[i].NowSPValue += skillValue;
        }

        //音
        SysGame.Sound.PlaySE("SE_Btl_Get_Item_SP", this.gameObject);

        // SP is granted even at 0 HP, but the HP gain that follows is skipped.
        if (playerManager.PlayerHP <= 0)
        {
            return;
        }

        // 状態異常
        int recovInt = (int)DRLeaderSkillUtility.CalculateHPResourceGain(RefItemMaster.Amount, playerManager.RefPlayerCtrls, playerManager.LeaderSkillList);
        // The HP gain comes from leader skills; when it is 0, TakeDamage is not called.
        if (recovInt != 0)
        {
            if (playerManager.TakeDamage(null, recovInt * -1, true, DRConstant.AnimType.SkillInfluenceDamage, true, DRConstant.DamageSoundType.DefaultDamage) == true)
            {
                DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byItemHP);
            }
        }
    }

    /// <summary>
    /// リングを取得した時の状態異常
    /// </summary>
    protected void InfluenceComboShot()
    {
        if (!DRTutorialUtility.IsEndAllTutorial())
        {
            DRUtility.RootBroadcastMessage("OnCatchGreadShot", SendMessageOptions.DontRequireReceiver);
        }

        DRPlayerManager playerManager = this.PlayerManager;
        // Amount is truncated to int and used as the combo-shot type, both for the combo manager
        // and for each player's StartComboShot.
        DRHitComboManager.Inst.FireReady((EComboShotType)((int)RefItemMaster.Amount));
        EComboShotType type = (EComboShotType)((int)RefItemMaster.Amount);
        for (int i = 0; i < playerManager.RefPlayerCtrls.Length; i++)
        {
            if (playerManager.RefPlayerCtrls[i] == null)
                continue;

            playerManager.RefPlayerCtrls[i].StartComboShot(type, 0.4f);
        }

        //音
        SysGame.Sound.PlaySE("SE_Btl_Get_Item_Star", this.gameObject);
    }

    /// <summary>
    /// 特別ポイントを取得した時の処理
    /// </summary>
    protected void InfluenceSpecialPoint()
    {
        // Special-point drops only play their sound here.
        SysGame.Sound.PlaySE("SE_Btl_Get_Item_Point", this.gameObject);
    }

    /// <summary>
    /// フィーバーを取得した時のステータス
    /// </summary>
    protected void InfluenceFever()
    {
        // Only sets the fever flag on the player manager.
        this.PlayerManager.CatchedFever = true;
    }

    /// <summary>
    /// アイテム用データの設定
    /// </summary>
    /// <param name="master">Master.</param>
    public override void SettingItemMaster(DRDataDrop master)
    {
        base.SettingItemMaster(master);
    }

    /// <summary>
    /// 召喚士用データの設定
    /// </summary>
    /// <param name="master">Unit.</param>
    public override void SettingUnitMaster(DRBattleDropUnitData dropUnitData)
    {
        base.SettingUnitMaster(dropUnitData);
    }

    /// <summary>
    /// Sets Catch Influence.
    /// </summary>
    public void Catch(DRPlayerCtrl playerCtrl)
    {

        // Fever is checked before the drop type, so a fever item never reaches the type switch.
        if (IsFever)
        {
            //--------------------------------
            // 5COMBO
            //--------------------------------
            this.InfluenceFever();
			// The current wave is logged as a fever wave.
			DRTemporaryGameData.DRActionLogData.SetFeverWaveId(DRPhaseManager.Inst.NowWaveData.ID, true);
        }
        else
        {
            //--------------------------------
            // ITEM
            //--------------------------------
            switch (RefItemMaster.Type)
            {
                // Drop types with no case here have no effect when caught.
                case EDropType.Gold:
                    this.InfluenceGold();
                    break;

                case EDropType.Health:
                    this.InfluenceRecover();
                    break;

                case EDropType.Skill:
                    this.InfluenceSkill();
                    break;

                case EDropType.ComboShot:
                    this.InfluenceComboShot();
                    break;

                case EDropType.SpecialPoint:
                    this.InfluenceSpecialPoint();
                    break;
            }
        }
    }
}
