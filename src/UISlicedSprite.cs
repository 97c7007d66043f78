/*
 * Overrides the type property so this sprite always reports itself as Sliced.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UISlicedSprite : UISprite
{
	public override Type type { get { return Type.Sliced; } }
}
