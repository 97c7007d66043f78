/*
 * Attaches a pooled, always-playing activation effect to this object's own transform the first
 * time the object is enabled.
 */
using UnityEngine;

/// <summary>
/// 発動可能スキル缶に出される発動可能エフェクト.
/// </summary>
public class DRSkillPossibleActivateEffect : MonoBehaviour
{
	// バトル開始時決定のため、変化部分を持つ必要がない.
	private DRRecycleEffect ActiveEffectObj;

	private void Update()
	{
		// バトルの進行に依らず常に再生されるエフェクトのため、何もしない.
	}

	private void OnEnable()
	{
		// ActiveEffectObj != nullは毎バトル毎にオブジェクトが破棄されているかのチェック.
		if (null != this.ActiveEffectObj)
		{
			return;
		}

		this.ActiveEffectObj = DRObjectRecycleManager.Inst.GetCommonEffect(DRObjectRecycleManager.CommonEffectID.SkillActiveEffect);

		this.ActiveEffectObj.Setup(DRTime.Group.PlayerUnit, this.transform, this.transform.position);
		// PlayerUnitのGroupとしているが、特赦速度の影響は受けない.(DRTimeは影響を受ける).
		
		this.ActiveEffectObj.Play(false);
	}
}
