/*
 * Returns the player to its slot x, DRConstant.PlayerUnitPosX at NowSortOrder, at 4 units per
 * second. At the same time it slides z out and back along a sine curve. When the curve reaches π,
 * the command snaps the player to EndPos and pops itself.
 */
using UnityEngine;

public class DRPlayerDeadLineMoveCmd : DRPlayerCmdBase
{
    public bool CanMovePosition { get; protected set; }
    
    private float SlideValue { get; set; }

    private float ActTime { get; set; }

    private float LastMove { get; set; }

    private bool IsMove { get; set; }

    private bool IsWalkSet { get; set; }

    private Transform playerTransform;

    private Vector3 EndPos { get; set; }

    private float horizontalMoveSpeed;

    public override void OnStartCmd (DRCharacterCtrlBase ctrl)
    {
        base.OnStartCmd (ctrl);

        playerTransform = PlayerCtrl.transform;
        SlideValue = -2.0f;
        IsMove = true;
        IsWalkSet = true;
        ActTime = 0.0f;
        LastMove = 0.0f;
        UnityEngine.Vector3 nowPos = PlayerCtrl.transform.localPosition;
        EndPos = new Vector3(
            DRConstant.PlayerUnitPosX[PlayerCtrl.NowSortOrder],
            playerTransform.localPosition.y,
            playerTransform.localPosition.z
            );

        // Sets the horizontal direction toward the slot; a speed of 0 means the player is already
        // there.
        if ( nowPos.x == EndPos.x )
        {
            horizontalMoveSpeed = 0.0f;
        }
        else if ( nowPos.x < EndPos.x )
        {
            horizontalMoveSpeed = 4.0f;
        }
        else
        {
            horizontalMoveSpeed = -4.0f;
        }

		PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Walk, false);
		PlayerCtrl.AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillInfluenceDamage, false);

        CanMovePosition = true;
    }

    protected override void Update ()
    {
        base.Update ();

        if (CanMovePosition == false)
        {
            return;
        }

        Move();

        if (IsMove == false)
        {
            PlayerCtrl.PopCmd();
        }
    }
    
    protected override void OnDisable ()
    {
        base.OnDisable ();
        CanMovePosition = false;
    }

    protected void Move()
    {
        if (IsMove == false)
        {
            return;
        }

        var deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];

		// 1.5707964 is π/2. The phase advances at 2 rad/s up to the peak and at 1.5 rad/s after
		// it, about 0.79 s plus 1.05 s in total.
		float phaseSpeed = ActTime > 1.5707964f ? 1.5f : 2f;
		ActTime += phaseSpeed * deltaTime;
        if ( ActTime >= Mathf.PI )
        {
            ActTime = Mathf.PI;
            IsMove = false;
        }
        // LastMove holds the offset already applied, so each step adds only the change in
        // sin(ActTime)*SlideValue. At π/2 the total offset is -2, and at π it returns to 0.
        float slideStep = Mathf.Sin(ActTime) * SlideValue - LastMove;
        LastMove += slideStep;
        if ( IsMove )
        {
            var nowPos = playerTransform.localPosition;
            nowPos += Vector3.forward * slideStep;
            if ( horizontalMoveSpeed != 0.0f )
            {
                nowPos.x += horizontalMoveSpeed * deltaTime;
				// Snaps to EndPos.x once x reaches or passes it in the current direction, then
				// stops horizontal movement.
				if (0.0f < horizontalMoveSpeed && EndPos.x <= nowPos.x || horizontalMoveSpeed < 0.0f && nowPos.x <= EndPos.x)
                {
                    nowPos.x = EndPos.x;
                    horizontalMoveSpeed = 0.0f;
                }
            }
            playerTransform.localPosition = nowPos;
        }
        else
        {
            // On the finishing frame no step is applied. The position is set to EndPos, whose z is
            // the starting z.
            PlayerTrans.localPosition = EndPos;
        }
    }
}
