/*
 * Starts loading the face texture of the first non-null controller in the synced group into the
 * texture; with no such controller the texture is left as it was.
 */
using UnityEngine;

public class DRIntroductionWaveUIIconSyncComp : DRIntroductionWaveUISyncCompBase<UITexture>
{
	protected override void OnIntroductionWaveSync(System.Collections.Generic.List<DREnemyCtrlBase> ctrls)
	{
		base.OnIntroductionWaveSync(ctrls);

		foreach(DREnemyCtrlBase ctrl in ctrls)
		{
			if(ctrl != null)
			{
				DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, ctrl.EnemyUnitData, RefContent, null);
				break;
			}
		}
	}
}
