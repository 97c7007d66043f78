/*
 * Fits a fixed 640x960 design area into the current screen. A static constructor computes a
 * uniform scale and a centering offset once, and exposes them as a translate-and-scale matrix.
 * GetTouchPosition applies the inverse of that transform to map pointer positions back into design
 * coordinates.
 */
using UnityEngine;

namespace GARVONO
{
	public class EvranexUIScale
	{
		private static Matrix4x4 m_sGUIMatrix;

		private static float aspect_rate;
		private static float aspect_inverseRate;
		private static float aspect_addX;
		private static float aspect_addY;
		private static float aspect_rawX;
		private static float aspect_rawY;
	
		/// <summary>
		/// The layout targets a 640x960 portrait design. When height/width is below 1.5 the values
		/// are fitted to height; otherwise they are fitted to width.
		/// Example: 1080x1920 gives scale 1.6875, height 1620 and a Y offset of 150.
		/// </summary>
		static EvranexUIScale ()
		{
			// Screen size is read only when the class is first used, so later resolution changes
			// are not reflected in any of the stored values.
			float screen_width = Screen.width;
			float screen_height = Screen.height;
			// Below ratio 1.5 the screen is wider than the design, so the area is centred
			// horizontally. Example: 1920x1080 gives width 720, X offset 600 and scale 1.125.
			if (1.5 > (screen_height / screen_width)) {
				float width = screen_height * 640.0f / 960.0f;
				float addX = (screen_width - width) / 2.0f;
				m_sGUIMatrix = Matrix4x4.TRS (new Vector3 (addX, 0.0f, 0.0f), Quaternion.identity, new Vector3 ((screen_height / 960.0f), (screen_height / 960.0f), 1.0f));
				aspect_rate = screen_height / 960.0f;
				aspect_inverseRate = 960.0f / screen_height;
				aspect_addX = addX;
				aspect_addY = 0;
				aspect_rawX = width;
				aspect_rawY = screen_height;
			} else {

			float height = screen_width * 960.0f / 640.0f;
			float addY = (screen_height - height) / 2.0f;
			m_sGUIMatrix = Matrix4x4.TRS (new Vector3 (0.0f, addY, 0.0f), Quaternion.identity, new Vector3 ((screen_width / 640.0f), (screen_width / 640.0f), 1.0f));
			aspect_rate = screen_width / 640.0f;
			aspect_inverseRate = 640.0f / screen_width;
			aspect_addX = 0;
			aspect_addY = addY;
			aspect_rawX = screen_width;
			aspect_rawY = height;
			}
		}

		public static Vector2 Origin {
			get {
				return new Vector2 (0, 0);
			}
		}

		public static Vector2 GetTouchPosition ()
		{
			Vector2 pos;
			pos = new Vector2 ();
			pos.x = Input.mousePosition.x;
			// Mouse Y counts up from the bottom, so it is flipped to count from the top before the
			// offset is removed and the inverse scale applied. Example: on 1080x1920, (540, 960)
			// maps to (320, 480), the design centre.
			pos.y = Screen.height - Input.mousePosition.y;
			pos.x = (pos.x - aspect_addX) * aspect_inverseRate;
			pos.y = (pos.y - aspect_addY) * aspect_inverseRate;
			return pos;
		}

		public static Matrix4x4 matrix {
			get { return m_sGUIMatrix; }
		}

	}
}
