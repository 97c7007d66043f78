/*
 * Gives each started instance a sequential ID from a shared static counter, so the first one gets
 * 1.
 */
using UnityEngine;

public class JALMEVIOSingletonUtil : MonoBehaviour {

	public static int Count;
	public int ID;

	// Use this for initialization
	void Start () {
		JALMEVIOSingletonUtil.Count++;
		this.ID = JALMEVIOSingletonUtil.Count;
	}
}
