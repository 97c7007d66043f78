// Stand-in for the cc2WebViewPlugin native web view: keeps the address and history, shows nothing.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A native web view on its own GameObject. Setting Url counts as a load that starts and succeeds
/// (there is no page to show, so no page sends a message or fails); GoBack returns to the address before.
/// </summary>
public class cc2WebViewPlugin : MonoBehaviour
{
	public delegate void ReceivedMessageEventHandler(string message);
	public delegate void LoadStartedEventHandler(string url);
	public delegate void LoadSucceededEventHandler(string url);
	public delegate void LoadFailedEventHandler(string url, Error error);

	/// <summary>Why a load failed.</summary>
	public class Error
	{
	}

	public RectOffset Margin { get; set; }
	public bool Visibility { get; set; }

	LoadStartedEventHandler onLoadStarted;
	LoadSucceededEventHandler onLoadSucceeded;
	readonly List<string> history = new List<string>();

	public static cc2WebViewPlugin Create(GameObject gameObject, ReceivedMessageEventHandler receivedMessage,
		LoadStartedEventHandler loadStarted, LoadSucceededEventHandler loadSucceeded, LoadFailedEventHandler loadFailed)
	{
		cc2WebViewPlugin plugin = gameObject.AddComponent<cc2WebViewPlugin>();
		plugin.onLoadStarted = loadStarted;
		plugin.onLoadSucceeded = loadSucceeded;
		return plugin;
	}

	/// <summary>The page shown; setting it loads that address.</summary>
	public string Url
	{
		get { return history.Count > 0 ? history[history.Count - 1] : null; }
		set {
			history.Add(value);
			Load(value);
		}
	}

	public bool CanGoBack
	{
		get { return history.Count > 1; }
	}

	public void GoBack()
	{
		if (CanGoBack) {
			history.RemoveAt(history.Count - 1);
			Load(Url);
		}
	}

	public void ClearCache()
	{
	}

	void Load(string url)
	{
		if (onLoadStarted != null) {
			onLoadStarted(url);
		}
		if (onLoadSucceeded != null) {
			onLoadSucceeded(url);
		}
	}
}
