/*
 * Gives static access to the scene's DRIntegrationUISystemManager, found by GameObject name on
 * first use and then cached. It forwards a show or hide request for one shared UI type to that
 * manager.
 */
using UnityEngine;

public class DRIntegrationUISystemUtility : MonoBehaviour
{
	public enum CommonSystemUIType
	{
		BackgroundUI,
		FadeUI,
		PopUpUI,
		SharedUI,
		SystemUI,
		TutorialUI,
	}

	private static DRIntegrationUISystemManager IntegrationUISystem = null;
	private const string GameObjectName = "IntegrationUISystem";
	
	private static DRIntegrationUISystemManager IntegrationUISystemManager
	{
		get
		{
			// The lookup repeats whenever the cache compares equal to null, which in Unity
			// includes a destroyed component, so a replaced manager is found again.
			if(IntegrationUISystem == null)
			{
				GameObject GameObj = GameObject.Find(GameObjectName);
				if(GameObj != null)
				{
					IntegrationUISystem = GameObj.GetComponent<DRIntegrationUISystemManager>();
				}
			}
			if(IntegrationUISystem == null)
			{
				// Logged on every access while no manager is found. Callers then get null.
				Debug.LogWarning("IntegrationUISystemが見つかれませんでした。");
			}
			return IntegrationUISystem;
		}
	}
	
	/// <summary>
	/// The type is offered to all six setters. Each setter ignores it unless it matches, so one
	/// root changes.
	/// </summary>
	public static void SetActiveCommonSystemUI(CommonSystemUIType type, bool enable)
	{
		if(IntegrationUISystemManager == null)
		{
			return;
		}

		IntegrationUISystemManager.SetActiveCommonBackgroundUI(type, enable);


		IntegrationUISystemManager.SetActiveCommonFadeUI(type, enable);
		

		IntegrationUISystemManager.SetActiveCommonPopUpUI(type, enable);
		

		IntegrationUISystemManager.SetActiveCommonSharedUI(type, enable);
		

		IntegrationUISystemManager.SetActiveCommonSystemUI(type, enable);
		

		IntegrationUISystemManager.SetActiveCommonTutorialUI(type, enable);
	}
}
