/*
 * Knocks the player straight back along z to -14 at a set speed, while the top-priority damage
 * animation plays. Each Update adds elapsed time, Move lerps between From and To, and on arrival
 * the command pops itself before calling the optional callback. Setting can be called again to
 * restart with another speed or callback.
 */
using System;
using UnityEngine;

public class DRPlayerDeadCmd : DRPlayerCmdBase
{
    public bool CanMovePosition { get; protected set; }
    public bool Arrived { get; protected set; }

    public Vector3 From { get; protected set; }
    public Vector3 To { get; protected set; }

    public float Speed { get; protected set; }

    public Action CallWhenFinished { get; protected set; }

    public float MovedTime { get; protected set; }
    public float SecendForReachTargetPos { get; protected set; }


    public override void OnStartCmd (DRCharacterCtrlBase ctrl)
    {
        base.OnStartCmd (ctrl);

        Setting(
            8.0f,
            PlayerCtrl.transform.localPosition,
            null
        );
    }

    protected override void Update ()
    {
        base.Update ();

        if (CanMovePosition == false)
        {
            return;
        }

		// Uses the unscaled frame time while the enemy counter runs; otherwise it uses enemy-group
		// time.
		MovedTime += DREnemyManager.Inst.IsRunningCounter ? Time.deltaTime : DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];

        Move();

        if (Arrived)
        {
            // The command is popped before the callback, so the callback sees the command stack
            // without this command.
            PlayerCtrl.PopCmd();
            if (CallWhenFinished != null) CallWhenFinished();
        }
    }
    
	protected override void OnDisable ()
    {
        base.OnDisable ();
        CanMovePosition = false;
    }

    /// <summary>
    /// Duration is distance / speed. For example, moving from z=-7 to -14 at speed 8 takes 7/8 =
    /// 0.875 s. A speed of 0 makes the duration infinite, so the player never moves.
    /// </summary>
    public void Setting(float speed, Vector3 from, System.Action callWhenFinished)
    {
        From = from;
        To = new Vector3(
            from.x,
            from.y,
			-14.0f
        );

        Speed = speed;

        CallWhenFinished = callWhenFinished;

        float distance = Vector3.Distance(From, To);
        SecendForReachTargetPos = distance / speed;
        
        MovedTime = 0.0f;

        Arrived = false;
        CanMovePosition = true;

        PlayerCtrl.AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillInfluenceDamage, true);
    }

    /// <summary>
    /// normalizedTime is clamped to 1, so the final frame lands exactly on To and sets Arrived.
    /// </summary>
    protected void Move()
    {
        var normalizedTime = MovedTime / SecendForReachTargetPos;
        if (normalizedTime >= 1.0f)
        {
            normalizedTime = 1.0f;
            Arrived = true;
        }

        PlayerCtrl.gameObject.transform.localPosition = Vector3.Lerp(From, To, normalizedTime);
    }
}
