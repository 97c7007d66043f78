/*
 * Moves a summoned servant enemy along one of thirteen scripted routes, as a command on its
 * controller. SetRouteMove stores a route method in MoveFunc and sets MoveState to -1. Each active
 * Update adds enemy-unit time to MovedTime and calls the route. The route first runs the current
 * leg action (appear, straight or circle) in MoveActionFunc, and once that leg clears IsMove it
 * starts the leg that MoveState names. Every route opens with an appear leg that turns on firing
 * and collision, and every route but 00 ends by setting IsEnd so Update tears the servant down.
 * SetDeadlineMove runs a z slide ahead of the route and then shifts the stored leg geometry so the
 * route continues in the slid frame.
 */
using UnityEngine;

public class DREnemyCmdServantMove : DREnemyCmdBase
{
	/// <summary>
	/// Each value selects the matching MoveTypeNN route in SetRouteMove; any value not listed there
	/// falls to MoveType00 through the switch's default.
	/// </summary>
	public enum ServantMoveType
	{
		Type00 = 0,
		Type01 = 1,
		Type02 = 2,
		Type03 = 3,
		Type04 = 4,
		Type05 = 5,
		Type06 = 6,
		Type07 = 7,
		Type08 = 8,
		Type09 = 9,
		Type10 = 10,
		Type11 = 11,
		Type12 = 12
	}

	/// <summary>
	/// How a servant enters its start point: Magic rises 1 unit from below over a Speed-based time,
	/// and Fall drops 10 units from above over a fixed half second.
	/// </summary>
	public enum ServantAppearType
	{
		None = 0,
		Magic = 1,
		Fall = 2
	}

	private delegate void ServantMove();

	public const float InPosZ = 15f;

	/// <summary>
	/// In MoveType00, a servant whose local z passes this leaves its skill wait even if
	/// IsSkillWaitDmgVtx is still set.
	/// </summary>
	public const float EscapePosZ = 9.5f;

	/// <summary>
	/// Route start points read by GetFromPosition: x is negated for reversed routes and z is later
	/// raised by SlideValue, so route 01 starts at (5.5, 0, 12+s), or at (-5.5, 0, 12+s) reversed.
	/// </summary>
	public static readonly Vector3 ServantMovePos01 = new Vector3(5.5f, 0f, 12f);

	public static readonly Vector3 ServantMovePos02 = new Vector3(5.5f, 0f, 12f);

	public static readonly Vector3 ServantMovePos03 = new Vector3(5.5f, 0f, 12f);

	public static readonly Vector3 ServantMovePos04 = new Vector3(5.5f, 0f, 12f);

	public static readonly Vector3 ServantMovePos05 = new Vector3(2f, 0f, 12f);

	public static readonly Vector3 ServantMovePos06 = new Vector3(5f, 0f, 12f);

	public static readonly Vector3 ServantMovePos07 = new Vector3(5.5f, 0f, 0f);

	public static readonly Vector3 ServantMovePos08 = new Vector3(5f, 0f, -4f);

	public static readonly Vector3 ServantMovePos09 = new Vector3(3f, 0f, 0f);

	public static readonly Vector3 ServantMovePos10 = new Vector3(5f, 0f, 0f);

	public static readonly Vector3 ServantMovePos11 = new Vector3(5.5f, 0f, -4.5f);

	public static readonly Vector3 ServantMovePos12 = new Vector3(3f, 0f, 0f);

	private const float SideX = 5.5f;

	public float Speed { get; protected set; }

	/// <summary>
	/// Seconds spent in the current leg. Each Start method resets it, and Update advances it only
	/// while the battle is active, so a pause stretches no leg.
	/// </summary>
	public float MovedTime { get; protected set; }

	/// <summary>
	/// Duration of the current straight or Magic appear leg, found as distance divided by Speed;
	/// circle legs and the Fall appear do not use it.
	/// </summary>
	public float SecendForReachTargetPos { get; protected set; }

	/// <summary>
	/// True while a leg is in progress; the route methods start the next leg only after the leg
	/// action has cleared it.
	/// </summary>
	public bool IsMove { get; protected set; }

	public bool IsEnd { get; protected set; }

	/// <summary>
	/// Mirrors a route across x = 0: start points and side targets flip sign, and circles run with
	/// a falling Radian.
	/// </summary>
	public bool IsReverse { get; protected set; }

	public Vector3 SkillServantAppearancePoint { get; protected set; }

	/// <summary>
	/// Reads and writes the transform's local position, so every route coordinate is in the
	/// parent's space.
	/// </summary>
	public Vector3 EnemyPosition
	{
		get
		{
			return EnemyTrans.localPosition;
		}
		protected set
		{
			EnemyTrans.localPosition = value;
		}
	}

	private DREnemyCmdServantMove.ServantAppearType AppearType { get; set; }

	/// <summary>
	/// Route state machine chosen in SetRouteMove. It is invoked without a null check, so
	/// SetRouteMove must run before the first active Update.
	/// </summary>
	private DREnemyCmdServantMove.ServantMove MoveFunc { get; set; }

