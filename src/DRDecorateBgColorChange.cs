/*
 * Starts a background colour tween on its first trigger and ends once its own tween has finished.
 */
using UnityEngine;

[RequireComponent(typeof(TweenColor))]
/// <summary>
/// エフェクト.
/// 背景の変色エフェクト.
/// </summary>
public class DRDecorateBgColorChange : DRDecorateSimpleUpdate 
{
	private TweenColor TwColor;
	private bool IsPlay;

	private Color[] DefaultColor = null;

	// Use this for initialization
	private	void Awake() 
	{
		TwColor = GetComponent<TweenColor>();
		// The tween is rewound and disabled here, so it plays only when LatterAction starts it.
		TwColor.ResetToBeginning();

		TwColor.enabled = false;
	}
	
	/// <summary>
	/// Updates the decorate.
	/// エフェクトが再生された際の後半処理.
	/// </summary>
	protected override void LatterAction()
	{
		if(IsPlay)
		{
			// アニメーションが再生終了したら破棄する.
			if(!TwColor.enabled)
			{
				End();
			}
		}
		else
		{
			// Background objects 0 to 2 each get a new DRDecorateBgColorChangeCtrl. This
			// component's tween is the template those controllers copy.
			for(int i = 0; i < 3; i++)
			{
				DRDecorateBgColorChangeCtrl bgColorCtrl = DRBGCtrl.Inst.GetBgObject(i).AddComponent<DRDecorateBgColorChangeCtrl>();
				bgColorCtrl.Play(TwColor);
			}
			// A disabled tween later signals completion. The next LatterAction call then sees
			// IsPlay set and calls End.
			TwColor.Play(true);
			IsPlay = true;
		}
	}

}
