using UnityEngine;

/// <summary>
/// The quest-end demo: plays its animation once.
/// </summary>
public class DRQuestEndDemo : MonoBehaviour
{
	[SerializeField] private Animation RefDemoAnimation = null;

	public void StartDemo(Camera camera)
	{
		if (RefDemoAnimation != null) {
			RefDemoAnimation.Play();
		}
	}
}
