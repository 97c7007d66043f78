/*
 * Shows the table's single-draw text wrapped in fixed markup tags, and each frame copies the alpha
 * from the assigned tween so the label fades with it.
 */
using System.Text;
using UnityEngine;

public class DRGachaTableSingleDrawTextLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	[SerializeField]
	TweenAlpha tweenAlpha;

	void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		var sb = new StringBuilder();
		sb.Append("[c][00FF00]");
		sb.Append(data.SingleDrawText);
		sb.Append("[-][/c]");
		refContent.text = sb.ToString();
	}

	void Update()
	{
		refContent.alpha = tweenAlpha.value;
	}
}
