using UnityEngine;

/// <summary>
/// スプライトをFadeINさせるエフェクト.
/// </summary>
[RequireComponent(typeof(UISprite))]
[RequireComponent(typeof(TweenAlpha))]
public class DRDecorateFade : DRDecorateFadeBase
{
}
