/*
 * Holds the combo count, combo gauge and fever-ignore flag as static state shared by every caller.
 * The clamping setters keep the gauge within 0 to 1; Resume sets it unclamped. A single hit adds
 * to the count and the gauge together. A support-skill bonus adds several counts at once and
 * refills the gauge.
 */
using UnityEngine;

public class DRHitComboUtility
{
    public static int HitComboCount
    {
        get;
        protected set;
    }

    public static float HitGauge
    {
        get;
        protected set;
    }

    public static bool IsIgnoreFeverAttack
    {
        get;
        protected set;
    }

    public static void ResetComboCount()
    {
        HitComboCount = 0;
    }

    /// <summary>
    /// The default gauge value of 1 fills the gauge from any level, because the sum is clamped.
    /// </summary>
    public static void CountUpHitCombo(float gaugeValue = 1f)
    {
        ++HitComboCount;
        CalculateHitGaugeValue(gaugeValue);
    }

    public static void CalculateHitGaugeValue(float gaugeValue)
    {
        // Clamped to 0..1, so 0.8 + 0.5 gives 1 and 0.1 − 0.3 gives 0.
        HitGauge = Mathf.Clamp01(HitGauge + gaugeValue);
    }

	public static void AddCount(int addCount) 
    {
        HitComboCount = HitComboCount + addCount;
        // The gauge is set full whatever addCount is.
        HitGauge = Mathf.Clamp01(1);
	}

    public static void SetHitGaugeValue(float gaugeValue)
    {
        // Also counts one hit, besides setting the gauge.
        ++HitComboCount;
        HitGauge = Mathf.Clamp01(gaugeValue);
    }

    public static void SetIgnoreFeverAttack(bool isIgnore)
    {
        IsIgnoreFeverAttack = isIgnore;
    }

    public static void ResetHitGauge()
    {
        HitGauge = 0.0f;
    }

    // リジューム時はこちら
    public static void Resume(int comboCount, float gauge)
    {
        // Both values are taken as given, with no clamp.
        HitComboCount = comboCount;
        HitGauge = gauge;
    }

    public static void SetComboBonus(DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, DRData.EElement targetElement, bool isFever = false)
    {
        // Source order is the shot's owner, then the skill user, then the active player during
        // fever. The first one that has a support skill controller is used.
        DRSupportSkillController supportSkillCtrl = null;

        if (causeShot != null && causeShot.Ctrl != null && causeShot.Ctrl.SupportSkillCtrl != null)
        {
            supportSkillCtrl = causeShot.Ctrl.SupportSkillCtrl;
        }
        else if (causeSkillUser != null && causeSkillUser.SupportSkillCtrl != null)
        {
            supportSkillCtrl = causeSkillUser.SupportSkillCtrl;
        }
        else if (isFever && DRPlayerManager.Inst.ActivePlayerCtrl != null)
        {
            supportSkillCtrl = DRPlayerManager.Inst.ActivePlayerCtrl.SupportSkillCtrl;
        }

        if (supportSkillCtrl != null)
        {
            int addCount = supportSkillCtrl.GetComboBonusValue(targetElement);

            // Only a positive bonus applies; zero or below leaves the count and gauge unchanged.
            if (0 < addCount)
            {
                AddCount(addCount);
            }
        }
    }
}
