// Part of the NGUI stand-in: the base of every widget, keeping colour, alpha, size, depth and pivot.
using UnityEngine;

/// <summary>
/// A rectangle on a panel with a colour, a size, a depth and a pivot. Nothing is drawn.
/// </summary>
public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		Left,
		Center,
		Right,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	/// <summary>
	/// The alpha of the colour.
	/// </summary>
	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	/// <summary>
	/// Which point of the rectangle sits on the transform's position.
	/// </summary>
	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public virtual int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(value, 2); }
	}

	public virtual int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(value, 2); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public void SetDimensions (int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>
	/// The four corners in the widget's own space, from its size and pivot.
	/// </summary>
	internal Vector3[] localCorners
	{
		get
		{
			float x0 = mPivot == Pivot.Left ? 0f : mPivot == Pivot.Right ? -mWidth : -mWidth * 0.5f;
			float y0 = -mHeight * 0.5f;
			float x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	/// <summary>
	/// Sets the size to the natural size of the content; see the widget types.
	/// </summary>
	public virtual void MakePixelPerfect () { }
}
