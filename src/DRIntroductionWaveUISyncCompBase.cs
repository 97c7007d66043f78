/*
 * Base for components that fill one UI element from the enemy controllers sent with
 * OnIntroductionWaveSync. RefContent falls back to a component of type T on the same object, both
 * in Awake and at each sync. Subclasses call the base method first, so RefContent is set before
 * they write to it.
 */
using UnityEngine;

public abstract class DRIntroductionWaveUISyncCompBase<T> : MonoBehaviour where T:MonoBehaviour
{
	//================================================================================
	// public variable
	//================================================================================

	public T RefContent;


	//================================================================================
	// protected function
	//================================================================================

	private void Awake()
	{
		RefContent = RefContent != null ? RefContent : GetComponent<T>();
	}

	protected virtual void OnIntroductionWaveSync(System.Collections.Generic.List<DREnemyCtrlBase> ctrls)
	{
		RefContent = RefContent != null ? RefContent : GetComponent<T>();
	}
}
