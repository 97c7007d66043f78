/*
 * On Start, either removes itself when UseBackground is off, or spawns the RefBackgroundAndroid
 * prefab under this object and sizes its camera, viewport, background texture and mask to the
 * current screen.
 */
using UnityEngine;


public class SysBackground : MonoBehaviour {

	public bool UseBackground;

	public GameObject RefBackgroundIOS;
	public GameObject RefBackgroundAndroid;

	#region　=============================　メンバ関数　===========================
	
	//-----------------------------------------------------------------------
	// Start
	//-----------------------------------------------------------------------
	void Start () {

		if (!UseBackground) {
			RemoveBackgroundComponent ();
			return;
		}

		// 背景画像生成するよ！
		Debug.Log ("SysBackground UNITY_ANDROID && !UNITY_EDITOR UseBackground: "+UseBackground);
		RefBackgroundIOS = null;

		GameObject backgroundObj = (GameObject)GameObject.Instantiate (RefBackgroundAndroid);
		backgroundObj.name = "_SysBackground";
		backgroundObj.transform.parent = transform;


		
		int t_height = Screen.height;
		int t_width = Screen.width;
		
		Camera backgroundCamera = backgroundObj.GetComponent<Camera>();
		// Integer half of the screen height makes one world unit one pixel; for example, a
		// 1920-pixel-tall screen gives size 960.
		backgroundCamera.orthographicSize = t_height/2;
		

		SysCamViewportCtrl t_SysCamViewportCtrl = backgroundObj.GetComponent<SysCamViewportCtrl> ();
		// Passing the screen's own size makes SysCamViewportCtrl's two compared areas equal, so
		// the viewport stays the full 0..1 rect.
		t_SysCamViewportCtrl.Setting (t_height,t_width);

		Transform t_BackTrans = backgroundObj.transform.FindChild ("Background");
		UITexture t_BackTex = t_BackTrans.GetComponentInChildren<UITexture> ();
		// 背景を伸ばす
		t_BackTex.height = t_height;
		t_BackTex.width = t_width;

		Transform t_MaskTrans = backgroundObj.transform.FindChild ("TemporaryMask");
		UITexture t_MaskTex = t_MaskTrans.GetComponentInChildren<UITexture> ();
		t_MaskTex.height = (int)backgroundObj.camera.pixelHeight;
		// The mask keeps a 2:3 shape derived from the camera's pixel height; for example, 960 tall
		// gives 640 wide.
		t_MaskTex.width = (int)(backgroundObj.camera.pixelHeight*0.66666666f);

	}
	
	//-----------------------------------------------------------------------
	// コンポーネント除去
	//-----------------------------------------------------------------------
	void RemoveBackgroundComponent ()
	{
		
		RefBackgroundIOS = null;
		RefBackgroundAndroid = null;
		Destroy (gameObject.GetComponent<SysBackground>());
	}
	
	
	#endregion
}
