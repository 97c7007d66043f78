/*
 * Keeps the party's attack-up buffs in step between on-screen icons and the rate table in
 * DRPlayerManager. Creating a buff places the icon and its rate label at the slot's position. Only
 * the active player's slot counts down, and when a buff expires or is cancelled its rate is set
 * back to -1. The Get methods export per-slot time and weakness data, using -1 or false for empty
 * slots, and Resume rebuilds a slot from those values. AllReset despawns every icon at once, with
 * no out animation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Holds up to six attack-up icons, one per party slot by sort order; replaced or expired icons
/// wait in EndReinforceAttackIconList until their out animation ends, then go back to the pool.
/// </summary>
public class DRReinforceAttackManager : MonoBehaviour
{
    /// <summary>
    /// Horizontal gap between slot icons: x is -238 + 106 × slot, so slot 2 sits at x = -26.
    /// </summary>
    private const float PlayerIconSlideValue = 106;
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one reachable here.
    /// </summary>
    public static DRReinforceAttackManager Inst { get; private set; }

    /// <summary>
    /// Indexed by party slot (0 to 5); null means the slot has no active buff.
    /// </summary>
    private DRReinforceAttackIconCtrl[] PlayerReinforceAttackIcon = new DRReinforceAttackIconCtrl[6];
    public UILabel[] RefRateLabel = new UILabel[6];

    private List<DRReinforceAttackIconCtrl> EndReinforceAttackIconList = new List<DRReinforceAttackIconCtrl>();

    void Awake()
    {
        Inst = this;
    }

    void LateUpdate()
    {
        for (int i = 0; i < PlayerReinforceAttackIcon.Length; ++i)
        {
            if (PlayerReinforceAttackIcon[i] == null)
            {
                continue;
            }
        }
        if(EndReinforceAttackIconList.Count > 0)
        {
            for(int i = 0; i < EndReinforceAttackIconList.Count; ++i)
            {
                if(!EndReinforceAttackIconList[i].EndCheck())
                {
                    continue;
                }
                EndReinforceAttackIconList[i].ReinforceAttack.Despawn();
                // RemoveAt shifts later items down, and decrementing i makes the loop check the
                // item that moved into this index.
                EndReinforceAttackIconList.RemoveAt(i--);
            }
        }
    }

    /// <summary>
    /// プレイヤーの攻撃力アップアイコン生成
    /// </summary>
    /// <param name="ele">属性</param>
    /// <param name="time">残り時間</param>
    /// <param name="rate">倍率</param>
    /// <param name="playerIdx">プレイヤーインデックス</param>
    public void CreatePlayerReinforceAttackIcon(DRData.EElement ele, float time , float rate, bool isWeakness, int playerIdx)
    {
        int idx = playerIdx;
        // An existing buff in the slot starts its out animation and moves to the end list before
        // the new icon replaces it. playerIdx must be 0 to 5.
        if (PlayerReinforceAttackIcon[idx] != null)
        {
            PlayerReinforceAttackIcon[idx].Destroy();
            EndReinforceAttackIconList.Add(PlayerReinforceAttackIcon[idx]);
            PlayerReinforceAttackIcon[idx] = null;
        }
        PlayerReinforceAttackIcon[idx] = new DRReinforceAttackIconCtrl(ele, time, isWeakness);
        PlayerReinforceAttackIcon[idx].ReinforceAttack.MyTransform.localPosition = new Vector3(-238 + (PlayerIconSlideValue * playerIdx), -428f, -150f);
        // SubTime(0) sets the fill from the full duration; a time of 0 or less already starts the
        // out animation while the icon stays in its slot.
        SetPlayerMainSprite(idx, 0f);
        RefRateLabel[idx].gameObject.SetActive(true);
        // Shows the multiplier as given, e.g. a rate of 1.5 displays "x1.5".
        RefRateLabel[idx].text = "x" + rate.ToString();
        // Linking the label lets the icon's Destroy clear and hide it later.
        PlayerReinforceAttackIcon[idx].RefLabel = RefRateLabel[idx];
    }
    /// <summary>
    /// プレイヤーの攻撃力アップアイコンのエフェクト再生
    /// </summary>
    /// <param name="ele"></param>
	public void PlayerUseShield(DRData.EElement ele)
    {
        // Icons are stored by party slot, so the slots holding this element are searched.
        for (int idx = 0; idx < PlayerReinforceAttackIcon.Length; ++idx)
        {
            if(PlayerReinforceAttackIcon[idx] == null || PlayerReinforceAttackIcon[idx].Attribute != ele)
            {
                continue;
            }
            // Every slot whose icon has this element plays the effect animation.
            PlayerReinforceAttackIcon[idx].ReinforceAttack.Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.Effect);
        }
    }

    public void UpdatePlayerReinforceAttackTime()
    {
        // Time uses the PlayerUnit group's delta rather than Unity's frame delta.
        float diffTime = DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];
        for (int i = 0; i < PlayerReinforceAttackIcon.Length; ++i)
        {
            if (PlayerReinforceAttackIcon[i] == null)
            {
                continue;
            }
            DRPlayerCtrl ctrl = DRPlayerManager.Inst.ActivePlayerCtrl;
            if(ctrl == null)
            {
                continue;
            }
            // Only the slot matching the active player's sort order counts down; for example, with
            // the active player at sort order 3, slots other than 3 keep their remaining time.
            if(ctrl.NowSortOrder != i)
            {
                continue;
            }
            // When time runs out, SubTime has already started the out animation and cleared the
            // label.
            if(!PlayerReinforceAttackIcon[i].SubTime(diffTime))
            {
                continue;
            }
            EndReinforceAttackIconList.Add(PlayerReinforceAttackIcon[i]);
            PlayerReinforceAttackIcon[i] = null;
            // -1 marks the slot as having no buff; AmplifyTargetPlayerReinforceAttackRatio treats
            // any rate of 0 or below as nothing to amplify.
            DRPlayerManager.Inst.SetReinforceAttackRate(ctrl.NowSortOrder, -1);
        }
    }

    public void CancelTargetPlayerReinforceAttack(int index)
    {
        // 使用したので終了
        if (PlayerReinforceAttackIcon[index] != null)
        {
            PlayerReinforceAttackIcon[index].Destroy();
            EndReinforceAttackIconList.Add(PlayerReinforceAttackIcon[index]);
            PlayerReinforceAttackIcon[index] = null;
        }
        // The rate and the label are reset even when the slot holds no icon.
        DRPlayerManager.Inst.SetReinforceAttackRate(index, -1);

        // Label削除
        RefRateLabel[index].text = string.Empty;
        RefRateLabel[index].gameObject.SetActive(false);
    }
    public void AmplifyTargetPlayerReinforceAttackRatio(int index, float amplificationRatio)
    {
        float rate = DRPlayerManager.Inst.GetReinforceAttackRate(index);
        if(rate <= 0f)
        {
            return;
        }
        // Only the bonus above 1 is scaled: rate 1.25 with ratio 1.5 gives 1 + 0.25 × 1.5 = 1.375,
        // which CeilDecimalPlace turns into 1.38.
        float addRate = 1f + ((rate - 1f) * amplificationRatio);
        // 端数処理
        addRate = CeilDecimalPlace(addRate, 2);
        DRPlayerManager.Inst.SetReinforceAttackRate(index, addRate);

        // Relies on the slot having an icon whenever its rate is positive.
        PlayerReinforceAttackIcon[index].RefLabel.text = "x" + addRate.ToString();
    }

    public void AllReset()
    {
        for (int i = 0; i < PlayerReinforceAttackIcon.Length; ++i)
        {
            // 使用したので終了
            if (PlayerReinforceAttackIcon[i] == null)
            {
                continue;
            }
            // Icons are despawned straight away, without the out animation used elsewhere.
            PlayerReinforceAttackIcon[i].ReinforceAttack.Despawn();
            PlayerReinforceAttackIcon[i] = null;
        }

        for (int i = 0; i < EndReinforceAttackIconList.Count; ++i)
        {
            EndReinforceAttackIconList[i].ReinforceAttack.Despawn();
            EndReinforceAttackIconList[i] = null;
        }

        // The rate table and the labels are reset for all six slots, whether or not a slot held an
        // icon.
        for (int i = 0; i < 6; ++i)
        {
            DRPlayerManager.Inst.SetReinforceAttackRate(i, -1);
            RefRateLabel[i].text = string.Empty;
            RefRateLabel[i].gameObject.SetActive(false);
        }


        EndReinforceAttackIconList.Clear();
    }

    public void OnFinishScene()
    {
        AllReset();
    }

    public void Resume(
        DRData.EElement ele, int index, float upValue,
        float baseTime, bool isWeakness, float remainTime)
    {
        // Create sets the full duration as baseTime, then ResumeRemainTime overwrites the
        // remaining time and refreshes the fill; baseTime 10 with remainTime 4 shows a fill of
        // 0.4. Create does not touch the rate table, so the rate is restored here.
        CreatePlayerReinforceAttackIcon(ele, baseTime, upValue, isWeakness, index);
        PlayerReinforceAttackIcon[index].ResumeRemainTime(remainTime);
        DRPlayerManager.Inst.SetReinforceAttackRate(index, upValue);
    }
    public float[] GetRemainTime()
    {
        // Empty slots report -1, so the array lines up with slot indexes for Resume.
        return new float[] { 
            PlayerReinforceAttackIcon[0] != null ? PlayerReinforceAttackIcon[0].RemainShieldTime : -1f, 
            PlayerReinforceAttackIcon[1] != null ? PlayerReinforceAttackIcon[1].RemainShieldTime : -1f, 
            PlayerReinforceAttackIcon[2] != null ? PlayerReinforceAttackIcon[2].RemainShieldTime : -1f, 
            PlayerReinforceAttackIcon[3] != null ? PlayerReinforceAttackIcon[3].RemainShieldTime : -1f, 
            PlayerReinforceAttackIcon[4] != null ? PlayerReinforceAttackIcon[4].RemainShieldTime : -1f, 
            PlayerReinforceAttackIcon[5] != null ? PlayerReinforceAttackIcon[5].RemainShieldTime : -1f
        };
    }
    public float[] GetBaseTime()
    {
        return new float[] { 
            PlayerReinforceAttackIcon[0] != null ? PlayerReinforceAttackIcon[0].StartShieldTime : -1f, 
            PlayerReinforceAttackIcon[1] != null ? PlayerReinforceAttackIcon[1].StartShieldTime : -1f, 
            PlayerReinforceAttackIcon[2] != null ? PlayerReinforceAttackIcon[2].StartShieldTime : -1f, 
            PlayerReinforceAttackIcon[3] != null ? PlayerReinforceAttackIcon[3].StartShieldTime : -1f, 
            PlayerReinforceAttackIcon[4] != null ? PlayerReinforceAttackIcon[4].StartShieldTime : -1f, 
            PlayerReinforceAttackIcon[5] != null ? PlayerReinforceAttackIcon[5].StartShieldTime : -1f
        };
    }
    public bool[] GetWeakness()
    {
        return new bool[] { 
            PlayerReinforceAttackIcon[0] != null ? PlayerReinforceAttackIcon[0].IsWeakness : false, 
            PlayerReinforceAttackIcon[1] != null ? PlayerReinforceAttackIcon[1].IsWeakness : false, 
            PlayerReinforceAttackIcon[2] != null ? PlayerReinforceAttackIcon[2].IsWeakness : false, 
            PlayerReinforceAttackIcon[3] != null ? PlayerReinforceAttackIcon[3].IsWeakness : false, 
            PlayerReinforceAttackIcon[4] != null ? PlayerReinforceAttackIcon[4].IsWeakness : false, 
            PlayerReinforceAttackIcon[5] != null ? PlayerReinforceAttackIcon[5].IsWeakness : false 
        };
    }

    /// <summary>
    /// Rounds away from zero at the given number of decimal places. Ceiling is taken for positive
    /// values and Floor otherwise, on a decimal so the division by the scale is done in decimal.
    /// Example: 1.375 becomes 137.5, rounds up to 138 and returns 1.38; -1.371 becomes -137.1,
    /// rounds down to -138 and returns -1.38.
    /// </summary>
    private float CeilDecimalPlace(float targetDecimal, float place)
    {
        float ret = 0f;
        float scale = Mathf.Pow(10, place);
        if (targetDecimal > 0)
        {
            ret = (float)(System.Math.Ceiling((decimal)(targetDecimal * scale)) / (decimal)scale);
        }
        else
        {
            ret = (float)(System.Math.Floor((decimal)(targetDecimal * scale)) / (decimal)scale);
        }
        return ret;
    }

    void SetPlayerMainSprite(int id , float subTime)
    {
        if (PlayerReinforceAttackIcon[id] == null)
        {
            return;
        }
        // A zero subtraction only refreshes the fill from the remaining time.
        PlayerReinforceAttackIcon[id].SubTime(subTime);
    }

    private class DRReinforceAttackIconCtrl
    {
        public DRReinforceAttackIconCtrl(DRData.EElement ele , float time , bool isWeakness)
        {
            Attribute = ele;

            // Both values start at the full duration; the fill is their ratio.
            StartShieldTime = RemainShieldTime = time;

            IsWeakness = isWeakness;
            ReinforceAttack = DRObjectRecycleManager.Inst.GetShieldIconObject();
            ReinforceAttack.MyTransform.parent = DRPlayerManager.Inst.RefSkill2DParent.transform;
            ReinforceAttack.Anim.IsNextUpdate = true;
            ReinforceAttack.Anim.IsInPositionEnable = false;
            ReinforceAttack.MainSprite.fillAmount = 1.0f;
            ReinforceAttack.Start();

            // 色違い画像
            string spriteName = isWeakness ? "Battle_Icon_AttackUp_Enhance" : "Battle_Icon_AttackUp";
			ReinforceAttack.SetSpriteName(spriteName);
        }

        public DRRecycleShieldIcon ReinforceAttack { get; private set; }
        public float StartShieldTime { get; private set; }
        public bool IsWeakness { get; private set; }
        public DRData.EElement Attribute { get; private set; }

        // 残り有効時間
        public float RemainShieldTime { get; private set; }

        // シールドの効果時間を使い切ったか
        public bool IsShieldTimeUp { get { return RemainShieldTime < 0f; } }
        public UILabel RefLabel { get; set; }

        public void SetIconPosition(Vector3 pos)
        {
            if (ReinforceAttack == null)
            {
                return;
            }
            ReinforceAttack.MyTransform.localPosition = pos;
        }

        public void Destroy()
        {
            // Unity's implicit bool check skips a label that was never linked or has been
            // destroyed.
            if (RefLabel)
            {
                RefLabel.text = string.Empty;
                RefLabel.gameObject.SetActive(false);
            }
            // Starts the out animation; the icon leaves the pool only after EndCheck reports the
            // animation ended.
            ReinforceAttack.Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.Out);
        }

        public bool EndCheck()
        {
            Color iconColor = ReinforceAttack.SubSprite.color;
            // Copies the main sprite's alpha to the sub sprite on each check, so both fade out
            // together during the out animation.
            iconColor.a = ReinforceAttack.MainSprite.color.a;
            ReinforceAttack.SubSprite.color = iconColor;
            return ReinforceAttack.Anim.IsEnd;
        }

        public void SetLayer(UIPanel outPanel, UIPanel inPanel)
        {
        }

        /// <summary>
        /// 時間を減算
        /// </summary>
        /// <param name="sub"></param>
        /// <returns>時間を使い切ったか</returns>
        public virtual bool SubTime(float sub)
        {
            if (ReinforceAttack == null)
            {
                return false;
            }
            RemainShieldTime -= sub;
            // The fill is remaining over start time, e.g. 2.5 of 10 gives 0.25, and it is clamped
            // to 0 once the time reaches zero.
            float fillValue = RemainShieldTime > 0 ? RemainShieldTime / StartShieldTime : 0;
            ReinforceAttack.MainSprite.fillAmount = fillValue;
            bool isEnd = RemainShieldTime <= 0;
            if (isEnd)
            {
                Destroy();
            }
            return isEnd;
        }

        public void ResumeRemainTime(float remainTime)
        {
            // The remaining time is set directly, and SubTime(0) updates the fill, ending the icon
            // if the value is 0 or less.
            RemainShieldTime = remainTime;
            SubTime(0f);
        }

        public void UseShield()
        {
            if (ReinforceAttack == null)
            {
                return;
            }
            // An icon with no time left plays no effect.
            if (RemainShieldTime <= 0f)
            {
                return;
            }
            ReinforceAttack.Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.Effect);
        }
    }

}
