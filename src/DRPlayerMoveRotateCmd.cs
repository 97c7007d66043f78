/*
 * Moves the player along a straight eased path while running a small rotation state machine. The
 * sequence is an optional turn to rotationMove at the start, a wait, and a final turn to
 * rotationArrival timed to end just after arrival. OnStartCmd must run before Init, since Init
 * reads the starting rotation from playerTransform. Update drives position and rotation on the
 * Item time group and, once both have finished, pops the command and invokes the callback.
 */
using UnityEngine;

public class DRPlayerMoveRotateCmd : DRPlayerCmdBase
{
    /// <summary>
    /// Fraction of the arrival turn pushed past the end of movement, so the unit briefly turns in
    /// place after stopping.
    /// </summary>
    private const float ArrivalStationaryRotationPercent = 0.2f;

    /// <summary>
    /// Start turns during movement, EndDelay waits for the arrival turn, End performs it, and
    /// Finished leaves rotation alone.
    /// </summary>
    private enum RotationState
    {
        Start,
        EndDelay,
        End,
        Finished
    }

    private RotationState rotationState;
    private float elapsedTime;

    private Vector3 movePositionStart;
    private Vector3 movePositionEnd;
    private float moveSpeed;
    private float moveDuration;
    private bool moveFinished;

    private Quaternion rotationMoveStart;
    private Quaternion rotationMoveEnd;
    private float rotationMoveSpeed;
    private float rotationMoveDuration;
    private Quaternion rotationArrivalStart;
    private Quaternion rotationArrivalEnd;
    private float rotationArrivalSpeed;
    private float rotationArrivalStartTime;
    private float rotationArrivalDuration;
    private float rotationArrivalElapsedTime;

    private Transform playerTransform;
    private System.Action callWhenFinished;
    private GameObject callWhenFinishedTarget;

    private bool initialized;

    public DRPlayerMoveRotateCmd()
    {
    }

