/*
 * Drives per-player face-icon effects. Each frame it runs the handler for the phase set by
 * SetPhase, then redraws every player's active-time gauge. The effect lists are indexed in the
 * order of DRPlayerManager's RefPlayerCtrls, so they need an entry per player, and at least six
 * for the next-wave loops. The selectable tween is rewound in the next-wave and active phases and
 * played in the wait phase, and its alpha also drives the fall-gauge sprites. Each gauge is split
 * into a filled part, an emptied part and, during recovery, a recover sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerFaceIconCtrl : MonoBehaviour
{
	public enum PhaseType
	{
		NextWavePhase = 0,
		ActivePhase = 1,
		WaitPhase = 2,
		None = 3
	}

	private const float TexSize = 100f;

	private const float OffsetY = -50f;

	private const float ActiveScale = 1.1f;

	private const float ActiveOffsetY = -5.000001f;

	private const float FALLGAUGEMAXALPHA_RATE = 0.7529412f;

	public List<GameObject> RefSelectableEffectObj;

	public TweenAlphaCC2 RefSelectableEffectTween;

	public List<TweenAlphaCC2> RefActivePlayerEffectTween;

	public List<UITexture> RefSelectableEffectTexture;

	public List<UISprite> RefUnSelectableEffectSprite;

	public List<UISprite> RefRecoverEffectSprite;

	public List<UISprite> RefFallGaugeEffectSprite;

	/// <summary>
	/// Starts at NextWavePhase, the enum's first value. With None no phase handler runs, but the
	/// gauges still update.
	/// </summary>
	private PhaseType Type;

	private void Update()
	{
		switch (Type)
		{
		case PhaseType.NextWavePhase:
			NextWaveCtrl();
			break;
		case PhaseType.ActivePhase:
			ActiveCtrl();
			break;
		case PhaseType.WaitPhase:
			WaitCtrl();
			break;
		}
		SetUIPlayerActiveGauge();
	}

	private void OnFinishScene()
	{
		Type = PhaseType.NextWavePhase;
	}

	private void NextWaveCtrl()
	{
		if (RefSelectableEffectTween.enabled)
		{
			RefSelectableEffectTween.ResetToBeginning();
			RefSelectableEffectTween.Play(false);
			RefSelectableEffectTween.enabled = false;
			// Stopping the tween also sets the fall-gauge sprites to the rate minus the tween's
			// end alpha.
			SetFallGaugeEffectSpriteAlpha(RefSelectableEffectTween.to, RefSelectableEffectTween.to);
		}
		// In the Technical routine only the selectable textures are hidden; the unselectable and
		// recover sprites keep their state.
		if (DRPhaseManager.Inst.QuestData.RoutineType == DRData.EQuestRoutineType.Technical)
		{
			for (int i = 0; i < 6; i++)
			{
				SetTexActive(RefSelectableEffectTexture[i], false);
			}
			SetUIActivePlayerOnly(true);
			return;
		}
		for (int j = 0; j < 6; j++)
		{
			SetTexActive(RefSelectableEffectTexture[j], false);
			SetSpriteActive(RefUnSelectableEffectSprite[j], false);
			SetSpriteActive(RefRecoverEffectSprite[j], false);
		}
		SetUIActivePlayerOnly(true);
	}

	private void ActiveCtrl()
	{
		if (RefSelectableEffectTween.enabled)
		{
			RefSelectableEffectTween.ResetToBeginning();
			RefSelectableEffectTween.Play(false);
			RefSelectableEffectTween.enabled = false;
		}
		SetUIActivePlayerOnly(false);
		SetFallGaugeEffectSpriteAlpha(RefSelectableEffectTween.alpha, RefSelectableEffectTween.to);
	}

	private void WaitCtrl()
	{
		if (!RefSelectableEffectTween.enabled)
		{
			RefSelectableEffectTween.enabled = true;
			RefSelectableEffectTween.ResetToBeginning();
			// Started only once on entering the wait phase, since later frames see it enabled.
			RefSelectableEffectTween.Play(true);
		}
		SetUIActivePlayerOnly(true);
		SetFallGaugeEffectSpriteAlpha(RefSelectableEffectTween.alpha, RefSelectableEffectTween.to);
	}

	/// <summary>
	/// The active player's tween is started only if it is not already running. Other players'
	/// running tweens are rewound and stopped, and the fall-gauge alpha is reset. When
	/// isForcedDisable is true, the active tween's enabled flag is set false before it is rewound
	/// and played.
	/// </summary>
	private void SetUIActivePlayerOnly(bool isForcedDisable = false)
	{
		DRPlayerManager pManager = DRPlayerManager.Inst;
		if (pManager == null)
		{
			return;
		}
		int index = 0;
		foreach (DRPlayerCtrl player in pManager.RefPlayerCtrls)
		{
			if (player == pManager.ActivePlayerCtrl)
			{
				if (!RefActivePlayerEffectTween[index].enabled)
				{
					RefActivePlayerEffectTween[index].enabled = ((!isForcedDisable) ? true : false);
					RefActivePlayerEffectTween[index].ResetToBeginning();
					RefActivePlayerEffectTween[index].Play(true);
				}
			}
			else if (RefActivePlayerEffectTween[index].enabled)
			{
				RefActivePlayerEffectTween[index].ResetToBeginning();
				RefActivePlayerEffectTween[index].Play(false);
				RefActivePlayerEffectTween[index].enabled = false;
				SetFallGaugeEffectSpriteAlpha(RefSelectableEffectTween.to, RefSelectableEffectTween.to);
			}
			index++;
		}
	}

	private void SetTexActive(UITexture Tex, bool isActive)
	{
		if (Tex.gameObject.activeSelf != isActive)
		{
			Tex.gameObject.SetActive(isActive);
		}
	}

	private void SetSpriteActive(UISprite Spr, bool isActive)
	{
		if (Spr.gameObject.activeSelf != isActive)
		{
			Spr.gameObject.SetActive(isActive);
		}
	}

	private void CalcActiveGaugeScale(int idx, float scale, bool isActivePlayer, bool isRecoverState = false)
	{
		UITexture texture = RefSelectableEffectTexture[idx];
		if (isRecoverState)
		{
			SetTexActive(texture, false);
			return;
		}
		// Hidden for an empty gauge (scale at or below 0.0001), during recovery, and for everyone
		// except the active player in the active phase.
		if (TexSize * scale <= 0.01f)
		{
			SetTexActive(texture, false);
			return;
		}
		if (Type == PhaseType.ActivePhase && !isActivePlayer)
		{
			SetTexActive(texture, false);
			return;
		}
		SetTexActive(texture, true);
		float size;
		Vector3 pos;
		// The active player's 110 and -55 equal TexSize and OffsetY times ActiveScale.
		if (isActivePlayer)
		{
			size = 110f;
			pos = new Vector3(0f, -55f, 0f);
		}
		else
		{
			size = 100f;
			pos = new Vector3(0f, -50f, 0f);
		}
		texture.fillAmount = scale;
		texture.height = (int)size;
		texture.width = (int)size;
		texture.transform.localPosition = pos;
	}

	private void CalcLostGaugeScale(int idx, float scale, bool isActivePlayer, bool isRecoverState = false)
	{
		UISprite sprite = RefUnSelectableEffectSprite[idx];
		if (isRecoverState)
		{
			SetSpriteActive(sprite, false);
			return;
		}
		// The emptied part is the remainder: a gauge of 0.3 fills 0.7 here, drawn on the opposite
		// side (+50 or +55) from the filled part.
		scale = 1f - scale;
		if (TexSize * scale <= 0.01f)
		{
			SetSpriteActive(sprite, false);
			return;
		}
		SetSpriteActive(sprite, true);
		float size;
		Vector3 pos;
		if (isActivePlayer)
		{
			size = 110f;
			pos = new Vector3(0f, 55f, 0f);
		}
		else
		{
			size = 100f;
			pos = new Vector3(0f, 50f, 0f);
		}
		sprite.fillAmount = scale;
		sprite.height = (int)size;
		sprite.width = (int)size;
		sprite.transform.localPosition = pos;
	}

	private void CalcRecoverGaugeScale(int idx, float scale, bool isActivePlayer, bool isRecoverState = false)
	{
		UISprite sprite = RefRecoverEffectSprite[idx];
		// Shown only in the recovery state, and only while more than 0.01 remains to fill.
		if (1f - scale <= 0.01f || !isRecoverState)
		{
			SetSpriteActive(sprite, false);
			return;
		}
		SetSpriteActive(sprite, true);
		sprite.fillAmount = 1f - scale;
	}

	private void SetActiveGaugeScale(int idx, float scale, bool isActivePlayer, bool isRecoverState = false)
	{
		CalcActiveGaugeScale(idx, scale, isActivePlayer, isRecoverState);
		CalcLostGaugeScale(idx, scale, isActivePlayer, isRecoverState);
		CalcRecoverGaugeScale(idx, scale, isActivePlayer, isRecoverState);
	}

	private void SetUIPlayerActiveGauge()
	{
		DRPlayerManager pManager = DRPlayerManager.Inst;
		if (pManager == null)
		{
			return;
		}
		int index = 0;
		foreach (DRPlayerCtrl player in pManager.RefPlayerCtrls)
		{
			bool isActivePlayer = false;
			if (player == pManager.ActivePlayerCtrl)
			{
				isActivePlayer = true;
			}
			// A player counts as recovering when its recovery state is Progress.
			SetActiveGaugeScale(index, player.ActiveTimeGauge, isActivePlayer, player.ActiveTimeRecoverState == DRPlayerCtrl.EActiveTimerRecoverState.Progress);
			index++;
		}
	}

	public void SetPhase(PhaseType type)
	{
		Type = type;
	}

	public void SetFallGaugeEffectSpriteAlpha(float alpha, float toAlpha)
	{
		// The toAlpha terms cancel, so the result is FALLGAUGEMAXALPHA_RATE minus alpha; as the
		// selectable tween's alpha rises, the fall-gauge sprites fade.
		float fallGaugeAlpha = toAlpha - alpha + (FALLGAUGEMAXALPHA_RATE - toAlpha);
		for (int i = 0; i < RefFallGaugeEffectSprite.Count; i++)
		{
			RefFallGaugeEffectSprite[i].alpha = fallGaugeAlpha;
		}
	}
}
