/*
 * Replays or reverses a set of alpha tweens when its order value changes. Setting Oder to a new
 * value calls Notify: Out resets each tween and plays it forward from the start, and In plays each
 * backward from where it stands. Setting the current value again does nothing, so the tweens are
 * not restarted.
 */
using UnityEngine;

public class DRIntroductionWaveObserverAlphaCtrl : MonoBehaviour
{
	//================================================================================
	// protected variable
	//================================================================================

	[SerializeField]
	protected TweenAlpha[]						RefTweens;
	protected DRConstant.IntroduceWaveMsgOderAlpha	RootOder;


	//================================================================================
	// property
	//================================================================================

	public DRConstant.IntroduceWaveMsgOderAlpha Oder
	{
		get { return RootOder; }

		set
		{
			if(RootOder != value)
			{
				RootOder = value;

				Notify();
			}
		}
	}


	//================================================================================
	// protected function
	//================================================================================

	protected void Notify()
	{
		if(Oder == DRConstant.IntroduceWaveMsgOderAlpha.Out)
		{
			foreach(TweenAlpha tweenAlpha in RefTweens)
			{
				tweenAlpha.ResetToBeginning();
				tweenAlpha.Play(true);
			}
		}
		else if(Oder == DRConstant.IntroduceWaveMsgOderAlpha.In)
		{
			foreach(TweenAlpha tweenAlpha in RefTweens)
			{
				// With no reset, the reverse play starts from the tween's current point.
				tweenAlpha.Play(false);
			}
		}
	}
}
