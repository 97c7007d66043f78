/*
 * Scene-level access point that exposes the model through the static Inst and forwards achievement
 * unlocks and sign-in requests to it.
 */
using UnityEngine;

public class DRGpgsUtility : MonoBehaviour
{
    public DRGpgsModel		RefGpgsModel;

    public static DRGpgsUtility Inst { get; protected set; }
        
    void Awake()
    {
    }

	void Start()
	{
		// Inst is set here rather than in Awake, so it can still be null for code that runs before
		// this Start.
		Inst = this;
	}
	
	public void UnlockAchievement(DRConstant.GpgsAchievementId achievementId)
	{
		RefGpgsModel.callBackUnlockAchievement(achievementId);
	}

    public void ShowSigninButton()
    {
        RefGpgsModel.callBackShowSigninButton();
    }

	public void SetActive(bool isActive)
	{
		this.gameObject.SetActive(isActive);
	}
}
