// Part of the NGUI stand-in: a widget showing a whole texture, keeping texture, material and UV rectangle.
using UnityEngine;

/// <summary>
/// A widget showing a texture. Nothing is drawn.
/// </summary>
public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMaterial;
	[SerializeField] Shader mShader;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	[SerializeField] float mFillAmount = 1f;

	public Texture mainTexture
	{
		get { return mTexture != null ? mTexture : mMaterial != null ? mMaterial.mainTexture : null; }
		set { mTexture = value; }
	}

	public Material material
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	public Shader shader
	{
		get { return mShader != null ? mShader : mMaterial != null ? mMaterial.shader : null; }
		set { mShader = value; }
	}

	/// <summary>
	/// The part of the texture shown, in UV units.
	/// </summary>
	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Marks the widget for a redraw; nothing is drawn here.
	/// </summary>
	public void SetDirty () { }

	/// <summary>
	/// Takes the texture's own size.
	/// </summary>
	public override void MakePixelPerfect ()
	{
		Texture tex = mainTexture;
		if (tex == null) return;
		width = Mathf.RoundToInt(tex.width * mRect.width);
		height = Mathf.RoundToInt(tex.height * mRect.height);
	}
}
