/*
 * Controls the terms-of-use label and link. Start caches the label height and this object's
 * transform for UpdateDataDisplay. That method hides the label when both its top and bottom edges
 * lie more than 400 units from the panel clip center. OpenTermOfUse picks the page from the
 * current language.
 */
using UnityEngine;

public class DRTermsOfUseManager : MonoBehaviour {
	
	#region Exported Variables
	
	public UILabel				RefTermsOfUseLabel;
	public UIPanel				RefUIPanel;
	/// <summary>
	/// When true, UpdateDataDisplay returns at once and never changes the label's visibility.
	/// </summary>
	public bool					IsDontDisable			= false;
	public bool					IsSceneStartEnable		= true;
	
	#endregion
	

	private float				LabelHeight;
	private Transform			MyTransformData;
	
	#region Main Functions
	
	// Use this for initialization
	void Start () 
	{
		LabelHeight			= RefTermsOfUseLabel.height;
		MyTransformData		= this.gameObject.transform;
	}

	private void OnStartScene()
	{
	}

	private void OnFinishScene()
	{
		// At scene finish, the label's enabled state is set straight from IsSceneStartEnable.
		RefTermsOfUseLabel.enabled = IsSceneStartEnable;
	}
	
	private void UpdateDataDisplay()
	{
		if(IsDontDisable)
			return;

		// Example: with y 500, clip center 0 and height 200, the top edge is at 500, which is out
		// of range, and the bottom edge is at 300, which is in range, so the label is enabled.
		float uiPanelUpValue		= MyTransformData.localPosition.y - RefUIPanel.baseClipRegion.y;
		float uiPanelDownValue		= MyTransformData.localPosition.y - LabelHeight - RefUIPanel.baseClipRegion.y;
		bool isEnable				= false;
		if(uiPanelUpValue >= -400 && uiPanelUpValue <= 400 || uiPanelDownValue >= -400 && uiPanelDownValue <= 400)
		{
			isEnable				= true;
		}
		else
		{
			isEnable				= false;
		}
		RefTermsOfUseLabel.enabled	= isEnable;
	}
	
	public void OpenTermOfUse()
	{
		// The "th" language gets the Thai page, and every other language gets the English page.
		if (GARVONO.JALMEVIODataObject.CurrentLang == "th"){
			Application.OpenURL("https://www.publisher.example/th");
		} else {
			Application.OpenURL("https://www.publisher.example/en");
		}
	}
	#endregion
}
