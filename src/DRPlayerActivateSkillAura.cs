/*
 * Each time it is enabled, it tints every child particle system with the player's element color
 * and plays a gauge sound at the player.
 */
using DRData;
using UnityEngine;

public class DRPlayerActivateSkillAura : MonoBehaviour
{
	public DRPlayerCtrl PlayerCtrl;

	private void OnEnable()
	{
		ParticleSystem[] particle = base.gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in particle)
		{
			ps.startColor = DRUtility.AttributeToColor(PlayerCtrl.UnitData.Element);
		}
		SysGame.Sound.PlaySE("SE_Btl_UI_MaxGauge", PlayerCtrl.RefPlayerObj);
	}
}
