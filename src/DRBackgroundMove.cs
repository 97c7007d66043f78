using UnityEngine;

/// <summary>
/// Moves the battle background along its depth: back by the deadline distance when the enemies
/// push the party back, forward by one wave when a wave is cleared. It turns itself off when the
/// move is done.
/// </summary>
public class DRBackgroundMove : MonoBehaviour
{
	[SerializeField] private Transform RefBgObj = null;
	[SerializeField] private float WaveClearMoveDistance = 10.0f;
	[SerializeField] private float MoveTime = 1.0f;

	private Vector3 StartPos;
	private Vector3 TargetPos;
	private float ActTime;

	public Transform GetBgObjTransform()
	{
		return RefBgObj;
	}

	/// <summary>
	/// 防衛線ダメージで背景を後ろへ下げる
	/// </summary>
	public void StartDeadLineMove(float distance)
	{
		StartMove(-distance);
	}

	/// <summary>
	/// ウェーブクリアで背景を次のウェーブまで進める
	/// </summary>
	public void StartWaveClearMove()
	{
		StartMove(-WaveClearMoveDistance);
	}

	private void StartMove(float distance)
	{
		StartPos = RefBgObj.localPosition;
		TargetPos = StartPos + new Vector3(0.0f, 0.0f, distance);
		ActTime = 0.0f;
	}

	void Update()
	{
		if (RefBgObj == null) {
			enabled = false;
			return;
		}
		ActTime += Time.deltaTime;
		float rate = (MoveTime > 0.0f) ? Mathf.Clamp01(ActTime / MoveTime) : 1.0f;
		RefBgObj.localPosition = Vector3.Lerp(StartPos, TargetPos, rate);
		if (rate >= 1.0f) {
			enabled = false;
		}
	}
}
