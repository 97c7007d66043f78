/*
 * Tracks one player shot's contacts with enemies, enemy shots and enemy barriers, and turns the
 * manager's per-sample overlap reports into enter, stay and exit calls that carry the clean-hit
 * flag. Each target kind has a hit list of current contacts and a check list filled by Hit. The
 * CheckExit methods, run after each sampling pass, drop contacts missing from the check list and
 * clear it. The class also keeps the previous-frame position used to sample the shot along its
 * path, and a lazily built laser shape.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class DRCollisionManager {

	public class PlayerShotCollisionCtrl {

		public DRPlayerShotBase Shot { private set; get; }
		public DRData.EShotType Type { private set; get; }
		public LaserVertexData LaserVertex { private set; get; }

		/// <summary>
		/// The enemy lists exist from construction. The enemy-shot and barrier list pairs stay null
		/// until the first Hit for that kind, and their exit checks return early while null.
		/// </summary>
		private List<DREnemyCtrlBase> HitEnemyList;
		private List<DREnemyCtrlBase> HitEnemyCheckList;
		private List<DREnemyShotBase> HitEnemyShotList;
		private List<DREnemyShotBase> HitEnemyShotCheckList;
		private List<DREnemyBarrierManager.BarrierObject> HitEnemyBarrierList;
		private List<DREnemyBarrierManager.BarrierObject> HitEnemyBarrierCheckList;

		public Vector3 ShotPosition {
			get { return Shot.MyTransform.localPosition + Shot.CollisionOffset; }
		}
		public float SphereRadius {
			get { return Shot.ShotRadius; }
		}

		public bool IsActive {
			get { return Shot != null && Shot.IsActiveSelf && Shot.IsCollision; }
		}
		/// <summary>
		/// Set at construction, then by the manager after each frame's passes while the shot is
		/// active.
		/// </summary>
		public Vector3 LastPosition { private set; get; }

		public PlayerShotCollisionCtrl(DRPlayerShotBase shot, DRData.EShotType type) {
			Shot = shot;
			Type = type;
			LastPosition = ShotPosition;

			HitEnemyList = new List<DREnemyCtrlBase>(8);
			HitEnemyCheckList = new List<DREnemyCtrlBase>(8);
		}

		/// <summary>
		/// isCleanHit is passed unchanged to the callback. The first contact gets TriggerEnter and
		/// later ones get TriggerStay.
		/// </summary>
		public void Hit(DREnemyCtrlBase enemy, bool isCleanHit) {
			bool isFind = false;

			for (int i = 0; i < HitEnemyList.Count; i++) {
				if (HitEnemyList[i] == enemy) {
					isFind = true;
					break;
				}
			}

			if (isFind) {
				Shot.TriggerStay(enemy, isCleanHit);
			}
			else {
				Shot.TriggerEnter(enemy, isCleanHit);
				HitEnemyList.Add(enemy);
			}

			HitEnemyCheckList.Add(enemy);
		}

		public void Hit(DREnemyShotBase shot, bool isCleanHit) {
			if (HitEnemyShotList == null) {
				HitEnemyShotList = new List<DREnemyShotBase>(8);
				HitEnemyShotCheckList = new List<DREnemyShotBase>(8);
			}

			bool isFind = false;
			for (int i = 0; i < HitEnemyShotList.Count; i++) {
				if (HitEnemyShotList[i] == shot) {
					isFind = true;
					break;
				}
			}

			if (isFind) {
				Shot.TriggerStay(shot, isCleanHit);
			}
			else {
				Shot.TriggerEnter(shot, isCleanHit);
				HitEnemyShotList.Add(shot);
			}

			HitEnemyShotCheckList.Add(shot);
		}

		public void Hit(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit) {
			if (HitEnemyBarrierList == null) {
				HitEnemyBarrierList = new List<DREnemyBarrierManager.BarrierObject>(4);
				HitEnemyBarrierCheckList = new List<DREnemyBarrierManager.BarrierObject>(4);
			}

			bool isFind = false;
			for (int i = 0; i < HitEnemyBarrierList.Count; i++) {
				if (HitEnemyBarrierList[i] == barrier) {
					isFind = true;
					break;
				}
			}

			if (isFind) {
				Shot.TriggerStay(barrier, isCleanHit);
			}
			else {
				Shot.TriggerEnter(barrier, isCleanHit);
				HitEnemyBarrierList.Add(barrier);
			}

			HitEnemyBarrierCheckList.Add(barrier);
		}

		public void CheckExitHitEnemy() {
			for (int i = 0; i < HitEnemyList.Count; i++) {
				bool isFind = false;
				for (int j = 0; j < HitEnemyCheckList.Count; j++) {
					if (HitEnemyCheckList[j] == HitEnemyList[i]) {
						isFind = true;
						break;
					}
				}

				if (isFind) { continue; }

				Shot.TriggerExit(HitEnemyList[i]);
				// A contact not reported since the last check gets TriggerExit. RemoveAt(i--)
				// keeps index i on the element that shifted down.
				HitEnemyList.RemoveAt(i--);
			}

			HitEnemyCheckList.Clear();
		}

		public void CheckExitHitEnemyShot() {
			if (HitEnemyShotList == null) { return; }

			for (int i = 0; i < HitEnemyShotList.Count; i++) {
				if (HitEnemyShotCheckList.Contains(HitEnemyShotList[i])) { continue; }

				bool isFind = false;
				for (int j = 0; j < HitEnemyShotCheckList.Count; j++) {
					if (HitEnemyShotCheckList[j] == HitEnemyShotList[i]) {
						isFind = true;
						break;
					}
				}

				if (isFind) { continue; }

				Shot.TriggerExit(HitEnemyShotList[i]);
				HitEnemyShotList.RemoveAt(i--);
			}

			HitEnemyShotCheckList.Clear();
		}

		public void CheckExitHitEnemyBarrier() {
			if (HitEnemyBarrierList == null) { return; }

			for (int i = 0; i < HitEnemyBarrierList.Count; i++) {
				bool isFind = false;
				for (int j = 0; j < HitEnemyBarrierCheckList.Count; j++) {
					if (HitEnemyBarrierCheckList[j] == HitEnemyBarrierList[i]) {
						isFind = true;
						break;
					}
				}

				if (isFind) { continue; }

				// Barriers are dropped without a TriggerExit call, so a later contact gets
				// TriggerEnter again.
				HitEnemyBarrierList.RemoveAt(i--);
			}

			HitEnemyBarrierCheckList.Clear();
		}

		public void SetLaserVertex(Transform trans, DRData.DRDataShotLaser laser) {
			LaserVertex = new LaserVertexData(trans, laser);
		}

		/// <summary>
		/// Called with ratios 0.33, 0.66 and 1 each frame. A shot that moved from z 0 to z 6 is
		/// tested at about z 1.98, 3.96 and 6.
		/// </summary>
		public Vector3 GetCollitionPosition(float ratio) {
			Vector3 now = ShotPosition;

			if (ratio >= 1) { return now; }

			Vector3 diff = Vector3.zero;
			diff.x = (now.x - LastPosition.x) * ratio;
			diff.y = (now.y - LastPosition.y) * ratio;
			diff.z = (now.z - LastPosition.z) * ratio;

			return LastPosition + diff;
		}

		public void UpdateLastPostion() {
			LastPosition = ShotPosition;
		}
	}
}
