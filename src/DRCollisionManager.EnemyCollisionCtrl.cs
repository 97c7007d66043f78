/*
 * Tracks which damage amplify fields overlap one enemy and turns per-frame overlap reports into
 * enter and exit calls on that enemy. The manager calls Hit for each field it finds overlapping
 * during a pass. After the pass it calls CheckExitHitDamageAmplifyField once. That call sends
 * TriggerExit for any field in the hit list that was not reported this pass, drops it from the
 * list, and clears the per-pass record.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class DRCollisionManager
{

    public class EnemyCollisionCtrl
    {
        public DREnemyCtrlBase EnemyCtrl { private set; get; }

        /// <summary>
        /// Fields currently in contact, each held once. An entry stays from its TriggerEnter until
        /// the first exit check after a pass that did not report it.
        /// </summary>
        private List<DRUtmostSkillDamageAmplifyFieldCtrl> HitDamageAmplifyFieldList;
        /// <summary>
        /// Fields reported by Hit since the last exit check. It may hold a field more than once and
        /// is emptied by every exit check.
        /// </summary>
        private List<DRUtmostSkillDamageAmplifyFieldCtrl> HitDamageAmplifyFieldCheckList;

        public Vector3 Position
        {
            get { return EnemyCtrl.CollisionPosition; }
        }

        public float FieldRadius
        {
            get { return EnemyCtrl.SphereRadius; }
        }

        public EnemyCollisionCtrl(DREnemyCtrlBase enemyCtrl)
        {
            EnemyCtrl = enemyCtrl;
            
            HitDamageAmplifyFieldList = new List<DRUtmostSkillDamageAmplifyFieldCtrl>();
            HitDamageAmplifyFieldCheckList = new List<DRUtmostSkillDamageAmplifyFieldCtrl>();
        }

        public void Hit(DRUtmostSkillDamageAmplifyFieldCtrl damageAmplifyField)
        {
            bool isFind = false;

            for (int i = 0; i < HitDamageAmplifyFieldList.Count; i++)
            {
                if (HitDamageAmplifyFieldList[i] == damageAmplifyField)
                {
                    isFind = true;
                    break;
                }
            }

            // A field already in contact gets no stay callback. It is only recorded for the exit
            // check.
            if (isFind)
            {
            }
            else
            {
                EnemyCtrl.TriggerEnter(damageAmplifyField);
                HitDamageAmplifyFieldList.Add(damageAmplifyField);
            }

            HitDamageAmplifyFieldCheckList.Add(damageAmplifyField);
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
                EnemyCtrl.TriggerExit(HitDamageAmplifyFieldList[i]);
                // RemoveAt(i--) keeps index i on the element that shifted down into that slot, so
                // no entry is skipped.
                HitDamageAmplifyFieldList.RemoveAt(i--);
            }
            HitDamageAmplifyFieldCheckList.Clear();
        }
    }
}
