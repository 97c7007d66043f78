/*
 * Turns fade collision on after a successful charge request and off again when the charge effect
 * ends.
 */
using UnityEngine;

public class DRFriendPointChargeEffectSceneChangeEnableSetter : MonoBehaviour
{
	private void OnSuccessFriendPointChargeCommunication()
	{
		DRFadeUtility.SetEnableFadeCollision(true);
	}

	private void OnEndFriendPointChargeEffect()
	{
		DRFadeUtility.SetEnableFadeCollision(false);
	}
}
