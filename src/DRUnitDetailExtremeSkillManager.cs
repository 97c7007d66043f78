/*
 * Opens and closes a pop-up with a unit's extreme skill image, using one button for both.
 * OnStartScene hides the window and caches the owned or pictorial book unit. On opening,
 * OnExtremeSkillButtonClick plays a scale tween and loads the texture named by the unit's
 * UtmostSkill. The tween callbacks clear IsTweenWindow, so clicks made during a tween are dropped.
 */
using UnityEngine;
using DRData;
using static DRConstant;

public class DRUnitDetailExtremeSkillManager : MonoBehaviour
{
	[SerializeField]
	GameObject RefCloseButtonObj;
	[SerializeField]
	TweenScale RefWindowTweenScale;
	[SerializeField]
	UITexture RefExtremeSkillDescriptionTexture;

	DRDataPlayerUnitInstance InstanceUnitData;
	DRDataPlayerUnitBase BaseUnitData;

	bool IsOpenWindow;
	bool IsTweenWindow;

	void OnStartScene()
	{	
		IsOpenWindow = false;
		IsTweenWindow = false; 

		RefWindowTweenScale.gameObject.SetActive(false);
		// Rewinds the tween so the first open starts from its beginning.
		RefWindowTweenScale.ResetToBeginning();
		RefCloseButtonObj.SetActive(false);
		
		InstanceUnitData = null;
		BaseUnitData = null;

		InitializePlayerUnitDetail();
		InitializePictorialBookUnitDetail();
	}

	public void OnExtremeSkillButtonClick()
	{
		if(IsTweenWindow)
		{
			return;
		}

		if(IsOpenWindow)
		{
			IsTweenWindow = true;
			DRCommonUIUtility.PlayTweenScale(RefWindowTweenScale, Vector3.one, Vector3.zero, this.gameObject, "OnFinishedWindowCloseTween");
			return;
		}

		if(!RefCloseButtonObj.activeSelf)
		{
			RefCloseButtonObj.SetActive(true);
		}

		if(!RefWindowTweenScale.gameObject.activeSelf)
		{
			RefWindowTweenScale.gameObject.SetActive(true);
		}

		IsOpenWindow = true;
		IsTweenWindow = true;
		DRCommonUIUtility.PlayTweenScale(RefWindowTweenScale, Vector3.zero, Vector3.one, this.gameObject, "OnFinishedWindowOpenTween");
		
		// The texture stays 128 by 128 while loading, and OnFinishedLoadedTexture enlarges it to
		// 598 by 340 once the asset arrives.
		RefExtremeSkillDescriptionTexture.SetDimensions(128,128);

		// The owned unit wins when both are set; with neither, no texture is requested.
		if(InstanceUnitData != null)
		{
            DRUtility.AsyncLoadAssetBundle(DetailedAssetBundleType.TexExtremeSkill, InstanceUnitData.PlayerUnitBase.UtmostSkill, RefExtremeSkillDescriptionTexture, OnFinishedLoadedTexture);
		}
		else if(BaseUnitData != null)
		{
            DRUtility.AsyncLoadAssetBundle(DetailedAssetBundleType.TexExtremeSkill, BaseUnitData.UtmostSkill, RefExtremeSkillDescriptionTexture, OnFinishedLoadedTexture);
		}
	}

	private void InitializePlayerUnitDetail()
	{
		InstanceUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
	}

	private void InitializePictorialBookUnitDetail()
	{
		BaseUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
	}

	/// <summary>
	/// ウィンドウ オープン モーション後に実行
	/// </summary>
	private void OnFinishedWindowOpenTween()
	{
		IsTweenWindow = false;
	}

	/// <summary>
	/// ウィンドウ クローズ モーション後に実行
	/// </summary>
	private void OnFinishedWindowCloseTween()
	{
		IsTweenWindow = false;
		IsOpenWindow = false;
		RefCloseButtonObj.SetActive(false);
		RefWindowTweenScale.gameObject.SetActive(false);
	}

	private void OnFinishedLoadedTexture()
	{
		RefExtremeSkillDescriptionTexture.SetDimensions(598, 340);
	}
}
