/*
 * Watches a pooled effect and despawns it once its particle systems finish or appear to stall.
 * Setup must come before Play, because it sizes the per-system time array that Play clears and
 * OutsideCheck reads. After Play arms the check, each Update matches playback speed to the
 * effect's time group, runs a stall test every 0.3 s of that group's time, and ends the effect
 * when no system is playing or paused. End despawns the effect and disarms the check, so Update
 * does nothing until the next Play.
 */
using UnityEngine;

public class DREffectPlayEndCheck : MonoBehaviour
{
	const int StopEffectDeleteCount = 2;
	const float OutsideCheckWaitTime = 0.3f;
	DRRecycleEffect Effect;
	bool IsActive;
	float[] LastEffectTime;
	int StopCount;
	Vector3 LastPosition;
	float OutsideCheckTimeCount;
	bool IsIgnoreTimeScale;
	float LastTimeScale = 1f;
	
	void Update()
	{
		if (!IsActive)
		{
			return;
		}

		SetPlaybackSpeed();

		OutsideCheck();
		EndCheck();
	}

	/// <summary>
	/// 再生速度設定
	/// </summary>
	void SetPlaybackSpeed()
	{
		// 再生速度設定
		float timeScale = Effect.TimeGroup.HasValue ? DRTime.GetTimeScale(Effect.TimeGroup.Value) : Time.timeScale;
		// Speed is pushed to the particle systems only when the scale changes. When time scale is
		// ignored, it is forced to 1 and reapplied every frame. LastTimeScale starts at 1, so an
		// unchanged scale of 1 is never pushed.
		if (timeScale != LastTimeScale || IsIgnoreTimeScale)
		{
			if (IsIgnoreTimeScale)
			{
				timeScale = 1;
			}
			LastTimeScale = timeScale;
			foreach (ParticleSystem ps in Effect.ParticleSystems)
			{
				ps.playbackSpeed = timeScale;
			}
		}
	}

	/// <summary>
	/// 終了チェック
	/// </summary>
	void EndCheck()
	{
		if (!IsActive)
		{
			return;
		}

		// 再生中のパーティクルがあるかのチェック
		for (int i = 0; i < Effect.ParticleSystems.Length; i++)
		{
			if (Effect.ParticleSystems[i].isPlaying || Effect.ParticleSystems[i].isPaused)
			{
				return;
			}
		}

		End();
	}

	/// <summary>
	/// 外部的原因でエフェクトが非表示になっていないかのチェック
	/// </summary>
	void OutsideCheck()
	{
		OutsideCheckTimeCount += Effect.TimeGroup.HasValue ? DRTime.deltaTime[(int)Effect.TimeGroup.Value] : Time.deltaTime;
		if (OutsideCheckTimeCount < OutsideCheckWaitTime)
		{
			return;
		}
		OutsideCheckTimeCount = 0f;

		// 位置がズレていたら、復帰確認
		Vector3 nowPosition = Effect.MyTransform.parent.localPosition;
		// This is a signed sum of the per-axis differences, and any nonzero sum resets the stall
		// count for this check.
		float posGap = (nowPosition.x - LastPosition.x + nowPosition.y - LastPosition.y + nowPosition.z - LastPosition.z);
		if (Mathf.Abs(posGap) > 0)
		{
			StopCount = 0;
			LastPosition = nowPosition;
			return;
		}

		bool stopCheck = true;
		for (int i = 0; i < LastEffectTime.Length; i++)
		{
			// Only systems that are actively playing take part in the progress test.
			if (!Effect.ParticleSystems[i].isPlaying || Effect.ParticleSystems[i].isPaused || Effect.ParticleSystems[i].isStopped)
			{
				continue;
			}

			// A system counts as progressing if its time advanced since the last check or if it
			// loops. One such system is enough to clear the stall.
			if (Effect.ParticleSystems[i].time > LastEffectTime[i] || Effect.ParticleSystems[i].loop)
			{
				stopCheck = false;
				break;
			}
		}

		// 動いていない場合　
		if (stopCheck)
		{
			// Two stalled checks in a row end the effect, which is about 0.6 s of group time. With
			// no playing system, stopCheck stays true.
			StopCount++;
			if (StopCount >= StopEffectDeleteCount)
			{
				End();
				return;
			}
		}
		else
		{
			StopCount = 0;
		}

		// The times are recorded for the next check's comparison.
		for (int i = 0; i < LastEffectTime.Length; i++)
		{
			LastEffectTime[i] = Effect.ParticleSystems[i].time;
		}
	}

	void End()
	{
		Effect.Despawn();
		IsActive = false;
	}

	public void Setup(DRRecycleEffect effect)
	{
		Effect = effect;
		LastEffectTime = new float[effect.ParticleSystems.Length];
	}

	public void Play(bool isIgnoreTimeScale = false)
	{
		IsIgnoreTimeScale = isIgnoreTimeScale;
		SetPlaybackSpeed();
		IsActive = true;
		for (int i = 0; i < LastEffectTime.Length; i++)
		{
			LastEffectTime[i] = 0;
		}
		StopCount = 0;
		OutsideCheckTimeCount = 0;
		LastPosition = Effect.MyTransform.localPosition;
	}
}
