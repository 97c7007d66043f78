/*
 * Destroys its GameObject once LifeTime, counted down each frame, drops below zero; a LifeTime of
 * zero or less at Start never starts the countdown.
 */
using UnityEngine;

/// <summary>
/// 時間経過で自分自身を破棄するのに使うコンポーネント.
/// </summary>
public class DRAutoDestructComp : MonoBehaviour
{
	public float InstpectorLifeTime;
	public bool IgnoreTimeScale;
	public DRTime.Group? TimeGroup;

	public float LifeTime
	{
		get
		{
			return InstpectorLifeTime;
		}
		set
		{
			InstpectorLifeTime = value;
			// Setting a positive value turns destruction on, but a later zero or negative value
			// never turns it off.
			if (!CanDestruct)
			{
				CanDestruct = 0 < InstpectorLifeTime;
			}
		}
	}
	public bool CanDestruct { get; protected set; }

	protected void Start()
	{
		CanDestruct = 0 < LifeTime;

	}

	protected void Update()
	{
		if (!CanDestruct) return;

		// With IgnoreTimeScale set and timeScale at 0, fixedDeltaTime is subtracted per frame, so
		// the timer still expires.
		if (!IgnoreTimeScale || Time.timeScale != 0)
		{
			var deltaTime = TimeGroup == null ? UnityEngine.Time.deltaTime : DRTime.deltaTime[(int)TimeGroup];
			LifeTime -= deltaTime;
		}
		//ゲームを止めた時にも実行する場合はフレーム単位で一定時間減らす
		else
		{
			LifeTime -= UnityEngine.Time.fixedDeltaTime;
		}
		
		if (LifeTime < 0)
		{
			GameObject.Destroy(gameObject);
		}
	}
}
