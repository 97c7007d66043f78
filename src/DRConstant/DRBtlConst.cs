/// <summary>
/// Battle constants named by DRBtlConst.
/// </summary>
public static class DRBtlConst
{
	/// <summary>
	/// Unity layers that the battle's skill and item effects are drawn on.
	/// </summary>
	public enum BtlPaperRenderQueue
	{
		Skill = 13,
		Item = 14,
	}
}
