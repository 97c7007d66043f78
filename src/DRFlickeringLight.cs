/*
 * Sets RefLight's intensity each frame to FlickerIntensity plus the sine of frameCount times
 * Flicker, swinging within ±1.
 */
using UnityEngine;

public class DRFlickeringLight : MonoBehaviour
{
	[SerializeField]
	private Light RefLight;
	[SerializeField]
	private float FlickerIntensity = 3f;
	[SerializeField]
	private float Flicker = 1f;

	private void Update()
	{
		if (RefLight == null)
		{
			return;
		}

		RefLight.intensity = FlickerIntensity + Mathf.Sin(Time.frameCount * Flicker);
	}
}
