/*
 * Restarts the eye sprite animation every four seconds while enabled, the first time four seconds
 * after enabling.
 */
using UnityEngine;

public class DRNaviEyeBlink : MonoBehaviour {

	public UISpriteAnimation RefEyeSpriteAnimation;

	void OnEnable()
	{
		InvokeRepeating("StartEyeBlink", 4f, 4f);
	}

	void OnDisable()
	{
		CancelInvoke("StartEyeBlink");
	}

	private void StartEyeBlink()
	{
		RefEyeSpriteAnimation.ResetToBeginning();
	}
}
