/*
 * Tracks one enemy shot's contacts with the player, skill gain fields and damage amplify fields,
 * and turns per-frame overlap reports into enter, stay and exit calls on the shot. Each target
 * kind has a hit list and a check list. Hit fills the check list and fires enter or stay. The
 * matching CheckExit method, run after a pass, removes targets missing from the check list and
 * clears it. The class also keeps the previous-frame position for interpolation and a lazily built
 * laser shape, and it applies heat penalty damage on each new player contact.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class DRCollisionManager {

	public class EnemyShotCollisionCtrl {

		public DREnemyShotBase Shot { private set; get; }
		public DRData.EShotType Type { private set; get; }
		public LaserVertexData LaserVertex { private set; get; }

		/// <summary>
		/// Players in contact with the shot, each held once from its enter until the exit check
		/// after a pass that did not report it.
		/// </summary>
		private List<DRPlayerCtrl> HitPlayerList;
		private List<DRPlayerCtrl> HitPlayerCheckList;

        private List<DRUtmostSkillSkillGainFieldCtrl> HitSkillGainFieldList;
        private List<DRUtmostSkillSkillGainFieldCtrl> HitSkillGainFieldCheckList;

        private List<DRUtmostSkillDamageAmplifyFieldCtrl> HitDamageAmplifyFieldList;
        private List<DRUtmostSkillDamageAmplifyFieldCtrl> HitDamageAmplifyFieldCheckList;

		/// <summary>
		/// Collision centre: the local position plus the shot's offset. It is expressed in the
		/// transform's parent space, not world space.
		/// </summary>
		public Vector3 ShotPosition {
			get { return Shot.MyTransform.localPosition + Shot.CollisionOffset; }
		}
		public float SphereRadius {
			get { return Shot.ShotRadius; }
		}
		/// <summary>
		/// False once Shot is null, inactive or has collision off. The manager's passes skip such
		/// shots without calling Hit, so their contacts are dropped at the next exit check.
		/// </summary>
		public bool IsActive {
			get { return (Shot != null && Shot.IsActiveSelf && Shot.IsCollision); }
		}

		/// <summary>
		/// Position at the end of the previous frame. GetCollitionPosition interpolates from it,
		/// and the manager refreshes it after the frame's passes while the shot is active.
		/// </summary>
		public Vector3 LastPosition { private set; get; }

		public EnemyShotCollisionCtrl(DREnemyShotBase shot, DRData.EShotType type) {
			Shot = shot;
			Type = type;
			LastPosition = ShotPosition;

			HitPlayerList = new List<DRPlayerCtrl>(4);
			HitPlayerCheckList = new List<DRPlayerCtrl>(4);

            HitSkillGainFieldList = new List<DRUtmostSkillSkillGainFieldCtrl>();
            HitSkillGainFieldCheckList = new List<DRUtmostSkillSkillGainFieldCtrl>();

            HitDamageAmplifyFieldList = new List<DRUtmostSkillDamageAmplifyFieldCtrl>();
            HitDamageAmplifyFieldCheckList = new List<DRUtmostSkillDamageAmplifyFieldCtrl>();
		}

		public void Hit(DRPlayerCtrl player) {
			bool isFind = false;

			for (int i = 0; i < HitPlayerList.Count; i++) {
				if (HitPlayerList[i] == player) {
					isFind = true;
					break;
				}
			}

			if (isFind) {
				Shot.TriggerStay(player);
			}
			else {
				Shot.TriggerEnter(player);
				HitPlayerList.Add(player);

                // Penalty damage is applied once per contact, on entry, not on every frame the
                // shot stays on the player.
                CalculatePenaltyDamage();
			}

			HitPlayerCheckList.Add(player);
		}

		public void CheckExitHitPlayer() {
			for (int i = 0; i < HitPlayerList.Count; i++) {
				bool isFind = false;
				for (int j = 0; j < HitPlayerCheckList.Count; j++) {
					if (HitPlayerCheckList[j] == HitPlayerList[i]) {
						isFind = true;
						break;
					}
				}

				if (isFind) { continue; }

				// Players leave without a TriggerExit call. Removal only makes the next contact
				// count as a new enter, which applies penalty damage again.
				HitPlayerList.RemoveAt(i--);
			}

			HitPlayerCheckList.Clear();
		}

        public void Hit(DRUtmostSkillSkillGainFieldCtrl skillGainFieldCtrl)
        {
            bool isFind = false;

            for (int i = 0; i < HitSkillGainFieldList.Count; i++)
            {
                if (HitSkillGainFieldList[i] == skillGainFieldCtrl)
                {
                    isFind = true;
                    break;
                }
            }

            if (isFind)
            {
                Shot.TriggerStay(skillGainFieldCtrl);
            }
            else
            {
                Shot.TriggerEnter(skillGainFieldCtrl);
                HitSkillGainFieldList.Add(skillGainFieldCtrl);
            }

            HitSkillGainFieldCheckList.Add(skillGainFieldCtrl);
        }

        public void Hit(DRUtmostSkillDamageAmplifyFieldCtrl damageAmplifyFieldCtrl)
        {
            bool isFind = false;

            for (int i = 0; i < HitDamageAmplifyFieldList.Count; i++)
            {
                if (HitDamageAmplifyFieldList[i] == damageAmplifyFieldCtrl)
                {
                    isFind = true;
                    break;
                }
            }
            // The cast result is used only on first contact. The manager passes only shots whose
            // gun data type is SpecialShot to this overload.
            var shot = Shot as DREnemySpecialShot;

            if (isFind)
            {
            }
            else
            {
                shot.TriggerEnter(damageAmplifyFieldCtrl);
                HitDamageAmplifyFieldList.Add(damageAmplifyFieldCtrl);
            }

            HitDamageAmplifyFieldCheckList.Add(damageAmplifyFieldCtrl);
        }

        public void CheckExitHitSkillGainField()
        {
            for (int i = 0; i < HitSkillGainFieldList.Count; i++)
            {
                bool isFind = false;
                for (int j = 0; j < HitSkillGainFieldCheckList.Count; j++)
                {
                    if (HitSkillGainFieldCheckList[j] == HitSkillGainFieldList[i])
                    {
                        isFind = true;
                        break;
                    }
                }

                if (isFind) { continue; }

                Shot.TriggerExit(HitSkillGainFieldList[i]);
                HitSkillGainFieldList.RemoveAt(i--);
            }
            HitSkillGainFieldCheckList.Clear();
        }

        public void CheckExitHitDamageAmplifyField()
        {
            for (int i = 0; i < HitDamageAmplifyFieldList.Count; i++)
            {
                bool isFind = false;
                for (int j = 0; j < HitDamageAmplifyFieldCheckList.Count; j++)
                {
                    if (HitDamageAmplifyFieldCheckList[j] == HitDamageAmplifyFieldList[i])
                    {
                        isFind = true;
                        break;
                    }
                }

                if (isFind) { continue; }
                var shot = Shot as DREnemySpecialShot;
                shot.TriggerExit(HitDamageAmplifyFieldList[i]);
                HitDamageAmplifyFieldList.RemoveAt(i--);
            }
            HitDamageAmplifyFieldCheckList.Clear();
        }

		/// <summary>
		/// Fixes the laser shape from the transform's current orientation. The manager builds it
		/// the first time it is null, and later checks only move it.
		/// </summary>
		public void SetLaserVertex(Transform trans, DRData.DRDataShotLaser laser) {
			LaserVertex = new LaserVertexData(trans, laser);
		}

		/// <summary>
		/// Linear interpolation from LastPosition to the current position. With LastPosition
		/// (0,0,0), current (0,0,9) and ratio 0.33, it returns (0,0,2.97). A ratio of 1 or more
		/// returns the current position unchanged.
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

        private void CalculatePenaltyDamage() {
            var penalty = DRPlayerPenaltyManager.Inst.ActivePenalty;
            if (penalty == null) { return; }
    
            // ペナルティ中かチェック
            var pType = penalty.PenaltyType;
            // Only the heat penalty deals shot damage, and only when the penalty target flag for
            // the active player's current sort order is set.
            if (pType != DRData.EPenaltyType.Heat) { return; }
            if (DRPlayerPenaltyManager.Inst.PenaltyTarget[DRPlayerManager.Inst.ActivePlayerCtrl.NowSortOrder] == false) { return; }
            
            // 弾によるダメージ計算
            var heat = penalty as DRData.DRDataEnemyPenaltySkillHeat;
            // Damage is a share of max HP, truncated to an int: 1000 HP with a ratio of 0.05 gives
            // 50, and a ratio of 0.0999 gives 99.
            int shotDamage = (int)(DRPlayerManager.Inst.PlayerHPMax * heat.ShotDamageRatio);
            // When TakeDamage returns true, the current wave's ID is logged with penalty damage as
            // the reason of death.
            if(DRPlayerManager.Inst.TakeDamage(null, shotDamage, true, DRConstant.AnimType.SkillInfluenceDamage, true, DRConstant.DamageSoundType.None)) {
                DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(
                    DRPhaseManager.Inst.NowWaveData.ID,
                    RequestActionLog.ReasonOFDeath.byPenaltyDamage);
            }
        }
	}
}
