/*
 * Smooths a download progress slider toward the fraction set by SetStep and shows it as a
 * percentage. The device activity indicator runs between OnStartScene and OnFinishScene.
 */
using static DRConstant;
using UnityEngine;

public class DRResourceDownloadGaugeCtrl : MonoBehaviour
{
	public float Interpolate;

	public UILabel ProgressText;

	private UISlider _DownloadGauge;

	private UISlider DownloadGauge
	{
		get
		{
			if (_DownloadGauge == null) _DownloadGauge = GetComponent<UISlider>();
			return _DownloadGauge;
		}
	}

	private int _TotalStep = 1;

	public int TotalStep
	{
		get { return _TotalStep; }
		set { _TotalStep = value; }
	}

	private float Progress;
	private bool isModified;

	private float LoadStartTime;

	public void Init()
	{
		DownloadGauge.value = 0.0f;
		Progress = 0.0f;
	}

	public void SetStep(float step)
	{
		// Progress is a fraction of TotalStep; for example, step 3 of 4 gives 0.75. The default
		// TotalStep of 1 lets callers pass a fraction directly.
		Progress = step / TotalStep;
		isModified = true;
	}

	public bool IsMax()
	{
		return DownloadGauge.value >= 1.0f;
	}

	void Update()
	{
		// The gauge moves only after SetStep, one interpolation step per frame, until it reaches Progress.
		if (!isModified)
		{
			return;
		}

		float diff = DownloadGauge.value - Progress;

		if (Mathf.Abs(diff) < 0.01f)
		{
			DownloadGauge.value = Progress;
		}
		else
		{
			// Each frame closes a share Interpolate of the gap. For example, with 0.5 the value
			// goes 0, 0.375, 0.5625 toward 0.75, until a gap under 0.01 snaps it to the target.
			DownloadGauge.value = DownloadGauge.value * (1.0f - Interpolate) + Progress * Interpolate;
		}

		UpdateProgressText();

		isModified = DownloadGauge.value != Progress;
	}

	void OnStartScene()
	{
		LoadStartTime = Time.realtimeSinceStartup;

		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator();

		UpdateProgressText();
	}

	void OnFinishScene()
	{
		float diff = Time.realtimeSinceStartup - LoadStartTime;

		Handheld.StopActivityIndicator();
	}

	void UpdateProgressText()
	{
		float max = 100;
		// The slider value, which runs from 0 to 1, is scaled to a percentage and shown against a
		// maximum of 100.
		float value = DownloadGauge.value * max;
		ProgressText.text = Localization.Format("Loading_Progress", value, max);
	}
}
