/*
 * Runs a timed speed-down skill against every lesser enemy that has appeared in the current wave.
 * Setting picks the targets, plays the user's support animation and sets WaitTime to 1.2 seconds.
 * Update then steps State from 0 to 2, comparing the accumulated ActTime against WaitTime. State 0
 * spawns the effect on the user, state 1 spawns an effect on each target and plays the target
 * animation, and state 2 destroys the skill object.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRPlayerSkillSpeedDown : DRPlayerSkillBase
{
	private enum WaitType
	{
		InStartAnim,
		InReceiveEffect,
		SkillEnd,
	}

    private void Update()
    {
        // ActTime grows by the frame time and is reset to 0 at each stage change, so WaitTime is
        // measured from the start of the current stage.
        ActTime += Time.deltaTime;
        switch (State)
        {
            case 0:
                if (ActTime >= WaitTime)
                {
                    CreateSendEffect();
                    
                    // SetWaitTime has no case for InReceiveEffect, so WaitTime keeps the 1.2
                    // seconds set in Setting and stage 1 also waits 1.2 seconds.
                    SetWaitTime(WaitType.InReceiveEffect);
                    ActTime = 0.0f;

                    State++;
                }
                break;

            case 1:
                if (ActTime >= WaitTime)
                {
                    CreateReceiveEffect();

					PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluencePositive, false);
                    
                    SetWaitTime(WaitType.SkillEnd);

                    SetSubSpeed();

                    ActTime = 0.0f;

                    State++;
                }
                break;

            case 2:
                if (ActTime >= WaitTime)
                {
                    Destroy(gameObject);
                }
                break;
        }
    }

    void SelectTarget()
    {
        // The list is rebuilt on every call from the lesser enemies that have appeared when
        // Setting runs; CreateReceiveEffect skips entries that are null by the time the effect
        // plays.
        TargetList = new List<DRCharacterCtrlBase>();

		DREnemyManager enemyMgr = DREnemyManager.Inst;
		foreach (DREnemyManager.EnemyCtrlInfo enemyCtrlInfo in enemyMgr.WaveInfo.AppearedLesserInfos) {
			TargetList.Add(enemyCtrlInfo.Ctrl);
		}
    }
    
    void PlayAnimation()
    {
		// アニメ変更
		DRConstant.AnimType animType = DRConstant.AnimType.SkillActionSupport;
                
        PlaySkillUserAnim(animType, true);
    }

    void CreateSendEffect()
    {
		string effectPath = IsCritical ? "12_heal/eff_12_000_receive_xx_01" : "12_heal/eff_12_000_receive_xx_01";
        GameObject effectPrfb = Resources.Load("Effect/" + effectPath) as GameObject;
        // A missing prefab returns here, which also skips the sound below.
        if (effectPrfb == null)
        {
            return;
        }

		GameObject effect = Create(DRSkillBase.DrawPlace.DrawUser3D, effectPrfb, SkillUserTransform, Side.Player);
        if(effect != null) {
			// エフェクト削除
            Destroy(effect, 5.0f);
        }

		// サウンド
		SysGame.Sound.PlaySE("SE_Btl_Skill_SpeedDown", null);
    }

    void CreateReceiveEffect()
    {
		string effectPath = IsCritical ? "12_heal/eff_12_000_send_xx_01" : "12_heal/eff_12_000_send_xx_01";
        GameObject effectPrfb = Resources.Load("Effect/" + effectPath) as GameObject;
        // Returning here skips both the sound and every per-target effect.
        if (effectPrfb == null)
        {
            return;
        }

		// サウンド
		SysGame.Sound.PlaySE("SE_Btl_Skill_SpeedDown_FX", null);

		for(int i = 0; i < TargetList.Count; i++) {
			if(TargetList[i] == null) {
				continue;
			}
		
			// Each non-null target gets its own effect instance at its transform, destroyed 5
			// seconds later.
			GameObject effect = Create(DRSkillBase.DrawPlace.DrawUser3D, effectPrfb, TargetList[i].MyTransform, Side.Enemy);
			if(effect != null) {
				// エフェクト削除
				Destroy(effect, 5.0f);
			}
		}
    }
	
    void SetSubSpeed()
    {
    }


    void SetWaitTime(WaitType type)
    {
		// Only SkillEnd assigns a value (1.2 seconds); any other WaitType leaves WaitTime
		// unchanged.
		switch (type)
        {
            case WaitType.SkillEnd:
                WaitTime = 1.2f;
                break;
        }
    }

	public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
    {
		// Targets, animation and WaitTime are all prepared here, and Update's state 0 relies on
		// the WaitTime set at the end.
		base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);

        // 攻撃対象選定
        SelectTarget();

        // アニメ再生
        PlayAnimation();
        
        // 待ち時間設定
        SetWaitTime(WaitType.SkillEnd);
    }
}
