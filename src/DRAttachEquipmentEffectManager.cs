/*
 * Plays a three-stage animation that carries an equipment icon onto the unit's equipped slot.
 * StartAttachEffect copies the icon, keeps the calling manager and starts the move tween.
 * OnFinishedMove fades the spread effect in and names OnFinishedScaleEffectTweenAlpha as the
 * fade's finish callback. That callback has the manager refresh its equipped panel, then fades the
 * effect out while scaling it. StartAttachEffect has to run first, because the last stage calls
 * the manager it stores.
 */
using UnityEngine;

/// ====================================
/// <summary>
/// 装備効果演出.
/// </summary>
/// ====================================
public class DRAttachEquipmentEffectManager : MonoBehaviour
{
	/// <summary>
	/// 装備アイコンテクスチャ.
	/// </summary>
	public UITexture			RefEquipmentIconTexture;

	/// <summary>
	/// 移動Tween.
	/// </summary>
	public TweenPosition		RefEffectTweenPosition;

	/// <summary>
	/// 拡散エフェクト.
	/// </summary>
	public Transform			RefScaleEffectTransform;

	/// <summary>
	/// アルファTween.
	/// </summary>
	public TweenAlpha			RefScaleEffectTweenAlpha;

	/// <summary>
	/// スケールTween.
	/// </summary>
	public TweenScale			RefScaleEffectTweenScale;

	/// <summary>
	/// 有効になるアルファTweenの時間.
	/// </summary>
	public float				RefEnableTweenAlphaDuration;

	/// <summary>
	/// 無効になるアルファTweenの時間.
	/// </summary>
	public float				RefDisableTweenAlphaDuration;

	/// <summary>
	/// 装備管理用マネージャ.
	/// </summary>
	private DRAttachEquipmentManager	AttachEquipmentManager;

	/// <summary>
	/// シーン開始処理.
	/// </summary>
	private void OnStartScene()
	{
		// The icon stays hidden until StartAttachEffect shows it.
		RefEquipmentIconTexture.gameObject.SetActive(false);
	}

	/// <summary>
	/// シーン終了処理.
	/// </summary>
	private void OnFinishScene()
	{
		// Stops every part of the effect, so a run left unfinished does not carry into the next
		// scene.
		RefEquipmentIconTexture.gameObject.SetActive(false);
		RefEffectTweenPosition.enabled = false;
		RefScaleEffectTransform.gameObject.SetActive(false);
		RefScaleEffectTweenAlpha.enabled = false;
		RefScaleEffectTweenScale.enabled = false;
	}

	/// <summary>
	/// 移動演出開始.
	/// </summary>
	/// <param name="iconTexture">装備アイコンテクスチャ.</param>
	/// <param name="manager">装備管理用マネージャ.</param>
	public void StartAttachEffect(UITexture iconTexture, DRAttachEquipmentManager manager)
	{
		// Only the texture is copied, so the caller's own icon widget is left as it is.
		RefEquipmentIconTexture.mainTexture		= iconTexture.mainTexture;
		RefEquipmentIconTexture.gameObject.SetActive(true);

		// Puts the spread effect back at a fixed starting scale before each run.
		RefScaleEffectTransform.localScale = new Vector3(98f, 98f, 1f);

		// The end-of-fade callback needs this reference, so it must be set before the chain
		// reaches that stage.
		AttachEquipmentManager			= manager;

		RefEffectTweenPosition.ResetToBeginning();
		RefEffectTweenPosition.Play(true);
	}

	/// <summary>
	/// 移動演出終了.
	/// </summary>
	public void OnFinishedMove()
	{
		SysGame.Sound.PlaySE( "SE_Cmn_Compose_Equip" );
		// The spread effect is activated here, not in StartAttachEffect, so it only appears once
		// the icon has arrived.
		RefScaleEffectTransform.gameObject.SetActive(true);

		RefScaleEffectTweenAlpha.duration			= RefEnableTweenAlphaDuration;
		RefScaleEffectTweenAlpha.from				= 0f;
		RefScaleEffectTweenAlpha.to					= 1f;
		RefScaleEffectTweenAlpha.eventReceiver		= gameObject;
		// The tween calls this method by name on the receiver set above when the fade-in ends.
		RefScaleEffectTweenAlpha.callWhenFinished	= "OnFinishedScaleEffectTweenAlpha";

		RefScaleEffectTweenAlpha.ResetToBeginning();
		RefScaleEffectTweenAlpha.Play(true);
	}

	/// <summary>
	/// 影がでる演出が終了したとき.
	/// </summary>
	public void OnFinishedScaleEffectTweenAlpha()
	{
		// The equipped panel is refreshed only now, as the effect reaches full alpha, not when the
		// move starts.
		AttachEquipmentManager.RefreshAttachedEquipmentData();
		RefEquipmentIconTexture.gameObject.SetActive(false);

		RefScaleEffectTweenAlpha.duration			= RefDisableTweenAlphaDuration;
		RefScaleEffectTweenAlpha.from				= 1f;
		RefScaleEffectTweenAlpha.to					= 0f;
		RefScaleEffectTweenAlpha.eventReceiver		= gameObject;
		// Clears the callback set for the fade-in. Without this, the end of the fade-out would
		// call this method again and restart the fade in a loop.
		RefScaleEffectTweenAlpha.callWhenFinished	= string.Empty;

		RefScaleEffectTweenAlpha.ResetToBeginning();
		RefScaleEffectTweenAlpha.Play(true);

		// The scale tween runs alongside the fade-out.
		RefScaleEffectTweenScale.ResetToBeginning();
		RefScaleEffectTweenScale.Play(true);
	}
}
