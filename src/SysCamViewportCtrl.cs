/*
 * Letterboxes the attached camera so a targetWidth by targetHeight layout keeps its aspect. It
 * scales and centres viewportRect along whichever axis has spare screen.
 */
using UnityEngine;

public class SysCamViewportCtrl : MonoBehaviour {
	
	public float targetHeight = 960;
	public float targetWidth = 640;
	public Rect viewportRect = new Rect(0,0,1,1);

	void Awake()
	{
		ViewportSetting ();
	}
	//-----------------------------------------------------------------------
	// viewport設定
	//-----------------------------------------------------------------------
	public void ViewportSetting()
	{
		// screen.widthとscreen.heightの辺を長方形と見立てて、面積を比較する
		float Sa = Screen.width*targetHeight;
		float Sb = Screen.height*targetWidth;
		
		if (Sa <= 0 || Sb <= 0)
			return;

		// 比率算出 viewport向きが違うのに注意
		Rect r = camera.rect;
		// Example: a 640x1136 screen with a 640x960 target gives Sa 614400 and Sb 727040, ratio
		// about 0.845, so height shrinks to 0.845 and y moves up by about 0.077.
		if (Sa < Sb) {							// Sa < Sb なら左右に黒帯が出る => 上下調整
			float ratio = Sa/Sb;
			float pos   = (1-ratio)/2;
			r.x = viewportRect.x;
			r.y = viewportRect.y*ratio+pos;
			r.width = viewportRect.width;
			r.height = viewportRect.height*ratio;
		}
		else {									// Sa >= Sbだと上下に黒帯が出る => 左右調整
			// Sb/Sa => 画面横幅
			float ratio = Sb/Sa;
			float pos   = (1-ratio)/2;
			r.x = viewportRect.x*ratio+pos;
			r.y = viewportRect.y;
			r.width = viewportRect.width*ratio;
			r.height = viewportRect.height;

		}

		// 設定セットーーー！
		camera.rect=r;
	}
	
	public void Setting(float height, float width)
	{
		targetHeight = height;
		targetWidth = width;
		ViewportSetting ();
	}
}
