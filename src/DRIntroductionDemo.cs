using UnityEngine;

/// <summary>
/// The enemy introduction shown at the start of a wave. Boss and elite waves get the main
/// introduction, which the player may skip once it has been shown for a while; other waves get a
/// short one. The component disables itself when the introduction is over.
/// </summary>
public class DRIntroductionDemo : MonoBehaviour
{
	public enum IntroductionType
	{
		IntroduceNone = 0,
		IntroduceShort,
		IntroduceMain,
	}

	/// <summary>スキップ可能になるまでの時間</summary>
	private const float SkipEnableTime = 1.0f;
	/// <summary>短いイントロの表示時間</summary>
	private const float ShortDemoTime = 1.0f;

	public bool IsLoaded { get; private set; }

	private IntroductionType Type = IntroductionType.IntroduceNone;
	private bool IsStarted = false;
	private float SkipTime = 0.0f;
	private float DemoTime = 0.0f;
	private bool WasTouching = false;
	private bool TouchEnded = false;

	void Start()
	{
		IsLoaded = true;
	}

	public IntroductionType GetIntroductionType()
	{
		return Type;
	}

	public void StartDemo()
	{
		DRData.EWaveType waveType = DRPhaseManager.Inst.NowWaveData.Type;
		Type = (waveType == DRData.EWaveType.Boss || waveType == DRData.EWaveType.Elite) ? IntroductionType.IntroduceMain : IntroductionType.IntroduceShort;
		IsStarted = true;
		SkipTime = 0.0f;
		DemoTime = 0.0f;
		enabled = true;
	}

	public bool IsAbleSkip()
	{
		return SkipTime >= SkipEnableTime;
	}

	public void UpdateSkipTime()
	{
		SkipTime += Time.deltaTime;
	}

	public bool IsTouchEnded()
	{
		return TouchEnded;
	}

	public void SkipDemo()
	{
		EndDemo();
	}

	public void SkipDemoAll()
	{
		EndDemo();
	}

	public void ClearDemo()
	{
		IsStarted = false;
		Type = IntroductionType.IntroduceNone;
		enabled = false;
	}

	private void EndDemo()
	{
		IsStarted = false;
		enabled = false;
	}

	void Update()
	{
		bool isTouching = Input.GetMouseButton(0);
		TouchEnded = WasTouching && !isTouching;
		WasTouching = isTouching;

		if (!IsStarted || Type == IntroductionType.IntroduceMain)	return;
		DemoTime += Time.deltaTime;
		if (DemoTime >= ShortDemoTime) {
			EndDemo();
		}
	}
}
