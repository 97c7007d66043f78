/*
 * Keeps the shield icons shown over the player's element slots and over shielded enemies, with
 * each icon's fill tied to the shield's remaining time. Player icons live in a six-slot array
 * indexed by element value minus one. Enemy icons live in a list that holds one entry per enemy.
 * Expired, replaced, cancelled or dead-enemy icons start their Out animation and move to
 * EndShieldIconList. Timers advance only when the owner calls UpdatePlayerShieldTime or
 * UpdateEnemyShieldTime. Update retires icons of dead enemies, and LateUpdate places enemy icons
 * on screen and despawns ended icons once Out finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRShieldSkillManager : MonoBehaviour
{
  /// <summary>
  /// CreateEnemyShieldIcon retires an existing entry for the same user before adding a new one.
  /// </summary>
  private List<DRShieldSkillManager.DREnemyShieldIconCtrl> EnemyShieldIconList = new List<DRShieldSkillManager.DREnemyShieldIconCtrl>();
  /// <summary>
  /// Index is (int)element - 1; null means the player has no shield of that element.
  /// </summary>
  private DRShieldSkillManager.DRShieldIconCtrl[] PlayerShieldIcon = new DRShieldSkillManager.DRShieldIconCtrl[6];
  /// <summary>
  /// Icons already playing Out; LateUpdate despawns and removes each one when its animation reports
  /// IsEnd.
  /// </summary>
  private List<DRShieldSkillManager.DRShieldIconCtrl> EndShieldIconList = new List<DRShieldSkillManager.DRShieldIconCtrl>();
  private const float PlayerIconSlideValue = 40f;

  /// <summary>
  /// Singleton assigned in Awake; the most recently awakened instance is the one used.
  /// </summary>
  public static DRShieldSkillManager Inst { get; private set; }

  private void Awake()
  {
    DRShieldSkillManager.Inst = this;
  }

  private void Update()
  {
    for (int index = 0; index < this.EnemyShieldIconList.Count; ++index)
    {
      // A null enemy, or one with Hp at or below zero, starts the icon's fade-out; index-- keeps
      // the entry that slides into the removed slot from being skipped.
      if (this.EnemyShieldIconList[index].CheckIsDead())
      {
        this.EndShieldIconList.Add(this.EnemyShieldIconList[index]);
        this.EnemyShieldIconList.RemoveAt(index--);
      }
    }
  }

  private void LateUpdate()
  {
    // LateUpdate runs after every Update, so icons are placed from this frame's enemy transforms.
    for (int index = 0; index < this.EnemyShieldIconList.Count; ++index)
      this.EnemyShieldIconList[index].SetIconPosition();
    if (this.EndShieldIconList.Count <= 0)
      return;
    for (int index = 0; index < this.EndShieldIconList.Count; ++index)
    {
      // Entries are dropped as soon as their icon has been despawned.
      if (this.EndShieldIconList[index].EndCheck())
        this.EndShieldIconList.RemoveAt(index--);
    }
  }

  private void OnFinishScene()
  {
    this.AllReset();
  }

  public void CreateEnemyShieldIcon(DREnemyCtrlBase user, DRData.EElement ele, float time, float ratio, bool isStatic = false)
  {
    if (user == null)
      return;
    DRDefenseDownSkillManager.Inst.CheckUseShield(user.MyNumber);
    for (int index = 0; index < this.EnemyShieldIconList.Count; ++index)
    {
      // Only the first match is retired: it plays Out and moves to the end list, so an enemy never
      // shows two live shield icons.
      if (this.EnemyShieldIconList[index].User == user)
      {
        this.EnemyShieldIconList[index].Destroy();
        this.EndShieldIconList.Add(this.EnemyShieldIconList[index]);
        this.EnemyShieldIconList.RemoveAt(index);
        break;
      }
    }
    DRShieldSkillManager.DREnemyShieldIconCtrl shieldIconCtrl = new DRShieldSkillManager.DREnemyShieldIconCtrl(user, ele, time, ratio);
    this.EnemyShieldIconList.Add(shieldIconCtrl);
  }

  public void CreatePlayerShieldIcon(DRData.EElement ele, float time, float ratio)
  {
    // Element value 3 gives index 2; with six slots, values 1 to 6 are valid.
    int index = (int) ele - 1;
    if (this.PlayerShieldIcon[index] != null)
    {
      this.PlayerShieldIcon[index].Destroy();
      this.EndShieldIconList.Add(this.PlayerShieldIcon[index]);
      this.PlayerShieldIcon[index] = null;
    }
    this.PlayerShieldIcon[index] = new DRShieldSkillManager.DRShieldIconCtrl(ele, time, ratio);
    DRPlayerManager.Inst.SetShield(ele, ratio);
    // Slots run left to right 40 units apart from x = -292: index 2 sits at -292 + 80 = -212, y =
    // -350.
    this.PlayerShieldIcon[index].Icon.MyTransform.localPosition = new Vector3(-292f + PlayerIconSlideValue * index, -350f);
    // SubTime(0) syncs the fill with RemainTime/BaseTime. With a time of zero or less it starts
    // Out at once, and the next UpdatePlayerShieldTime clears the slot because SubTime keeps
    // returning true.
    this.PlayerShieldIcon[index].SubTime(0.0f);
  }

  public void PlayerUseShield(DRData.EElement ele)
  {
    int index = (int) ele - 1;
    if (this.PlayerShieldIcon[index] == null)
      return;
    this.PlayerShieldIcon[index].Icon.Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.Effect);
  }

  public void EnemyUseShield(DRData.EElement ele, DREnemyCtrlBase user)
  {
    // Dying enemies get no Effect flash.
    if (user == null || user.IsDying)
      return;
    for (int index = 0; index < this.EnemyShieldIconList.Count; ++index)
    {
      if (this.EnemyShieldIconList[index].User == user)
      {
        this.EnemyShieldIconList[index].UseShield();
        break;
      }
    }
  }

  public void UpdateEnemyShieldTime()
  {
    if (this.EnemyShieldIconList.Count == 0)
      return;
    // Enemy shields count on the enemy unit group's delta time; player shields use the player unit
    // group's.
    float deltaTime = DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
    for (int index = 0; index < this.EnemyShieldIconList.Count; ++index)
    {
      // True means time reached zero; the override has already cleared the enemy's shield and
      // started Out.
      if (this.EnemyShieldIconList[index].SubTime(deltaTime))
      {
        this.EndShieldIconList.Add(this.EnemyShieldIconList[index]);
        this.EnemyShieldIconList.RemoveAt(index--);
      }
    }
  }

  public void UpdatePlayerShieldTime()
  {
    float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];
    for (int index = 0; index < this.PlayerShieldIcon.Length; ++index)
    {
      if (this.PlayerShieldIcon[index] != null && this.PlayerShieldIcon[index].SubTime(deltaTime))
      {
        this.EndShieldIconList.Add(this.PlayerShieldIcon[index]);
        // The slot maps back to its element as index + 1; -1 clears that player shield.
        DRPlayerManager.Inst.SetShield((DRData.EElement) (index + 1), -1f);
        this.PlayerShieldIcon[index] = null;
      }
    }
  }

  public void SetLayerEnemyIcon(bool isActive)
  {
    UIPanel defaultPanel = DRBattleUtility.Inst.Ref2DDefaultUIPanel;
    UIPanel foregroundPanel = DRBattleUtility.Inst.Ref2DForegroundUIPanel;
    // isActive true moves icons from the default panel to the foreground panel; false moves them
    // back.
    UIPanel outPanel = isActive ? defaultPanel : foregroundPanel;
    UIPanel inPanel = isActive ? foregroundPanel : defaultPanel;
    for (int index = 0; index < this.EnemyShieldIconList.Count; ++index)
      this.EnemyShieldIconList[index]?.SetLayer(outPanel, inPanel);
  }

  public void SetActiveEnemyIcon(bool isActive)
  {
    for (int index = 0; index < this.EnemyShieldIconList.Count; ++index)
    {
      if (this.EnemyShieldIconList[index] != null)
        this.EnemyShieldIconList[index].Icon.Obj.SetActive(isActive);
    }
  }

  public void CheckUseShield(int myNumber)
  {
    for (int index = 0; index < this.EnemyShieldIconList.Count; ++index)
    {
      // Matches by enemy number, skipping destroyed or dying enemies; only the first match is
      // handled.
      if (!(this.EnemyShieldIconList[index].User == null) && !this.EnemyShieldIconList[index].User.IsDying && this.EnemyShieldIconList[index].User.MyNumber == myNumber)
      {
        // Subtracting 1000 expires any remaining time up to 1000: the fill drops to zero, Out
        // starts and the override clears the enemy's shield.
        this.EnemyShieldIconList[index].SubTime(1000f);
        this.EndShieldIconList.Add(this.EnemyShieldIconList[index]);
        this.EnemyShieldIconList.RemoveAt(index);
        break;
      }
    }
  }

  public void AllReset()
  {
    for (int index = 0; index < this.PlayerShieldIcon.Length; ++index)
    {
      if (this.PlayerShieldIcon[index] != null && this.PlayerShieldIcon[index].Icon != null)
      {
        // Despawns at once, without the Out animation.
        this.PlayerShieldIcon[index].Icon.Despawn();
        this.PlayerShieldIcon[index] = null;
      }
    }
    for (int index = 0; index < this.EnemyShieldIconList.Count; ++index)
    {
      if (this.EnemyShieldIconList[index] != null && this.EnemyShieldIconList[index].Icon != null)
      {
        this.EnemyShieldIconList[index].Icon.Despawn();
        this.EnemyShieldIconList[index] = null;
      }
    }
    // Clearing after the loop also drops entries that were already null or had no icon.
    this.EnemyShieldIconList.Clear();
    for (int index = 0; index < this.EndShieldIconList.Count; ++index)
    {
      if (this.EndShieldIconList[index] != null && this.EndShieldIconList[index].Icon != null)
      {
        this.EndShieldIconList[index].Icon.Despawn();
        this.EndShieldIconList[index] = null;
      }
    }
    this.EndShieldIconList.Clear();
  }

  public void CancelPlayerShield(int index)
  {
    // index is the slot, i.e. element value minus one.
    if (this.PlayerShieldIcon[index] != null)
    {
      this.PlayerShieldIcon[index].Destroy();
      this.EndShieldIconList.Add(this.PlayerShieldIcon[index]);
      this.PlayerShieldIcon[index] = null;
    }
    // The player shield is cleared even when the slot held no icon.
    DRPlayerManager.Inst.SetShield((DRData.EElement) (index + 1), -1f);
  }

  public void AmplifyPlayerShieldReduceRatio(int index, float amplificationRatio)
  {
    float shieldReduceRatio = DRPlayerManager.Inst.GetShieldReduceRatio((DRData.EElement) (index + 1));
    // A ratio of zero or below means that element has no active shield, so nothing is amplified.
    if (shieldReduceRatio <= 0.0)
      return;
    // Example: 0.25 × 1.5 = 0.375, rounded up at two places to 0.38.
    float targetDecimal = shieldReduceRatio * amplificationRatio;
    float ceilPlace = this.CeilDecimalPlace(targetDecimal, 2f);
    DRPlayerManager.Inst.SetShield((DRData.EElement) (index + 1), ceilPlace);
  }

  public void ResumePlayerShieldIcon(DRData.EElement ele, float baseTime, float remainTime, float ratio)
  {
    // Creating the icon with baseTime keeps the fill relative to the full duration: base 10 with
    // remain 4 gives fill 0.4.
    this.CreatePlayerShieldIcon(ele, baseTime, ratio);
    this.PlayerShieldIcon[(int) ele - 1].ResumeRemainTime(remainTime);
  }

  public void ResumeEnemyShieldIcon(DREnemyCtrlBase user, DRData.EElement ele, float baseTime, float remainTime, float ratio)
  {
    if (user == null)
      return;
    // The new icon is appended, so it is the last entry even when a previous icon for this
    // user was removed first.
    this.CreateEnemyShieldIcon(user, ele, baseTime, ratio, false);
    this.EnemyShieldIconList[this.EnemyShieldIconList.Count - 1].ResumeRemainTime(remainTime);
  }

  public float[] GetPlayerShieldRemainTime()
  {
    // Entries follow slot order (element value minus one); an empty slot reads -1.
    return new float[6]
    {
      this.PlayerShieldIcon[0] == null ? -1f : this.PlayerShieldIcon[0].RemainTime,
      this.PlayerShieldIcon[1] == null ? -1f : this.PlayerShieldIcon[1].RemainTime,
      this.PlayerShieldIcon[2] == null ? -1f : this.PlayerShieldIcon[2].RemainTime,
      this.PlayerShieldIcon[3] == null ? -1f : this.PlayerShieldIcon[3].RemainTime,
      this.PlayerShieldIcon[4] == null ? -1f : this.PlayerShieldIcon[4].RemainTime,
      this.PlayerShieldIcon[5] == null ? -1f : this.PlayerShieldIcon[5].RemainTime
    };
  }

  public float[] GetPlayerShieldBaseTime()
  {
    return new float[6]
    {
      this.PlayerShieldIcon[0] == null ? -1f : this.PlayerShieldIcon[0].BaseTime,
      this.PlayerShieldIcon[1] == null ? -1f : this.PlayerShieldIcon[1].BaseTime,
      this.PlayerShieldIcon[2] == null ? -1f : this.PlayerShieldIcon[2].BaseTime,
      this.PlayerShieldIcon[3] == null ? -1f : this.PlayerShieldIcon[3].BaseTime,
      this.PlayerShieldIcon[4] == null ? -1f : this.PlayerShieldIcon[4].BaseTime,
      this.PlayerShieldIcon[5] == null ? -1f : this.PlayerShieldIcon[5].BaseTime
    };
  }

  public float[] GetPlayerShieldReduceRatio()
  {
    return new float[6]
    {
      this.PlayerShieldIcon[0] == null ? -1f : this.PlayerShieldIcon[0].ReduceRatio,
      this.PlayerShieldIcon[1] == null ? -1f : this.PlayerShieldIcon[1].ReduceRatio,
      this.PlayerShieldIcon[2] == null ? -1f : this.PlayerShieldIcon[2].ReduceRatio,
      this.PlayerShieldIcon[3] == null ? -1f : this.PlayerShieldIcon[3].ReduceRatio,
      this.PlayerShieldIcon[4] == null ? -1f : this.PlayerShieldIcon[4].ReduceRatio,
      this.PlayerShieldIcon[5] == null ? -1f : this.PlayerShieldIcon[5].ReduceRatio
    };
  }

  public bool GetEnemyShieldData(
    int myNumber,
    out DRData.EElement ele,
    out float baseTime,
    out float remainTime,
    out float reduceRatio)
  {
    // Returns data from the first icon whose enemy has this number and is neither null nor dying.
    for (int index = 0; index < this.EnemyShieldIconList.Count; ++index)
    {
      if (!(this.EnemyShieldIconList[index].User == null) && !this.EnemyShieldIconList[index].User.IsDying && this.EnemyShieldIconList[index].User.MyNumber == myNumber)
      {
        ele = this.EnemyShieldIconList[index].Attribute;
        baseTime = this.EnemyShieldIconList[index].BaseTime;
        remainTime = this.EnemyShieldIconList[index].RemainTime;
        reduceRatio = this.EnemyShieldIconList[index].ReduceRatio;
        return true;
      }
    }
    // On a miss the out parameters still receive Fire and -1; only the false return marks the
    // miss.
    ele = DRData.EElement.Fire;
    baseTime = -1f;
    remainTime = -1f;
    reduceRatio = -1f;
    return false;
  }

  private float CeilDecimalPlace(float targetDecimal, float place)
  {
    // Rounds away from zero at the given place: positive values take the ceiling, zero and
    // negatives the floor. With place 2, -0.123 becomes -12.3, floors to -13, and gives -0.13. The
    // divisions run in decimal.
    float scale = Mathf.Pow(10f, place);
    return targetDecimal <= 0.0 ? (float) (Math.Floor((decimal) (targetDecimal * scale)) / (decimal) scale) : (float) (Math.Ceiling((decimal) (targetDecimal * scale)) / (decimal) scale);
  }

  /// <summary>
  /// Player shield icon, and base class for enemy icons: holds the timing and ratio data and drives
  /// one pooled icon.
  /// </summary>
  private class DRShieldIconCtrl
  {
    public DRRecycleShieldIcon Icon { get; private set; }

    public DRData.EElement Attribute { get; private set; }

    public float BaseTime { get; private set; }

    public float RemainTime { get; private set; }

    public float ReduceRatio { get; private set; }

    public DRShieldIconCtrl(DRData.EElement ele, float time, float ratio)
    {
      this.Attribute = ele;
      this.BaseTime = this.RemainTime = time;
      this.ReduceRatio = ratio;
      // The icon is taken from a pool; EndCheck or AllReset later returns it with Despawn.
      this.Icon = DRObjectRecycleManager.Inst.GetShieldIconObject();
      this.Icon.MyTransform.parent = DRPlayerManager.Inst.RefSkill2DParent.transform;
      // After In finishes, the animation goes to the Update phase instead of Wait, and the In
      // slide is off.
      this.Icon.Anim.IsNextUpdate = true;
      this.Icon.Anim.IsInPositionEnable = false;
      this.Icon.MainSprite.fillAmount = 1f;
      this.Icon.Start();
      // Elements without their own case use the fire sprite.
      switch (ele)
      {
        case DRData.EElement.Fire:
        default:
          this.Icon.SetSpriteName("Battle_Icon_Shield_Fire");
          break;
        case DRData.EElement.Water:
          this.Icon.SetSpriteName("Battle_Icon_Shield_Water");
          break;
        case DRData.EElement.Wood:
          this.Icon.SetSpriteName("Battle_Icon_Shield_Leaf");
          break;
        case DRData.EElement.Light:
          this.Icon.SetSpriteName("Battle_Icon_Shield_Light");
          break;
        case DRData.EElement.Dark:
          this.Icon.SetSpriteName("Battle_Icon_Shield_Dark");
          break;
        case DRData.EElement.None:
          this.Icon.SetSpriteName("Battle_Icon_Shield_Non");
          break;
      }
    }

    public void SetIconPosition(Vector3 pos)
    {
      if (this.Icon == null)
        return;
      this.Icon.MyTransform.localPosition = pos;
    }

    public virtual bool SubTime(float sub)
    {
      // Once the icon has been despawned, this never reports expiry again.
      if (this.Icon == null)
        return false;
      this.RemainTime -= sub;
      // Fill is remaining over base: base 10 with 7.5 left gives 0.75, and it is clamped to 0 once
      // time runs out.
      this.Icon.MainSprite.fillAmount = this.RemainTime > 0.0 ? this.RemainTime / this.BaseTime : 0.0f;
      bool fading = this.RemainTime <= 0.0;
      // Each call after expiry repeats this, but Out is terminal in the animation, so the repeats
      // change nothing.
      if (fading)
        this.Destroy();
      return fading;
    }

    public bool EndCheck()
    {
      // The sub sprite takes the main sprite's alpha so the two fade together.
      Color color = this.Icon.SubSprite.color;
      color.a = this.Icon.MainSprite.color.a;
      this.Icon.SubSprite.color = color;
      // This needs a live Icon; the manager removes the entry as soon as it returns true.
      bool isEnd = this.Icon.Anim.IsEnd;
      if (isEnd)
      {
        this.Icon.Despawn();
        this.Icon = null;
      }
      return isEnd;
    }

    public void UseShield()
    {
      // An expired shield does not flash.
      if (this.Icon == null || this.RemainTime <= 0.0)
        return;
      this.Icon.Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.Effect);
    }

    public void SetLayer(UIPanel outPanel, UIPanel inPanel)
    {
    }

    public void Destroy()
    {
      // This only starts Out; EndCheck releases the pooled icon when the animation ends.
      this.Icon.Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.Out);
    }

    public void ResumeRemainTime(float remainTime)
    {
      this.RemainTime = remainTime;
      // SubTime(0) refreshes the fill without using time, and starts Out if remainTime is zero or
      // below.
      this.SubTime(0.0f);
    }
  }

  private class DREnemyShieldIconCtrl : DRShieldSkillManager.DRShieldIconCtrl
  {
    /// <summary>
    /// Screen-space offset that places the icon 22 units below the enemy's projected position.
    /// </summary>
    private static Vector3 AddY = new Vector3(0.0f, -22f, 0.0f);

    public DREnemyCtrlBase User { get; private set; }

    public DREnemyShieldIconCtrl(
      DREnemyCtrlBase user,
      DRData.EElement ele,
      float time,
      float ratio)
      : base(ele, time, ratio)
    {
      this.User = user;
      // Applies the shield to the enemy; SubTime clears it with -1 on expiry.
      this.User.SetShield(ele, ratio);
      Vector3 positionToScreen = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, this.User.MyTransform.position);
      this.Icon.Anim.SetInPosition(positionToScreen, positionToScreen);
    }

    public void SetIconPosition()
    {
      // Dying enemies leave the icon at its last position.
      if (this.User == null || this.User.IsDying)
        return;
      Vector3 pos = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, this.User.MyTransform.position) + DRShieldSkillManager.DREnemyShieldIconCtrl.AddY;
      this.SetIconPosition(pos);
    }

    public override bool SubTime(float deltaTime)
    {
      if (!base.SubTime(deltaTime))
        return false;
      // Clears the enemy's shield of this element once time runs out.
      this.User.SetShield(this.Attribute, -1f);
      return true;
    }

    public bool CheckIsDead()
    {
      // Counts as dead when the enemy reference is null or its Hp is zero or below; the Out
      // animation starts and the caller moves the icon to the end list.
      if (!(this.User == null) && this.User.InstanceData.Hp > 0)
        return false;
      this.Destroy();
      return true;
    }
  }
}
