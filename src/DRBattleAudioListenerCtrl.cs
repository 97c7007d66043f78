/*
 * Hands audio listening between the battle and the UI: while this component is enabled, the shared
 * UI AudioListener is switched off, and when it is disabled, that listener is switched back on.
 * Both handlers do nothing while no UI controller instance or listener is available.
 */
using UnityEngine;

public class DRBattleAudioListenerCtrl : MonoBehaviour
{
	//--------------------------------------------------------------------------
	// 関数
	//--------------------------------------------------------------------------

	/// <summary>
	/// バトル状態に遷移したらUI用のAudioListenerを停止する。
	/// </summary>
	void OnEnable()
	{
		if (DRUIAudioListenerCtrl.Instance != null) {
			AudioListener tmpAudioListener = DRUIAudioListenerCtrl.Instance.AudioListenerData;
			if (tmpAudioListener != null) {
				tmpAudioListener.enabled = false;
			}
		}	
	}

	/// <summary>
	/// バトル状態から離れたらUI用のAudioListenerを開始する。
	/// </summary>
	void OnDisable()
	{
		if (DRUIAudioListenerCtrl.Instance != null) {
			AudioListener tmpAudioListener = DRUIAudioListenerCtrl.Instance.AudioListenerData;
			if (tmpAudioListener != null) {
				tmpAudioListener.enabled = true;
			}
		}	
	}
}
