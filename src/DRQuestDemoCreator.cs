using UnityEngine;

/// <summary>
/// The quest's background effects, one prefab per demo type, created under the background and
/// destroyed again when stopped.
/// </summary>
public class DRQuestDemoCreator : MonoBehaviour
{
	public enum DemoType
	{
		WaveStartEffect = 0,
		BattleStart,
		MainEffect,
		BattleLoop,
		BattleEnd,
		Max,
	}

	[SerializeField] private GameObject[] RefDemoPf = new GameObject[(int)DemoType.Max];

	private GameObject[] DemoObj = new GameObject[(int)DemoType.Max];

	public void Play(DemoType type, Transform parent)
	{
		int i = (int)type;
		if (RefDemoPf == null || i >= RefDemoPf.Length || RefDemoPf[i] == null)	return;
		Stop(type);
		DemoObj[i] = (GameObject)Instantiate(RefDemoPf[i]);
		DemoObj[i].transform.parent = parent;
	}

	public void Stop(DemoType type)
	{
		int i = (int)type;
		if (DemoObj[i] == null)	return;
		Destroy(DemoObj[i]);
		DemoObj[i] = null;
	}
}
