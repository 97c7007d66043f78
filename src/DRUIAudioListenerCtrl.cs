/*
 * Exposes the AudioListener on its own object through a static Instance, so that other components,
 * such as the battle listener controller, can switch it. The most recently awoken instance wins.
 * The listener is looked up and switched on in Start, so AudioListenerData is null before then.
 */
using UnityEngine;

public class DRUIAudioListenerCtrl : MonoBehaviour {

	//--------------------------------------------------------------------------
	// プロパティ
	//--------------------------------------------------------------------------

	/// <summary>
	/// UI用AudioListenerコンポーネント取得
	/// </summary>
	public AudioListener AudioListenerData{
		get;
		private set;
	}

	/// <summary>
	/// インスタンス
	/// </summary>
	public static DRUIAudioListenerCtrl Instance{
		get;
		private set;
	}

	//--------------------------------------------------------------------------
	// 関数
	//--------------------------------------------------------------------------

	/// <summary>
	/// Awake
	/// </summary>
	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// Start
	/// </summary>
	void Start () {
		AudioListenerData = this.gameObject.GetComponent<AudioListener>();

		if (this.AudioListenerData != null) {
			this.AudioListenerData.enabled = true;
		}
	}

	/// <summary>
	/// Update
	/// </summary>
	void Update () {
	
	}

	void OnEnable()
	{
	}
}
