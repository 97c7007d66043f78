/// <summary>
/// The system message's alpha tween; the same tween as TweenAlphaCC2.
/// </summary>
public class TweenAlphaBRASALIO : TweenAlphaCC2
{
}
