/*
 * Fade decoration with no code of its own; Unity adds the required texture and alpha tween
 * components alongside it.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
[RequireComponent(typeof(TweenAlpha))]
public class DRDecorateTextureFade : DRDecorateFadeBase
{
}
