/*
 * Places a damage-amplify field where the player taps and tracks which enemies and enemy special
 * shots are inside it. Initialize must run first: it creates the lists, subscribes the tap and
 * right-click handlers, and spawns the field effect hidden in the NoField state. The first tap
 * that lands in range shows the effect and registers this field with the collision manager, and
 * later taps only move it. Collision code feeds the Add and Remove methods. Update prunes dying
 * enemies and destroyed shots, then switches between NotHit and Hit by whether either list has an
 * entry. OnDestroy unsubscribes and despawns the effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRUtmostSkillDamageAmplifyFieldCtrl : MonoBehaviour
{
	private DRRecycleEffect FieldEffect;
	private List<DREnemyCtrlBase> HitEnemyList;
	private List<DREnemySpecialShot> HitEnemySpecialShotList;
	/// <summary>
	/// The initializer value is overwritten with NoField by Initialize.
	/// </summary>
	private enum EActionState { NoField, NotHit, Hit }; private EActionState ActState = EActionState.NotHit;       // 処理目別用
	public DRData.DRDataUtmostSkillDamageAmplifyField SkillData { get; private set; }
	public DRPlayerCtrl SkillOwner { get; private set; }
	private bool IsHit { get { bool isHit = false; if (HitEnemyList.Count > 0 || HitEnemySpecialShotList.Count > 0) { isHit = true; } return isHit; } }
	private enum CreateEffectType { NotHit, Hit }
	void Start()
	{
	}

	void Update()
	{
		// Without an active player, Update skips both pruning and the state switch.
		DRPlayerCtrl playerCtrl = DRPlayerManager.Inst.ActivePlayerCtrl;
		if (playerCtrl == null)
		{
			return;
		}

		RemoveInactiveEnemyList();
		RemoveInactiveEnemySpecialShotList();

		switch (ActState)
		{
			case EActionState.NoField:
				ExecuteNoFieldState(playerCtrl);
				break;
			case EActionState.NotHit:
				ExecuteNotHitState(playerCtrl);
				break;
			case EActionState.Hit:
				ExecuteHitState(playerCtrl);
				break;
			default:
				break;
		}
	}

	void OnStartScene()
	{
	}

	void OnFinishScene()
	{
	}

	void OnDestroy()
	{
		// イベント削除
		Gesture.onTouchDownE -= OnTouchDown;
		Gesture.onMouse1DownE -= OnTouchDown;

		if (FieldEffect != null)
		{
			FieldEffect.Despawn();
			FieldEffect = null;
		}
		HitEnemyList.Clear();
		HitEnemySpecialShotList.Clear();
	}

	void OnTouchDown(Vector2 pos)
	{
		DRPlayerCtrl playerCtrl = DRPlayerManager.Inst.ActivePlayerCtrl;
		if (playerCtrl == null || playerCtrl.GetIsStunned())
		{
			// スタン中はワールド位置計算しない
			return;
		}

		// カメラからスクリーン座標へ伸びる線を作成
		Camera camera = DRBattleUtility.Inst.Ref3DDefaultCamera;
		// The tap is projected onto the horizontal plane at the active player's height. A tap
		// with no active player has already returned above.
		Plane plane = new Plane(new Vector3(0f, 1f, 0f), DRPlayerManager.Inst.ActivePlayerCtrl.gameObject.transform.position.y);

		// 近クリップ面から遠クリップ面に向けて伸びる線を作成
		Vector3 nearCameraPosition = camera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, camera.nearClipPlane));
		Vector3 farCameraPosition = camera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, camera.farClipPlane));
		Vector3 worldPosition = Vector3.zero;
		// The segment runs from the near to the far clip plane through the tapped pixel. A tap
		// whose segment does not cross the plane is ignored.
		bool isHit = IntersectPlaneAndLine(ref worldPosition, nearCameraPosition, farCameraPosition, plane);
		if (isHit && IsInTouchRange(worldPosition))
		{
			Transform t = transform;
			t.position = worldPosition;

			// Only the first accepted tap shows the effect and registers the field. Later taps
			// just move it and reset the state to NotHit, and the next Update recomputes it.
			if (ActState == EActionState.NoField)
			{
				FieldEffect.Effect.SetActive(true);
				DRCollisionManager.Inst.AddUtmostSkillDamageAmplifyField(this);
			}
			ActState = EActionState.NotHit;
		}
	}

	public void Initialize(DRData.DRDataUtmostSkillDamageAmplifyField skillData, DRPlayerCtrl skillOwner)
	{
		SkillData = skillData;
		SkillOwner = skillOwner;

		ActState = EActionState.NoField;
		HitEnemyList = new List<DREnemyCtrlBase>();
		HitEnemySpecialShotList = new List<DREnemySpecialShot>();

		// イベント登録
		Gesture.onTouchDownE += OnTouchDown;
		Gesture.onMouse1DownE += OnTouchDown;

		CreateFieldEffect();
	}

	public void AddHitEnemy(DREnemyCtrlBase enemy)
	{
		// Entries are deduplicated by MyInstanceID, so adding the same enemy twice keeps one
		// entry.
		if (HitEnemyList.Find(element => element.MyInstanceID == enemy.MyInstanceID) != null)
		{
			// すでに含まれているため、何もしない
			return;
		}
		HitEnemyList.Add(enemy);
	}

	public void RemoveHitEnemy(DREnemyCtrlBase enemy)
	{
		HitEnemyList.Remove(enemy);
	}

	public void AddHitEnemySpecialShot(DREnemySpecialShot enemySpecialShot)
	{
		if (HitEnemySpecialShotList.Find(element => element.MyInstanceID == enemySpecialShot.MyInstanceID) != null)
		{
			// すでに含まれているため、何もしない
			return;
		}
		HitEnemySpecialShotList.Add(enemySpecialShot);
	}

	public void RemoveHitEnemySpecialShot(DREnemySpecialShot enemySpecialShot)
	{
		HitEnemySpecialShotList.Remove(enemySpecialShot);
	}

	private void CreateFieldEffect()
	{
		// ワールド座標ベースのエフェクト生成
		Transform t = transform;
		FieldEffect = DRObjectRecycleManager.Inst.GetLightFieldEffect();
		FieldEffect.Setup(DRTime.Group.PlayerShot, t, t.position);
		FieldEffect.SetParticleStartSize(SkillData.FieldEffectSize);
		FieldEffect.Play();
		// The effect plays while hidden, so it is already running when the first tap shows it.
		FieldEffect.Effect.SetActive(false);
	}

	private void ExecuteNoFieldState(DRPlayerCtrl playerCtrl)
	{
	}

	private void ExecuteNotHitState(DRPlayerCtrl playerCtrl)
	{
		if (IsHit == true)
		{
			ActState = EActionState.Hit;
		}
	}

	private void ExecuteHitState(DRPlayerCtrl playerCtrl)
	{
		if (IsHit == false)
		{
			ActState = EActionState.NotHit;
		}
	}

	private void RemoveInactiveEnemyList()
	{
		HitEnemyList.RemoveAll(element => element.IsDying == true);
	}

	private void RemoveInactiveEnemySpecialShotList()
	{
		// Destroyed Unity objects compare equal to null, so shots destroyed elsewhere are dropped
		// here.
		HitEnemySpecialShotList.RemoveAll(element => element == null);
	}

	private bool IsInTouchRange(Vector3 worldPosition)
	{
		Vector3 pos = DRBattleUtility.Inst.RefSkill3DParentObj.transform.position;
		// Accepted taps lie within 5.3 on x of the skill parent and more than 3 below it on z,
		// with no upper z bound. With the parent at the origin, (5, 0, 10) is accepted and (6, 0,
		// 0) is rejected.
		float minX = -5.3f + pos.x;
		float maxX = 5.3f + pos.x;
		float minZ = -3f + pos.z;
		if (worldPosition.z > minZ && worldPosition.x > minX && worldPosition.x < maxX)
		{
			return true;
		}
		return false;
	}
	
	// planeとline（線分）との交点を求める関数
	//   接触は有りの判定
	//   （vec: 交点, A, B: line上の２点, PL: 平面）
	private bool IntersectPlaneAndLine(ref Vector3 vec, Vector3 A, Vector3 B, Plane PL)
	{
		// The point p is normal times distance, and d1 and d2 are the signed offsets of A and B
		// from p along the normal.
		Vector3 p = PL.normal * PL.distance;
		Vector3 S = A - p;
		Vector3 E = B - p;
		float d1 = S.x * PL.normal.x + S.y * PL.normal.y + S.z * PL.normal.z;
		float d2 = E.x * PL.normal.x + E.y * PL.normal.y + E.z * PL.normal.z;
		// 同時に0の時（ABが面上の時） → 交点なしにしている
		if (d1 == 0 && d2 == 0)
		{
			return false;
		}
		// Opposite signs, or one end exactly on the plane, mean the segment reaches the plane.
		// Both ends strictly on one side give no hit.
		if (d1 >= 0 && d2 <= 0)
		{
		}
		else if (d1 <= 0 && d2 >= 0)
		{
		}
		else
		{
			return false;
		}

		Vector3 L = B - A;
		// The hit lies at the fraction of AB given by the ratio of distances. With d1 = 3 and d2 =
		// -1, r = 0.75, so the point is three quarters of the way from A to B.
		float r = Mathf.Abs(d1) / (Mathf.Abs(d1) + Mathf.Abs(d2));
		vec.x = A.x + L.x * r;
		vec.y = A.y + L.y * r;
		vec.z = A.z + L.z * r;

		return true;
	}
}
