/// <summary>
/// The alpha tween the battle and quest screens use, read and written through alpha.
/// </summary>
public class TweenAlphaCC2 : TweenAlpha
{
	public float alpha
	{
		get { return this.value; }
		set { this.value = value; }
	}
}
