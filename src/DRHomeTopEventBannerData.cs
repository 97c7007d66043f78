/*
 * Holds one home carousel banner: the event it shows, that event's index for the page dots, and
 * the action taken on click.
 */
using UnityEngine;

public class DRHomeTopEventBannerData : MonoBehaviour
{
	public UITexture RefBannerTexture;

	private DRData.DRDataHomeEvent HomeEventData;

	private int NowIndex;

	public void SettingBannerData(DRData.DRDataHomeEvent homeEventData, int nowIndex)
	{
		NowIndex = nowIndex;
		HomeEventData = homeEventData;
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexHomeEvent, HomeEventData, RefBannerTexture);
	}

	public void OnBannerTextureClick()
	{
		UITexture texture = GetComponent<UITexture>();
		if (texture != null)
		{
			// The analytics entry includes the texture name when this object has its own
			// UITexture.
			JALMEVIOAnalytic.Log(JALMEVIOAnalytic.HOME_SCENE, "Banner", "ID : " + texture.mainTexture.name);
		}
		else
		{
			JALMEVIOAnalytic.Log(JALMEVIOAnalytic.HOME_SCENE, "Banner");
		}
		if (HomeEventData != null)
		{
			// OpenURL opens a web view and ChangeScene runs the event's scene command; any other
			// action type only logs.
			switch (HomeEventData.ActionType)
			{
			case DRData.EHomeEventActionType.OpenURL:
				DRWebViewSceneController.OpenWebViewScene(HomeEventData.URL, Localization.Get("Event_Information"));
				break;
			case DRData.EHomeEventActionType.ChangeScene:
			{
				DRCommonUIUtility.GameCommandExecuted(HomeEventData.SceneName);
				break;
			}
			}
		}
	}

	public int GetNowIndex()
	{
		return NowIndex;
	}
}
