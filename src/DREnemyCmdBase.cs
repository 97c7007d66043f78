/*
 * Base for enemy commands: OnStartCmd runs the character-level start, then caches the controller
 * as an enemy controller, the enemy manager singleton and the controller's transform for
 * subclasses to use.
 */
using UnityEngine;

/// <summary>
/// エネミーコマンドの基底クラス.
/// </summary>
public abstract class DREnemyCmdBase : DRCharacterCmdBase
  {
    #region Property and Field

    public DREnemyManager EnemyManager { get; protected set; }

    public DREnemyCtrlBase EnemyCtrl { get; protected set; }

    public Transform EnemyTrans { get; protected set; }

    #endregion Property and Field
    
    #region Public Methods

    public override void OnStartCmd(DRCharacterCtrlBase ctrl)
    {
      base.OnStartCmd(ctrl);
      // The as cast gives null when ctrl is not a DREnemyCtrlBase; EnemyTrans is still set from
      // ctrl in that case.
      this.EnemyCtrl = ctrl as DREnemyCtrlBase;
      this.EnemyManager = DREnemyManager.Inst;
      this.EnemyTrans = ctrl.transform;
    }

    /// <summary>
    /// 終了時の処理.
    /// </summary>
    public override void OnFinishCmd()
    {
      base.OnFinishCmd();
    }

    #endregion Public Methods
  } // class DREnemyCmdBase...
