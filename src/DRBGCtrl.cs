using UnityEngine;

/// <summary>
/// The battle background: its layers, the deadline line drawn on it and the quest's background
/// effects.
/// </summary>
public class DRBGCtrl : MonoBehaviour
{
	public static DRBGCtrl Inst { get; private set; }

	public bool IsEndInitializeSetting { get; private set; }

	/// <summary>
	/// While set, the deadline line is shown whatever SetDeadlineActive asks (the tutorial points at it).
	/// </summary>
	public bool bDeadLineDrawCallEvent = false;

	[SerializeField] private GameObject[] RefBgObjects = new GameObject[0];
	[SerializeField] private GameObject RefDeadlineObj = null;
	[SerializeField] private DRQuestDemoCreator RefDemoCreator = null;

	private Vector3 DeadlineStartPos;

	void Awake()
	{
		Inst = this;
	}

	void Start()
	{
		if (RefDeadlineObj != null) {
			DeadlineStartPos = RefDeadlineObj.transform.localPosition;
		}
		IsEndInitializeSetting = true;
	}

	void OnDestroy()
	{
		if (Inst == this) {
			Inst = null;
		}
	}

	public GameObject GetBgObject(int index)
	{
		return RefBgObjects[index];
	}

	/// <summary>
	/// 防衛線を初期位置に戻す
	/// </summary>
	public void ResetDeadline()
	{
		if (RefDeadlineObj == null)	return;
		RefDeadlineObj.transform.localPosition = DeadlineStartPos;
		RefDeadlineObj.SetActive(true);
	}

	public void SetDeadlineActive(bool isActive)
	{
		if (RefDeadlineObj == null)	return;
		RefDeadlineObj.SetActive(isActive || bDeadLineDrawCallEvent);
	}

	public void PlayDemoEffect(DRQuestDemoCreator.DemoType type)
	{
		if (RefDemoCreator != null) {
			RefDemoCreator.Play(type, transform);
		}
	}

	public void StopDemoEffect(DRQuestDemoCreator.DemoType type)
	{
		if (RefDemoCreator != null) {
			RefDemoCreator.Stop(type);
		}
	}
}
