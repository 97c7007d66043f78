// Part of the NGUI stand-in: the clipping modes a panel can have.
/// <summary>
/// Holds the clipping modes of a panel; nothing is drawn.
/// </summary>
public class UIDrawCall
{
	public enum Clipping
	{
		None,
		SoftClip,
	}
}
