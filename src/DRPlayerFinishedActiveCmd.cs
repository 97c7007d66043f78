/*
 * Walks the player object from a start point to a target at constant speed with eased motion, then
 * pops the command and refreshes the start X position. UnitInit sets up the move and starts the
 * walk animation. Update advances MovedTime on the Item time group and calls Move. A zero-length
 * move ends immediately without walking.
 */
using UnityEngine;

public class DRPlayerFinishedActiveCmd : DRPlayerCmdBase
{
    public float MovedTime { get; protected set; } // どんなにフレームレートが悪化しようとも、秒速での移動が保証されているので、移動結果をフレーム数で時間換算する未を辞めた。
    public MoveInfoData UnitData { get; protected set; }

    public override void OnStartCmd(DRCharacterCtrlBase ctrl)
    {
        base.OnStartCmd(ctrl);
    }

    /// <summary>
    /// 戦闘後の最大経験値達成後の移動命令初期化
    /// </summary>
    /// <param name="speed"></param>
    /// <param name="from"></param>
    /// <param name="to"></param>
    public void UnitInit(float speed, Vector3 from, Vector3 to)
    {
        UnitData = new MoveInfoData();
        UnitData.From = from;
        UnitData.To = to;
        UnitData.Speed = speed;

        // Duration in seconds; for example, 6 units at speed 2 takes 3 seconds.
        UnitData.SecendForReachTargetPos = Vector3.Distance(from, to) / speed;

        UnitData.Arrived = false;
        UnitData.Inited = true;
        MovedTime = 0f;

        if (UnitData.From == UnitData.To)
        {
            AllMoveEnd();
            return;
        }
        PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Walk, false);
    }

    protected override void Update()
    {
        base.Update();

        if (!UnitData.Inited)
        {
            return;
        }

        MovedTime += DRTime.deltaTime[(int)DRTime.Group.Item];

        Move(UnitData, ref PlayerCtrl.RefPlayerObj);

        if (UnitData.Arrived)
        {
            AllMoveEnd();
            return;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Clearing Inited makes Update idle until UnitInit runs again.
        UnitData.Inited = false;
    }

    protected void Move(MoveInfoData moveInfo, ref GameObject moveObj)
    {
        // SmoothStep clamps t to 0..1, so the object holds at To once t passes 1. y is always
        // written as 0.
        float t = MovedTime / moveInfo.SecendForReachTargetPos;
        float newPosX = Mathf.SmoothStep(moveInfo.From.x, moveInfo.To.x, t);
        float newPosZ = Mathf.SmoothStep(moveInfo.From.z, moveInfo.To.z, t);
        moveObj.transform.localPosition = new Vector3(newPosX, 0f, newPosZ);

        if (t >= 1.0f)
        {
            // MoveInfoData is a class, so Update sees this flag through UnitData.
            moveInfo.Arrived = true;
        }
    }


    /// <summary>
    /// 全員の移動が終了したら。
    /// </summary>
    private void AllMoveEnd()
    {
        PlayerCtrl.PopCmd();
        PlayerCtrl.RefreshStartPosX(); // 先頭に立って走っている、のアニメーションを再開できるようにする
    }

    /// <summary>
    /// 自分で操作出来るプレイヤー番のゲームオブジェクトを動かすのに情報
    /// </summary>
    public class MoveInfoData
    {
        public bool Inited;
        public bool Arrived;
        public Vector3 From;
        public Vector3 To;
        public float Speed;
        public float SecendForReachTargetPos; // 移動距離/秒速 = 目的地に辿り着き始めるまでの秒数。どんな状態であっても、等速で移動するため。
    }
}
