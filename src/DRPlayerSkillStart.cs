/*
 * Drives the opening of a player skill and then hands off to the object that carries the skill
 * out. Either Setting overload stores the label name, decides whether the super action is used and
 * sets a 1-second wait. Update then moves the user to the trigger position, waits for that move to
 * end, shows the skill label and cutin, and plays the start effect after 0.5 seconds. After
 * WaitTime it instantiates the prefab for the action type, configures it and queues any enemy
 * counter skills. It then waits until that object is gone, and either starts the enemy counters or
 * broadcasts OnPlayerSkillFinished. Summon damage skills also hide the battlefield display and
 * later restore it, at fixed times.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerSkillStart : DRPlayerSkillBase {

    /// <summary>
    /// Prefabs instantiated in state 3, one per action type; each is expected to carry a
    /// DRPlayerSkillBase component that receives Setting.
    /// </summary>
    [SerializeField]
    GameObject RefDamagePf;
    [SerializeField]
    GameObject RefRecoverPf;
    [SerializeField]
    GameObject RefShieldPf;
    [SerializeField]
    GameObject RefShotChangePf;
    [SerializeField]
    GameObject RefSpeedDownPf;
    [SerializeField]
    GameObject RefRecoverShotTime;
    [SerializeField]
    GameObject RefChargeSkillPf;
    [SerializeField]
    GameObject RefPowerUpPf;
    [SerializeField]
    GameObject RefEnemySkillCancelPf;
    [SerializeField]
    GameObject RefEnemyDefenseDownPf;

    [SerializeField]
    GameObject RefLabelPf;
    [SerializeField]
    GameObject RefSkillStartSpritePf;
    /// <summary>
    /// Sprite name swapped onto the skill-start sprite when the super action is used.
    /// </summary>
    [SerializeField]
    private string RefSkillCriticalName;
    /// <summary>
    /// The spawned skill object; state 4 polls it for null to detect that the skill has ended, and
    /// OnDestroy removes it if it still exists.
    /// </summary>
    private GameObject SkillObj;

    private UILabel SkillNameLabelObj;
    private GameObject SkillStartSpriteObj;
    private bool IsSummon = false;
    /// <summary>
    /// When true, the summon hide/restore timings in state 4 are each shortened (0.1 and 5.4
    /// seconds instead of 1.1 and 7.4).
    /// </summary>
    private bool IsDisableImage = false;
    /// <summary>
    /// 0 waits to hide the battlefield display, 1 waits to restore it, -1 means both steps are
    /// done.
    /// </summary>
    private int SummonState = 0;

    private DRPlayerManager PlayerManager;

    /// <summary>
    /// Set from the counter queue size in SettingEnemyReactData and read in state 4 to choose how
    /// the sequence ends.
    /// </summary>
    private bool IsEnemyCounterSkill = false;

    // スキル発動ラベルに表示するスキル名
    private string SkillLabelName;


    void Update() {

        // State runs 0 to 4 and then reaches 5, which has no case, so Update does nothing after
        // the sequence ends.
        switch (State)
        {
            case 0:
                // Runs once; state 1 then polls IsSkillTriggerMoveEnd until this move has
                // finished.
                MoveCenterPosition();
                // 対象ユニットの横にユニットを手繰り寄せる
                PlayerManager.MoveOtherUnit(true, SkillUser);
                State++;
                break;
            case 1:
                {
                    if (SkillUser == null)
                    {
                        // A vanished user still broadcasts the finish message so listeners are not
                        // left waiting, and State 5 stops every case for the rest of this frame.
                        DRBattleUtility.Inst.BroadcastMessageForControllers("OnPlayerSkillFinished", SendMessageOptions.DontRequireReceiver);
                        Destroy(gameObject);
                        State = 5;
                        return;
                    }
                    // 中央移動が終わったらスキル名出して演出再生
                    if (!SkillUser.IsSkillTriggerMoveEnd)
                    {
                        return;
                    }
                    CreateSkillLabel();
                    State++;
                }
                break;
            case 2:
                ActTime += Time.deltaTime;
                // This 0.5-second delay is fixed and independent of WaitTime.
                if (ActTime >= 0.5f)
                {
                    // エフェクト生成
                    CreateEffect();
                    // アニメ再生
                    PlayAnimation();
                    ActTime = 0.0f;
                    State++;
                }
                break;
            case 3:
                ActTime += Time.deltaTime;
                // WaitTime is 1.0 seconds, from SetWaitTime in Setting.
                if (ActTime >= WaitTime)
                {
                    // Controllerにスキルアクション生成指示
                    DRData.DRDataActiveSkillActionPlayer action = (DRData.DRDataActiveSkillActionPlayer)SkillData;
                    IsSummon = false;
                    switch (action.Type)
                    {
                        case DRData.EPlayerSkillType.Damage:
                            DRData.DRDataActiveSkillActionPlayerDamage actionDamage = action as DRData.DRDataActiveSkillActionPlayerDamage;
                            if (actionDamage.IsSummon == true)
                            {
                                // 召喚
                                string summonID = actionDamage.SummonID.Value.ToString("D4");
                                GameObject prefab = DRAssetBundlePrefabStockManager.Inst.GetSummonPrefab(summonID);
                                if (prefab != null)
                                {
                                    SkillObj = DRUtility.Instantiate(prefab, PlayerManager.RefSkill3DParent.transform);
                                }
                                else
                                {
                                    // Without a summon prefab, SkillObj stays null and
                                    // SettingEnemyReactData is skipped, so state 4 broadcasts the
                                    // finish on the next frame.
                                    State++;
                                    return;
                                }
                                SkillObj.SetActive(true);
                                IsSummon = true;
                                IsDisableImage = actionDamage.DisableSummonImage;
                                SummonState = 0;
                                // ダメージの計算に押し込む
                                DRPlayerSkillBase SkillCtrl = SkillObj.AddComponent<DRPlayerSkillDamage>();
                                SkillCtrl.Setting(action, SkillUser, IsCritical, IsBattleItemSkill, IsSkipSkillAttackVoice);

                                // SettingEnemyReactData, called later in this same step, calls
                                // SetActiveGodSkill(false) again for summons.
                                SysGame.Sound.SetActiveGodSkill(true);

                            }
                            else
                            {
                                SkillObj = DRUtility.Instantiate(RefDamagePf, PlayerManager.RefSkill3DParent.transform);
                            }
                            break;
                        case DRData.EPlayerSkillType.Recover:
                            SkillObj = DRUtility.Instantiate(RefRecoverPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case DRData.EPlayerSkillType.Shield:
                            SkillObj = DRUtility.Instantiate(RefShieldPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        // 攻撃力UP
                        case DRData.EPlayerSkillType.ReinforceAttack:
                            SkillObj = DRUtility.Instantiate(RefPowerUpPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        case DRData.EPlayerSkillType.ShotChange:
                            SkillObj = DRUtility.Instantiate(RefShotChangePf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        // シュート時間短縮
                        case DRData.EPlayerSkillType.RecoverShotTime:
                            SkillObj = DRUtility.Instantiate(RefRecoverShotTime, PlayerManager.RefSkill3DParent.transform);
                            break;
                        // 敵スキル回転停止
                        case DRData.EPlayerSkillType.BreakSkillTime:
                            SkillObj = DRUtility.Instantiate(RefEnemySkillCancelPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        // チャージスキル
                        case DRData.EPlayerSkillType.ChargeSkill:
                            SkillObj = DRUtility.Instantiate(RefChargeSkillPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                        // 敵防御力半減
                        case DRData.EPlayerSkillType.ReducedDefenseHalf:
                            SkillObj = DRUtility.Instantiate(RefEnemyDefenseDownPf, PlayerManager.RefSkill3DParent.transform);
                            break;
                    }

                    // An action type with no case above leaves SkillObj null (it starts null), so
                    // the skill ends in state 4 without running SettingEnemyReactData.
                    if (SkillObj == null)
                    {
                        State++;
                        return;
                    }
                    if (!IsSummon)
                    {
                        SkillObj.GetComponent<DRPlayerSkillBase>().Setting(action, SkillUser, IsCritical, IsBattleItemSkill, IsSkipSkillAttackVoice);
                    }

                    // 敵スキルの発動条件検査
                    SettingEnemyReactData();

                    ActTime = 0.0f;

                    State++;
                }
                break;
            case 4:
                // ActTime counts from the reset at the end of state 3. For a summon with its image
                // shown, the display is hidden at 1.1 seconds and restored at 7.4 seconds.
                if(IsSummon == true)
                {
                    ActTime += Time.deltaTime;
                    if (SummonState == 0)
                    {
                        if((IsDisableImage && ActTime >= 0.1f) ||
                           (!IsDisableImage && ActTime >= 1.1f))
                        {
                            // 召喚スキルだった場合、画面表示を消す
                            SetActiveUseGodSkill(false);
                            SummonState = 1;
                        }
                    }
                    else if (SummonState == 1)
                    {
                        if ((IsDisableImage && ActTime >= 5.4f) ||
                           (!IsDisableImage && ActTime >= 7.4f))
                        {
                            // 召喚スキルだった場合、画面表示を戻す
                            SetActiveUseGodSkill(true);
                            SummonState = -1;
                        }
                    }
                }
                // SkillObj reads as null once the spawned skill has destroyed itself, since Unity
                // objects compare equal to null after destruction.
                if (SkillObj == null)
                {
                    if (IsEnemyCounterSkill == true)
                    {
						// On the counter path this object is passed to the enemy manager and is
						// not destroyed here; only the skill-start sprite is removed.
						DREnemyManager.Inst.StartCounterSkill(gameObject);
                        Destroy(SkillStartSpriteObj);
                    }
                    else
                    {
                        DRBattleUtility.Inst.BroadcastMessageForControllers("OnPlayerSkillFinished", SendMessageOptions.DontRequireReceiver);
                        Destroy(SkillStartSpriteObj);
                        Destroy(gameObject);
                    }
                    State++;
                }
                break;
        }
    }

    void OnDestroy()
    {
        // If this object is destroyed while the spawned skill still exists, the skill is destroyed
        // with it.
        if (SkillObj != null)
        {
            Destroy(SkillObj);
            SkillObj = null;
        }
    }

    /// <summary>
    /// A super action that is a summon damage skill is always super; a skill without a super action
    /// is never super; otherwise the chance is 10%
    /// plus the leader skill rate in percent, for example 0.15 gives 25%.
    /// </summary>
    private void SetIsCritical(DRData.DRDataActiveSkillPlayer skill, DRCharacterCtrlBase user)
    {
        DRData.DRDataActiveSkillActionPlayer action = skill.SuperAction as DRData.DRDataActiveSkillActionPlayer;
        if(action != null)
        {
            if(action.Type == DRData.EPlayerSkillType.Damage)
            {
                DRData.DRDataActiveSkillActionPlayerDamage actionDamage = action as DRData.DRDataActiveSkillActionPlayerDamage;

                if(actionDamage != null)
                {
                    if(actionDamage.IsSummon == true)
                    {
                        IsCritical = true;
                        return;
                    }
                }
                
            }
        }

        // Random.Range with ints excludes the upper bound, so the roll is 0 to 99; with no leader
        // bonus the roll succeeds for values 0 to 9, which is 10%. The cast requires user to be a
        // DRPlayerCtrl.
        float leaderSkillRate = ((DRPlayerCtrl)user).ReceivedLeaderSkillEffect.SkillSuperRiseProbability * 100f;
        int probability = Random.Range(0, 100);
        // A skill without a super action is never super, whatever the roll.
        IsCritical = skill.SuperAction != null && probability < 10 + leaderSkillRate;
    }

    void PlayAnimation()
    {
        if(!IsCritical)
        {
            return;
        }
        // Voiceアニメの時はスーパースキルアニメは再生しない
        if (SkillUser.UnitData.PlayerUnitBase.GetVoiceList(DRData.EVoiceType.SuperSkillCutin).Count > 0)
        {
            return;
        }
        PlaySkillUserAnim(DRConstant.AnimType.SkillStartCritical, false);
        SysGame.Sound.PlayVoicePlayer("VO_Ply_Skill_Start_Super", SkillUser.Model, SkillUser.UnitData);
    }

    void CreateEffect()
    {
        // The start effect comes from the recycle pool, choosing the critical or the normal
        // variant to match IsCritical.
        DRRecycleEffect recycle = DRObjectRecycleManager.Inst.GetSkillEffect(IsCritical ? DRObjectRecycleManager.SkillEffectID.SkillStartCritical : DRObjectRecycleManager.SkillEffectID.SkillStartNormal);
        recycle.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
        recycle.SetLayer(10);
        recycle.Play(false);
        if (IsCritical)
        {
            SysGame.Sound.PlaySE("SE_Btl_Skill_Invoke_Super", recycle.Effect);
        }
        else {
            SysGame.Sound.PlaySE("SE_Btl_Skill_Invoke_Normal", recycle.Effect);
        }
    }


    void MoveCenterPosition()
    {
        // Marks the user as the active skill unit in the player manager before it starts moving.
        PlayerManager.SkillTriggerUnitActivePlayer(SkillUser);

        SkillUser.GoToSkillTriggerPosition();
    }

    void CreateSkillLabel()
    {
        // スキル文字生成
        GameObject spriteObj = Create(DRSkillBase.DrawPlace.Draw2DForeground, RefSkillStartSpritePf, PlayerManager.RefSkill2DParent.transform, Side.None);
        if (IsCritical)
        {
            UISprite sprite = spriteObj.GetComponentInChildren<UISprite>();
            sprite.spriteName = RefSkillCriticalName;
        }
        // 画像に合わせて座標調整
        spriteObj.transform.localPosition = new Vector3(0.0f, -50.0f, 0.0f);
        SkillStartSpriteObj = spriteObj;
        // The flag is reset and then set from PlayCutin's result. This runs in state 1, before
        // state 3 passes IsSkipSkillAttackVoice to the spawned skill's Setting, so the cutin
        // decides whether the attack voice is skipped.
        IsSkipSkillAttackVoice = false;
        // The cast assumes the current phase controller is a DRActivePhaseCtrl.
        DRSkillCutinCreator skillCutin = ((DRActivePhaseCtrl)DRPhaseManager.Inst.NowPhaseCtrl).SkillCutin;
        if(skillCutin != null)
        {
            skillCutin.ChangeCutinLabelName(SkillUser.NowSortOrder, SkillLabelName);
            SysGame.Sound.PlaySE("SE_Btl_UI_SkillCutin", null);
            IsSkipSkillAttackVoice = skillCutin.PlayCutin(SkillUser.NowSortOrder, IsCritical);
        }
    }

    void SetWaitTime()
    {
        WaitTime = 1.0f;
    }

    private void SetActiveUseGodSkill(bool isActive)
    {
        DRBattleUtility battleUtilityInst = DRBattleUtility.Inst;
        DREnemyManager enemyManagerInst = DREnemyManager.Inst;
        // シュート消去
        if (isActive == false)
        {
            // Shots are cleared only when hiding; restoring shows the parents again but brings no
            // cleared shot back.
            battleUtilityInst.ClearAllShots();
        }
        // シュートエフェクト消去
        battleUtilityInst.RefShotEffectTrans.gameObject.SetActive(isActive);
        // シュート
        battleUtilityInst.RefShotParentTrans.gameObject.SetActive(isActive);
        // シュートエフェクトヒット
        battleUtilityInst.RefShotHitParentTrans.gameObject.SetActive(isActive);
        // 取得アイテム
        battleUtilityInst.RefItemParentTrans.gameObject.SetActive(isActive);
        // 背景
        battleUtilityInst.RefTemp2DDefaultObj.SetActive(isActive);
        battleUtilityInst.RefTemp2DMiddleObj.SetActive(isActive);
        // シールド
        DRShieldSkillManager.Inst.SetActiveEnemyIcon(isActive);
        // 敵HP
        enemyManagerInst.RefHPSliderParentTrans.gameObject.SetActive(isActive);
        // 魔法陣
        enemyManagerInst.RefSkillCountersParentTrans.gameObject.SetActive(isActive);
        // DEFダウン
        DRDefenseDownSkillManager.Inst.SetActive(isActive);

		// The poison object may be absent, so it is toggled only when present.
		if(DRPlayerPenaltyManager.Inst.PenaltyVenomObj != null) {
	        // ポイズン
	        DRPlayerPenaltyManager.Inst.PenaltyVenomObj.SetActive(isActive);
		}

		// デッドラインの表示を非表示と解除（外側へスライド）
		DRBGCtrl.Inst.SetDeadlineActive(isActive);
    }


    void SettingEnemyReactData()
    {
        if(IsSummon == true)
        {
            SysGame.Sound.SetActiveGodSkill(false);
        }
        // The queue is cleared first, so it holds only the reactions to this skill.
        DREnemyManager.Inst.InvocationCounterSkillMemberQueue.Clear();
        // Each counter enemy with HP above 0 adds one queue entry for every react skill it returns
        // for this user's skill data and element. For example, two living enemies returning 2 and
        // 0 skills give 2 entries and set IsEnemyCounterSkill.
        List<DREnemyCtrlBase> enemies = new List<DREnemyCtrlBase>(DREnemyManager.Inst.WaveInfo.CounterInfos);
        for (int i = 0; i < enemies.Count; i++ )
        {
            if(enemies[i].InstanceData.Hp <= 0)
            {
                continue;
            }
            List<DRData.DRDataEnemyReactSkill> listSkills = enemies[i].CheckInvocationPossibleReactSkill(SkillUser.SkillData, SkillUser.UnitData.Element);
            if (listSkills == null || listSkills.Count == 0)
            {
                // 発動するスキルがないのでスキップ
                continue;
            }

            // スキルを発動する
            for (int j = 0; j < listSkills.Count; j++)
            {
                DREnemyManager.SkillCounterEnemyData skillCounterData = new DREnemyManager.SkillCounterEnemyData();
                skillCounterData.ctrl = enemies[i];
                skillCounterData.counterData = listSkills[j];
                // カウンタースキル発動のターゲットは、スキルを使用したキャラクター
                skillCounterData.targetUser = SkillUser;
                DREnemyManager.Inst.InvocationCounterSkillMemberQueue.Enqueue(skillCounterData);
            }

        }

        IsEnemyCounterSkill = DREnemyManager.Inst.InvocationCounterSkillMemberQueue.Count > 0;
    }

	public void Setting(DRData.DRDataActiveSkillPlayer activeSkill, DRCharacterCtrlBase user)
    {
        PlayerManager = DRPlayerManager.Inst;
		SkillLabelName = activeSkill.Name;

        // スーパースキルを使用できるかチェック
		SetIsCritical(activeSkill, user);
		DRData.DRDataActiveSkillActionPlayer skill = IsCritical ? activeSkill.SuperAction as DRData.DRDataActiveSkillActionPlayer : activeSkill.Action as DRData.DRDataActiveSkillActionPlayer;
        // If the chosen action is not a DRDataActiveSkillActionPlayer, the object destroys itself
        // and base.Setting is never called.
        if (skill == null)
        {
            Destroy(gameObject);
            return;
        }
        
        // スキル情報取得
		base.Setting(skill, user, IsCritical, false, false);

        // Sets WaitTime to the 1.0 seconds that state 3 waits.
        SetWaitTime();

        
    }

    public void Setting(DRData.DRDataBattleItem battleItemData, DRCharacterCtrlBase user)
    {
        PlayerManager = DRPlayerManager.Inst;

		SkillLabelName = battleItemData.Name;

		// スーパースキルを使用できるかチェック
		IsCritical = false;

		DRData.DRDataActiveSkillActionPlayer skill = battleItemData.Skill.Action as DRData.DRDataActiveSkillActionPlayer;
        if (skill == null)
        {
            Destroy(gameObject);
            return;
        }

        // スキル情報取得
        base.Setting(skill, user, IsCritical, true, false);

        SetWaitTime();
    }
}
