/// <summary>
/// The accent animations played on the way to the next wave (DRConstant.AnimType.Encourage01 and
/// the two after it); LoopNum is their count.
/// </summary>
public enum EncourageAnimationName
{
	Encourage01 = 0,
	Encourage02,
	Encourage03,
	LoopNum,
}
