/*
 * Plays the skill attack animation when the command starts, then pops the command from the enemy's
 * stack in the first Update where the animation controller reports nothing playing. Inited keeps
 * Update idle until OnStartCmd has run, and OnDisable clears it so the component waits for its
 * next start.
 */
using UnityEngine;

/// <summary>
/// エネミーの攻撃コマンドクラス.
/// </summary>
public class DREnemyCmdAttack : DREnemyCmdBase
  {
    #region Property and Field

    public bool Inited { get; protected set; }

    #endregion Property and Field

    #region Public

    public override void OnStartCmd(DRCharacterCtrlBase ctrl)
    {
      base.OnStartCmd(ctrl);

      // アニメーション
      this.EnemyCtrl.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.SkillActionAttack , false);

      // Set only after the animation has been started, so Update can never pop the command before
      // the attack animation exists.
      this.Inited = true;
    }

    #endregion Public

    #region Protected

    protected override void Update()
    {
      base.Update();

      if (!this.Inited)
      {
        return;
      }

      if (this.EnemyCtrl != null)
      {
        if (!this.EnemyCtrl.AnimCtrl.IsPlayingAnim())
        {
          this.EnemyCtrl.PopCmd();
        }
      }
    }

    protected override void OnDisable()
    {
      base.OnDisable();
      this.Inited = false;
    }

    #endregion
  } // class DREnemyCmdAttack...
