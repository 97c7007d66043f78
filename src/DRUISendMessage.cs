using UnityEngine;

/// <summary>
/// Very simplified version of UIButtonMessage specifically tweaked to work well for the tooltip purposes.
/// Leave the function name empty to have it ignored.
/// </summary>

public class DRUISendMessage : MonoBehaviour
{
	/// <summary>
	/// Which event will trigger the message call.
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	/// <summary>
	/// Target on which to call the specified function.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// Name of the function to call on the target.
	/// </summary>

	public string functionName;

	/// <summary>
	/// パラメータ
	/// </summary>
	public GameObject paramObject;

	/// <summary>
	/// When to trigger the message.
	/// </summary>

	public Trigger trigger;

	/// <summary>
	/// Whether the call will be sent to the target object and all of its children, or just the target object. Off by default.
	/// </summary>

	public bool includeChildren = false;

	private bool mStarted = false;
	private bool mHighlighted = false;

	void Start ()
	{
		mStarted = true;
	}

	/// <summary>
	/// Re-sends the hover state after the object is re-enabled, but only if it was highlighted
	/// before and Start has run.
	/// </summary>
	void OnEnable () { if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); }

	void OnHover (bool isOver)
	{
		if (enabled)
		{
			if (isOver && trigger == Trigger.OnMouseOver ||
				!isOver && trigger == Trigger.OnMouseOut)
			{
				Send();
			}
			mHighlighted = isOver;
		}
	}

	void OnPress(bool isPressed)
	{
		if (enabled)
		{
			if (isPressed && trigger == Trigger.OnPress ||
				!isPressed && trigger == Trigger.OnRelease)
				Send();
		}
	}

	void OnClick () { if (enabled && trigger == Trigger.OnClick) Send(); }

	void OnDoubleClick () { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	void Send ()
	{
		// An empty function name disables sending.
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;

		if (includeChildren)
		{
			// The search includes the target itself and all its descendants, including inactive
			// ones, since GetComponentsInChildren is called with no flag.
			Transform[] trans = target.GetComponentsInChildren<Transform>();
			
			for (int i = 0, imax = trans.Length; i < imax; ++i)
			{
				var t = trans[i];
				// When no parameter object is set, this component's own GameObject is sent as the
				// argument.
				t.gameObject.SendMessage(functionName, paramObject == null ? this.gameObject : paramObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			target.SendMessage(functionName, paramObject == null ? this.gameObject : paramObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
