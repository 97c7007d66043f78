using UnityEngine;

/// <summary>
/// Static facade over the background UI manager of the common system UI. Every wrapper returns quietly,
/// or returns a default, when the manager cannot be found.
/// </summary>
public class DRBackgroundUIUtility
{
	/// <summary>
	/// The background a scene asks for (DRSceneRootComp.BackgroundUI).
	/// </summary>
	public enum BackgroundUIType
	{
		None,		// keeps the background as it is
		Normal,
	}

	// 背景UIのルートのゲームオブジェクト名
	private const string GameObjectName = "00_CommonBackgroundUIRoot";
	// DRBackgroundUIManager
	private static DRBackgroundUIManager BackgroundManager;

	private static DRBackgroundUIManager BackgroundUIManager
	{
		get
		{
			if (BackgroundManager == null)
			{
				GameObject findGameObject = GameObject.Find(GameObjectName);
				if (findGameObject != null)
				{
					BackgroundManager = findGameObject.GetComponent<DRBackgroundUIManager>();
				}
			}
			return BackgroundManager;
		}
	}

	/// <summary>
	/// The mover that pans the background to a quest's map position before the next scene.
	/// </summary>
	public static DRBackgroundMapMover MapMover
	{
		get { return (BackgroundUIManager == null) ? null : BackgroundUIManager.RefMapMover; }
	}

	/// <summary>
	/// Sets the background that the next ChangeBackgroundUI shows.
	/// </summary>
	public static void ChangeBackgroundUIType(BackgroundUIType type)
	{
		if (BackgroundUIManager == null)
			return;
		BackgroundUIManager.ChangeBackgroundUIType(type);
	}

	/// <summary>
	/// Shows the background set by ChangeBackgroundUIType, loading its texture.
	/// </summary>
	public static void ChangeBackgroundUI()
	{
		if (BackgroundUIManager == null)
			return;
		BackgroundUIManager.ChangeBackgroundUI();
	}

	/// <summary>
	/// Whether a background texture is still loading.
	/// </summary>
	public static bool CheckTextureLoading()
	{
		if (BackgroundUIManager == null)
			return false;
		return BackgroundUIManager.IsTextureLoading;
	}

	/// <summary>
	/// Lets the backgrounds load once the resources are downloaded, and loads the current one.
	/// </summary>
	public static void LoadBackgroundTexture()
	{
		if (BackgroundUIManager == null)
			return;
		BackgroundUIManager.LoadBackgroundTexture();
	}

	public static void EnableMapFocusArrow(bool enable)
	{
		if (BackgroundUIManager == null)
			return;
		BackgroundUIManager.RefMapFocusArrowObj.SetActive(enable);
	}

	/// <summary>
	/// Moves the background from one position to another; callWhenFinished is sent to receiver at the end.
	/// </summary>
	public static void MoveBackGroundUI(Vector3 fromPos, Vector3 toPos, GameObject receiver, string callWhenFinished)
	{
		if (BackgroundUIManager == null)
			return;
		BackgroundUIManager.MoveBackground(fromPos, toPos, receiver, callWhenFinished);
	}

	/// <summary>
	/// The background's position now.
	/// </summary>
	public static Vector3 GetBackgroundPos()
	{
		if (BackgroundUIManager == null)
			return Vector3.zero;
		return BackgroundUIManager.RefMoveTween.value;
	}
}
