/*
 * Shows the effect sprite only while the sprite animation is playing, checked every frame;
 * StartRarityEffect rewinds the animation.
 */
using UnityEngine;

public class DRUnitRarityEffectController : MonoBehaviour 
{
	#region Param

	public UISpriteAnimation RefSpriteAnimation;

	public UISprite RefEffectSprite;
	#endregion Param
	#region Method

	// Update is called once per frame
	void Update () 
	{
		if(RefSpriteAnimation.isPlaying == true)
		{
			RefEffectSprite.enabled = true;
		}
		else
		{
			RefEffectSprite.enabled = false;
		}
	}

	/// <summary>
	/// レアリティーエフェクト開始
	/// </summary>
	void StartRarityEffect()
	{
		RefSpriteAnimation.ResetToBeginning();
	
	}
	#endregion Method
}
