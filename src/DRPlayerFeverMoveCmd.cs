/*
 * Drives the lead unit during the fever attack. Touch and drag input steer it across a clamped
 * area of the ground, its facing eases toward the drag direction, and the other tracked units are
 * pulled along the path it leaves. OnStartCmd fills HistoryPosRot with the current pose, and
 * Update then records new poses and places the followers from them. Enemy contact arrives through
 * TriggerStay, which deals damage once per hit interval and flags a camera shake for the next
 * Update. The interval ends after a randomized time or after the unit is dragged more than 0.5
 * units, whichever check trips first.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerFeverMoveCmd : DRPlayerCmdBase
{
	/// <summary>
	/// Length of the pose history. OnStartCmd fills the list to this count, and TakeAlongOtherUnit
	/// keeps at most one more entry.
	/// </summary>
	private const int MEMCOUNT_MAX = 500;
	/// <summary>
	/// Path length along the recorded history at which the next follower is placed behind the unit
	/// before it.
	/// </summary>
	private const float Dist = 1.5f;
	public Animation PlayerAnim { get; protected set; }
	/// <summary>
	/// Newest pose first. Entries are stored as copies because PositionRotation is a struct.
	/// </summary>
	private List<PositionRotation> HistoryPosRot = new List<PositionRotation>();
	/// <summary>
	/// Screen position that MovingTapPosition pulls the unit toward; it is set from touch, charge
	/// and drag input.
	/// </summary>
	private Vector2 DragPos = new Vector2 (0f, 0f);
	/// <summary>
	/// Set by TriggerStay and consumed by the next Update, so any number of contacts in one frame
	/// yields a single shake request.
	/// </summary>
	private bool IsTriggered = false;
	private float minDistanceForRotation = 0.5f; // 回転には最低でもこの距離が必要
	private float minAngleForRotation = 20.0f; // 回転には最低でもこの角度が必要
	private float rotationSpeed = 480.0f; // 回転速度。 1秒間に oo 度以上は回らないようにする。
	private bool IsDrag = false;
	/// <summary>
	/// While true, TriggerStay ignores further hits; AttackHitIntervalCalculate and
	/// MoveDistanceCalculate clear it.
	/// </summary>
	private bool IsAttackHitInterval = false;
	/// <summary>
	/// Starts at 0 from OnEnable, so the first hit interval ends on the first Update after it
	/// begins; later intervals last about 0.5 to 1.5 seconds.
	/// </summary>
	private float AttackHitIntervalTimer;
	/// <summary>
	/// Summed local distance moved by dragging. Only MoveDistanceCalculate resets it, and only
	/// while an interval is active.
	/// </summary>
	private float AttackHitIntervalDistance;
	private Vector3 colliderScaleOrig;
	private Vector3 targetFaceDirection; // 進む方向ベクトル。どこに画面全体をフリックしたかという、カメラの視線方向ベクトル。playerの座標は気にしない。
	private Quaternion targetFaceDirectionRotation; // targetFaceDirection を Quaternion に変換したもの。むしろtargetFaceDirection よりもここに保持した方が都合がいい。
	/// <summary>
	/// Position where the facing was last retargeted from a drag.
	/// </summary>
	private Vector3 lastRotationPosition; // 前回向きを変えた座標。1/30秒ごとに画面に描画されるようになったので、1フレーム移動してないことがある。その対策。


//-------------------------------------------------------------------
// MonoBehaviour methods
//-------------------------------------------------------------------

	private void OnEnable ()
	{
		// Touch and mouse-button presses and releases share one handler; OnDisable removes all six
		// subscriptions.
		Gesture.onDraggingE += OnDragging;
		Gesture.onTouchDownE += OnInputUpDown;
		Gesture.onTouchUpE += OnInputUpDown;
		Gesture.onMouse1DownE += OnInputUpDown;
		Gesture.onMouse1UpE += OnInputUpDown;
		Gesture.onChargingE += OnCharging;
		AttackHitIntervalTimer = 0.0f;
	}
	
	protected override void OnDisable ()
	{
		Gesture.onDraggingE -= OnDragging;
		Gesture.onTouchDownE -= OnInputUpDown;
		Gesture.onTouchUpE -= OnInputUpDown;
		Gesture.onMouse1DownE -= OnInputUpDown;
		Gesture.onMouse1UpE -= OnInputUpDown;
		Gesture.onChargingE -= OnCharging;
		// Pairs with OnStartCmd, which turns collision on for the duration of this command.
		PlayerCtrl.IsCollision = false;
	}

	/// <summary>
	/// Handles one drag frame. It always keeps the movement animation playing, but only moves the
	/// unit, maybe retargets its facing and adds to the hit-interval distance when this unit is the
	/// fever head during a fever attack.
	/// </summary>
	private void OnDragging (DragInfo di)
	{
		if (DRTime.Paused)	return;

		// タッチ中のアニメーション再生 今は。第1アニメーションが走る状態になっている
		if (PlayerCtrl.AnimCtrl.RefLowPriorityCurrentType != DRConstant.AnimType.NextWaveMove) {
			PlayerCtrl.AnimCtrl.PlayAnim (DRConstant.AnimType.NextWaveMove, false);
		}

		if (!PlayerCtrl.IsFeverMoveHeadUnit || !PlayerCtrl.IsFeverAttack) {
			return;
		}

		DragPos = di.pos;

		// 横方向の移動は制限する
		Vector3 playerOldPos = PlayerTrans.localPosition;
		Vector3 screenPos = DRPhaseManager.Inst.Ref3DCamera.WorldToScreenPoint (PlayerTrans.position);
		screenPos.x += di.delta.x;
		screenPos.y += di.delta.y;
		// The drag delta is applied in screen space at the unit's current screen depth.
		// localPosition is then overwritten from the first tracked unit and clamped to x -5..5 and
		// z -7..10, with y set to 0.
		PlayerTrans.position = DRPhaseManager.Inst.Ref3DCamera.ScreenToWorldPoint (screenPos);
		Vector3 moveTo = DRPlayerManager.Inst.FeverMoveTrackPlayer[0].PlayerObjTrans.localPosition;
		moveTo.x = Mathf.Clamp (moveTo.x, -5f, 5f);
		moveTo.y = 0f;
		moveTo.z = Mathf.Clamp (moveTo.z, -7f, 10f);
		PlayerTrans.localPosition = moveTo;

		// ちょっとだけ動いただけでは向きを変えないようにする。
		Vector3 newPosition = PlayerTrans.localPosition;
		float distanceMovedSinceLastRotation = Vector3.Distance (lastRotationPosition, newPosition);
		// Example: with drag steps of 0.2 units, the facing is retargeted only on the third step,
		// when the distance reaches 0.6. Smaller jitter never turns the unit.
		if (distanceMovedSinceLastRotation >= minDistanceForRotation) {
			lastRotationPosition = newPosition;
			// The direction comes from the screen delta, with screen y mapped to world z.
			SetRotationToDirection (di.delta);
		}

		// Measured as actual local displacement, so a drag pushed against the clamp adds less than
		// the finger moved.
		AttackHitIntervalDistance += Vector3.Distance(playerOldPos, PlayerTrans.localPosition);
	}
	
	private void OnCharging (ChargedInfo cInfo)
	{
		if (DRTime.Paused)	return;

		// Only the first charge event sets DragPos; later ones leave it to the drag and touch
		// handlers.
		if (!IsDrag) {
			IsDrag = true;
			DragPos = cInfo.pos;
		}
	}

	private void OnInputUpDown(Vector2 pos)
	{
		if (DRTime.Paused)	return;

		// Both press and release set IsDrag, and in this class only OnStartCmd clears it. So after
		// the first touch, Update keeps pulling the head unit toward DragPos.
		IsDrag = true;

		if (!PlayerCtrl.IsFeverMoveHeadUnit || !PlayerCtrl.IsFeverAttack) {
			return;
		}
		DragPos = pos;

		// タッチした座標の方を見るようにする
		Vector3 screenPos = DRPhaseManager.Inst.Ref3DCamera.WorldToScreenPoint (PlayerTrans.position);
		// Faces the unit toward the touched point, measured from the unit's own screen position.
		SetRotationToScreenPosition (screenPos, DragPos);
	}
	
	public override void OnStartCmd (DRCharacterCtrlBase ctrl)
	{
		// When paused, the base setup, the collision flag and the history reset are all skipped.
		if (DRTime.Paused)	return;

		base.OnStartCmd (ctrl);
		
		IsDrag = false;
		PlayerCtrl.IsCollision = true;

		if (PlayerAnim == null) {
			PlayerAnim = PlayerCtrl.RefPlayerObj.GetComponentInChildren<Animation> ();
		}

		PositionRotation posRot;
		posRot = new PositionRotation();
		posRot.Position = PlayerTrans.localPosition;
		posRot.Rotation = PlayerTrans.localRotation;
		HistoryPosRot.Clear();
		// Filling the history with the start pose keeps TakeAlongOtherUnit idle until the head
		// actually moves, since it needs more than MEMCOUNT_MAX entries.
		for (int i = 0; i < MEMCOUNT_MAX; ++i) {
			HistoryPosRot.Add(posRot);
		}
	}
	
	protected override void Update()
	{
		if (DRTime.Paused)	return;

		base.Update();

		// Movement and follower updates run only for the fever head; the interval, shake and
		// turning below run for every unit.
		if (IsDrag && PlayerCtrl.IsFeverMoveHeadUnit && PlayerCtrl.IsFeverAttack) {
			MovingTapPosition();
			TakeAlongOtherUnit();
		}
		AttackHitIntervalCalculate();
		MoveDistanceCalculate();
		if (IsTriggered) {
			IsTriggered = false;
			ShakeCamera();
		}

		// ドラッグによって向きは変わるのだけれど、その方向に徐々に滑らかに向きを変えたい。
		if (targetFaceDirection != Vector3.zero) {
			Vector3 currentDirection = DRConstant.InitialPlayerRotationInv * PlayerTrans.forward;
			currentDirection.y = 0.0f;
			currentDirection.Normalize();
			float angle = DRUtility.ClockwiseAngleBetweenVectors(currentDirection, targetFaceDirection, Vector3.up);
			if (angle > minAngleForRotation) { // 向きを変える必要がある、と見る上で十分な程度に角度が違う場合だけ、向きを変える処理をする。 
				float dir = (angle <= 180.0f) ? +1.0f : -1.0f; // ←angle の単位は[度]。したがって ±180 度で折り返す。
				if (angle > 10) {
					// Each frame turns by a fixed step of 480 degrees per second times
					// Time.deltaTime, which is 16 degrees at 1/30 s. The angle is re-measured next
					// frame, so turning stops once it drops to minAngleForRotation or below.
					Quaternion rot = PlayerTrans.localRotation;
					rot *= Quaternion.AngleAxis(dir * rotationSpeed * Time.deltaTime, DRConstant.PlayerAxisUp); // あとはここの「* rotationSpeed * Time.deltaTime」が関係する。
					PlayerTrans.localRotation = rot;
				}
			}
		}
	}
	
//-------------------------------------------------------------------
// Public methods
//-------------------------------------------------------------------

	public void TriggerEnter(DREnemyCtrlBase enemy)
	{
		if (DRTime.Paused)	return;

		if (IsAttackHitInterval) {
			return;
		}
	}

	/// <summary>
	/// Called for ongoing enemy contact. It always requests a camera shake, and if no hit interval
	/// is running it starts one, deals damage and plays the attack feedback.
	/// </summary>
	public void TriggerStay(DREnemyCtrlBase enemy)
	{
		if (DRTime.Paused)	return;

		IsTriggered = true;
		if (IsAttackHitInterval) {
			return;
		}
		IsAttackHitInterval = true;

        bool effectCreated = false;
        // DamageEnemy always returns true, so the feedback below runs on every hit that gets past
        // the interval check.
        if (DamageEnemy(enemy)) {
            effectCreated = true;
        }

        if (effectCreated == true)
        {
            // Fever参加時の攻撃エフェクトの発生場所の親
            Transform feverAttackEffectParentTrans = DRBattleUtility.Inst.RefFeverEffectParentObj.transform;

            // この関数内ではエフェクトカウント制限いいよ
            if (DRBattleUtility.Inst.IsCreateEffectFromReductionOption)
            {
                // The effect comes from the recycle pool and is placed at the player under the
                // shared fever effect parent.
                DRRecycleEffect obj = DRObjectRecycleManager.Inst.GetFeverPlayerAttackEffect();
                obj.Setup(DRTime.Group.Item, feverAttackEffectParentTrans, PlayerCtrl.MyTransform.position);
                obj.Play(false);
            }

            // ボイス再生
            SysGame.Sound.PlayVoicePlayer("VO_Ply_Fever_Cheer", PlayerCtrl.gameObject, PlayerCtrl.UnitData);
            // SE再生
            SysGame.Sound.PlaySE("SE_Btl_Ply_Fever", PlayerCtrl.gameObject);
            // 攻撃中アニメーション再生
            PlayerCtrl.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.Shot, false);
        }
	}

	//-------------------------------------------------------------------
	// Private methods
	//-------------------------------------------------------------------

	private void SetRotationToScreenPosition(Vector3 playerScreenPosition, Vector2 targetScreenPosition) {
		// Screen x maps to world x and screen y to world z; the player's screen depth is ignored.
		targetFaceDirection.x = targetScreenPosition.x - playerScreenPosition.x;
		targetFaceDirection.y = 0.0f;
		targetFaceDirection.z = targetScreenPosition.y - playerScreenPosition.y;
		targetFaceDirection.Normalize ();
		UpdateRotationToTargetFaceDirection ();
	}

	private void SetRotationToDirection(Vector2 direction) {
		targetFaceDirection.x = direction.x;
		targetFaceDirection.y = 0.0f;
		targetFaceDirection.z = direction.y;
		targetFaceDirection.Normalize ();
		UpdateRotationToTargetFaceDirection ();
	}

	/// <summary>
	/// Stores the player's current rotation turned by the clockwise angle to targetFaceDirection
	/// about PlayerAxisUp. TakeAlongOtherUnit records this rotation in the history, while Update
	/// turns toward targetFaceDirection on its own.
	/// </summary>
	private void UpdateRotationToTargetFaceDirection() {
		// 目的向きに向く最短の角度を求める
		// 前後、左右、上下、斜め
		Vector3 currentDirection = DRConstant.InitialPlayerRotationInv * PlayerTrans.forward;
		currentDirection.y = 0.0f; // 左右にリーンドすると、上下にも向きを認識してしまう。
		currentDirection.Normalize();
		float angle = DRUtility.ClockwiseAngleBetweenVectors(currentDirection, targetFaceDirection, Vector3.up);
		// その角度を Quaternion に変換して、player の初期向いている方向の回転と合成する
		targetFaceDirectionRotation = PlayerTrans.localRotation;
		targetFaceDirectionRotation *= Quaternion.AngleAxis(angle, DRConstant.PlayerAxisUp);
	}
	
	private bool DamageEnemy(DREnemyCtrlBase enemy)
	{
		enemy.TakeDamage(null, GetDamageValue(enemy), null, 0.1f, DRConstant.AttributeRelativeMeritsType.None, false, false);
		return true; // エフェクトを発生させて良い。
	}

	/// <summary>
	/// Averages a per-unit value over all player units: level times FeverDamageUnitLevelCorrection,
	/// truncated, plus FeverBaseDamage. It then subtracts the enemy's defense and either floors the
	/// result at 1 or adds 1 or 2. Example: levels 10 and 20, correction 1.5 and base 5 give 20 +
	/// 35 = 55; 55 / 2 = 27 by integer division; minus defense 10 is 17; the final value is 18 or
	/// 19.
	/// </summary>
	private int GetDamageValue(DREnemyCtrlBase enemyCtrl)
	{
		int damageValue = 0;
		foreach (DRPlayerCtrl ctrl in DRPlayerManager.Inst.RefPlayerCtrls) {
			damageValue += (int)(ctrl.UnitData.Level * DRData.DRDataManager.Instance.ParameterManager.BattleParameters.FeverDamageUnitLevelCorrection)  + DRData.DRDataManager.Instance.ParameterManager.BattleParameters.FeverBaseDamage; // これは今のところ戦闘に入ってくるキャラクターのレベルと連動する
		}
		damageValue = damageValue / DRPlayerManager.Inst.RefPlayerCtrls.Length; // それを、参戦しているキャラクターさんの人数で割った数を、
		damageValue -= enemyCtrl.EnemyBattleInfo.Defense; // 敵のディフェンスで減らす。
		if (damageValue <= 0) { // ダメージは最小でも 1
			damageValue = 1;
		} else { // ベースのダメージがある以上、実数でダメージを与える敵に対しては、確率でダメージを増加
			// Random.Range with int bounds excludes the upper bound, so this adds 1 or 2.
			damageValue += UnityEngine.Random.Range(1, 3);
		}
		return damageValue;
	}

	/// <summary>
	/// Records the head's pose once it has moved at least 0.1 units since the last record. It then
	/// walks the history from newest to oldest to place each following tracked unit about Dist of
	/// path behind the unit ahead of it.
	/// </summary>
	private void TakeAlongOtherUnit()
	{
		if (Vector3.Distance(HistoryPosRot[0].Position, PlayerTrans.localPosition) < 0.1f){
			return;
		}
		HistoryPosRot.Insert(0, new PositionRotation(new Vector3(PlayerTrans.localPosition.x, 0f, PlayerTrans.localPosition.z), targetFaceDirectionRotation));
		// Inserting and then trimming keeps the list at MEMCOUNT_MAX + 1 entries once the head is
		// moving, one more than OnStartCmd leaves.
		if (MEMCOUNT_MAX + 1 < HistoryPosRot.Count){
			HistoryPosRot.RemoveAt(HistoryPosRot.Count - 1);
		}

        // Returns until a pose has been recorded on top of the MEMCOUNT_MAX entries that
        // OnStartCmd placed.
        if (HistoryPosRot.Count <= MEMCOUNT_MAX) {
			return;
		}

		for (int j = 1; j < DRPlayerManager.Inst.FeverMoveTrackPlayer.Length; ++j) {
	
			Vector3 beforeUnit = DRPlayerManager.Inst.FeverMoveTrackPlayer [j - 1].PlayerObjTrans.localPosition;
			float dist = 0;
			for (int i = 0; i < HistoryPosRot.Count - 1; ++i) {
				float nextSub = Vector3.Distance (HistoryPosRot [i + 1].Position, beforeUnit);
				// length goes negative once the walked path plus the next segment exceeds Dist.
				// For example, with history points 0.5 apart it turns negative on the fourth
				// segment, at 2.0 units.
				float length = Dist - (nextSub + dist);
				if (length < 0f) {
					float dTime = DRTime.deltaTime[(int)DRTime.Group.Item];

					Vector3  pathPointDirection = Vector3.Normalize(HistoryPosRot[i + 1].Position);
					Transform moveTrans = DRPlayerManager.Inst.FeverMoveTrackPlayer [j].PlayerObjTrans;
					// The step target moves from beforeUnit by at most dTime toward the
					// unit-length vector of the history point's position. The follower then moves
					// toward that target by at most 30 units per second on each axis.
					float newPosX = Mathf.MoveTowards(beforeUnit.x, pathPointDirection.x, dTime);
					float newPosZ = Mathf.MoveTowards(beforeUnit.z, pathPointDirection.z, dTime);
					Vector3 stepTarget = new Vector3(newPosX, 0f, newPosZ);
					float speed = dTime * 30f; 
					float movedX = Mathf.MoveTowards(moveTrans.localPosition.x, stepTarget.x, speed);
					float movedZ = Mathf.MoveTowards(moveTrans.localPosition.z, stepTarget.z, speed);
					moveTrans.localPosition = new Vector3(movedX, 0f, movedZ);

					// The follower takes the recorded rotation, and its history point becomes the
					// reference for the next follower, with the walked length reset.
					moveTrans.localRotation = HistoryPosRot[i + 1].Rotation;
					beforeUnit = HistoryPosRot[i + 1].Position;
					dist = 0f;

					// Advances to the next follower inside the walk and stops once none remain.
					if (DRPlayerManager.Inst.FeverMoveTrackPlayer.Length <= ++j) {
						break;
					}
				}
				else {
					// Moves the reference onto the next history point and adds that segment to the
					// walked length.
					beforeUnit += Vector3.Normalize ((HistoryPosRot [i + 1].Position - beforeUnit)) * nextSub;
					dist += nextSub;
				}
			}
		}
	}

	private void AttackHitIntervalCalculate()
	{
		if (!IsAttackHitInterval){
			return;
		}
		// Counts down on the Item time group, not on Time.deltaTime.
		AttackHitIntervalTimer -= DRTime.deltaTime[(int)DRTime.Group.Item];
		if (AttackHitIntervalTimer <= 0.0f){
			// ヒット間隔にランダム性を付けてタイミングを少しだけばらばらにする
			AttackHitIntervalTimer += 1.0f + Random.Range(-0.5f, 0.5f);
			IsAttackHitInterval = false;
		}
	}

	private void MoveDistanceCalculate()
	{
		if (!IsAttackHitInterval){
			return;
		}
		
		// Dragging more than 0.5 units during an interval ends it early, allowing the next hit.
		if (AttackHitIntervalDistance > 0.5f) {
			AttackHitIntervalDistance = 0;
			IsAttackHitInterval = false;
		}
	}

	/// <summary>
	/// Pulls the unit toward DragPos in screen space at up to 300 pixels per second per axis,
	/// keeping its depth. It then applies the same x -5..5 and z -7..10 clamp, with y 0, as
	/// dragging does.
	/// </summary>
	private void MovingTapPosition()
	{
		float dTime = DRTime.deltaTime[(int)DRTime.Group.Item];
		float speed = dTime * 300f;
		
		Vector3 vec = DRPhaseManager.Inst.Ref3DCamera.WorldToScreenPoint(PlayerTrans.position);
		vec.x = Mathf.MoveTowards(vec.x, DragPos.x, speed);
		vec.y = Mathf.MoveTowards(vec.y, DragPos.y, speed);
		PlayerTrans.position = DRPhaseManager.Inst.Ref3DCamera.ScreenToWorldPoint(vec);
		Vector3 moveTo = PlayerTrans.localPosition;
		moveTo.x = Mathf.Clamp(moveTo.x, -5f, 5f);
		moveTo.y = 0;
		moveTo.z = Mathf.Clamp(moveTo.z, -7f, 10f);
		PlayerTrans.localPosition = moveTo;
	}

	private void ShakeCamera()
	{
		//すでに同じアニメーション再生しているならやり直さない
		if(DRUtility.IsPlayCameraAnimation(DRUtility.SetAnimCameraType.All3D) == true)
		{
			return;
		}

		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D
			, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.Fever));
	}

	/// <summary>
	/// Value type, so list entries are independent copies and the 500 initial entries do not share
	/// state.
	/// </summary>
	private struct PositionRotation
	{
        //座標と向きを保持する心アーク
		public Vector3 Position;
		public Quaternion Rotation;

		public PositionRotation(Vector3 position, Quaternion rotation)
		{
			Position = position;
			Rotation = rotation;
		}
	}
}
