/*
 * Walks the player along a straight line on the ground plane at a given speed with smoothed start
 * and stop, then removes itself from the player's command stack and flags the skill-trigger move
 * as finished. UnitInit must be called before Update does any work; OnDisable resets that.
 */
using UnityEngine;

public class DRPlayerSkillTriggerMoveCmd : DRPlayerCmdBase
{
    public bool UnitInited { get; protected set; }
    public bool UnitArrived { get; protected set; }
    public Vector3 UnitFrom { get; protected set; }
    public Vector3 UnitTo { get; protected set; }
    public float UnitSpeed { get; protected set; }
    public float UnitMovedTime { get; protected set; }
    /// <summary>
    /// Seconds the move takes; UnitMove divides elapsed time by it to get progress from 0 to 1.
    /// </summary>
    public float UnitSecendForReachTargetPos { get; protected set; }

    public override void OnStartCmd(DRCharacterCtrlBase ctrl)
    {
        base.OnStartCmd(ctrl);
        PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Walk, false);
    }

    public void UnitInit(float speed, Vector3 from, Vector3 to)
    {
        UnitFrom = from;
        UnitTo = to;
        UnitSpeed = speed;
        float distance = Vector3.Distance(from, to);
        // For example, a distance of 6 at speed 3 gives 2 seconds, so after 1 second t is 0.5.
        UnitSecendForReachTargetPos = distance / speed;
        UnitMovedTime = 0.0f;
        UnitArrived = false;
        UnitInited = true;
    }

    protected override void Update()
    {
        base.Update();
        if (!UnitInited)
        {
            return;
        }

        float dt = DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];
        UnitMovedTime += dt;
        UnitMove();

        // On arrival the command pops itself and signals completion through the player controller.
        if (UnitArrived)
        {
            PlayerCtrl.PopCmd();
            PlayerCtrl.IsSkillTriggerMoveEnd = true;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        UnitInited = false;
    }


    protected void UnitMove()
    {
        if (UnitArrived)
        {
            return;
        }

        // Mathf.SmoothStep clamps t, so overshoot past 1 stays at UnitTo; height is forced to 0.
        float t = UnitMovedTime / UnitSecendForReachTargetPos;
        float x = Mathf.SmoothStep(UnitFrom.x, UnitTo.x, t);
        float z = Mathf.SmoothStep(UnitFrom.z, UnitTo.z, t);

        PlayerTrans.localPosition = new Vector3(x, 0.0f, z);

        // Arrival happens on the first frame the elapsed time reaches the computed duration.
        if (t >= 1.0f)
        {
            UnitArrived = true;
        }
    }
}
