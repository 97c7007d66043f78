/*
 * Pulses a TweenScale and plays a charge sound over and over during the charge effect. The gap
 * between pulses and the length of each pulse come from curves evaluated at progress currentTimer
 * / maxTime.
 */
using UnityEngine;

public class DRFriendPointChargeEffectTweenScalePlay : DRObserverSyncComponentBase<TweenScale>
{
	[SerializeField]
	private DRAnimationCurve playTime;

	[SerializeField]
	private DRAnimationCurve duration;

	[SerializeField]
	private float maxTime;

	private bool isUpdate;

	private float currentTimer;

	private float playTimer;

	private void Update()
	{
		if (isUpdate)
		{
			float time = currentTimer / maxTime;
			if (playTimer >= playTime.Evalute(time))
			{
				playTimer = 0f;
				refContent.duration = duration.Evalute(time);
				refContent.ResetToBeginning();
				refContent.Play(true);
				// The sound rises with progress: at time 0 the pitch is 0.7 and the volume 1, and
				// at time 1 the pitch is 1.4 and the volume 1.25.
				float pitch = (1f + time) * 0.7f;
				float volume = 1f + time * 0.25f;
				SysGame.Sound.Play("SE_UI_ChargeFP", null, volume, pitch, 0f);
			}
			currentTimer += Time.deltaTime;
			playTimer += Time.deltaTime;
		}
	}

	private void OnStartFriendPointChargeEffect(DRFriendPointChargeObserver.Data data)
	{
		isUpdate = true;
		currentTimer = 0f;
		playTimer = playTime.Min;
	}

	private void OnEndFriendPointChargeEffect()
	{
		isUpdate = false;
	}
}
