using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The background of the common system UI: one texture for the scene's BackgroundUIType, loaded from the
/// asset bundles once the resources are downloaded, and a map that pans under a focus arrow.
/// </summary>
public class DRBackgroundUIManager : MonoBehaviour
{
	/// <summary>
	/// The texture that stands for one background type.
	/// </summary>
	[Serializable]
	public class BackgroundTextureData
	{
		public DRBackgroundUIUtility.BackgroundUIType Type;
		public string TexturePath;
	}

	public UITexture RefBackgroundTexture;
	public GameObject RefMapFocusArrowObj;
	public TweenPosition RefMoveTween;
	public DRBackgroundMapMover RefMapMover;
	public List<BackgroundTextureData> RefBackgroundTextureDataList = new List<BackgroundTextureData>();

	public bool IsTextureLoading { get; private set; }

	private bool IsLoadable;
	private DRBackgroundUIUtility.BackgroundUIType NextType = DRBackgroundUIUtility.BackgroundUIType.None;
	private DRBackgroundUIUtility.BackgroundUIType NowType = DRBackgroundUIUtility.BackgroundUIType.None;

	public void ChangeBackgroundUIType(DRBackgroundUIUtility.BackgroundUIType type)
	{
		if (type != DRBackgroundUIUtility.BackgroundUIType.None)
		{
			NextType = type;
		}
	}

	public void ChangeBackgroundUI()
	{
		// Textures come from the asset bundles, so nothing loads before the download.
		if (!IsLoadable || NextType == NowType)
		{
			return;
		}
		NowType = NextType;
		BackgroundTextureData data = RefBackgroundTextureDataList.Find(d => d.Type == NowType);
		if (data == null)
		{
			return;
		}
		IsTextureLoading = true;
		RefBackgroundTexture.material = DRAssetBundleUtility.Instance.LoadMaterial(
			DRConstant.DetailedAssetBundleType.TexBackground, data.TexturePath,
			RefBackgroundTexture, RefBackgroundTexture.material, false, OnLoadedTexture);
	}

	public void LoadBackgroundTexture()
	{
		IsLoadable = true;
		NowType = DRBackgroundUIUtility.BackgroundUIType.None;
		ChangeBackgroundUI();
	}

	public void MoveBackground(Vector3 fromPos, Vector3 toPos, GameObject receiver, string callWhenFinished)
	{
		RefMoveTween.from = fromPos;
		RefMoveTween.to = toPos;
		RefMoveTween.eventReceiver = receiver;
		RefMoveTween.callWhenFinished = callWhenFinished;
		RefMoveTween.ResetToBeginning();
		RefMoveTween.Play(true);
	}

	private void OnLoadedTexture()
	{
		IsTextureLoading = false;
	}
}
