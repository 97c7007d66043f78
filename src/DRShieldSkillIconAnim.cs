/*
 * Drives one shield icon's tween sets through a small state machine. SetAnimState enables and
 * rewinds the tweens for a phase, and Update polls each frame until those tweens are no longer
 * enabled, then moves on. In and Effect move to Update or Wait depending on IsNextUpdate. Out is
 * terminal: once entered, SetAnimState ignores later requests, and Update only raises IsEnd when
 * the Out tweens stop. Reset rewinds every tween, clears IsEnd and returns to Wait so a pooled
 * icon can be reused.
 */
using UnityEngine;

public class DRShieldSkillIconAnim : MonoBehaviour
{
  [SerializeField]
  private TweenAlpha InAlpha;
  [SerializeField]
  private TweenScale InScale;
  [SerializeField]
  private TweenPosition InPosition;
  [SerializeField]
  private TweenAlpha EffectAlpha;
  [SerializeField]
  private TweenScale EffectScale;
  [SerializeField]
  private TweenAlpha UpdateAlpha;
  [SerializeField]
  private TweenAlpha OutAlpha;
  [SerializeField]
  private TweenScale OutScale;
  /// <summary>
  /// The enum's default value is In, so a fresh component counts as In until SetAnimState or Reset
  /// runs.
  /// </summary>
  private DRShieldSkillIconAnim.AnimState State;

  /// <summary>
  /// When true, finishing In or Effect starts the UpdateAlpha tween; otherwise the icon settles in
  /// Wait.
  /// </summary>
  public bool IsNextUpdate { get; set; }

  /// <summary>
  /// SetTypeAll reads this when In starts, so it must be set before SetAnimState(In).
  /// </summary>
  public bool IsInPositionEnable { get; set; }

  public bool IsEnd { get; private set; }

  private void Update()
  {
    switch (this.State)
    {
      case DRShieldSkillIconAnim.AnimState.In:
        // InPosition keeps the phase open only when IsInPositionEnable is set.
        if (this.InAlpha.enabled || this.InScale.enabled || (this.IsInPositionEnable && this.InPosition.enabled))
          break;
        this.SetTypeAll(DRShieldSkillIconAnim.AnimState.In, false);
        this.SetAnimState(this.IsNextUpdate ? DRShieldSkillIconAnim.AnimState.Update : DRShieldSkillIconAnim.AnimState.Wait);
        break;
      case DRShieldSkillIconAnim.AnimState.Effect:
        if (this.EffectAlpha.enabled || this.EffectScale.enabled)
          break;
        // The Effect tweens are not switched off here; the Wait branch of SetAnimState does that.
        this.SetAnimState(this.IsNextUpdate ? DRShieldSkillIconAnim.AnimState.Update : DRShieldSkillIconAnim.AnimState.Wait);
        break;
      case DRShieldSkillIconAnim.AnimState.Out:
        if (this.OutAlpha.enabled || this.OutScale.enabled)
          break;
        // The owner polls IsEnd to know when the icon can be despawned.
        this.IsEnd = true;
        break;
    }
  }

  public void SetAnimState(DRShieldSkillIconAnim.AnimState state)
  {
    // Repeated Destroy calls or a late Effect request cannot restart or leave the fade-out; only
    // Reset leaves Out.
    if (this.State == DRShieldSkillIconAnim.AnimState.Out)
      return;
    switch (state)
    {
      case DRShieldSkillIconAnim.AnimState.In:
        this.SetTypeAll(DRShieldSkillIconAnim.AnimState.In, true);
        break;
      case DRShieldSkillIconAnim.AnimState.Wait:
        // Wait stops the Effect and Update tweens without rewinding them.
        this.SetTypeAll(DRShieldSkillIconAnim.AnimState.Effect, false);
        this.SetTypeAll(DRShieldSkillIconAnim.AnimState.Update, false);
        break;
      case DRShieldSkillIconAnim.AnimState.Effect:
        this.SetTypeAll(DRShieldSkillIconAnim.AnimState.Effect, true);
        break;
      case DRShieldSkillIconAnim.AnimState.Update:
        this.SetTypeAll(DRShieldSkillIconAnim.AnimState.Update, true);
        break;
      case DRShieldSkillIconAnim.AnimState.Out:
        this.SetTypeAll(DRShieldSkillIconAnim.AnimState.Out, true);
        break;
    }
    this.State = state;
  }

  private void SetTypeAll(DRShieldSkillIconAnim.AnimState state, bool isSet)
  {
    switch (state)
    {
      case DRShieldSkillIconAnim.AnimState.In:
        this.InAlpha.enabled = isSet;
        this.InScale.enabled = isSet;
        this.InPosition.enabled = this.IsInPositionEnable;
        if (!isSet)
          break;
        // Rewinding before Play makes a phase restarted mid-tween begin from its first frame.
        this.InAlpha.ResetToBeginning();
        this.InScale.ResetToBeginning();
        this.InAlpha.Play(true);
        this.InScale.Play(true);
        if (!this.IsInPositionEnable)
          break;
        this.InPosition.Play(true);
        break;
      case DRShieldSkillIconAnim.AnimState.Effect:
        this.EffectAlpha.enabled = isSet;
        this.EffectScale.enabled = isSet;
        if (!isSet)
          break;
        this.EffectAlpha.ResetToBeginning();
        this.EffectScale.ResetToBeginning();
        this.EffectAlpha.Play(true);
        this.EffectScale.Play(true);
        break;
      case DRShieldSkillIconAnim.AnimState.Update:
        this.UpdateAlpha.enabled = isSet;
        if (!isSet)
          break;
        this.UpdateAlpha.ResetToBeginning();
        this.UpdateAlpha.Play(true);
        break;
      case DRShieldSkillIconAnim.AnimState.Out:
        // UpdateAlpha is stopped whether Out is being set or cleared, and it is rewound when Out
        // starts.
        this.UpdateAlpha.enabled = false;
        this.OutAlpha.enabled = isSet;
        this.OutScale.enabled = isSet;
        if (!isSet)
          break;
        this.UpdateAlpha.ResetToBeginning();
        this.OutAlpha.ResetToBeginning();
        this.OutScale.ResetToBeginning();
        this.OutAlpha.Play(true);
        this.OutScale.Play(true);
        break;
    }
  }

  public void SetInPosition(Vector3 from, Vector3 to)
  {
    this.InPosition.from = from;
    this.InPosition.to = to;
  }

  public void Reset()
  {
    this.InAlpha.enabled = false;
    this.InAlpha.ResetToBeginning();
    this.InScale.enabled = false;
    this.InScale.ResetToBeginning();
    this.InPosition.enabled = false;
    this.InPosition.ResetToBeginning();
    this.EffectAlpha.enabled = false;
    this.EffectAlpha.ResetToBeginning();
    this.EffectScale.enabled = false;
    this.EffectScale.ResetToBeginning();
    this.UpdateAlpha.enabled = false;
    this.UpdateAlpha.ResetToBeginning();
    this.OutAlpha.enabled = false;
    this.OutAlpha.ResetToBeginning();
    this.OutScale.enabled = false;
    this.OutScale.ResetToBeginning();
    this.IsEnd = false;
    // The state becomes Wait, not In, so a reused icon stays idle until SetAnimState is called.
    this.State = DRShieldSkillIconAnim.AnimState.Wait;
  }

  public enum AnimState
  {
    In,
    Wait,
    Effect,
    Update,
    Out,
  }
}
