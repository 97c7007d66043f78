/*
 * Runs a call-for-help sequence for one enemy as a coroutine started from OnStartCmd. The enemy
 * spins one full turn, plays an accent animation and voice, spawns a wave effect and a warning
 * label with a sound, then turns to face away and moves along local z until it leaves the field.
 * At the end it tells the manager to add a helper, pops this command, marks the enemy dead,
 * removes it from the escape list and hands its object to the battle trash. The player's active
 * slider stays hidden for the whole sequence. Reset runs on disable or scene finish, destroys the
 * spawned effects and stops the coroutine.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// エネミーのヘルプコマンドクラス.
/// </summary>
public class DREnemyCmdCallHelper : DREnemyCmdBase
  {
    #region Variable

    /// <summary>
    /// Held so Reset can destroy the effects when the sequence is cut off part way.
    /// </summary>
    GameObject HelpEff;
    GameObject WordEff;

    #endregion

    #region Property and Field

    public bool Inited { get; protected set; }

    #endregion Property and Field

    #region Public

    public override void OnStartCmd(DRCharacterCtrlBase ctrl)
    {
      base.OnStartCmd(ctrl);
      this.Inited = true;

      // Inited is already true here, so the wait loop at the top of Action passes on its first
      // check.
      StartCoroutine(Action());
    }

    #endregion Public

    #region Protected

    protected override void Update()
    {
      base.Update();
    }

    protected override void OnDisable()
    {
      base.OnDisable();

      Reset();
    }

    private void OnFinishScene()
    {
      Reset();
    }

    #endregion

    #region Private

    /// <summary>
    /// 移動処理.
    /// </summary>
    IEnumerator Action()
    {
      while (Inited == false)
      {
        yield return 0;
      }

      var play_inst = DRPlayerManager.Inst;
      play_inst.RefActiveSliderCtrl.Show(false);

      // When the fever aura exists, its rotation is saved before each turn step and written back
      // after it, so the aura keeps its angle while the enemy spins.
      Transform auraTrans = (EnemyCtrl.FeverAuraEffectObj != null) ? EnemyCtrl.FeverAuraEffectObj.transform : null;
      while (true)
      {
        if (DRTime.GetTimeScale(DRTime.Group.EnemyUnit) <= 0f) yield return 0;

        bool IsTurnEnd = false;
        // At 400 degrees per second, a turn that starts at y = 0 reaches 360 in about 0.9 s; y is
        // clamped to 360, and once the turn ends it is set back to 0.
        float addRot = 400.0f * Time.deltaTime;
        var auraRot = Vector3.zero;
        if (auraTrans != null)
        {
          auraRot = auraTrans.transform.eulerAngles;
        }

        var rot = EnemyTrans.eulerAngles;
        rot.y += addRot;
        if (rot.y >= 360.0f)
        {
          rot.y = 360.0f;
          IsTurnEnd = true;
        }
        EnemyTrans.eulerAngles = rot;

        if (auraTrans != null)
        {
          auraTrans.transform.eulerAngles = auraRot;
        }

        if (IsTurnEnd)
        {
          rot.y = 0.0f;
          EnemyTrans.eulerAngles = rot;
          break;
        }

        yield return 0;
      }

      EnemyCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.EnemyWinAccentL, false);
      SysGame.Sound.PlayVoiceEnemy("VO_Enm_Help", EnemyCtrl.RefModelObject,
                                    this.EnemyCtrl.EnemyUnitData, EnemyCtrl.EnemyBattleInfo.EnemyUnit.SortOrder);

      // ヘルプエフェクト
      HelpEff = DRUtility.Instantiate(EnemyManager.RefHelperWaveEffectPf, EnemyTrans);
      HelpEff.transform.parent = DRBattleUtility.Inst.RefSkill3DParentObj.transform;
      // The timed destroy of 3.5 s equals the 0.8 s and 2.7 s waits below, so the wave effect is
      // gone as the enemy starts to leave.
      GameObject.Destroy(HelpEff, 3.5f);

      yield return new WaitForSeconds(0.8f);

      // かもん!!エフェクト
      WordEff = DRUtility.Instantiate(EnemyManager.RefHelperWarningLabelPf, DRBattleUtility.Inst.Ref2DForegroundUIPanel.transform);

      // SE再生
      SysGame.Sound.PlaySE("SE_Btl_UI_Helper");

      // 待機
      yield return new WaitForSeconds(2.7f);

      // つれさられモードへ
      EnemyCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Run, false);
      // At 5 units per second along local z, an enemy starting at z = 6 passes 16 after about 2 s,
      // which ends the loop.
      Vector3 addPos = new Vector3(0.0f, 0.0f, 5.0f);
      while (true)
      {
        float addRot = 400.0f * Time.deltaTime;
        var auraRot = Vector3.zero;
        if( auraTrans != null )
        {
          auraRot = auraTrans.transform.eulerAngles;
        }

        var rot = EnemyTrans.eulerAngles;
        rot.y += addRot;
        // The turn stops at 180 degrees, so the enemy keeps facing away while it moves off.
        if (rot.y >= 180.0f)
        {
          rot.y = 180.0f;
        }
        EnemyTrans.eulerAngles = rot;

        if( auraTrans != null )
        {
          auraTrans.transform.eulerAngles = auraRot;
        }

        EnemyTrans.localPosition += addPos * Time.deltaTime;
        if (EnemyTrans.localPosition.z > 16.0f)
        {
          break;
        }

        yield return 0;
      }

      // Collision is turned off before the last wait, so the leaving enemy no longer collides
      // during its final 0.5 s.
      EnemyCtrl.IsCollision = false;
      yield return new WaitForSeconds(0.5f);

      EnemyManager.IsAddHelper = true;
      // The command is popped before the enemy is marked dead and trashed, so the enemy no longer
      // runs this command when its object is handed over.
      EnemyCtrl.PopCmd();
      EnemyManager.WaveInfo.EscapeInfos.Remove(EnemyCtrl);
      EnemyManager.SetIsDead(EnemyCtrl.MyNumber, true);

      if (EnemyCtrl.RefSkillDelaySpriteObj != null)
      {
        GameObject.Destroy(EnemyCtrl.RefSkillDelaySpriteObj);
        EnemyCtrl.RefSkillDelaySpriteObj = null;
      }

      if(WordEff != null)
      {
        GameObject.Destroy(WordEff);
        WordEff = null;
      }

      // The slider is shown again only here, at the very end of a completed sequence.
      DRUtility.AddBattleTrash(EnemyCtrl.gameObject);
      play_inst.RefActiveSliderCtrl.Show(true);
    }

    /// <summary>
    /// Destroys any spawned effects, clears Inited and stops all coroutines, so an Action that is
    /// still running stops where it is.
    /// </summary>
    void Reset()
    {
      if (HelpEff != null)
      {
        GameObject.Destroy(HelpEff);
        HelpEff = null;
      }

      if (WordEff != null)
      {
        GameObject.Destroy(WordEff);
        WordEff = null;
      }

      this.Inited = false;
      StopAllCoroutines();
    }

    #endregion

  } // class DREnemyCmdCallHelper...
