/*
 * Shows a badge with the number of friend draws the current friend points can pay for, capped at
 * 999 and hidden at zero. It is refreshed on scene start and when the friend point charge effect
 * ends.
 */
using UnityEngine;
using DRData;

public class DRFriendGachaBatchController : MonoBehaviour
{
	private const int Max = 999;
	[SerializeField] private GameObject refBatchObject;
	[SerializeField] private UILabel refCountLabel;
	
	private void OnStartScene() {
		SetLabelText();
	}
	
	private void OnEndFriendPointChargeEffect() {
		SetLabelText();
	}
	
	private void SetLabelText() {
		var possibleCount = DRGachaUtility.PossibleFriendGachaCount;
		// For example, 1500 possible draws displays as 999.
		possibleCount = (possibleCount > Max)? Max : possibleCount;
		refBatchObject.SetActive(!(possibleCount == 0));
		refCountLabel.text = possibleCount.ToString();
	}
}