	/// <summary>
	/// Current leg action. It stays null until the first appear leg starts, and each Start method
	/// replaces it after that.
	/// </summary>
	private DREnemyCmdServantMove.ServantMove MoveActionFunc { get; set; }

	private DRConstant.AnimType AnimType { get; set; }

	/// <summary>
	/// Animation restored after a wave stop: Natual until the appear leg ends, then AnimType.
	/// </summary>
	private DRConstant.AnimType NowAnimType { get; set; }

	/// <summary>
	/// Endpoints of straight and appear legs. MoveDeadline shifts both by SlideValue, so a leg in
	/// progress keeps lerping in the slid frame.
	/// </summary>
	private Vector3 From { get; set; }

	private Vector3 To { get; set; }

	/// <summary>
	/// Circle centre in x/z. Radian is measured from +z toward +x, so 0 puts the servant at Center
	/// + (0,0,Radius) and π/2 puts it at Center + (Radius,0,0).
	/// </summary>
	private Vector3 Center { get; set; }

	private float Radius { get; set; }

	private float Radian { get; set; }

	/// <summary>
	/// The circle leg stops here. It must lie above Radian for forward routes and below it for
	/// reversed ones, or the first step clamps to it and ends the arc.
	/// </summary>
	private float StopRadian { get; set; }

	/// <summary>
	/// Progress of the deadline slide in radians, running from 0 to π/2.
	/// </summary>
	private float ActTime { get; set; }

	/// <summary>
	/// Z offset added to every route point. SetDeadlineMove overwrites it, so legs started after a
	/// slide use the new value.
	/// </summary>
	private float SlideValue { get; set; }

	/// <summary>
	/// How much of the deadline slide has already been applied, so each frame moves only by the
	/// difference.
	/// </summary>
	private float LastMove { get; set; }

	private bool IsFalling { get; set; }

	private bool IsDeadline { get; set; }

	/// <summary>
	/// 0 while the wave may move, and 1 while it is held and the idle animation plays.
	/// </summary>
	private int AnimState { get; set; }

	/// <summary>
	/// Index of the next leg to start: -1 means the appear leg, and each Start method adds one.
	/// </summary>
	private int MoveState { get; set; }

