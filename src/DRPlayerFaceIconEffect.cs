/*
 * Controls one selectable effect object and the UITexture under it, retrying the lookup each frame
 * until a texture is found, and sets that texture's scale and alpha.
 */
using UnityEngine;

public class DRPlayerFaceIconEffect : MonoBehaviour
{
	public GameObject RefSelectableEffectObj;

	private UITexture Tex;

	private void Awake()
	{
		Tex = RefSelectableEffectObj.GetComponentInChildren<UITexture>();
	}

	private void Update()
	{
		if (Tex == null)
		{
			Tex = RefSelectableEffectObj.GetComponentInChildren<UITexture>();
		}
	}

	public void SwitchSelectableEffectEnable(bool enable)
	{
		if (!(RefSelectableEffectObj == null))
		{
			RefSelectableEffectObj.SetActive(enable);
			// Enabling starts the effect fully transparent.
			if (enable)
			{
				ResetAddBlendEffectAlpha();
			}
		}
	}

	public void SetTextureScale(float scale)
	{
		if (Tex)
		{
			scale = ((scale < 0.01f) ? 0.01f : scale);
			// Width stays 125 while height follows scale, floored at 0.01: a scale of 0.5 gives
			// 125 by 62.5.
			Tex.transform.localScale = new Vector3(125f, 125f * scale, 1f);
		}
	}

	public void ResetAddBlendEffectAlpha()
	{
		if (Tex)
		{
			Tex.color = new Color(Tex.color.r, Tex.color.g, Tex.color.b, 0f);
		}
	}

	public void SetAddBlendEffectAlpha(float alpha)
	{
		if (Tex)
		{
			Tex.color = new Color(Tex.color.r, Tex.color.g, Tex.color.b, alpha);
		}
	}
}
