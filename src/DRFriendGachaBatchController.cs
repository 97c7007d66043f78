using UnityEngine;
using DRData;

public class DRFriendGachaBatchController : MonoBehaviour
{
	/// <summary>
	/// Caps the badge number at three digits.
	/// </summary>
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
		var result = DRGachaUtility.PossibleFriendGachaCount;
		result = (result > Max)? Max : result;
		// The badge is hidden when no friend draw is affordable.
		refBatchObject.SetActive(!(result == 0));
		refCountLabel.text = result.ToString();
	}
}
