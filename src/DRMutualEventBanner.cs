/*
 * Rotates advertisement banners taken from the shared banner list. Enabling copies the list, picks
 * a starting banner and either shows it once or swaps banners every 30 seconds; disabling stops
 * the swaps. Each swap shows a loading texture, then downloads an asset bundle and puts its main
 * asset on the texture. A click opens the URL of the banner on screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRMutualEventBanner : MonoBehaviour
{
	[SerializeField]
	UITexture RefBannerTexture;

	int NowSelectBannerIndex;
	int NextSelectBannerIndex;
	List<DRTemporaryGameData.Advertisement.Banner> BannerDataList = new List<DRTemporaryGameData.Advertisement.Banner>();

	readonly float RepeatTimer = 30;

	private void OnEnable()
	{
		BannerDataList.Clear();
		BannerDataList = new List<DRTemporaryGameData.Advertisement.Banner>(DRTemporaryGameData.Advertisement.Banners);
		NowSelectBannerIndex = 0;
		// Random.Range with int bounds excludes the maximum, so with 3 banners the start is 0, 1
		// or 2, and the order then runs on in sequence, for example 2, 0, 1.
		NextSelectBannerIndex = (BannerDataList.Count > 1) ? Random.Range(0, BannerDataList.Count) : 0;
		
		if (NextSelectBannerIndex > BannerDataList.Count - 1)
		{
			NextSelectBannerIndex = 0;
		}

		if (BannerDataList.Count > 0)
		{
			RefBannerTexture.gameObject.SetActive(true);

			if (BannerDataList.Count == 1)
			{
				ChangeBannerTexture();
			}
			else
			{
				InvokeRepeating("ChangeBannerTexture", 0, RepeatTimer);
			}
		}
		else
		{
			RefBannerTexture.gameObject.SetActive(false);
		}
	}

	private void OnDisable()
	{
		if (IsInvoking("ChangeBannerTexture"))
		{
			CancelInvoke("ChangeBannerTexture");
		}
	}

	/// <summary>
	/// バナークリック時の処理
	/// </summary>
	public void OnBannerClick()
	{
		string url = (NowSelectBannerIndex <= BannerDataList.Count - 1) ? BannerDataList[NowSelectBannerIndex].url : string.Empty;

		if (string.IsNullOrEmpty(url))
		{
			return;
		}

		Application.OpenURL(url);
	}

	void ChangeBannerTexture()
	{
		NowSelectBannerIndex = NextSelectBannerIndex;

		string path = DRResourceDownloadManager.Instance.BaseURL + BannerDataList[NowSelectBannerIndex].bannerPath;

		StopCoroutine("Download");
		RefBannerTexture.mainTexture = DRAssetBundleUtility.Instance.SelectLoadingTexture(DRConstant.DetailedAssetBundleType.TexAdBanner);
		StartCoroutine(Download(path, RefBannerTexture));

		NextSelectBannerIndex++;
		if (NextSelectBannerIndex > BannerDataList.Count - 1)
		{
			NextSelectBannerIndex = 0;
		}
	}

	System.Collections.IEnumerator Download(string loadPath, UITexture refTexture)
	{
		using (WWW www = new WWW(loadPath))
		{
			yield return www;

			if (string.IsNullOrEmpty(www.error) == false)
			{
				// On a download error the loading texture stays in place.
				yield break;
			}

			AssetBundle bundle = www.assetBundle;
			// The bundle is unloaded right after this with false, so the texture taken from it
			// stays usable.
			refTexture.mainTexture = bundle.mainAsset as Texture;

			// メモリから削除
			bundle.Unload(false);
		}
	}
}
