/*
 * Shows or hides two arrow hints each frame, based on the value of a UIScrollView's scroll bar;
 * when a bar's foreground is inactive, both arrows are hidden.
 */
using UnityEngine;

public class DRQuestScrollListArrowIcon : MonoBehaviour
{
	public UIScrollView RefScrollView = null;
	public GameObject RefUpArrowIconObj = null;
	public GameObject RefDownArrowIconObj = null;
	// Update is called once per frame
	void Update ()
	{
		//どっちの矢印が表示されているか
		float value = 0.0f;
		if (RefScrollView.verticalScrollBar != null) value = RefScrollView.verticalScrollBar.value;
		// When both bars exist, the horizontal value wins.
		if (RefScrollView.horizontalScrollBar != null) value = RefScrollView.horizontalScrollBar.value;

		//画面外ならついても消す
		if (RefScrollView.verticalScrollBar != null && RefScrollView.verticalScrollBar.foregroundWidget.gameObject.activeInHierarchy == false)
		{
			RefUpArrowIconObj.SetActive (false);
			RefDownArrowIconObj.SetActive (false);
			return;
		}
		else if (RefScrollView.horizontalScrollBar != null && RefScrollView.horizontalScrollBar.foregroundWidget.gameObject.activeInHierarchy == false)
		{
			RefUpArrowIconObj.SetActive (false);
			RefDownArrowIconObj.SetActive (false);
			return;
		}

		// At value 0 only the down arrow shows, at 0.5 both show, and at 1 only the up arrow
		// shows; at 0.01 or below, the up arrow is hidden.
		var showUpArrow = (value <= 1.0f && value > 0.01f) ? true : false;
		var showDownArrow = (value < 1.0f) ? true : false;
		
		RefUpArrowIconObj.SetActive (showUpArrow);
		RefDownArrowIconObj.SetActive (showDownArrow);
	}

	void OnStartScene()
	{
		// Both arrows start hidden until Update runs.
		RefUpArrowIconObj.SetActive (false);
		RefDownArrowIconObj.SetActive (false);
	}
}
