// Part of the NGUI stand-in: the root of a UI hierarchy, keeping how it scales to the screen.
using UnityEngine;

/// <summary>
/// The top of a UI: its scaling style and the heights it scales between.
/// </summary>
public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		Flexible,
	}

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
}
