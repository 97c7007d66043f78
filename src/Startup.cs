/*
 * On Awake, spawns a copy of the assigned prefab and then destroys its own GameObject.
 */
using UnityEngine;

public class Startup : MonoBehaviour {

	[SerializeField]
	private GameObject Prefab;

	private void Awake()
	{
		GameObject.Instantiate(Prefab);
		Destroy(gameObject);
	}
}
