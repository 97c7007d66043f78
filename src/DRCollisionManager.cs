/*
 * Runs the game's collision detection on the XZ plane each LateUpdate, between player shots, enemy
 * shots, enemies, enemy barriers, the player and two kinds of skill fields. Objects register
 * through the Add methods, and CheckSurvive drops entries that are gone. In the active phase,
 * player shots are tested at three points along their path since the last frame and enemy shots
 * once. Results go to the per-object collision controllers, which turn them into enter, stay and
 * exit calls. Fever mode runs only the fever move test. Each frame ends by storing positions for
 * the next frame's interpolation.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class DRCollisionManager : MonoBehaviour {

	/// <summary>
	/// Edge table for IsHitLaser: edge i runs from vertex id[0,i] to vertex id[1,i], giving edges
	/// 0→1, 1→2, 2→3 and 3→0.
	/// </summary>
	private static readonly int[,] id = { { 0, 1, 2, 3, }, { 1, 2, 3, 0, }, };

    /// <summary>
    /// Set by the first instance's Awake and cleared by that instance's OnDestroy.
    /// </summary>
    public static DRCollisionManager Inst { get; private set; }

	private List<PlayerShotCollisionCtrl> PlayerShotList;
	private List<EnemyShotCollisionCtrl> EnemyShotList;
	/// <summary>
	/// Re-sorted by collision Z every frame in SetUpEnemy, so the passes visit enemies from lowest
	/// to highest Z.
	/// </summary>
	private List<EnemyCollisionCtrl> EnemyCharacterList;
    private List<DREnemyBarrierManager.BarrierObject> EnemyBarrierList;
    private List<DRUtmostSkillSkillGainFieldCtrl> SkillGainFieldList;
    private List<DRUtmostSkillDamageAmplifyFieldCtrl> DamageAmplifyFieldList;

	/// <summary>
	/// Scratch values shared by the check methods: A is the object being tested and B its target.
	/// Each method sets them before use, and CheckCleanHit reads them by reference.
	/// </summary>
	private Vector3 TargetNowPosA;
	private float TargetRadiusA;
	private Vector3 TargetNowPosB;
	private float TargetRadiusB;

	private void Awake() {
		// A second instance disables itself before creating any lists, so Unity never runs its
		// LateUpdate, and its OnDestroy leaves Inst alone.
		if (Inst != null) { enabled = false; return; }

		Inst = this;

		PlayerShotList = new List<PlayerShotCollisionCtrl>(16);
		EnemyShotList = new List<EnemyShotCollisionCtrl>(16);
		EnemyCharacterList = new List<EnemyCollisionCtrl>(50);
        EnemyBarrierList = new List<DREnemyBarrierManager.BarrierObject>(4);
        SkillGainFieldList = new List<DRUtmostSkillSkillGainFieldCtrl>();
        DamageAmplifyFieldList = new List<DRUtmostSkillDamageAmplifyFieldCtrl>();

        TargetNowPosA = Vector3.zero;
		TargetNowPosB = Vector3.zero;
		TargetRadiusA = 0;
		TargetRadiusB = 0;
	}

	private void LateUpdate() {
        if(DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active)
        {
		    // CheckSurvive must run before SetUp, which reads each enemy's controller without a
		    // null check.
		    CheckSurvive();

            SetUp();
        
		    // All player-side work, including the damage amplify field pass, is skipped while this
		    // time group is paused, so no contacts are entered or exited then.
		    if (DRTime.GetTimeScale(DRTime.Group.PlayerShot) > 0) {
                TakeDamageAmplifyFieldCollision();
				// Three samples along each shot's path since the last frame. CheckSurvive between
				// them drops shots that became null and enemies now dying.
				TakePlayerShotCollision(0.33f);
				CheckSurvive();
				TakePlayerShotCollision(0.66f);
				CheckSurvive();
				TakePlayerShotCollision(1);

				CallPlayerCollisionExecuted();
			}

			// Enemy shots are tested once, at their current position, without interpolation.
			if (DRTime.GetTimeScale(DRTime.Group.EnemyShot) > 0) {
				TakeEnemyShotCollision();
				CallEnemyCollisionExecuted();
			}
		}
        else if(DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.FeverMode)
        {
            // Fever mode runs only the fever move test. No shot, field or barrier pass runs, so
            // their contact lists stay as they were.
            CheckSurvive();

            SetUp();

            TakeFeverCollision();
        }

        // Update lasetPositon
		for (var i = 0; i < PlayerShotList.Count; i++) {
			// LastPosition is refreshed in every phase, so next frame's samples start where
			// objects ended this frame. Inactive shots and dying enemies keep their old value.
			if (PlayerShotList[i].IsActive == false) { continue; }
			PlayerShotList[i].UpdateLastPostion();
		}

		if (EnemyCharacterList.Count > 0) {
			for (var i = 0; i < EnemyCharacterList.Count; i++) {
				var enemy = EnemyCharacterList[i].EnemyCtrl;
				if (enemy == null) { continue; }

				if (enemy.IsDying == true) { continue; }
				enemy.UpdateLastPosition();
			}
		}

		if (EnemyShotList.Count > 0) {
			for (var i = 0; i < EnemyShotList.Count; i++) {
				if (EnemyShotList[i] == null) { continue; }
				if (EnemyShotList[i].IsActive == false) { continue; }

				EnemyShotList[i].UpdateLastPostion();
			}
		}
	}

	private void OnFinishScene() {
		// Clears registrations but keeps the lists and Inst.
		if (Inst == this) { Reset(); }
	}

	private void OnDestroy() {
		if (Inst == this) { Inst = null; }
	}

	private void SetUp() {
		SetUpPlayer();
		SetUpEnemy();
	}

	private void TakePlayerShotCollision(float ratio) {
        // Barriers are tested before enemy shots and enemies at each sample.
        CheckEnemyBarrierCollision(ratio);
		CheckPlayerShotCollision(ratio);
	}

	private void TakeEnemyShotCollision() {
		CheckEnemyShotCollision();
        CheckEnemyShotSkillGainFieldCollision();
	}

    private void TakeFeverCollision() {
        CheckFeverCollision();
    }

    private void TakeDamageAmplifyFieldCollision()
    {
        CheckDamageAmplifyFieldCollision();
    }

	private void CallPlayerCollisionExecuted() {
		for (int i = 0; i < PlayerShotList.Count; i++) {
			// Runs once per frame after all three player samples, for every registered player
			// shot, active or not.
			PlayerShotList[i].Shot.CollisionExecuted();
		}
	}

	private void CallEnemyCollisionExecuted() {
		for (int i = 0; i < EnemyShotList.Count; i++) {
			EnemyShotList[i].Shot.CollisionExecuted();
		}
	}

	private void CheckPlayerShotCollision(float ratio) {
		for (int pIndex = 0; pIndex < PlayerShotList.Count; pIndex++) {
			if (PlayerShotList[pIndex].IsActive == false) { continue; }

            // Clean hits are possible only for normal shots whose unit's utmost skill is a
            // clean-hit skill. For any other skill type the cast yields null and every hit reports
            // false.
            DRData.DRDataUtmostSkillCleanHit cleanHit = null;
            if(PlayerShotList[pIndex].Shot.IsNormalShot && (PlayerShotList[pIndex].Shot.Ctrl.UnitData.PlayerUnitBase.UtmostSkill != null))
            {
                cleanHit = (PlayerShotList[pIndex].Shot.Ctrl.UnitData.PlayerUnitBase.UtmostSkill as DRData.DRDataUtmostSkillCleanHit);
            }

            DRData.EShotType type = PlayerShotList[pIndex].Type;
			// Controllable fields follow the Field rules below.
			if (type == DRData.EShotType.ControllableField) { type = DRData.EShotType.Field; }

			// 攻撃が当たり判定実行タイミングの位置にレーザー状で無いならスルー
			if (type == DRData.EShotType.Laser && ratio < 1) { continue; }

			// A laser reaches this point only at ratio 1, where this equals its current position.
			TargetNowPosA = PlayerShotList[pIndex].GetCollitionPosition(ratio);
			TargetRadiusA = PlayerShotList[pIndex].SphereRadius;

			for (int aIndex = 0; aIndex < EnemyShotList.Count; aIndex++) {
				if (EnemyShotList[aIndex].IsActive == false) { continue; }

				// Enemy shots that do not opt into player-shot collision can still be hit by Field
				// and Slash shots.
				if (EnemyShotList[aIndex].Shot.IsCheckPlayerShotCollision == false
					&& type != DRData.EShotType.Field
					&& type != DRData.EShotType.Slash) { continue; }

				TargetNowPosB = EnemyShotList[aIndex].GetCollitionPosition(ratio);
				TargetRadiusB = EnemyShotList[aIndex].SphereRadius;

				// An enemy laser takes priority: its rectangle is tested against the player shot's
				// circle, even when the player shot is also a laser.
				if (EnemyShotList[aIndex].Type == DRData.EShotType.Laser) {
					if (EnemyShotList[aIndex].LaserVertex == null) { EnemyShotList[aIndex].SetLaserVertex(EnemyShotList[aIndex].Shot.MyTransform, EnemyShotList[aIndex].Shot.UseGunData.Shot as DRData.DRDataShotLaser); }
					if (IsHitLaser(EnemyShotList[aIndex].LaserVertex.Vertex, EnemyShotList[aIndex].ShotPosition, TargetNowPosA, TargetRadiusA) == true) {
                        bool isCleanHit = CheckCleanHit(cleanHit, ref TargetNowPosA, ref TargetNowPosB);
                        PlayerShotList[pIndex].Hit(EnemyShotList[aIndex].Shot, isCleanHit);
					}
				}
				else if (type == DRData.EShotType.Laser) {
					// A player laser tests its own rectangle, anchored at its current position,
					// against the enemy shot's circle.
					if (PlayerShotList[pIndex].LaserVertex == null) { PlayerShotList[pIndex].SetLaserVertex(PlayerShotList[pIndex].Shot.MyTransform, PlayerShotList[pIndex].Shot.UseGunData.Shot as DRData.DRDataShotLaser); }
					if (IsHitLaser(PlayerShotList[pIndex].LaserVertex.Vertex, PlayerShotList[pIndex].ShotPosition, TargetNowPosB, TargetRadiusB) == true) {
                        bool isCleanHit = CheckCleanHit(cleanHit, ref TargetNowPosA, ref TargetNowPosB);
                        PlayerShotList[pIndex].Hit(EnemyShotList[aIndex].Shot, isCleanHit);
					}
				}
				else {
					if (IsHitSphereSphere(TargetNowPosA, TargetRadiusA, TargetNowPosB, TargetRadiusB) == true) {
                        bool isCleanHit = CheckCleanHit(cleanHit, ref TargetNowPosA, ref TargetNowPosB);
                        PlayerShotList[pIndex].Hit(EnemyShotList[aIndex].Shot, isCleanHit);
					}
				}
			}

			for (int eIndex = 0; eIndex < EnemyCharacterList.Count; eIndex++) {
				var enemy = EnemyCharacterList[eIndex].EnemyCtrl;
				if (enemy == null) { continue; }

				if (enemy.IsActiveSelf == false) { continue; }
				if (enemy.IsDying == true) { continue; }
				if (enemy.IsCollision == false) { continue; }

				// Enemies are sampled with the same ratio, so both sides are compared at the same
				// point in the frame.
				TargetNowPosB = enemy.GetCollisionPosition(ratio);
				TargetRadiusB = enemy.SphereRadius;

				if (type == DRData.EShotType.Laser) {
					if (PlayerShotList[pIndex].LaserVertex == null) { PlayerShotList[pIndex].SetLaserVertex(PlayerShotList[pIndex].Shot.MyTransform, PlayerShotList[pIndex].Shot.UseGunData.Shot as DRData.DRDataShotLaser); }
					if (IsHitLaser(PlayerShotList[pIndex].LaserVertex.Vertex, PlayerShotList[pIndex].ShotPosition, TargetNowPosB, TargetRadiusB) == true) {
                        bool isCleanHit = CheckCleanHit(cleanHit, ref TargetNowPosA, ref TargetNowPosB);
                        PlayerShotList[pIndex].Hit(enemy, isCleanHit);
					}
				}
				else {
					if (IsHitSphereSphere(TargetNowPosA, TargetRadiusA, TargetNowPosB, TargetRadiusB) == true) {
                        bool isCleanHit = CheckCleanHit(cleanHit, ref TargetNowPosA, ref TargetNowPosB);
                        PlayerShotList[pIndex].Hit(enemy, isCleanHit);
					}
				}
			}
		}

		// Exit checks run after every sample a shot is tested at, so a target missed by any one of
		// those samples gets an exit and a fresh enter later.
		for (int i = 0; i < PlayerShotList.Count; i++) {
			if (PlayerShotList[i].Type == DRData.EShotType.Laser && ratio < 1) { continue; }
			PlayerShotList[i].CheckExitHitEnemyShot();
			PlayerShotList[i].CheckExitHitEnemy();
		}
	}

	/// <summary>
	/// Uses the same sampling and clean-hit rules as CheckPlayerShotCollision, but field shots
	/// never hit barriers and barrier positions are not interpolated.
	/// </summary>
	private void CheckEnemyBarrierCollision(float ratio) {
		for (int pIndex = 0; pIndex < PlayerShotList.Count; pIndex++) {
			if (PlayerShotList[pIndex].IsActive == false) { continue; }

            DRData.DRDataUtmostSkillCleanHit cleanHit = null;
            if(PlayerShotList[pIndex].Shot.IsNormalShot && (PlayerShotList[pIndex].Shot.Ctrl.UnitData.PlayerUnitBase.UtmostSkill != null))
            {
                cleanHit = (PlayerShotList[pIndex].Shot.Ctrl.UnitData.PlayerUnitBase.UtmostSkill as DRData.DRDataUtmostSkillCleanHit);
            }

			DRData.EShotType type = PlayerShotList[pIndex].Type;
			if (type == DRData.EShotType.ControllableField) { type = DRData.EShotType.Field; }

			// 攻撃が当たり判定実行タイミングの位置にレーザー状で無いならスルー
			if (type == DRData.EShotType.Laser && ratio < 1) { continue; }

			// フィールドはスルー
			if (type == DRData.EShotType.Field) { continue; }

			TargetNowPosA = PlayerShotList[pIndex].GetCollitionPosition(ratio);
			TargetRadiusA = PlayerShotList[pIndex].SphereRadius;

			for (int barIndex = 0; barIndex < EnemyBarrierList.Count; barIndex++) {
				if (EnemyBarrierList[barIndex] == null) { continue; }
				if (EnemyBarrierList[barIndex].IsActive == false) { continue; }

				TargetNowPosB = EnemyBarrierList[barIndex].CollisionPosition;
				TargetRadiusB = EnemyBarrierList[barIndex].Radius;

				if (type == DRData.EShotType.Laser) {
					if (PlayerShotList[pIndex].LaserVertex == null) { PlayerShotList[pIndex].SetLaserVertex(PlayerShotList[pIndex].Shot.MyTransform, PlayerShotList[pIndex].Shot.UseGunData.Shot as DRData.DRDataShotLaser); }

					// TargetNowPosA is the laser's current position here, since lasers only run at
					// ratio 1.
					if (IsHitLaser(PlayerShotList[pIndex].LaserVertex.Vertex, TargetNowPosA, TargetNowPosB, TargetRadiusB) == true) {
                        bool isCleanHit = CheckCleanHit(cleanHit, ref TargetNowPosA, ref TargetNowPosB);
						PlayerShotList[pIndex].Hit(EnemyBarrierList[barIndex], isCleanHit);
					}
				}
				else {
					if (IsHitSphereSphere(TargetNowPosA, TargetRadiusA, TargetNowPosB, TargetRadiusB) == true) {
                        bool isCleanHit = CheckCleanHit(cleanHit, ref TargetNowPosA, ref TargetNowPosB);
                        PlayerShotList[pIndex].Hit(EnemyBarrierList[barIndex], isCleanHit);
					}
				}
			}
		}

		for (int i = 0; i < PlayerShotList.Count; i++) {
			// Lasers skip this exit pass below ratio 1, matching the loop above, so their barrier
			// contacts are only checked at the ratio 1 pass.
			if (PlayerShotList[i].Type == DRData.EShotType.Laser && ratio < 1) { continue; }
			PlayerShotList[i].CheckExitHitEnemyBarrier();
		}
	}

    /// <summary>
    /// Tests each player's fever radius at its current position against each enemy at its current
    /// position. Every overlapping frame calls TriggerStay, with no enter or exit tracking here.
    /// </summary>
    private void CheckFeverCollision()
    {
        var pManager = DRPlayerManager.Inst;

        DRPlayerFeverMoveCmd feverCmd = null;
        for (int pIndex = 0; pIndex < pManager.RefPlayerCtrls.Length; pIndex++)
        {
            // Players not currently running a fever move command are skipped.
            feverCmd = pManager.RefPlayerCtrls[pIndex].NowCmd as DRPlayerFeverMoveCmd;
            if (feverCmd == null) { continue; }

            TargetNowPosA = pManager.RefPlayerCtrls[pIndex].CollisionPosition;
            TargetRadiusA = pManager.RefPlayerCtrls[pIndex].FeverCollisionRadius;

            for (int eIndex = 0; eIndex < EnemyCharacterList.Count; eIndex++)
            {
                var enemy = EnemyCharacterList[eIndex].EnemyCtrl;
                if (enemy == null) { continue; }

                if (enemy.IsActiveSelf == false) { continue; }
                if (enemy.IsDying == true) { continue; }
                if (enemy.IsCollision == false) { continue; }

                TargetNowPosB = enemy.CollisionPosition;
                TargetRadiusB = enemy.SphereRadius;

                if (IsHitSphereSphere(TargetNowPosA, TargetRadiusA, TargetNowPosB, TargetRadiusB) == true)
                {
                    feverCmd.TriggerStay(enemy);
                }
            }
        }
    }

    /// <summary>
    /// Each field is a circle of radius FieldRange at its transform's local position. It is tested
    /// against every valid enemy and every active enemy special shot.
    /// </summary>
    private void CheckDamageAmplifyFieldCollision()
    {
        for (int pIndex = 0; pIndex < DamageAmplifyFieldList.Count; pIndex++)
        {
            TargetNowPosA = DamageAmplifyFieldList[pIndex].gameObject.transform.localPosition;
            TargetRadiusA = DamageAmplifyFieldList[pIndex].SkillData.FieldRange;

            for (int eIndex = 0; eIndex < EnemyCharacterList.Count; eIndex++)
            {
                var enemy = EnemyCharacterList[eIndex].EnemyCtrl;
                if (enemy == null) { continue; }

                if (enemy.IsActiveSelf == false) { continue; }
                if (enemy.IsDying == true) { continue; }
                if (enemy.IsCollision == false) { continue; }

                TargetNowPosB = enemy.CollisionPosition;
                TargetRadiusB = enemy.SphereRadius;

                if (IsHitSphereSphere(TargetNowPosA, TargetRadiusA, TargetNowPosB, TargetRadiusB) == true)
                {
                    EnemyCharacterList[eIndex].Hit(DamageAmplifyFieldList[pIndex]);
                }
            }

            for (int aIndex = 0; aIndex < EnemyShotList.Count; aIndex++)
            {
                if (EnemyShotList[aIndex].IsActive == false) { continue; }

                // Only special shots take part, because EnemyShotCollisionCtrl.Hit for these
                // fields casts the shot to DREnemySpecialShot.
                if (EnemyShotList[aIndex].Shot.UseGunData.Shot.Type != DRData.EShotType.SpecialShot)
                {
                    continue;
                }

                TargetNowPosB = EnemyShotList[aIndex].ShotPosition;
                TargetRadiusB = EnemyShotList[aIndex].SphereRadius;

                if (IsHitSphereSphere(TargetNowPosA, TargetRadiusA, TargetNowPosB, TargetRadiusB) == true)
                {
                    EnemyShotList[aIndex].Hit(DamageAmplifyFieldList[pIndex]);
                }
            }
        }

        // These run after every field has reported. Running them inside the field loop would drop
        // contacts with fields not yet tested this frame.
        for (int eIndex = 0; eIndex < EnemyCharacterList.Count; eIndex++)
        {
            EnemyCharacterList[eIndex].CheckExitHitDamageAmplifyField();
        }

        for (int shotIndex = 0; shotIndex < EnemyShotList.Count; shotIndex++)
        {
            EnemyShotList[shotIndex].CheckExitHitDamageAmplifyField();
        }
    }

	private void CheckEnemyShotCollision() {
		// While the player is dying, no enemy shot touches the player and no exit check runs, so
		// existing contacts stay recorded.
		if (DRPlayerManager.Inst.IsDying) { return; }

		var pManager = DRPlayerManager.Inst;

		for (int aIndex = 0; aIndex < EnemyShotList.Count; aIndex++) {
			if (EnemyShotList[aIndex].IsActive == false) { continue; }

			TargetNowPosA = EnemyShotList[aIndex].ShotPosition;
			TargetRadiusA = EnemyShotList[aIndex].SphereRadius;

			// Only the active player is tested. A player without collision, or with
			// IgnoreShotActive or IsFieldShot set, gets no hit, so the exit pass below drops its
			// contacts.
			if (pManager.ActivePlayerCtrl == null || pManager.ActivePlayerCtrl.IsCollision == false) { continue; }
			if (pManager.ActivePlayerCtrl.IgnoreShotActive == true) { continue; }
			if (pManager.ActivePlayerCtrl.IsFieldShot == true) { continue; }

			TargetNowPosB = pManager.ActivePlayerCtrl.CollisionPosition;
			TargetRadiusB = pManager.ActivePlayerCtrl.SphereRadius;

			if (EnemyShotList[aIndex].Type == DRData.EShotType.Laser) {
				if (EnemyShotList[aIndex].LaserVertex == null) { EnemyShotList[aIndex].SetLaserVertex(EnemyShotList[aIndex].Shot.MyTransform, EnemyShotList[aIndex].Shot.UseGunData.Shot as DRData.DRDataShotLaser); }
				if (IsHitLaser(EnemyShotList[aIndex].LaserVertex.Vertex, EnemyShotList[aIndex].ShotPosition, TargetNowPosB, TargetRadiusB) == true) {
					EnemyShotList[aIndex].Hit(pManager.ActivePlayerCtrl);
				}
			}
			else {
				if (IsHitSphereSphere(TargetNowPosA, TargetRadiusA, TargetNowPosB, TargetRadiusB) == true) {
					EnemyShotList[aIndex].Hit(pManager.ActivePlayerCtrl);
				}
			}
		}

		// Runs for every shot, active or not, so contacts of deactivated shots are dropped as
		// well.
		for (int aIndex = 0; aIndex < EnemyShotList.Count; aIndex++) {
			EnemyShotList[aIndex].CheckExitHitPlayer();
		}
	}

    private void CheckEnemyShotSkillGainFieldCollision()
    {
        for (int bulletIndex = 0; bulletIndex < EnemyShotList.Count; bulletIndex++)
        {
            if (EnemyShotList[bulletIndex].IsActive == false)
            {
                continue;
            }

            TargetNowPosA = EnemyShotList[bulletIndex].ShotPosition;
            TargetRadiusA = EnemyShotList[bulletIndex].SphereRadius;

            for (int fieldIndex = 0; fieldIndex < SkillGainFieldList.Count; fieldIndex++)
            {
                if (SkillGainFieldList[fieldIndex].IsCollisionEnable == false)
                {
                    continue;
                }

                TargetNowPosB = SkillGainFieldList[fieldIndex].SkillGainFieldPosition;
                TargetRadiusB = SkillGainFieldList[fieldIndex].SkillData.FieldRange;

                // Shots at or below this Z are not tested against any field, so they leave every
                // field at the exit pass below.
                const float ColZ = -8.5f;
                if (TargetNowPosA.z <= ColZ)
                {
                    continue;
                }

                if(IsHitSphereSphere(TargetNowPosA, TargetRadiusA, TargetNowPosB, TargetRadiusB))
                {
                    EnemyShotList[bulletIndex].Hit(SkillGainFieldList[fieldIndex]);
                }
            }
        }

        for (int bulletIndex = 0; bulletIndex < EnemyShotList.Count; bulletIndex++)
        {
            EnemyShotList[bulletIndex].CheckExitHitSkillGainField();
        }
    }

	/// <summary>
	/// Circle test on the XZ plane, with Y ignored, and touching counts as a hit. Centres (0,0,0)
	/// and (3,5,4) with radii 1 and 4 give 9+16=25 against (1+4)²=25, a hit.
	/// </summary>
	private bool IsHitSphereSphere(Vector3 aPos, float aRadius, Vector3 bPos, float bRadius) {
		float x = aPos.x - bPos.x;
		float z = aPos.z - bPos.z;
		float xzPow = x * x + z * z;
		float radiusSum = aRadius + bRadius;
		return xzPow <= radiusSum * radiusSum;
	}

    /// <summary>
    /// Rectangle-versus-circle test in 2D, with Z used as y. It is a hit if a corner lies inside
    /// the circle, an edge passes within the radius between its endpoints, or the centre lies
    /// inside the rectangle.
    /// </summary>
    private bool IsHitLaser(Vector2[] vertex, Vector3 laserPos, Vector3 spherePos, float sphereRadius) {
        var spherePos2D = Vector2.zero;
        spherePos2D.x = spherePos.x;
        spherePos2D.y = spherePos.z;

        float pow = sphereRadius * sphereRadius;

        // Moves the rectangle so the midpoint of vertices 1 and 2, its back edge, sits on
        // laserPos. The shift is written into the caller's array. Because it is recomputed from
        // the current corners on each call, it follows the shot without accumulating.
        float fixX = laserPos.x - (vertex[1].x + vertex[2].x) * 0.5f;
        float fixY = laserPos.z - (vertex[1].y + vertex[2].y) * 0.5f;

        for (int i = 0; i < vertex.Length; i++) {
            vertex[i].x += fixX;
            vertex[i].y += fixY;
        }

        // Strictly less than the radius: a corner exactly on the circle is left to the edge test.
        for (int i = 0; i < 4; i++) {
            if ((spherePos2D.x - vertex[i].x) * (spherePos2D.x - vertex[i].x) + (spherePos2D.y - vertex[i].y) * (spherePos2D.y - vertex[i].y) < pow) {
                return true;
            }
        }

        /*判断中心点到边的距离*/
        for (int i = 0; i < 4; i++) {
            var a = Vector2.zero;
            a.x = vertex[id[1, i]].x - vertex[id[0, i]].x;
            a.y = vertex[id[1, i]].y - vertex[id[0, i]].y;
            var b = Vector2.zero;
            b.x = spherePos2D.x - vertex[id[0, i]].x;
            b.y = spherePos2D.y - vertex[id[0, i]].y;
            var c = Vector2.zero;
            c.x = spherePos2D.x - vertex[id[1, i]].x;
            c.y = spherePos2D.y - vertex[id[1, i]].y;

            // 距離を求める
            float distance = a.x * b.y - b.x * a.y;
            // The cross product of the edge and the centre's offset, made positive and divided by
            // the edge length, gives the distance from the centre to the edge's infinite line.
            distance = (distance < 0) ? -distance : distance;
            distance /= a.magnitude;
            if (distance <= sphereRadius) {
                // 距離が球の半径より小さかったら
                // 直線の角度がそれぞれ０より大きい場合のみ交差している
                float angleMag1 = b.x * a.x + b.y * a.y;
                float angleMag2 = c.x * a.x + c.y * a.y;
                // The two dot products differ in sign, or one is zero, only when the centre
                // projects onto the edge between its endpoints.
                if (angleMag1 * angleMag2 <= 0) {
                    return true;
                }

                // Otherwise the circle can still touch the edge if an endpoint lies inside it.
                if (((b.x * b.x + b.y * b.y) < pow) || ((c.x * c.x + c.y * c.y) < pow)) {
                    return true;
                }
            }
        }

        /*判断中心点是否在矩形内*/
        for (int i = 0; i < 4; i++) {
            // With the corner order LaserVertexData builds, a positive cross product puts the
            // centre outside that edge. The centre counts as inside only when no edge gives a
            // positive value, so the boundary counts as inside.
            float F = (vertex[id[1, i]].x - vertex[id[0, i]].x) * (spherePos2D.y - vertex[id[0, i]].y) - (spherePos2D.x - vertex[id[0, i]].x) * (vertex[id[1, i]].y - vertex[id[0, i]].y);
            if (F > 0) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Judged on X distance alone, strictly below Range. A.x 1.2 and B.x -0.3 give 1.5, which is
    /// clean for Range 2 but not for 1.5. With null data the result is always false.
    /// </summary>
    private bool CheckCleanHit(DRData.DRDataUtmostSkillCleanHit cleanHitData, ref Vector3 targetA, ref Vector3 targetB)
    {
        bool isCleanHit = false;
        if (cleanHitData != null)
        {
            var w = targetA.x - targetB.x;
            if (w < 0)
            {
                w = -w;
            }

            if (w < cleanHitData.Range)
            {
                isCleanHit = true;
            }
        }

        return isCleanHit;
    }

	/// <summary>
	/// Drops entries whose objects are null, and enemies already dying. RemoveAt(i--) keeps the
	/// loop on the element that shifted into slot i.
	/// </summary>
	private void CheckSurvive() {
		for (int i = 0; i < PlayerShotList.Count; i++) {
			if (PlayerShotList[i].Shot == null) {
				PlayerShotList.RemoveAt(i--);
			}
		}

		for (int i = 0; i < EnemyShotList.Count; i++) {
			if (EnemyShotList[i].Shot == null) {
				EnemyShotList.RemoveAt(i--);
			}
		}

		for (int i = 0; i < EnemyCharacterList.Count; i++) {
			if (EnemyCharacterList[i].EnemyCtrl == null || EnemyCharacterList[i].EnemyCtrl.IsDying) {
				EnemyCharacterList.RemoveAt(i--);
			}
		}

        for (int i = 0; i < EnemyBarrierList.Count; i++) {
            if (EnemyBarrierList[i] == null) {
                EnemyBarrierList.RemoveAt(i--);
            }
        }

        for (int i = 0; i < SkillGainFieldList.Count; i++)
        {
            if (SkillGainFieldList[i] == null)
            {
                SkillGainFieldList.RemoveAt(i--);
            }
        }

        for (int i = 0; i < DamageAmplifyFieldList.Count; i++)
        {
            if (DamageAmplifyFieldList[i] == null)
            {
                DamageAmplifyFieldList.RemoveAt(i--);
            }
        }
	}

	private void SetUpPlayer() {
		var pManager = DRPlayerManager.Inst;

		for (int i = 0; i < pManager.RefPlayerCtrls.Length; i++) {
			// Only collidable players get their collision position refreshed; the others keep
			// their previous one.
			if (pManager.RefPlayerCtrls[i].IsCollision) {
				pManager.RefPlayerCtrls[i].SetCollisionPosition();
			}
		}
	}

	private void SetUpEnemy() {
		for (int i = 0; i < EnemyCharacterList.Count; i++) {
			if (EnemyCharacterList[i].EnemyCtrl.IsCollision) {
				EnemyCharacterList[i].EnemyCtrl.SetCollisionPosition();
			}
		}

        // Exchange sort, ascending by collision Z, done after positions are refreshed. Its cost
        // grows with the square of the enemy count.
        for(int aIndex = 0; aIndex < EnemyCharacterList.Count - 1; aIndex++)
        {
            for(int bIndex = aIndex + 1; bIndex < EnemyCharacterList.Count; bIndex++)
            {
                if(EnemyCharacterList[aIndex].EnemyCtrl.CollisionPosition.z > EnemyCharacterList[bIndex].EnemyCtrl.CollisionPosition.z)
                {
                    var tmp = EnemyCharacterList[aIndex];
                    EnemyCharacterList[aIndex] = EnemyCharacterList[bIndex];
                    EnemyCharacterList[bIndex] = tmp;
                }
            }
        }
	}

	/// <summary>
	/// A shot whose MyInstanceID is already registered is ignored. Null entries are skipped during
	/// the search, and the type is stored as given.
	/// </summary>
	public void AddPlayerShot(DRPlayerShotBase shot, DRData.EShotType type) {
		for (int i = 0; i < PlayerShotList.Count; i++) {
			if (PlayerShotList[i] == null || PlayerShotList[i].Shot == null) { continue; }

			if (PlayerShotList[i].Shot.MyInstanceID == shot.MyInstanceID) { return; }
		}

		PlayerShotList.Add(new PlayerShotCollisionCtrl(shot, type));
	}

	/// <summary>
	/// Uses the same duplicate rule as AddPlayerShot.
	/// </summary>
	public void AddEnemyShot(DREnemyShotBase shot, DRData.EShotType type) {
		for (int i = 0; i < EnemyShotList.Count; i++) {
			if (EnemyShotList[i] == null || EnemyShotList[i].Shot == null) { continue; }

			if (EnemyShotList[i].Shot.MyInstanceID == shot.MyInstanceID) { return; }
		}

		EnemyShotList.Add(new EnemyShotCollisionCtrl(shot, type));
	}

	public void AddEnemyCharacter(DREnemyCtrlBase enemy) {
		for (int i = 0; i < EnemyCharacterList.Count; i++) {
			if (EnemyCharacterList[i].EnemyCtrl == null) { continue; }

			if (EnemyCharacterList[i].EnemyCtrl.MyInstanceID == enemy.MyInstanceID) { return; }
		}

		EnemyCharacterList.Add(new EnemyCollisionCtrl(enemy));
	}

    public void AddEnemyBarrier(DREnemyBarrierManager.BarrierObject barrier) {
        for (int i = 0; i < EnemyBarrierList.Count; i++) {
            if (EnemyBarrierList[i] == null) { continue; }

            if (EnemyBarrierList[i].MyInstanceID == barrier.MyInstanceID) { return; }
        }

        EnemyBarrierList.Add(barrier);
    }

    public void AddUtmostSkillSkillGainField(DRUtmostSkillSkillGainFieldCtrl skillGainField)
    {
        for (int i = 0; i < SkillGainFieldList.Count; i++)
        {
            if ((SkillGainFieldList[i] == null))
            {
                continue;
            }

            // Duplicates are detected by the field's GameObject instance ID.
            if (SkillGainFieldList[i].gameObject.GetInstanceID() == skillGainField.gameObject.GetInstanceID())
            {
                return;
            }
        }

        SkillGainFieldList.Add(skillGainField);
    }

    public void AddUtmostSkillDamageAmplifyField(DRUtmostSkillDamageAmplifyFieldCtrl damageAmplifyField)
    {
        for (int i = 0; i < DamageAmplifyFieldList.Count; i++)
        {
            if ((DamageAmplifyFieldList[i] == null))
            {
                continue;
            }

            if (DamageAmplifyFieldList[i].gameObject.GetInstanceID() == damageAmplifyField.gameObject.GetInstanceID())
            {
                return;
            }
        }

        DamageAmplifyFieldList.Add(damageAmplifyField);
    }

    public void Reset() {

		// Clearing the lists also discards the contact state held in their controllers.
		PlayerShotList.Clear();
		EnemyShotList.Clear();
		EnemyCharacterList.Clear();
        EnemyBarrierList.Clear();
        SkillGainFieldList.Clear();
        DamageAmplifyFieldList.Clear();
	}
    
}
