/*
 * Shows the number of controllers in the synced group, padded to at least two digits.
 */
using UnityEngine;

public class DRIntroductionWaveUIEnemyCountSyncComp : DRIntroductionWaveUISyncCompBase<UILabel>
{
	protected override void OnIntroductionWaveSync(System.Collections.Generic.List<DREnemyCtrlBase> ctrls)
	{
		base.OnIntroductionWaveSync(ctrls);


		// Example: 3 controllers give "03", and 120 give "120".
		RefContent.text = ctrls.Count.ToString("D2");
	}
}
