/*
 * Refreshes the gacha badge when the friend point charge effect ends.
 */
using UnityEngine;

public class DRFriendPointChargeEffectHeaderBadgeSetter : MonoBehaviour
{
	private void OnEndFriendPointChargeEffect()
	{
		DRSharedUIUtility.ChangeGachaBadge();
	}
}
