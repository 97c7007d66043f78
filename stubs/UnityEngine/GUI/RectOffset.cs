// Part of the Unity stand-in: RectOffset, margins on four sides.
namespace UnityEngine
{
	/// <summary>Margins on the left, right, top and bottom.</summary>
	public class RectOffset
	{
		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }

		public override string ToString() { return string.Format("RectOffset (l:{0} r:{1} t:{2} b:{3})", left, right, top, bottom); }
	}
}
