/*
 * Shared base for the continue popups. GetPopUpSettings instantiates a prefab, asks the subclass
 * for its settings, links the popup to the manager and routes closing to the manager's
 * OnCloseDelegate. Yes or No reports the subclass's chosen state to the manager and closes the
 * popup; a None state makes the button do nothing.
 */
using UnityEngine;

public abstract class DRUIPopUpContinueBase : DRPopUpWindowBase
{
	protected DRUIContinuePopUpManager Owner;

	protected DRUIContinuePopUpManager.EState StateYes;
	protected DRUIContinuePopUpManager.EState StateNo;
	protected abstract DRCommonPopUpUIBase.Settings GetOriginalPopUpSettings(GameObject popUpObj);
	protected bool Clickable = true;

	private void Init(DRUIContinuePopUpManager owner, DRCommonPopUpUIBase.Settings settings)
	{
		Owner = owner;
		Settings = settings;
	}

	private void OnClick(DRUIContinuePopUpManager.EState nextState)
	{
		if (!Clickable)
			return;

		if (nextState == DRUIContinuePopUpManager.EState.None)
			return;

		// Cleared before closing, so repeated taps send only one state.
		Clickable = false;

		Owner.OnClick(nextState);

		DRPopUpUtility.Close(Settings);
	}

	public static DRCommonPopUpUIBase.Settings GetPopUpSettings(DRUIContinuePopUpManager ctrl, GameObject prefab)
	{
		// 生成先
		GameObject popUpObject = DRUtility.Instantiate(prefab, null);

		DRUIPopUpContinueBase continuePopUp = popUpObject.GetComponent<DRUIPopUpContinueBase>();

		// 失敗した場合
		if (continuePopUp == null)
			return null;

		var settings = continuePopUp.GetOriginalPopUpSettings(popUpObject);
		continuePopUp.Init(ctrl, settings);
		settings.OnCloseDelegate = ctrl.OnCloseDelegate;

		return settings;
	}

	public void OnClickButtonYes()
	{
		OnClick(StateYes);
	}

	public void OnClickButtonNo()
	{
		OnClick(StateNo);
	}
}
