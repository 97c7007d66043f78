/*
 * Once the scene-transition controller exists, pushes the splash scene with a dark fade and then
 * destroys its own game object.
 */
using DRData;
using static DRUtility;
using UnityEngine;

public class DRBootStartSceneLoad : MonoBehaviour
{
	void OnStartScene()
	{
		if(DRSceneTransCtrl.Inst == null)
		{
			return;
		}
		DRSceneTransCtrl.Inst.PushScene("SplashScene", DRFadeManager.FadeType.DarkFade, true, false);

		// 場合によってはScriptが重複するため、一度読んだら常に削除させる
		Destroy(this.gameObject);
	}
}