    public override void OnStartCmd(DRCharacterCtrlBase ctrl)
    {
        base.OnStartCmd(ctrl);
        playerTransform = PlayerCtrl.gameObject.transform;
        PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Walk, false);
    }

    public void Init(
        Vector3 positionFrom,
        Vector3 positionTo,
        float moveSpeed,
        Quaternion rotationMove,
        float rotationMoveSpeed,
        Quaternion rotationArrival,
        float rotationArrivalSpeed,
        System.Action callWhenFinished,
        GameObject callWhenFinishedTarget)
    {
        movePositionStart = positionFrom;
        movePositionEnd = positionTo;
        this.moveSpeed = moveSpeed;
        rotationMoveEnd = rotationMove;
        this.rotationMoveSpeed = rotationMoveSpeed;
        rotationArrivalEnd = rotationArrival;
        this.rotationArrivalSpeed = rotationArrivalSpeed;
        this.callWhenFinished = callWhenFinished;
        this.callWhenFinishedTarget = callWhenFinishedTarget;

        rotationMoveStart = playerTransform.localRotation;
        rotationArrivalStart = rotationMoveEnd;

        moveDuration = Vector3.Distance(movePositionStart, movePositionEnd) / this.moveSpeed;
        // A zero angle gives a zero duration, which the state code treats as done on the first
        // frame instead of dividing by it.
        rotationMoveDuration = Quaternion.Angle(rotationMoveStart, rotationMoveEnd) / this.rotationMoveSpeed;
        rotationArrivalDuration = Quaternion.Angle(rotationArrivalStart, rotationArrivalEnd) / this.rotationArrivalSpeed;

        // Both turns fit inside the move. Example: a 5 s move, a 1 s move turn and a 2 s arrival
        // turn give an arrival start of 3 s, shifted to 3.4 s, so the turn ends at 5.4 s, 0.4 s
        // after the unit stops.
        if (moveDuration > (rotationMoveDuration + rotationArrivalDuration))
        {
            rotationState = RotationState.Start;
            rotationArrivalStartTime = moveDuration - rotationArrivalDuration;
        }
        else
        {
            // Otherwise the move turn is dropped, and the arrival turn goes straight from the
            // starting rotation.
            rotationArrivalStart = rotationMoveStart;
            rotationArrivalDuration = Quaternion.Angle(rotationArrivalStart, rotationArrivalEnd) / rotationArrivalSpeed;
            rotationArrivalStartTime = moveDuration - rotationArrivalDuration;
            if (rotationArrivalStartTime > 0.0f)
            {
                rotationState = RotationState.EndDelay;
            }
            else
            {
                // Starting in End begins turning on the first frame. End never checks
                // rotationArrivalStartTime, so the shift below has no effect in this case.
                rotationArrivalStartTime = 0.0f;
                rotationState = RotationState.End;
            }
        }

        // 到着付近で、停止して空白の状態で回転して行くように、
        // 最後に向きを変え始める時刻を調整する。
        rotationArrivalStartTime += rotationArrivalDuration * ArrivalStationaryRotationPercent;

        elapsedTime = 0.0f;
        rotationArrivalElapsedTime = 0.0f;

        moveFinished = false;
        initialized = true;
    }

    protected override void Update()
    {
        base.Update();

        if (!initialized) { return; }

        float deltaTime = DRTime.deltaTime[(int)DRTime.Group.Item];
        elapsedTime += deltaTime;

        UpdateMove(deltaTime);
        UpdateRotation(deltaTime);

        if (moveFinished && rotationState == RotationState.Finished)
        {
            PlayerCtrl.PopCmd();
            // The GameObject comparison uses Unity's null check, so the callback is skipped if its
            // target has been destroyed.
            if (callWhenFinishedTarget != null && callWhenFinished != null)
            {
                callWhenFinished();
            }
        }
    }

    private void UpdateMove(float deltaTime)
    {
        if (moveFinished) { return; }

        // Snapping to the end on overrun gives the exact final position; a zero-length move
        // finishes on the first frame.
        if (elapsedTime >= moveDuration)
        {
            playerTransform.localPosition = movePositionEnd;
            moveFinished = true;
        }
        else
        {
            playerTransform.localPosition = Vector3.Lerp(
                movePositionStart,
                movePositionEnd,
                Mathf.SmoothStep(0.0f, 1.0f, elapsedTime / moveDuration));
        }
    }

    private void UpdateRotation(float deltaTime)
    {
        switch (rotationState)
        {
            case RotationState.Start:
                if (elapsedTime >= rotationMoveDuration)
                {
                    // After the move turn completes, EndDelay waits until
                    // rotationArrivalStartTime.
                    transform.localRotation = rotationMoveEnd;
                    rotationState = RotationState.EndDelay;
                }
                else
                {
                    transform.localRotation = Quaternion.Slerp(rotationMoveStart, rotationMoveEnd, elapsedTime / rotationMoveDuration);
                }
                break;
            case RotationState.EndDelay:
                if (elapsedTime >= rotationArrivalStartTime)
                {
                    rotationState = RotationState.End;
                    // The recursive call also adds this frame's deltaTime to
                    // rotationArrivalElapsedTime.
                    UpdateRotation(deltaTime); // コルーチンにしている if　文は1frame のみになるのでこうする
                }
                break;
            case RotationState.End:
                // Timed by its own clock from the frame the turn starts, not by elapsedTime.
                rotationArrivalElapsedTime += deltaTime;
                if (rotationArrivalElapsedTime >= rotationArrivalDuration)
                {
                    transform.localRotation = rotationArrivalEnd;
                    rotationState = RotationState.Finished;
                }
                else
                {
                    transform.localRotation = Quaternion.Slerp(rotationArrivalStart, rotationArrivalEnd, rotationArrivalElapsedTime / rotationArrivalDuration);
                }
                break;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Update idles until Init runs again.
        initialized = false;
    }
}
