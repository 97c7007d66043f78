/*
 * Moves an enemy in a straight line between two positions over a time equal to distance divided by
 * speed, as a command that the enemy controller runs and pops. DoMovePosition sets the path and
 * starts movement. Each Update adds elapsed time unless an enemy skill time stop or the paused
 * active phase holds it, and Move places the enemy from that time. On arrival the command pops
 * itself, then runs the finish callback.
 */
using UnityEngine;
using System;
using System.Collections;

public class DREnemyCmdWalk : DREnemyCmdBase
{
    private const float PlayIdleAnimDelay = 0.26f;
    public float ChangeIdleAnimTime = 0.0f;
    private DRPlayerManager PlayerManager;
    private DRPhaseManager PhaseManager;

    public bool CanMovePosition { get; protected set; }
    public bool Arrived { get; protected set; }
    public Vector3 From { get; protected set; }
    public Vector3 To { get; protected set; }
    public float Speed { get; protected set; }
    public Action CallWhenFinished { get; protected set; }
    public float MovedTime { get; protected set; }
    public float SecendForReachTargetPos { get; protected set; }

    public override void OnStartCmd(DRCharacterCtrlBase ctrl)
    {
        base.OnStartCmd(ctrl);
        PlayerManager = DRPlayerManager.Inst;
        PhaseManager = DRPhaseManager.Inst;
    }

    protected override void Update()
    {
        base.Update();

        if (!CanMovePosition) return;

        if (EnemyManager.SkillTimeStopMode != DRConstant.EnemySkillTimeStopMode.None) return;
        if (PlayerManager.PauseActiveTime && PhaseManager.NowPhase == DRConstant.PhaseType.Active) return;

        // Counter skills advance by Unity's frame delta instead of the gameplay time layer.
        MovedTime += EnemyCtrl.IsUseCounterSkill ? Time.deltaTime : DRTime.deltaTime[(int)DRConstant.TimeLayer.Gameplay];
        Move();

        if (Arrived)
        {
            EnemyCtrl.PopCmd();
            if (CallWhenFinished != null) CallWhenFinished();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Movement stays off until DoMovePosition is called again.
        CanMovePosition = false;
    }

    void OnFinishScene()
    {
        // Cancels a pending switch to the idle animation.
        StopAllCoroutines();
    }

    public void DoMovePosition(float speed, Vector3 from, Vector3 to, Action callWhenFinished,
                               DRConstant.AnimType animType = DRConstant.AnimType.Walk, bool doRandDelayAnim = false,
                               bool isChangeIdle = false)
    {
        From = from;
        To = to;
        Speed = speed;
        CallWhenFinished = callWhenFinished;

        var dist = Vector3.Distance(from, to);

        // A distance of 6 at speed 2 gives a 3 second walk.
        SecendForReachTargetPos = dist / speed;
        MovedTime = 0.0f;
        Arrived = false;
        CanMovePosition = true;
        EnemyCtrl.AnimCtrl.PlayAnim(animType, true);

        if (doRandDelayAnim)
        {
            EnemyCtrl.AnimCtrl.StartDelayAnimSpeed(UnityEngine.Random.Range(0.0f, 1.0f));
        }

        if (isChangeIdle)
        {
            // The idle animation starts 0.26 s before arrival: a 3 s walk switches at 2.74 s, and
            // walks shorter than 0.26 s switch at once.
            ChangeIdleAnimTime = SecendForReachTargetPos - PlayIdleAnimDelay;
            StartCoroutine(WaitPlayIdleAnim());
        }
    }

    public void ChangeSpeed(float speed)
    {
        // Restarts the walk from the current position, so the remaining distance takes the new
        // speed's time.
        From = EnemyTrans.localPosition;
        Speed = speed;

        var dist = Vector3.Distance(From, To);

        SecendForReachTargetPos = dist / speed;
        MovedTime = 0.0f;
    }

    public void MoveEnd()
    {
        EnemyCtrl.MyTransform.localPosition = To;

        EnemyCtrl.PopCmd();
        if (CallWhenFinished != null) CallWhenFinished();
    }

    public void SetAdjustTime(float lag)
    {
        // A lag of 0.5 on a 2 s walk jumps a quarter of the way along.
        MovedTime = lag;

        Move();
    }

    protected void Move()
    {
        var t = MovedTime / SecendForReachTargetPos;
        if (t >= 1.0f)
        {
            t = 1.0f;
            Arrived = true;
        }
        var pos = Vector3.Lerp(From, To, t);
        // A zero-length path before any time passes gives 0/0, so the position is left unchanged.
        if (float.IsNaN(pos.x)) return;
        EnemyTrans.localPosition = pos;
    }

    protected IEnumerator WaitPlayIdleAnim()
    {
        // MovedTime only grows while Update moves the enemy, so pauses also delay the idle switch.
        while (MovedTime < ChangeIdleAnimTime)
            yield return 0;
        EnemyCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Natual, true);
    }
}