	/// <summary>
	/// Wait before MoveType00 leaves its first step, counted down in enemy-unit time.
	/// </summary>
	private float NoneActionTime { get; set; }

	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		base.OnStartCmd(ctrl);
	}

	protected override void Update()
	{
		base.Update();
		// Runs before the phase check, so the wave-stop animation also applies during pauses and
		// time stops.
		CheckAnimation();
		// The deadline slide uses unscaled Time.deltaTime and skips the phase check. While it
		// runs, MoveFunc is not called, so MovedTime holds still and the current leg resumes
		// afterward.
		if (IsDeadline)
		{
			MoveDeadline();
		}
		else
		{
			if (DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active || DRPlayerManager.Inst.PauseActiveTime || EnemyManager.SkillTimeStopMode != DRConstant.EnemySkillTimeStopMode.None)
			{
				return;
			}
			// Leg timing uses the enemy-unit group's delta, so time scaling for that group slows
			// or speeds every leg.
			MovedTime += DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
			MoveFunc();
			// Teardown order: pop this command, remove the servant from the wave's list, then
			// destroy its object.
			if (IsEnd)
			{
				EnemyCtrl.PopCmd();
				EnemyManager.WaveInfo.RemoveServantEnemy(EnemyCtrl);
				Object.Destroy(EnemyCtrl.gameObject);
			}
		}
	}

	protected override void LateUpdate()
	{
		// During a Fall appear the shadow follows the world position every frame; AppearTypeFall
		// clears the flag on landing.
		if (IsFalling)
		{
			EnemyCtrl.ShadowSyncPosition.SetShadowPosition(EnemyTrans.position);
		}
	}

	/// <summary>
	/// With MoveState at -1, the route's first call starts the appear leg. Collision stays off and
	/// Natual plays until that leg finishes.
	/// </summary>
	public void SetRouteMove(float speed, DREnemyCmdServantMove.ServantAppearType appearType, DREnemyCmdServantMove.ServantMoveType moveType, bool isReverse, bool isDeadline, float slideValue, DRConstant.AnimType animType = DRConstant.AnimType.Run)
	{
		Speed = speed;
		switch (moveType)
		{
		// Handles Type00 and any value outside Type01..Type12.
		default:
			MoveFunc = MoveType00;
			break;
		case DREnemyCmdServantMove.ServantMoveType.Type01:
			MoveFunc = MoveType01;
			break;
		case DREnemyCmdServantMove.ServantMoveType.Type02:
			MoveFunc = MoveType02;
			break;
		case DREnemyCmdServantMove.ServantMoveType.Type03:
			MoveFunc = MoveType03;
			break;
		case DREnemyCmdServantMove.ServantMoveType.Type04:
			MoveFunc = MoveType04;
			break;
		case DREnemyCmdServantMove.ServantMoveType.Type05:
			MoveFunc = MoveType05;
			break;
		case DREnemyCmdServantMove.ServantMoveType.Type06:
			MoveFunc = MoveType06;
			break;
		case DREnemyCmdServantMove.ServantMoveType.Type07:
			MoveFunc = MoveType07;
			break;
		case DREnemyCmdServantMove.ServantMoveType.Type08:
			MoveFunc = MoveType08;
			break;
		case DREnemyCmdServantMove.ServantMoveType.Type09:
			MoveFunc = MoveType09;
			break;
		case DREnemyCmdServantMove.ServantMoveType.Type10:
			MoveFunc = MoveType10;
			break;
		case DREnemyCmdServantMove.ServantMoveType.Type11:
			MoveFunc = MoveType11;
			break;
		case DREnemyCmdServantMove.ServantMoveType.Type12:
			MoveFunc = MoveType12;
			break;
		}
		IsReverse = isReverse;
		AppearType = appearType;
		AnimType = animType;
		EnemyCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Natual, true);
		NowAnimType = DRConstant.AnimType.Natual;
		MoveState = -1;
		// Fall makes the shadow sync track the drop and turns on the shadow update in LateUpdate.
		if (AppearType == DREnemyCmdServantMove.ServantAppearType.Fall)
		{
			EnemyCtrl.ShadowSyncPosition.IsFalling = true;
			IsFalling = true;
		}
		EnemyCtrl.IsCollision = false;
		SlideValue = slideValue;
		AnimState = 0;
	}

	/// <summary>
	/// Used for MoveType00, which appears at pos (x negated when reversed) and waits
	/// noneActionTime. Through the first overload alone these stay at their defaults, the origin
	/// and zero.
	/// </summary>
	public void SetRouteMove(float speed, DREnemyCmdServantMove.ServantAppearType appearType, DREnemyCmdServantMove.ServantMoveType moveType, bool isReverse, bool isDeadline, float slideValue, DRConstant.AnimType animType, Vector3 pos, float noneActionTime)
	{
		SetRouteMove(speed, appearType, moveType, isReverse, isDeadline, slideValue, animType);
		SkillServantAppearancePoint = pos;
		NoneActionTime = noneActionTime;
	}

	/// <summary>
	/// Starts a z slide of slideValue that Update runs ahead of the route until it completes.
	/// ActTime and LastMove are reset so each slide starts from zero.
	/// </summary>
	public void SetDeadlineMove(float slideValue)
	{
		SlideValue = slideValue;
		ActTime = 0f;
		LastMove = 0f;
		IsDeadline = true;
	}

	/// <summary>
	/// Returns the start point for pathNumber, with x mirrored when reversed; any pathNumber outside 1..12
	/// gives the origin.
	/// </summary>
	public static Vector3 GetFromPosition(int pathNumber, bool isReverse)
	{
		Vector3 fromPosition = Vector3.zero;
		switch (pathNumber)
		{
		case 1:
			fromPosition = ServantMovePos01;
			break;
		case 2:
			fromPosition = ServantMovePos02;
			break;
		case 3:
			fromPosition = ServantMovePos03;
			break;
		case 4:
			fromPosition = ServantMovePos04;
			break;
		case 5:
			fromPosition = ServantMovePos05;
			break;
		case 6:
			fromPosition = ServantMovePos06;
			break;
		case 7:
			fromPosition = ServantMovePos07;
			break;
		case 8:
			fromPosition = ServantMovePos08;
			break;
		case 9:
			fromPosition = ServantMovePos09;
			break;
		case 10:
			fromPosition = ServantMovePos10;
			break;
		case 11:
			fromPosition = ServantMovePos11;
			break;
		case 12:
			fromPosition = ServantMovePos12;
			break;
		}
		if (isReverse)
		{
			fromPosition.x = 0f - fromPosition.x;
		}
		return fromPosition;
	}

	/// <summary>
	/// Snaps the servant to from, so a leg that starts at the current position does not move it.
	/// For example, (5.5,0,12) to (5.5,0,0.5) at Speed 5 covers 11.5 units in 2.3 s. A Speed of
	/// zero makes the duration infinite, so the leg never finishes.
	/// </summary>
	private void StartMoveStraight(Vector3 from, Vector3 to)
	{
		MoveActionFunc = MoveStraight;
		From = from;
		To = to;
		EnemyPosition = From;
		SecendForReachTargetPos = Vector3.Distance(From, To) / Speed;
		MovedTime = 0f;
		IsMove = true;
		MoveState++;
	}

	/// <summary>
	/// The caller must set Center, Radius, Radian and StopRadian first. The position is not
	/// snapped, so Radian must match where the servant already stands, which each route arranges.
	/// </summary>
	private void StartMoveCircle()
	{
		MoveActionFunc = MoveCircle;
		MovedTime = 0f;
		IsMove = true;
		MoveState++;
	}

	private void StartMoveAppear(Vector3 startPos)
	{
		switch (AppearType)
		{
		case DREnemyCmdServantMove.ServantAppearType.Magic:
			MoveActionFunc = AppearTypeMagic;
			break;
		case DREnemyCmdServantMove.ServantAppearType.Fall:
			MoveActionFunc = AppearTypeFall;
			break;
		}
		// Magic starts 1 unit below the route start and rises; any other type starts 10 units
		// above it and drops.
		From = startPos + ((AppearType == DREnemyCmdServantMove.ServantAppearType.Magic) ? (Vector3.down * 1f) : (Vector3.up * 10f));
		To = startPos;
		EnemyPosition = From;
		// For Magic, a distance of 1 at Speed 2 gives 0.5 s. The value is also computed for Fall,
		// but AppearTypeFall times itself.
		SecendForReachTargetPos = Vector3.Distance(From, To) / Speed;
		MovedTime = 0f;
		IsMove = true;
		MoveState++;
	}

	protected void MoveStraight()
	{
		if (IsMove)
		{
			// Linear progress through the leg: with a 2.3 s leg, a MovedTime of 1.15 gives 0.5,
			// halfway. Clamping to 1 lands the final frame exactly on To.
			float progress = MovedTime / SecendForReachTargetPos;
			if (progress >= 1f)
			{
				progress = 1f;
				IsMove = false;
			}
			EnemyPosition = Vector3.Lerp(From, To, progress);
		}
	}

	protected void MoveCircle()
	{
		if (!IsMove)
		{
			return;
		}
		// Arc length divided by radius keeps the speed along the rim at Speed units per second.
		// Speed 5, Radius 5 and a 0.02 s frame give 0.02 rad.
		float radianStep = DRTime.deltaTime[(int)DRTime.Group.EnemyUnit] * Speed / Radius;
		if (IsReverse)
		{
			Radian -= radianStep;
			if (Radian <= StopRadian)
			{
				Radian = StopRadian;
				IsMove = false;
			}
		}
		else
		{
			Radian += radianStep;
			if (Radian >= StopRadian)
			{
				Radian = StopRadian;
				IsMove = false;
			}
		}
		// Only x and z are rebuilt from the angle; y is kept.
		Vector3 enemyPosition = EnemyPosition;
		enemyPosition.x = Center.x + Mathf.Sin(Radian) * Radius;
		enemyPosition.z = Center.z + Mathf.Cos(Radian) * Radius;
		EnemyPosition = enemyPosition;
	}

	protected void MoveDeadline()
	{
		// ActTime reaches π/2 after about 0.52 s (π/2 ÷ 3) of unscaled time.
		ActTime += 3f * Time.deltaTime;
		if (ActTime >= Mathf.PI / 2f)
		{
			ActTime = Mathf.PI / 2f;
			// On the last frame the stored geometry shifts by SlideValue. Straight and circle legs
			// rebuild the position from From/To/Center, so they continue in the slid frame instead
			// of snapping back.
			From = new Vector3(From.x, From.y, From.z + SlideValue);
			To = new Vector3(To.x, To.y, To.z + SlideValue);
			Center = new Vector3(Center.x, Center.y, Center.z + SlideValue);
			IsDeadline = false;
		}
		// Applies sin(ActTime)·SlideValue minus the part already applied, which eases out. With
		// SlideValue 2, ActTime 0.5 gives a total of about 0.96, and the slide ends at exactly 2.
		float moveZ = Mathf.Sin(ActTime) * SlideValue - LastMove;
		LastMove += moveZ;
		EnemyPosition += Vector3.forward * moveZ;
	}

	/// <summary>
	/// Each route runs the current leg, returns while it lasts, and otherwise starts the leg that
	/// MoveState names.
	/// </summary>
	protected void MoveType00()
	{
		if (MoveActionFunc != null)
		{
			MoveActionFunc();
		}
		if (IsMove)
		{
			return;
		}
		switch (MoveState)
		{
		case -1:
		{
			// Appear point from SkillServantAppearancePoint, with x mirrored when reversed, then
			// raised by SlideValue.
			Vector3 startPos = new Vector3(IsReverse ? (0f - SkillServantAppearancePoint.x) : SkillServantAppearancePoint.x, SkillServantAppearancePoint.y, SkillServantAppearancePoint.z);
			StartMoveAppear(startPos + Vector3.forward * SlideValue);
			InitializeCollisionPosition();
			break;
		}
		case 0:
			// The check comes before the decrement. With 0.05 s left and 0.02 s frames, the value
			// goes 0.03, 0.01, -0.01, and the step advances on the fourth call.
			if (NoneActionTime <= 0f)
			{
				if (EnemyCtrl.IsMoleBehavior && EnemyCtrl.IsSkillServant)
				{
					EnemyCtrl.SetBattleAbility();
					DREnemyManager.Inst.SetSkillCounter();
				}
				MoveState++;
			}
			NoneActionTime -= DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
			break;
		case 1:
			// Leaves the wait when the skill is no longer waiting, or once the servant's z is
			// beyond EscapePosZ.
			if (!EnemyCtrl.IsSkillWaitDmgVtx || EnemyCtrl.MyTransform.localPosition.z > EscapePosZ)
			{
				EnemyCtrl.StopFire();
				EnemyCtrl.SkillReset();
				MoveState++;
			}
			break;
		case 2:
		{
			// Hands control to an escape command that starts from the current local position. This
			// route never sets IsEnd, so Update's teardown does not run for it.
			EnemyCtrl.PopCmd();
			Vector3 localPosition = EnemyCtrl.MyTransform.localPosition;
			DREnemyCmdEscape escapeCmd = (DREnemyCmdEscape)EnemyCtrl.PushCmd(DRConstant.EnemyCmdType.Escape);
			escapeCmd.DoMovePosition(5f, localPosition, 16f, false);
			break;
		}
		}
	}

	/// <summary>
	/// Route: down from the start point to z 0.5+s, across to the other side at x ∓5.5, then up to
	/// z 15+s and end.
	/// </summary>
	protected void MoveType01()
	{
		if (MoveActionFunc != null)
		{
			MoveActionFunc();
		}
		if (IsMove)
		{
			return;
		}
		switch (MoveState)
		{
		case -1:
			StartMoveAppear(GetFromPosition(1, IsReverse) + Vector3.forward * SlideValue);
			InitializeCollisionPosition();
			break;
		case 0:
		{
			// Leg 0 starts where the appear leg ended, so the snap in StartMoveStraight leaves the
			// servant in place.
			Vector3 fromPosition = GetFromPosition(1, IsReverse);
			fromPosition += Vector3.forward * SlideValue;
			Vector3 to = fromPosition;
			to.z = 0.5f + SlideValue;
			StartMoveStraight(fromPosition, to);
			break;
		}
		case 1:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.x = ((!IsReverse) ? (-5.5f) : 5.5f);
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 2:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.z = 15f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		// The step after the last leg sets IsEnd, and Update then tears the servant down.
		case 3:
			IsEnd = true;
			break;
		}
	}

	/// <summary>
	/// Route: down to z 8.5+s, in to x 0, down to z -4+s, out to the far side, then up to z 15+s.
	/// </summary>
	protected void MoveType02()
	{
		if (MoveActionFunc != null)
		{
			MoveActionFunc();
		}
		if (IsMove)
		{
			return;
		}
		switch (MoveState)
		{
		case -1:
			StartMoveAppear(GetFromPosition(2, IsReverse) + Vector3.forward * SlideValue);
			InitializeCollisionPosition();
			break;
		case 0:
		{
			Vector3 fromPosition = GetFromPosition(2, IsReverse);
			fromPosition += Vector3.forward * SlideValue;
			Vector3 to = fromPosition;
			to.z = 8.5f + SlideValue;
			StartMoveStraight(fromPosition, to);
			break;
		}
		case 1:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.x = 0f;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 2:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.z = -4f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 3:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.x = ((!IsReverse) ? (-5.5f) : 5.5f);
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 4:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.z = 15f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 5:
			IsEnd = true;
			break;
		}
	}

	/// <summary>
	/// Route: straight down to z -4+s, then one diagonal to x -6.5 (6.5 reversed) at z 15+s.
	/// </summary>
	protected void MoveType03()
	{
		if (MoveActionFunc != null)
		{
			MoveActionFunc();
		}
		if (IsMove)
		{
			return;
		}
		switch (MoveState)
		{
		case -1:
			StartMoveAppear(GetFromPosition(3, IsReverse) + Vector3.forward * SlideValue);
			InitializeCollisionPosition();
			break;
		case 0:
		{
			Vector3 fromPosition = GetFromPosition(3, IsReverse);
			fromPosition += Vector3.forward * SlideValue;
			Vector3 to = fromPosition;
			to.z = -4f + SlideValue;
			StartMoveStraight(fromPosition, to);
			break;
		}
		case 1:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.x = ((!IsReverse) ? (-6.5f) : 6.5f);
			to.z = 15f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 2:
			IsEnd = true;
			break;
		}
	}

	/// <summary>
	/// Route: down to z 3+s, an arc, a mirror across x = 0, a second arc back to the far edge, then
	/// up to z 15+s.
	/// </summary>
	protected void MoveType04()
	{
		if (MoveActionFunc != null)
		{
			MoveActionFunc();
		}
		if (IsMove)
		{
			return;
		}
		switch (MoveState)
		{
		case -1:
			StartMoveAppear(GetFromPosition(4, IsReverse) + Vector3.forward * SlideValue);
			InitializeCollisionPosition();
			break;
		case 0:
		{
			Vector3 fromPosition = GetFromPosition(4, IsReverse);
			fromPosition += Vector3.forward * SlideValue;
			Vector3 to = fromPosition;
			to.z = 3f + SlideValue;
			StartMoveStraight(fromPosition, to);
			break;
		}
		case 1:
		{
			Vector3 enemyPosition = EnemyPosition;
			Center = new Vector3(IsReverse ? 3f : (-3f), 0f, SlideValue + 3f);
			// Radius = |x| + |Center.x| = 5.5 + 3 = 8.5. This holds because the servant and the
			// centre lie on opposite sides of x = 0 at the same z.
			float enemyDistanceX = ((!(enemyPosition.x < 0f)) ? enemyPosition.x : (0f - enemyPosition.x));
			float centerDistanceX = ((!(Center.x < 0f)) ? Center.x : (0f - Center.x));
			Radius = enemyDistanceX + centerDistanceX;
			// Radian π/2 gives x = -3 + 8.5 = 5.5, the current point. The stop value has sin 0.5
			// and cos about -0.866, so the arc ends near (1.25, 0, -4.36+s).
			Radian = ((!IsReverse) ? (Mathf.PI / 2f) : (-Mathf.PI / 2f));
			StopRadian = ((!IsReverse) ? 2.61799383f : (-2.61799383f));
			StartMoveCircle();
			break;
		}
		case 2:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			// Mirrors across x = 0, to about (-1.25, 0, -4.36+s).
			to.x = 0f - enemyPosition.x;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 3:
			// The second arc keeps Radius 8.5 from step 1 and the same Center.z. Its start value
			// has sin -0.5, so 3 - 4.25 = -1.25 matches where the straight leg ended. It stops at
			// sin -1, at (-5.5, 0, 3+s).
			Center = new Vector3(IsReverse ? (-3f) : 3f, 0f, Center.z);
			Radian = ((!IsReverse) ? 3.66519165f : (-3.66519165f));
			StopRadian = ((!IsReverse) ? 4.712389f : (-4.712389f));
			StartMoveCircle();
			break;
		case 4:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.z = 15f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 5:
			IsEnd = true;
			break;
		}
	}

	/// <summary>
	/// Route: down to z 5.7+s, a near-full loop around (0, 0, 1+s) to the mirror point, then up to
	/// z 15+s.
	/// </summary>
	protected void MoveType05()
	{
		if (MoveActionFunc != null)
		{
			MoveActionFunc();
		}
		if (IsMove)
		{
			return;
		}
		switch (MoveState)
		{
		case -1:
			StartMoveAppear(GetFromPosition(5, IsReverse) + Vector3.forward * SlideValue);
			InitializeCollisionPosition();
			break;
		case 0:
		{
			Vector3 fromPosition = GetFromPosition(5, IsReverse);
			fromPosition += Vector3.forward * SlideValue;
			Vector3 to = fromPosition;
			to.z = 5.7f + SlideValue;
			StartMoveStraight(fromPosition, to);
			break;
		}
		case 1:
		{
			Vector3 enemyPosition = EnemyPosition;
			Center = new Vector3(0f, 0f, 1f + SlideValue);
			// Radius is fixed at 5, while the servant at (2, 5.7+s) is about 5.11 from Center, so
			// the first circle frame pulls it onto the rim along the same direction.
			Radius = 5f;
			Vector2 forward = new Vector2(0f, 1f) - Vector2.zero;
			Vector2 enemyDirection = (new Vector2(enemyPosition.x, enemyPosition.z) - new Vector2(Center.x, Center.z)).normalized;
			// Acos of the dot with +z gives the angle from +z in 0..π, about 0.404 here. Acos
			// drops the side, so the sign is negated for reversed routes.
			Radian = (IsReverse ? (0f - Mathf.Acos(Vector2.Dot(forward, enemyDirection))) : Mathf.Acos(Vector2.Dot(forward, enemyDirection)));
			// Stops at 2π minus the start angle, the mirror point near x -1.97, after an arc of
			// about 5.47 rad.
			StopRadian = (IsReverse ? (-Mathf.PI * 2f - Radian) : (Mathf.PI * 2f - Radian));
			StartMoveCircle();
			break;
		}
		case 2:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.z = 15f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 3:
			IsEnd = true;
			break;
		}
	}

	/// <summary>
	/// Route: diagonal to the centre point (0, 0, -2+s), then diagonal out to x -6 (6 reversed) at
	/// z 15+s.
	/// </summary>
	protected void MoveType06()
	{
		if (MoveActionFunc != null)
		{
			MoveActionFunc();
		}
		if (IsMove)
		{
			return;
		}
		switch (MoveState)
		{
		case -1:
			StartMoveAppear(GetFromPosition(6, IsReverse) + Vector3.forward * SlideValue);
			InitializeCollisionPosition();
			break;
		case 0:
		{
			Vector3 fromPosition = GetFromPosition(6, IsReverse);
			fromPosition += Vector3.forward * SlideValue;
			Vector3 to = fromPosition;
			to.x = 0f;
			to.z = -2f + SlideValue;
			StartMoveStraight(fromPosition, to);
			break;
		}
		case 1:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.x = ((!IsReverse) ? (-6f) : 6f);
			to.z = 15f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 2:
			IsEnd = true;
			break;
		}
	}

	/// <summary>
	/// Route: across to the other side at the start z, then diagonal to x 2.5 (-2.5 reversed) at z
	/// 15+s.
	/// </summary>
	protected void MoveType07()
	{
		if (MoveActionFunc != null)
		{
			MoveActionFunc();
		}
		if (IsMove)
		{
			return;
		}
		switch (MoveState)
		{
		case -1:
			StartMoveAppear(GetFromPosition(7, IsReverse) + Vector3.forward * SlideValue);
			InitializeCollisionPosition();
			break;
		case 0:
		{
			Vector3 fromPosition = GetFromPosition(7, IsReverse);
			fromPosition += Vector3.forward * SlideValue;
			Vector3 to = fromPosition;
			to.x = ((!IsReverse) ? (-5.5f) : 5.5f);
			StartMoveStraight(fromPosition, to);
			break;
		}
		case 1:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.x = ((!IsReverse) ? 2.5f : (-2.5f));
			to.z = 15f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 2:
			IsEnd = true;
			break;
		}
	}

	/// <summary>
	/// Route: in to x 0, a quarter arc out to the far edge, then up to z 15+s.
	/// </summary>
	protected void MoveType08()
	{
		if (MoveActionFunc != null)
		{
			MoveActionFunc();
		}
		if (IsMove)
		{
			return;
		}
		switch (MoveState)
		{
		case -1:
			StartMoveAppear(GetFromPosition(8, IsReverse) + Vector3.forward * SlideValue);
			InitializeCollisionPosition();
			break;
		case 0:
		{
			Vector3 fromPosition = GetFromPosition(8, IsReverse);
			fromPosition += Vector3.forward * SlideValue;
			Vector3 to = fromPosition;
			to.x = 0f;
			StartMoveStraight(fromPosition, to);
			break;
		}
		case 1:
		{
			Vector3 enemyPosition = EnemyPosition;
			Center = new Vector3(0f, 0f, 1.5f + SlideValue);
			// Leg 0 kept z at -4+s, so Radius = (1.5+s) - (-4+s) = 5.5.
			Radius = Center.z - enemyPosition.z;
			// Radian π places the servant behind Center at x 0. It sweeps to a stop value with sin
			// -1, at (-5.5, 0, 1.5+s), or at x 5.5 when reversed.
			Radian = ((!IsReverse) ? Mathf.PI : (-Mathf.PI));
			StopRadian = ((!IsReverse) ? 4.712389f : (-4.712389f));
			StartMoveCircle();
			break;
		}
		case 2:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.z = 15f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 3:
			IsEnd = true;
			break;
		}
	}

	/// <summary>
	/// Route: a zigzag of alternating z and x legs, z -3.5+s, x ∓1, z 0.5+s, x ∓5.5, z 7.5+s, x ∓1,
	/// then up to z 15+s.
	/// </summary>
	protected void MoveType09()
	{
		if (MoveActionFunc != null)
		{
			MoveActionFunc();
		}
		if (IsMove)
		{
			return;
		}
		switch (MoveState)
		{
		case -1:
			StartMoveAppear(GetFromPosition(9, IsReverse) + Vector3.forward * SlideValue);
			InitializeCollisionPosition();
			break;
		case 0:
		{
			Vector3 fromPosition = GetFromPosition(9, IsReverse);
			fromPosition += Vector3.forward * SlideValue;
			Vector3 to = fromPosition;
			to.z = -3.5f + SlideValue;
			StartMoveStraight(fromPosition, to);
			break;
		}
		case 1:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.x = ((!IsReverse) ? (-1f) : 1f);
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 2:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.z = 0.5f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 3:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.x = ((!IsReverse) ? (-5.5f) : 5.5f);
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 4:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.z = 7.5f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 5:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.x = ((!IsReverse) ? (-1f) : 1f);
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 6:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.z = 15f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 7:
			IsEnd = true;
			break;
		}
	}

	protected void MoveType10()
	{
		if (MoveActionFunc != null)
		{
			MoveActionFunc();
		}
		if (IsMove)
		{
			return;
		}
		switch (MoveState)
		{
		case -1:
			StartMoveAppear(GetFromPosition(10, IsReverse) + Vector3.forward * SlideValue);
			InitializeCollisionPosition();
			break;
		case 0:
			// There is no straight leg here: the appear point (5, 0, s) already lies on this
			// radius-5 circle at Radian π/2.
			Center = new Vector3(0f, 0f, SlideValue);
			Radius = 5f;
			Radian = ((!IsReverse) ? (Mathf.PI / 2f) : (-Mathf.PI / 2f));
			// A three-quarter turn to 2π ends at (0, 0, 5+s), so the next leg's target of x 0
			// makes it a pure move in z.
			StopRadian = ((!IsReverse) ? (Mathf.PI * 2f) : (-Mathf.PI * 2f));
			StartMoveCircle();
			break;
		case 1:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.x = 0f;
			to.z = 15f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 2:
			IsEnd = true;
			break;
		}
	}

	/// <summary>
	/// Route: diagonal to x ∓5.5 at z 8.5+s, back across to the starting side, then up to z 15+s.
	/// </summary>
	protected void MoveType11()
	{
		if (MoveActionFunc != null)
		{
			MoveActionFunc();
		}
		if (IsMove)
		{
			return;
		}
		switch (MoveState)
		{
		case -1:
			StartMoveAppear(GetFromPosition(11, IsReverse) + Vector3.forward * SlideValue);
			InitializeCollisionPosition();
			break;
		case 0:
		{
			Vector3 fromPosition = GetFromPosition(11, IsReverse);
			fromPosition += Vector3.forward * SlideValue;
			Vector3 to = fromPosition;
			to.x = ((!IsReverse) ? (-5.5f) : 5.5f);
			to.z = 8.5f + SlideValue;
			StartMoveStraight(fromPosition, to);
			break;
		}
		case 1:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.x = ((!IsReverse) ? 5.5f : (-5.5f));
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 2:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.z = 15f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 3:
			IsEnd = true;
			break;
		}
	}

	/// <summary>
	/// Route: four diagonals through (∓2, 8+s), (∓5.5, 1+s) and (∓3, -2+s), then out to x ±6.5 at z
	/// 15+s.
	/// </summary>
	protected void MoveType12()
	{
		if (MoveActionFunc != null)
		{
			MoveActionFunc();
		}
		if (IsMove)
		{
			return;
		}
		switch (MoveState)
		{
		case -1:
			StartMoveAppear(GetFromPosition(12, IsReverse) + Vector3.forward * SlideValue);
			InitializeCollisionPosition();
			break;
		case 0:
		{
			Vector3 fromPosition = GetFromPosition(12, IsReverse);
			fromPosition += Vector3.forward * SlideValue;
			Vector3 to = fromPosition;
			to.x = ((!IsReverse) ? (-2f) : 2f);
			to.z = 8f + SlideValue;
			StartMoveStraight(fromPosition, to);
			break;
		}
		case 1:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.x = ((!IsReverse) ? (-5.5f) : 5.5f);
			to.z = 1f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 2:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.x = ((!IsReverse) ? (-3f) : 3f);
			to.z = -2f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 3:
		{
			Vector3 enemyPosition = EnemyPosition;
			Vector3 to = enemyPosition;
			to.x = ((!IsReverse) ? 6.5f : (-6.5f));
			to.z = 15f + SlideValue;
			StartMoveStraight(enemyPosition, to);
			break;
		}
		case 4:
			IsEnd = true;
			break;
		}
	}

	protected void AppearTypeMagic()
	{
		if (IsMove)
		{
			// The rise lasts SecendForReachTargetPos. Arrival plays the route animation, starts
			// firing and turns collision on, once only, since IsMove is cleared in the same
			// branch.
			float progress = MovedTime / SecendForReachTargetPos;
			if (progress >= 1f)
			{
				progress = 1f;
				IsMove = false;
				EnemyCtrl.AnimCtrl.PlayAnim(AnimType, true);
				NowAnimType = AnimType;
				EnemyCtrl.Fire();
				EnemyCtrl.IsCollision = true;
			}
			EnemyPosition = Vector3.Lerp(From, To, progress);
		}
	}

	protected void AppearTypeFall()
	{
		if (IsMove)
		{
			// The drop takes a fixed 0.5 s, whatever the Speed or distance.
			float progress = MovedTime * 2f;
			if (progress >= 1f)
			{
				progress = 1f;
				IsMove = false;
				EnemyCtrl.AnimCtrl.PlayAnim(AnimType, true);
				NowAnimType = AnimType;
				// The landing smoke is placed at the servant's world position, runs on the
				// enemy-unit time group, plays the landing sound and is destroyed after 2 s. A
				// null instance skips all of this.
				GameObject smokeObj = DRUtility.Instantiate(EnemyManager.ServantManager.ReffLandingSmokeEffectPf, DRBattleUtility.Inst.RefShotEffectTrans);
				if (smokeObj != null)
				{
					smokeObj.transform.position = EnemyTrans.position;
					smokeObj.AddComponent<DRTimeControlledEffect>().TimeGroup = DRTime.Group.EnemyUnit;
					SysGame.Sound.PlaySE("SE_Btl_Servant_Fall", smokeObj);
					Object.Destroy(smokeObj, 2f);
				}
				// Clearing both flags stops the shadow tracking in LateUpdate.
				EnemyCtrl.ShadowSyncPosition.IsFalling = false;
				IsFalling = false;
				EnemyCtrl.Fire();
				EnemyCtrl.IsCollision = true;
			}
			EnemyPosition = Vector3.Lerp(From, To, progress);
		}
	}

	protected void CheckAnimation()
	{
		// Switches to Natual when the wave move controller forbids movement and back to
		// NowAnimType when it allows it, playing each animation once per change.
		switch (AnimState)
		{
		case 0:
			if (!EnemyManager.WaveMoveCtrl.IsCanActiveMove)
			{
				EnemyCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Natual, false);
				AnimState = 1;
			}
			break;
		case 1:
			if (EnemyManager.WaveMoveCtrl.IsCanActiveMove)
			{
				EnemyCtrl.AnimCtrl.PlayAnim(NowAnimType, false);
				AnimState = 0;
			}
			break;
		}
	}

	protected void InitializeCollisionPosition()
	{
		// Called right after StartMoveAppear snaps the servant to From, so the collision position
		// and last position start at the appear start.
		EnemyCtrl.SetCollisionPosition();
		EnemyCtrl.UpdateLastPosition();
	}
}
