/*
 * Drives the charge effect's progress. On the start message it scales the effect's length to the
 * charged amount. Each frame it feeds a curve-eased point value into the data and republishes it
 * through the observer. When the time is up it broadcasts the end message.
 */
using System;
using System.Collections;
using UnityEngine;

public class DRFriendPointChargeEffectUpdater : DRUIMonoBehaviour
{
	[SerializeField]
	private DRFriendPointChargeObserver refObserver;

	[SerializeField]
	private AnimationCurve curve;

	[SerializeField]
	private float endTime;

	private DRFriendPointChargeObserver.Data data;

	private float timer;

	private float currentEndTime;

	private void OnStartFriendPointChargeEffect(DRFriendPointChargeObserver.Data data)
	{
		if (endTime <= 0f)
		{
			UnityEngine.Debug.LogException(new DivideByZeroException(), base.gameObject);
		}
		timer = 0f;
		// The length scales with the share of the maximum: an endTime of 3 with 50 of 100 max
		// points gives 1.5 seconds.
		currentEndTime = endTime * ((float)data.ChargedPoint / (float)DRData.DRDataManager.Instance.ParameterManager.EconomyParameters.MaxFriendPoints);
		this.data = data;
		this.data.StartEffect();
		StartCoroutine(UpdateEffect());
	}

	private IEnumerator UpdateEffect()
	{
		yield return new WaitForEndOfFrame();
		while (timer < currentEndTime)
		{
			// Progress from 0 to 1 goes through the curve, is multiplied by CurrentMaxChargedPoint
			// and is floored to whole points.
			data.UpdateEffect(Mathf.FloorToInt(curve.Evaluate(timer / currentEndTime) * data.CurrentMaxChargedPoint));
			timer += Time.deltaTime;
			if (timer >= currentEndTime)
			{
				data.EndEffect();
			}
			refObserver.Content = data;
			yield return new WaitForEndOfFrame();
		}
		BroadcastMessage(base.gameObject, DRGachaSceneConstants.EndFriendPointChargeEffectMessage, SendMessageOptions.DontRequireReceiver);
	}
}
