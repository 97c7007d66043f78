/*
 * Shows the main party's first unit on the home screen, or a placeholder when that slot is empty,
 * and opens the unit detail scene on click. The unit texture is laid out small while its asset
 * bundle loads and is enlarged once OnLoadedAssetBundle runs.
 */
using UnityEngine;

public class DRHomeFocusUnitData : MonoBehaviour
{
	public UISprite UnitElementSprite;

	public UILabel UnitLevelLabel;

	public UILabel UnitNameLabel;

	public UITexture UnitTexture;

	public TweenAlpha UnitTextureTweenAlpha;

	public GameObject NoPartyUnitDataObj;

	private DRData.DRDataPlayerUnitInstance UnitData;

	private static DRHomeFocusUnitData Instance;

	private DRSupportUnitPopUp SupportUnitPopUp;

	private void Update()
	{
		UnitTexture.MakePixelPerfect();
	}

	private void OnStartScene()
	{
		// Only index 0 of the main party is shown; a null entry there selects the placeholder.
		UnitData = DRData.DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList[0];
		ChangeUnitData();
	}

	public void OnFocusUnitClick()
	{
		if (UnitData != null)
		{
			DRCommonUIUtility.ChangeUnitDetailScene("HomeScene", UnitData);
		}
	}

	private void OnLoadedAssetBundle()
	{
		if (!(UnitTexture == null))
		{
			// The widget is disabled and re-enabled before it is moved down and enlarged from 128
			// to 512.
			UnitTexture.enabled = false;
			UnitTexture.enabled = true;
			UnitTexture.gameObject.transform.localPosition = new Vector3(-88f, -90f, 0f);
			UnitTexture.SetDimensions(512, 512);
		}
	}

	private void ChangeUnitData()
	{
		if (UnitData == null)
		{
			UnitElementSprite.gameObject.SetActive(false);
			UnitNameLabel.gameObject.SetActive(false);
			UnitLevelLabel.gameObject.SetActive(false);
			UnitTexture.gameObject.SetActive(false);
			NoPartyUnitDataObj.SetActive(true);
		}
		else
		{
			UnitElementSprite.gameObject.SetActive(true);
			UnitNameLabel.gameObject.SetActive(true);
			UnitLevelLabel.gameObject.SetActive(true);
			UnitTexture.gameObject.SetActive(true);
			NoPartyUnitDataObj.SetActive(false);
			UnitElementSprite.spriteName = DRCommonUIUtility.GetElementSpriteName(UnitData.Element);
			UnitLevelLabel.text = Localization.Format("Common_Now_Level", UnitData.Level);
			UnitNameLabel.text = UnitData.Name;
			// Loading layout is 128x128 at y 30; OnLoadedAssetBundle replaces it with 512x512 at y
			// -90.
			UnitTexture.gameObject.transform.localPosition = new Vector3(-88f, 30f, 0f);
			UnitTexture.SetDimensions(128, 128);
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFull, UnitData.PlayerUnitBase, UnitTexture, OnLoadedAssetBundle);
		}
	}
}
