/*
 * Shows the name of the first non-null controller in the synced group, or an empty label when
 * there is none.
 */
using UnityEngine;

public class DRIntroductionWaveUIEnemyNameSyncComp : DRIntroductionWaveUISyncCompBase<UILabel>
{
	protected override void OnIntroductionWaveSync(System.Collections.Generic.List<DREnemyCtrlBase> ctrls)
	{
		base.OnIntroductionWaveSync(ctrls);

		string enemyName = string.Empty;

		foreach(DREnemyCtrlBase ctrl in ctrls)
		{
			if(ctrl != null)
			{
				enemyName = ctrl.EnemyUnitData.Name;
				break;
			}
		}

		RefContent.text = enemyName;
	}
}
