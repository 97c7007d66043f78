/*
 * Moves the player from From to To in distance / Speed seconds, easing x and z and keeping y at 0,
 * then pops the command and calls CallWhenFinished. OnStartCmd starts the walk animation, and
 * Update does nothing until Init has run.
 */
using UnityEngine;

public class DRPlayerMoveCmd : DRPlayerCmdBase
{
	public bool Inited { get; protected set; }
	public bool Arrived { get; protected set; }
	public Vector3 From { get; protected set; }
	public Vector3 To { get; protected set; }
	public float Speed { get; protected set; }
	public System.Action CallWhenFinished { get; protected set; }

    public float MovedTime { get; protected set; }

    public float SecendForReachTargetPos { get; protected set; }

	public override void OnStartCmd (DRCharacterCtrlBase ctrl) {
		base.OnStartCmd (ctrl);
		PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Walk, false);
	}

	public void Init(float speed, Vector3 from, Vector3 to, System.Action callWhenFinished)
	{
        From = from;
		To = to;
		Speed = speed;
		CallWhenFinished = callWhenFinished;

        float distance = Vector3.Distance(from, to);
		// For example, 4 units at speed 2 gives 2 seconds.
		SecendForReachTargetPos = distance / speed;
		MovedTime = 0;
        Inited = true;
		Arrived = false;
	}
	
	protected override void Update () {
		base.Update ();
		if (!Inited) return;
		
		MovedTime += DRTime.deltaTime[(int)DRTime.Group.Item];
		
		Move();
		if (Arrived) { // 移動しきったら
			// The command is popped before the callback runs.
			PlayerCtrl.PopCmd();
			if (CallWhenFinished != null) { CallWhenFinished(); }
		}
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
		
		// A fresh Init is needed before Update moves the player again.
		Inited = false;
	}

	protected void Move()
	{
		// SmoothStep clamps t, so an overshoot on the last frame still lands exactly on To.
		float  t = MovedTime / SecendForReachTargetPos;
		
		float newPosX = Mathf.SmoothStep(From.x, To.x, t);
		float newPosZ = Mathf.SmoothStep(From.z, To.z, t);
		PlayerTrans.localPosition = new Vector3(newPosX, 0f, newPosZ);

		if (t >= 1.0f)
		{
			Arrived = true;
		}
	}
}
