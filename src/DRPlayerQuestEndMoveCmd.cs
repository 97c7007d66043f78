/*
 * Drives the player through a scripted end-of-quest sequence: a run toward a destination, a turn
 * to face a set yaw, then a looping celebration that alternates with an emotion clip. Progress is
 * a three-state machine (Run, Turn, Idle). The states share the elapsed-time counter, timing
 * fields and a pending Euler rotation, all stored on the command. OnStartCmd builds the machine
 * and enters Run. Init then supplies the path, timings and optional callback. Until Init runs,
 * Update does nothing; each later frame advances time, runs the active state, applies the rotation
 * and fires the callback once arrival is flagged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerQuestEndMoveCmd : DRPlayerCmdBase
{
    /// <summary>
    /// Bounds in thousandths: GetIdleLoopLength divides a random value in this range by
    /// ANIM_LOOP_RATE, so the celebration loop lasts between 2 and just under 5 clip lengths.
    /// </summary>
    private static readonly int ANIM_LOOP_MIN = 2000;
    private static readonly int ANIM_LOOP_MAX = 5000;
    private static readonly int ANIM_LOOP_RATE = 1000;

    /// <summary>
    /// Update skips everything until Init sets this, and OnDisable clears it, so a re-enabled
    /// command needs Init again.
    /// </summary>
    public bool Inited { get; protected set; }
    public bool Arrived { get; protected set; }
    public Vector3 From { get; protected set; }
    public Vector3 To { get; protected set; }
    public Action CallWhenFinished { get; protected set; }
    /// <summary>
    /// Seconds since Init on the player-unit clock; TurnStartTime, AnimStartTime and TurnEndTime
    /// are all compared against it, so they are measured from Init.
    /// </summary>
    public float MovedTime { get; protected set; }

    // ステートマシン
    private DRStateMachine<DRPlayerQuestEndMoveCmd> StateMachine;
    private List<DRState<DRPlayerQuestEndMoveCmd>> StateList;

    /// <summary>
    /// Pending Euler angles edited by the states; Update copies them to the model every frame, so
    /// states change this field and never the transform directly.
    /// </summary>
    private Vector3 Rotation;
    private float TargetRotationY;
    private float TurnStartTime;
    private float TurnEndTime;
    private float AnimStartTime;
    private float TurnAnimLength;
    private float LoopAnimLength;
    private float EmotionAnimLength;
    /// <summary>
    /// Countdown in seconds before Idle switches clips; Turn seeds it with the ClearStart clip
    /// length so Idle waits for that clip to finish.
    /// </summary>
    private float AnimChangeWait;

    public override void OnStartCmd(DRCharacterCtrlBase ctrl)
    {
        base.OnStartCmd(ctrl);
        InitializeStateMachine();
        // StateList[0] is Run, so every start begins with the run-in leg.
        StateMachine.ChangeState(StateList[0]);
        PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Run, false);
        PlayerCtrl.RefSkillActiveEffectObj.SetActive(false);
        PlayerCtrl.RefFeverAuraObj.SetActive(false);
    }

    public void Init(float turnStartTime, float turnEndTime, float animStartTime,
                     Vector3 from, Vector3 to, float rotationY, Action callWhenFinished = null)
    {
        From = from;
        To = to;
        CallWhenFinished = callWhenFinished;
        TargetRotationY = rotationY;
        MovedTime = 0.0f;
        Arrived = false;
        Inited = true;

        // Keeps the model's current tilt so Run can ease its x angle back to zero.
        Rotation = PlayerCtrl.ModelTrans.rotation.eulerAngles;
        TurnStartTime = turnStartTime;
        TurnEndTime = turnEndTime;
        AnimStartTime = animStartTime;
        AnimChangeWait = 0.0f;

        DRCharacterAnimationCtrl animCtrl = PlayerCtrl.AnimCtrl;
        string animName = animCtrl.GetAnimName(DRConstant.AnimType.ClearStart);
        // Clip lengths are read once here so Turn and Idle can time animation switches from stored
        // values.
        TurnAnimLength = animCtrl.RefAnim.animation[animName].length;
        string idleName = animCtrl.GetAnimName(DRConstant.AnimType.ClearLoop);
        LoopAnimLength = animCtrl.RefAnim.animation[idleName].length;
        string emotionName = animCtrl.GetAnimName(DRConstant.AnimType.ClearEmotion);
        EmotionAnimLength = animCtrl.RefAnim.animation[emotionName].length;
    }

    protected override void Update()
    {
        base.Update();
        if (!Inited)
        {
            return;
        }

        float dt = DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];
        MovedTime += dt;

        StateMachine.Update();

        // Applied after the state update so this frame's rotation change shows immediately.
        PlayerCtrl.ModelTrans.localRotation = Quaternion.Euler(Rotation);
        UpdateRotationShadow();

        // Clearing the callback makes it fire once, even though Arrived stays true and Idle sets
        // it again on every loop restart.
        if (Arrived && CallWhenFinished != null)
        {
            CallWhenFinished();
            CallWhenFinished = null;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Inited = false;
    }

    protected void UpdateRotationShadow()
    {
        float dt = DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];

        if (PlayerCtrl.ShadowObject != null)
        {
            Vector3 shadowRotation = PlayerCtrl.ShadowObject.transform.eulerAngles;
            // Tilts the shadow toward 90 degrees at 180 degrees per second and clamps it; with dt
            // 0.02 it gains 3.6, so from 88 it would reach 91.6 and be pinned to 90.
            if (shadowRotation.x < 90.0f)
            {
                shadowRotation.x += 90.0f * dt * 2.0f;
            }
            if (shadowRotation.x > 90.0f)
            {
                shadowRotation.x = 90.0f;
            }
            PlayerCtrl.ShadowObject.transform.eulerAngles = shadowRotation;
            PlayerCtrl.ShadowObject.transform.localPosition = new Vector3(0, 0.05f, 0);
        }
    }

    private static float GetIdleLoopLength()
    {
        // Random.Range with int arguments excludes the maximum, giving 2000..4999 and so a factor
        // of 2.000 to 4.999.
        return (float)UnityEngine.Random.Range(ANIM_LOOP_MIN, ANIM_LOOP_MAX) / (float)ANIM_LOOP_RATE;
    }


    // ====== ステートマシン関連 ======

    // ステートマシンを初期化
    protected void InitializeStateMachine()
    {
        // States are created once per component; a later OnStartCmd reuses them and just re-enters
        // Run.
        if (StateMachine == null)
        {
            StateMachine = new DRStateMachine<DRPlayerQuestEndMoveCmd>(this);
            StateList = new List<DRState<DRPlayerQuestEndMoveCmd>>();

            StateList.Add(new DRStateRun());
            StateList.Add(new DRStateTurn());
            StateList.Add(new DRStateIdle());
        }
    }

    // ステート定義
    private class DRStateRun : DRState<DRPlayerQuestEndMoveCmd>
    {
        public DRStateRun() : base(0, "Run") { }

        public override void Enter(DRPlayerQuestEndMoveCmd owner)
        {
            base.Enter(owner);
            owner.PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Run, false);
        }

        public override void Update(DRPlayerQuestEndMoveCmd owner)
        {
            base.Update(owner);

            // 目的地まで Lerp
            float t = owner.MovedTime;
            // The easing takes elapsed time and duration, so t here is the elapsed time;
            // position follows whatever the helper returns for it.
            float x = DRUtility.QuadraticEaseInOut(t, owner.From.x, owner.To.x - owner.From.x, owner.TurnEndTime);
            float z = DRUtility.QuadraticEaseInOut(t, owner.From.z, owner.To.z - owner.From.z, owner.TurnEndTime);
            owner.PlayerTrans.localPosition = new Vector3(x, 0.0f, z);
            
            // 前傾姿勢を戻す
            owner.Rotation.x -= DRTime.deltaTime[(int)DRTime.Group.PlayerUnit] * 60.0f;
            if (owner.Rotation.x < 0.0f) owner.Rotation.x = 0.0f;

            // 指定時間になったら Turn へ移行
            if (owner.MovedTime >= owner.TurnStartTime)
            {
                owner.StateMachine.ChangeState(owner.StateList[1]);
            }
        }
    }

    private class DRStateTurn : DRState<DRPlayerQuestEndMoveCmd>
    {
        public DRStateTurn() : base(1, "Turn") { }

        public override void Enter(DRPlayerQuestEndMoveCmd owner)
        {
            base.Enter(owner);
            owner.Rotation.x = 0.0f;
        }

        public override void Update(DRPlayerQuestEndMoveCmd owner)
        {
            base.Update(owner);

            // アニメ再生
            if (owner.MovedTime >= owner.AnimStartTime &&
                owner.PlayerCtrl.AnimCtrl.CurrentType != DRConstant.AnimType.ClearStart)
            {
                owner.PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.ClearStart, false);
                owner.AnimChangeWait = owner.TurnAnimLength;
            }

            if (owner.MovedTime < owner.TurnEndTime)
            {
                // 目的地まで Lerp
                float t = owner.MovedTime;
                float x = DRUtility.QuadraticEaseInOut(t, owner.From.x, owner.To.x - owner.From.x, owner.TurnEndTime);
                float z = DRUtility.QuadraticEaseInOut(t, owner.From.z, owner.To.z - owner.From.z, owner.TurnEndTime);
                owner.PlayerTrans.localPosition = new Vector3(x, 0.0f, z);

                // プレイヤーの向きを変更
                float rotTime = owner.MovedTime - owner.TurnStartTime;
                float rotLength = owner.TurnEndTime - owner.TurnStartTime;
                owner.Rotation.y = DRUtility.QuadraticEaseInOut(rotTime, 0.0f,
                    owner.TargetRotationY, rotLength);
            }
            else
            {
                // Snaps to the exact end position and yaw so no easing remainder is left when the
                // sequence settles.
                owner.PlayerTrans.localPosition = owner.To;
                owner.Rotation.y = owner.TargetRotationY;
                owner.StateMachine.ChangeState(owner.StateList[2]);
            }
        }
    }

    private class DRStateIdle : DRState<DRPlayerQuestEndMoveCmd>
    {
        public DRStateIdle() : base(2, "Idle") { }

        public override void Enter(DRPlayerQuestEndMoveCmd owner)
        {
            base.Enter(owner);
            // Entry sets the final pose again regardless of what the previous state left.
            owner.Rotation.x = 0.0f;
            owner.Rotation.y = owner.TargetRotationY;
            owner.PlayerTrans.localPosition = owner.To;
        }

        public override void Update(DRPlayerQuestEndMoveCmd owner)
        {
            base.Update(owner);

            DRCharacterAnimationCtrl animCtrl = owner.PlayerCtrl.AnimCtrl;

            // 一定時間ごとにアニメを差し替え
            owner.AnimChangeWait -= DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];

            // Clips alternate: when the wait expires outside ClearLoop, the loop starts for a
            // random multiple of its length; when it expires during the loop, ClearEmotion plays
            // once, and the next expiry returns to the loop.
            if (owner.AnimChangeWait <= 0.0f)
            {
                if (animCtrl.CurrentType != DRConstant.AnimType.ClearLoop)
                {
                    // First set when the loop starts, after ClearStart's length has run out, or at
                    // once if MovedTime reached TurnEndTime before AnimStartTime and ClearStart
                    // never played.
                    owner.Arrived = true;
                    animCtrl.PlayAnim(DRConstant.AnimType.ClearLoop, true);
                    owner.AnimChangeWait = owner.LoopAnimLength * GetIdleLoopLength();
                }
                else
                {
                    animCtrl.PlayAnim(DRConstant.AnimType.ClearEmotion, false);
                    owner.AnimChangeWait = owner.EmotionAnimLength;
                }
            }
        }
    }
}
