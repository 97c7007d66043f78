using UnityEngine;

/// <summary>
/// The quest-end demo: points its camera at the party and plays its animation once.
/// </summary>
public class DRQuestEndDemo : MonoBehaviour
{
	[SerializeField] private Animation RefDemoAnimation = null;

	public Camera DemoCamera { get; private set; }

	public void StartDemo(Camera camera)
	{
		DemoCamera = camera;
		if (RefDemoAnimation != null) {
			RefDemoAnimation.Play();
		}
	}
}
