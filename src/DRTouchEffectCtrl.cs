/*
 * Spawns a tap effect at each short-tap position while this component is enabled. It subscribes to
 * the gesture event on enable and unsubscribes on disable, so no handler stays attached after
 * disabling. Each effect is parented under this object, flattened to local z 0, and removed after
 * one second.
 */
using UnityEngine;

public class DRTouchEffectCtrl : MonoBehaviour {

	public Camera RefCamera;
	public GameObject RefPrefTapEffect;

	void OnEnable() {
		// タップしたときに呼ばれるコールバック
		Gesture.onShortTapE += OnShortTap;
	}

	void OnDisable() {
		Gesture.onShortTapE -= OnShortTap;
	}

	/// <summary>
	/// タップしたときのエフェクトを表示するコールバック
	/// 指定した座標にエフェクト用のオブジェクトを生成する
	/// </summary>
	/// <param name="pos">タップしたときの座標</param>
	private void OnShortTap(Vector2 pos)
	{
		// オブジェクトを生成
		GameObject tmpTapEffect = DRUtility.Instantiate(RefPrefTapEffect, this.gameObject.transform);
		// 座標をスクリーンからワールドに変換
		Vector3 tmpPos = new Vector3(pos.x, pos.y, 0f);
		tmpPos.z = tmpPos.y;
		Vector3 targetPos = RefCamera.ScreenToWorldPoint(tmpPos);
		// エフェクトオブジェクトの座標を設定
		Transform tmpTransform = tmpTapEffect.transform;
		tmpTransform.position = targetPos;
		tmpTransform.localPosition = new Vector3(tmpTransform.localPosition.x , tmpTransform.localPosition.y, 0f);

		// エフェクトを破棄
		DRAutoDestructComp comp = tmpTapEffect.AddComponent<DRAutoDestructComp>();
		comp.LifeTime = 1f;
		comp.IgnoreTimeScale = true;
	}
}
