/*
 * Abstract base for character components; OnStartScene records the parent GameObject as CtrlsObj
 * for subclasses.
 */
using UnityEngine;

public abstract class DRCharacterManager : MonoBehaviour
{
	public GameObject CtrlsObj
	{
		get;
		protected set;
	}
	
	protected virtual void OnStartScene()
	{
		CtrlsObj = gameObject.transform.parent.gameObject;
	}

	protected virtual void Update(){}
}
