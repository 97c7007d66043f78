/*
 * Shows reward names one per line in a popup and stretches the window to fit: Initialize joins the
 * names with newlines, then CorrectionWindowData grows the layout by 26 units for each line beyond
 * the first.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class DRRewardNameListPopUp : DRPopUpWindowBase {
	public UILabel RefRewardItemNameLabel;
	public Transform RefTitleTransform;
	public Transform RefButtonTransform;
	public UISprite RefWindowBackgroundSprite;
	public UISprite RefNameBackgroundSprite;
	
	private Vector3 DefaultTitlePosition = new Vector3(0f, 60f, -5f);
	private Vector3 DefaultCloseButtonPosition = new Vector3(0f, -50f, 0f);
	private Vector3 DefaultWindowBackgroundScale = new Vector3(500f, 200f, 1f);
	private Vector3 DefaultNameBackgroundScale = new Vector3(470f, 35f, 1f);
	private float IntervalSize = 26f;

	public void Initialize(List<DRData.DRReward> rewardList)
	{
		StringBuilder builder = new StringBuilder();
		for(int i = 0; i < rewardList.Count; i ++)
		{
			builder.Append(DRCommonUIUtility.GetRewardDataName(rewardList[i]));
			if(i < rewardList.Count - 1)
			{
				builder.Append("\n");
			}
		}
		RefRewardItemNameLabel.text = builder.ToString();
		CorrectionWindowData(rewardList.Count);
	}

	private void CorrectionWindowData(int rewardNum)
	{
		// Example: 3 rewards give addHeight 52, so the title moves up 26 to y 86, the button down
		// 26 to y -76, the window becomes 500x252 and the name background 470x87; one reward keeps
		// the defaults, and zero rewards shrink everything by 26.
		float addHeight = ((float)rewardNum - 1f) * IntervalSize;

		RefTitleTransform.localPosition = new Vector3(this.DefaultTitlePosition.x, this.DefaultTitlePosition.y + addHeight / 2, this.DefaultTitlePosition.z);

		RefButtonTransform.localPosition = new Vector3(this.DefaultCloseButtonPosition.x, this.DefaultCloseButtonPosition.y - addHeight / 2, this.DefaultCloseButtonPosition.z);

		RefWindowBackgroundSprite.SetDimensions(Mathf.RoundToInt(this.DefaultWindowBackgroundScale.x), Mathf.RoundToInt(this.DefaultWindowBackgroundScale.y + addHeight));
		RefNameBackgroundSprite.SetDimensions(Mathf.RoundToInt(this.DefaultNameBackgroundScale.x), Mathf.RoundToInt(this.DefaultNameBackgroundScale.y + addHeight));
	}
}
