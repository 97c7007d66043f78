using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stacks the enemy skill name labels that are shown at the same time, so that they do not
/// overlap: each new label goes one step above the ones still shown, from a base height for
/// enemies in front or behind.
/// </summary>
public class DREnemySkillNameLabelManager
{
	private static DREnemySkillNameLabelManager _inst;
	public static DREnemySkillNameLabelManager Inst
	{
		get
		{
			if (_inst == null) {
				_inst = new DREnemySkillNameLabelManager();
			}
			return _inst;
		}
	}

	/// <summary>手前の敵のラベルの高さ</summary>
	private const float FrontPosY = 120.0f;
	/// <summary>奥の敵のラベルの高さ</summary>
	private const float BackPosY = 180.0f;
	/// <summary>ラベル1段の高さ</summary>
	private const float LabelStep = 40.0f;
	/// <summary>カウンタースキル名の2行目の分</summary>
	private const float CounterStep = 30.0f;
	/// <summary>説明文の高さ</summary>
	private const float CenterPosY = 0.0f;

	private List<GameObject> Labels = new List<GameObject>();

	public float GetLabelPosY(GameObject label, bool isFront, bool isUseCounter)
	{
		Labels.RemoveAll(obj => obj == null);
		float posY = (isFront ? FrontPosY : BackPosY) + Labels.Count * LabelStep;
		if (isUseCounter) {
			posY += CounterStep;
		}
		if (!Labels.Contains(label)) {
			Labels.Add(label);
		}
		return posY;
	}

	public float GetCenterPosition(GameObject label)
	{
		return CenterPosY;
	}

	/// <summary>
	/// 表示中のラベルを全て消す
	/// </summary>
	public void ClearAllLabel()
	{
		foreach (GameObject obj in Labels) {
			if (obj != null) {
				GameObject.Destroy(obj);
			}
		}
		Labels.Clear();
	}

	public void RemoveLabel(GameObject label)
	{
		Labels.Remove(label);
	}
}
