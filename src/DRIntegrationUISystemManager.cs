/*
 * Holds the six shared UI roots and switches each one on or off through its own guard method. Each
 * method acts only when the type passed matches the root it owns. It returns true after calling
 * SetActive, and false without touching anything otherwise. A caller can therefore offer one type
 * to all six methods, and for any defined type exactly one of them responds.
 */
using UnityEngine;

public class DRIntegrationUISystemManager : MonoBehaviour
{
	// 統合UIシステム
	public GameObject							RefCommonBackgroundUI = null;
	public GameObject							RefCommonFadeUI = null;
	public GameObject							RefCommonPopUpUI = null;
	public GameObject							RefCommonSharedUI = null;
	public GameObject							RefCommonSystemUI = null;
	public GameObject							RefCommonTutorialUI = null;
	

	//-----------------
	// 統合UI操作処理
	//-----------------

	
	public bool SetActiveCommonBackgroundUI(DRIntegrationUISystemUtility.CommonSystemUIType type, bool enable)
	{
		// Example: passing FadeUI here returns false at once, and only SetActiveCommonFadeUI acts
		// on it.
		if(type != DRIntegrationUISystemUtility.CommonSystemUIType.BackgroundUI)
		{
			return false;
		}
		RefCommonBackgroundUI.SetActive(enable);
		return true;
	}
	
	public bool SetActiveCommonFadeUI(DRIntegrationUISystemUtility.CommonSystemUIType type, bool enable)
	{
		if(type != DRIntegrationUISystemUtility.CommonSystemUIType.FadeUI)
		{
			return false;
		}
		RefCommonFadeUI.SetActive(enable);
		return true;
	}
	
	public bool SetActiveCommonPopUpUI(DRIntegrationUISystemUtility.CommonSystemUIType type, bool enable)
	{
		if(type != DRIntegrationUISystemUtility.CommonSystemUIType.PopUpUI)
		{
			return false;
		}
		RefCommonPopUpUI.SetActive(enable);
		return true;
	}
	
	public bool SetActiveCommonSharedUI(DRIntegrationUISystemUtility.CommonSystemUIType type, bool enable)
	{
		if(type != DRIntegrationUISystemUtility.CommonSystemUIType.SharedUI)
		{
			return false;
		}
		RefCommonSharedUI.SetActive(enable);
		return true;
	}
	
	public bool SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType type, bool enable)
	{
		if(type != DRIntegrationUISystemUtility.CommonSystemUIType.SystemUI)
		{
			return false;
		}
		RefCommonSystemUI.SetActive(enable);
		return true;
	}
	
	public bool SetActiveCommonTutorialUI(DRIntegrationUISystemUtility.CommonSystemUIType type, bool enable)
	{
		if(type != DRIntegrationUISystemUtility.CommonSystemUIType.TutorialUI)
		{
			return false;
		}
		RefCommonTutorialUI.SetActive(enable);
		return true;
	}
}
