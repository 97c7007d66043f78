/*
 * Slides a copy of RefScrollObj across the 2D middle UI panel in three chained TweenPosition
 * phases: enter, hold for Duration, then exit. The first LatterAction call builds all three tweens
 * with delays so they run back to back. Later calls end once none of the tweens is still enabled.
 * OnDestroy removes the copy.
 */
using UnityEngine;

public class DRDecoratePlayCutIn : DRDecorateSimpleUpdate
{
	/// <summary>
	/// Values are bit flags (1 right, 2 left, 4 top, 8 bottom), and combined values add them, so
	/// TopRight is 1 + 4 = 5.
	/// </summary>
	public enum Position
	{
		Center = 0,					// 中央			:	(0, 0, 0)
		Right = 1,					// 右			:	(1, 0, 0)
		Left = 2,					// 左			:	(0, 1, 0)
		Top = 4,					// 上			:	(0, 0, 1)
		Bottom = 8,					// 下
		TopRight = 5,     // 右上		:	(1, 0, 1)
		TopLeft = 6,      // 左上		:	(0, 1, 1)
		BottomRight = 9,      // 右下
		BottomLeft = 10,       // 左下
	}

	public Position FromPosition = Position.Right;
	public Position ToPosition = Position.Left;
	public Position CenterPosition;
	public float Duration = 3f;             // 表示持続時間
	public bool EnableEasing = true;       // 自動イージング

	public GameObject RefScrollObj;

	private GameObject ScrollObj;

	private bool IsPlay;

	private TweenPosition StartTween;
	private TweenPosition MainTween;
	private TweenPosition EndTween;

	private const float StartDuration = 0.3f;   // 登場にかかる時間
	private const float EndDuration = 0.3f;   // 退出にかかる時間

	/** 位置計算 */
	private UnityEngine.Vector3 GetPosition(Position type)
	{
		// 画面中心をローカル座標の(0, 0)として計算する
		UnityEngine.Vector3 position = new UnityEngine.Vector3(0, 0, 0);

		// 縦横の初期位置
		float DefaultPositionX = 640f;
		float DefaultPositionY = 960f;

		// 右か左
		if ((type & Position.Right) == Position.Right)
		{
			// Right is tested first, so a value with both side bits set goes right; top likewise
			// wins over bottom.
			position += new UnityEngine.Vector3(DefaultPositionX, 0f, 0);
		}
		else if ((type & Position.Left) == Position.Left)
		{
			position += new UnityEngine.Vector3(-DefaultPositionX, 0f, 0);
		}

		// 下か上
		if ((type & Position.Top) == Position.Top)
		{
			position += new UnityEngine.Vector3(0, DefaultPositionY * 0.5f - 100f, 0);
		}
		else if ((type & Position.Bottom) == Position.Bottom)
		{
			// Top gives y = 480 - 100 = 380 and bottom gives y = -480 + 190 = -290, so TopRight is
			// (640, 380, 0) before the offset.
			position += new UnityEngine.Vector3(0, -DefaultPositionY * 0.5f + 190f, 0);
		}

		// Every result is shifted by this component's local position.
		UnityEngine.Vector3 localPos = transform.localPosition;
		position += localPos;

		return position;
	}

	private void InitStartTween()
	{
		StartTween = ScrollObj.AddComponent<TweenPosition>();
		StartTween.duration = StartDuration;
		StartTween.from = GetPosition(FromPosition);
		StartTween.to = GetPosition(CenterPosition);
	}

	private void InitMainTween()
	{
		MainTween = ScrollObj.AddComponent<TweenPosition>();
		// Each delay is the total length of the earlier phases; with defaults the end tween starts
		// after 3 + 0.3 = 3.3 seconds.
		MainTween.delay = StartTween.duration;
		MainTween.duration = Duration;
		MainTween.from = GetPosition(CenterPosition);
		// From and to are equal, so the hold stays still unless easing changes it.
		MainTween.to = GetPosition(CenterPosition);
	}

	private void InitEndTween()
	{

		EndTween = ScrollObj.AddComponent<TweenPosition>();
		EndTween.delay = MainTween.duration + StartTween.duration;
		EndTween.duration = EndDuration;
		EndTween.from = GetPosition(CenterPosition);
		EndTween.to = GetPosition(ToPosition);
	}

	private void Init()
	{
		ScrollObj = DRUtility.Instantiate(RefScrollObj, DRBattleUtility.Inst.Ref2DMiddleUIPanel.transform);

		InitStartTween();
		InitMainTween();
		InitEndTween();

		// StartとEndは運動しているように調整作業
		StartTween.from = StartTween.from + (StartTween.from - MainTween.from).normalized * 100f;
		EndTween.to = EndTween.to + (EndTween.to - MainTween.from).normalized * 100f;

		// イージングの要素
		if (EnableEasing == true)
		{
			// With Right to Left at Center (offset zero), the start tween runs from (740, 0) to
			// (25, 0), the hold from (25, 0) to (0, 0), and the end tween from (0, 0) to (-740,
			// 0).
			StartTween.to = MainTween.from + (StartTween.from - MainTween.from).normalized * 25f;
			MainTween.from = StartTween.to;
			MainTween.to = MainTween.from + (EndTween.to - MainTween.from).normalized * 25f;
			EndTween.from = MainTween.to;
		}

	}

	protected override void LatterAction()
	{
		if (IsPlay == true)
		{
			// 演出がすべて完了したかをチェック
			bool IsEnd = true;
			// Reads every TweenPosition on the object, including any the prefab already carries.
			TweenPosition[] tweens = ScrollObj.GetComponents<TweenPosition>();
			for (int i = 0; i < tweens.GetLength(0); ++i)
			{
				if (tweens[i].enabled)
				{
					IsEnd = false;
					break;
				}
			}

			if (IsEnd)
			{
				End();
			}
		}
		else
		{
			// Set before Init, so the tweens are built only once.
			IsPlay = true;
			Init();
		}
	}

	private void OnDestroy()
	{
		Destroy(ScrollObj);
	}

	private float GetEndTime()
	{
		return Duration + StartDuration + EndDuration;
	}
}
