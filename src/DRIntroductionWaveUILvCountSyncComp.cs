/*
 * Shows the battle level of the first non-null controller in the synced group, or an empty label
 * when there is none.
 */
using UnityEngine;

public class DRIntroductionWaveUILvCountSyncComp : DRIntroductionWaveUISyncCompBase<UILabel>
{
	protected override void OnIntroductionWaveSync(System.Collections.Generic.List<DREnemyCtrlBase> ctrls)
	{
		base.OnIntroductionWaveSync(ctrls);

		string lv = string.Empty;

		foreach(DREnemyCtrlBase ctrl in ctrls)
		{
			if(ctrl != null)
			{
				lv = ctrl.EnemyBattleInfo.Level.ToString();
				break;
			}
		}

		RefContent.text = lv;
	}
}
