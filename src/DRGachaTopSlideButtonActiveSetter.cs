/*
 * Shows or hides the left and right tab slide buttons whenever the footer tab changes.
 */
using UnityEngine;

public class DRGachaTopSlideButtonActiveSetter : MonoBehaviour
{
	[SerializeField]
    private DRGachaTopTabManager refTabManager;
	
	[SerializeField]
	private GameObject refSlideLeftButtonObj;

	[SerializeField]
	private GameObject refSlideRightButtonObj;

	/// <summary>	ボタンタイプ更新時の通知.	</summary>
	private void OnModifiedFutterButtonType( DRGachaSceneConstants.ModifiedFutterButtonMessageArgument arg)
	{
		// The tab type is used as an index: 0 hides the left button and TabCount - 1 hides the
		// right, e.g. with 4 tabs, type 3 hides only the right.
		int newFutterButtonType = (int)arg.NewType;

		// インデックスがゼロだったら	
		refSlideLeftButtonObj.SetActive( newFutterButtonType != 0 );

		// インデックスが一番右だったら.
		refSlideRightButtonObj.SetActive( newFutterButtonType != refTabManager.TabCount - 1 );
	}
}
