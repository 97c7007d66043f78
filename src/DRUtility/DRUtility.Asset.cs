using System.Collections.Generic;
using System.Text;
using UnityEngine;
using DRData;

public static partial class DRUtility
{
	// --- Objects

	/// <summary>
	/// Creates a copy of the prefab (with its children and components) as a child of the parent,
	/// keeping the prefab's local position, rotation and scale.
	/// </summary>
	public static GameObject Instantiate(GameObject prefab, Transform parent)
	{
		return UnityEngine.Object.Instantiate<GameObject>(prefab, parent);
	}

	/// <summary>
	/// Puts the object and all its children on the layer.
	/// </summary>
	public static void SetLayer(Transform parent, int layer)
	{
		NGUITools.SetLayer(parent.gameObject, layer);
	}

	/// <summary>
	/// Calls the named method on every MonoBehaviour of every active root object in the scene and on
	/// their active children.
	/// </summary>
	public static void RootBroadcastMessage(string methodName, SendMessageOptions options = SendMessageOptions.DontRequireReceiver)
	{
		foreach (GameObject obj in GameObject.FindObjectsOfType<GameObject>())
		{
			if (obj.transform.parent == null)
			{
				obj.BroadcastMessage(methodName, options);
			}
		}
	}

	/// <summary>
	/// Local position on the UI (centre of the screen at 0, NGUI's flexible root between the heights
	/// that DRCommonUIUtility.CreateUIRoot sets) of a world point seen by the camera.
	/// </summary>
	public static Vector3 GetPositionToScreen(Camera camera, Vector3 position)
	{
		Vector3 screen = camera.WorldToScreenPoint(position);
		float scale = Mathf.Clamp((float)Screen.height, 320f, 1536f) / Screen.height;
		return new Vector3((screen.x - Screen.width * 0.5f) * scale, (screen.y - Screen.height * 0.5f) * scale, 0f);
	}

	/// <summary>
	/// Whether the player is touching the screen (the first touch is mouse button 0).
	/// </summary>
	public static bool IsPlayerInputting()
	{
		return Input.GetMouseButton(0);
	}

	// --- Sprites

	/// <summary>
	/// Swaps the element at the end of the name of every sliced sprite under the target
	/// ("..._Fire" becomes "..._Water"); names that end in no element stay.
	/// </summary>
	public static void ChangeSlicedSpriteName(Transform target, EElement element)
	{
		foreach (UISprite sprite in target.GetComponentsInChildren<UISprite>(true))
		{
			if (sprite.type != UISprite.Type.Sliced || sprite.spriteName == null)
			{
				continue;
			}
			int index = sprite.spriteName.LastIndexOf('_');
			if (index >= 0 && System.Enum.IsDefined(typeof(EElement), sprite.spriteName.Substring(index + 1)))
			{
				sprite.spriteName = sprite.spriteName.Substring(0, index + 1) + element.ToString();
			}
		}
	}

	/// <summary>
	/// Sprite name of the class icon (the names DRCommonUIUtility.SetUnitClassIcon uses); classes
	/// with no icon get an empty name.
	/// </summary>
	public static string GetClassIconSpriteName(EClass classType)
	{
		switch (classType)
		{
			case EClass.Knight:		return "Card_ClassIcon_Knight";
			case EClass.Wizard:		return "Card_ClassIcon_Magician";
			case EClass.Samurai:	return "Card_ClassIcon_Samurai";
			case EClass.Ninja:		return "Card_ClassIcon_Ninja";
			case EClass.Beast:		return "Card_ClassIcon_Beast";
			case EClass.Golem:		return "Card_ClassIcon_Golem";
			case EClass.Dragon:		return "Card_ClassIcon_Dragon";
			case EClass.Angel:		return "Card_ClassIcon_Angel";
			case EClass.Demon:		return "Card_ClassIcon_Devil";
			case EClass.ReinforcementSacrifice:
			case EClass.EvolutionSacrificeA:
			case EClass.EvolutionSacrificeB:
			case EClass.EvolutionSacrificeC:
			case EClass.EvolutionSacrificeD:
			case EClass.GoldSacrifice:
			case EClass.EventSacrifice:
				return "Card_ClassIcon_Material";
		}
		return string.Empty;
	}

	/// <summary>
	/// Whether the class (1-based) lies beyond a class flag array of the given length.
	/// </summary>
	public static bool IsOverTargetClassLength(EClass classType, int length)
	{
		return length < (int)classType;
	}

	// --- Strings

	/// <summary>
	/// Escapes backslashes and double quotes so that the text can stand inside a JSON string.
	/// </summary>
	public static string EncodeJsonString(string str)
	{
		return str.Replace("\\", "\\\\").Replace("\"", "\\\"");
	}

	public static string ToUpperCase(string str)
	{
		return str.ToUpperInvariant();
	}

	/// <summary>
	/// The path without the extension of its last part ("a/zip/x.zip" gives "a/zip/x").
	/// </summary>
	public static string RemoveExtentionFromPath(string path)
	{
		int dot = path.LastIndexOf('.');
		return (dot > path.LastIndexOf('/')) ? path.Substring(0, dot) : path;
	}

	// --- Asset bundles

	/// <summary>
	/// Shows the texture that the data names (an item, a unit, an event, a path ...) on the UITexture,
	/// downloading and loading its asset bundle as needed; onLoaded runs once the texture is applied.
	/// </summary>
	public static void AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType detailedType, object data, UITexture texture, System.Action onLoaded = null, bool ignoreLoading = false)
	{
		DRAssetBundleUtility.Instance.LoadMaterial(detailedType, ToAssetData(data), texture, null, ignoreLoading, onLoaded);
	}

	/// <summary>
	/// The UITexture form, for callers that name the texture's type.
	/// </summary>
	public static void AsyncLoadAssetBundle<T>(DRConstant.DetailedAssetBundleType detailedType, object data, T texture, System.Action onLoaded = null, bool ignoreLoading = false) where T : UITexture
	{
		AsyncLoadAssetBundle(detailedType, data, (UITexture)texture, onLoaded, ignoreLoading);
	}

	/// <summary>
	/// Loads the texture that the data names into the material (a new one when null) and returns the
	/// material at once; the texture arrives when the bundle is loaded.
	/// </summary>
	public static Material AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType detailedType, object data, Material material, System.Action onLoaded = null, bool ignoreLoading = false)
	{
		return DRAssetBundleUtility.Instance.LoadMaterial(detailedType, ToAssetData(data), null, material, ignoreLoading, onLoaded);
	}

	/// <summary>
	/// Loads the prefab bundle of the file under the parent. Returns at once the empty object that
	/// the instance is placed under once loaded; onLoaded gets the instance (null when the bundle
	/// holds none).
	/// </summary>
	public static GameObject AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType detailedType, StringBuilder filePath, Transform parent, System.Action<GameObject> onLoaded)
	{
		return DRAssetBundleUtility.Instance.LoadPrefab(detailedType, filePath, parent, onLoaded);
	}

	/// <summary>
	/// Shows the navigator icon on the UITexture.
	/// </summary>
	public static Material AsyncLoadAssetBundle(UITexture texture, DRTutorialData.IconTypeID iconType, System.Action onLoaded = null)
	{
		return DRAssetBundleUtility.Instance.LoadNaviMaterial(texture, iconType, onLoaded);
	}

	/// <summary>
	/// Loads a unit model's texture (body, head or face) into a new material, returned at once.
	/// </summary>
	public static Material AsyncLoadUnitMaterial(DRConstant.DetailedAssetBundleType detailedType, StringBuilder fileName, System.Action onLoaded)
	{
		return DRAssetBundleUtility.Instance.LoadModelMaterial(detailedType, fileName, onLoaded);
	}

	/// <summary>
	/// Loads a unit model's animation names; the returned setting's AnimationNames stay null until
	/// the bundle is loaded.
	/// </summary>
	public static DRAnimationNameSetting AsyncLoadAnimationNameSetting(DRConstant.DetailedAssetBundleType detailedType, StringBuilder filePath, System.Action onLoaded)
	{
		return DRAssetBundleUtility.Instance.LoadAnimationNameSetting(detailedType, filePath, onLoaded);
	}

	/// <summary>
	/// Loads an animation clip; the returned holder's Clip stays null until the bundle is loaded.
	/// </summary>
	public static DRAssetBundleUtility.LoadingAnimClip AsyncLoadAnimationClip(DRConstant.DetailedAssetBundleType detailedType, StringBuilder filePath, System.Action onLoaded)
	{
		return DRAssetBundleUtility.Instance.LoadAnimationClip(detailedType, filePath, onLoaded);
	}

	/// <summary>
	/// Downloads the texture bundle that the data names when the server holds a newer one; onDownloaded
	/// runs when it is there (at once when nothing is to be downloaded).
	/// </summary>
	public static void AsyncDownloadAssetBundle(DRConstant.DetailedAssetBundleType detailedType, object data, System.Action onDownloaded)
	{
		DRAssetBundleUtility.Instance.DownloadMaterial(detailedType, ToAssetData(data), onDownloaded);
	}

	/// <summary>
	/// Releases every loaded texture bundle and clears the textures that show them.
	/// </summary>
	public static void DisposeAllTexture(System.Action onFinished = null)
	{
		DRAssetBundleUtility.Instance.DisposeAllTexture(onFinished);
	}

	/// <summary>
	/// Releases every loaded prefab bundle.
	/// </summary>
	public static void DisposeAllPrefab(System.Action onFinished = null)
	{
		DRAssetBundleUtility.Instance.DisposeAllPrefab(onFinished);
	}

	public static void UnloadUnusedAssets()
	{
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Whether the server's resource manifest lists the bundle (a path such as "a/texture/...bin") with a
	/// download that this terminal has not saved yet.
	/// </summary>
	public static bool IsResourcesUpdatable(StringBuilder path)
	{
		string key = path.ToString();
		string dlPath;
		if (!DRTemporaryGameData.Resource.ResourcesManifest.TryGetValue(key, out dlPath))
		{
			return false;
		}
		string savedPath;
		if (DRTemporaryGameData.Resource.NowDownloadedManifest.TryGetValue(key, out savedPath) && savedPath == dlPath)
		{
			return false;
		}
		Dictionary<string, string> savedFileDict = DRTemporaryGameData.ResourceManifestInfo.SavedFileDict;
		return !(savedFileDict != null && savedFileDict.TryGetValue(key, out savedPath) && savedPath == dlPath);
	}

	/// <summary>
	/// Full path on this terminal of the folder (with the file name start, where the type has one) that
	/// holds the bundles of the type.
	/// </summary>
	public static string GetAssetBundleTerminalFullDirectoryPath(DRConstant.DetailedAssetBundleType type)
	{
		return SysGame.File.FileContentPath + DRResourceConstant.Const.PLATFORM_PATH + GetAssetBundleFolder(type);
	}

	public static string GetAssetBundleDirectoryPath(DRConstant.DetailedAssetBundleType type)
	{
		return GetAssetBundleTerminalFullDirectoryPath(type);
	}

	/// <summary>
	/// Path of the type's bundles under the platform folder, as the data and DRResourceConstant start
	/// them; types whose paths come whole from the data get the platform folder itself.
	/// </summary>
	private static string GetAssetBundleFolder(DRConstant.DetailedAssetBundleType type)
	{
		switch (type)
		{
			case DRConstant.DetailedAssetBundleType.TexUnitFace:				return "texture/unit_face/";
			case DRConstant.DetailedAssetBundleType.TexUnitFull:				return "texture/unit_full/";
			case DRConstant.DetailedAssetBundleType.TexUnitSkill:				return "texture/unit_skill/";
			case DRConstant.DetailedAssetBundleType.TexUnitModelBody:			return DRResourceConstant.Const.TEX_MODEL_B_PATH.ToString();
			case DRConstant.DetailedAssetBundleType.TexUnitModelHead:			return DRResourceConstant.Const.TEX_MODEL_H_PATH.ToString();
			case DRConstant.DetailedAssetBundleType.TexUnitModelFace:			return DRResourceConstant.Const.TEX_MODEL_F_PATH.ToString();
			case DRConstant.DetailedAssetBundleType.TexNavi:					return "texture/navi/";
			case DRConstant.DetailedAssetBundleType.TexItem:
			case DRConstant.DetailedAssetBundleType.TexBattleItemRecipe:		return "texture/item/";
			case DRConstant.DetailedAssetBundleType.TexEquipmentIcon:			return "texture/equipment_icon/";
			case DRConstant.DetailedAssetBundleType.TexEquipmentFull:			return "texture/equipment_full/";
			case DRConstant.DetailedAssetBundleType.TexExtremeSkill:			return "texture/unit_extreme/";
			case DRConstant.DetailedAssetBundleType.TexBattleItem:				return "texture/battleitem/";
			case DRConstant.DetailedAssetBundleType.TexBattleMaterial:			return "texture/battleitem_material/";
			case DRConstant.DetailedAssetBundleType.TexEvent:
			case DRConstant.DetailedAssetBundleType.TexHomeEvent:
			case DRConstant.DetailedAssetBundleType.TexInvite:					return "texture/event/";
			case DRConstant.DetailedAssetBundleType.TexQuestGroup:				return "texture/specialquest_icon/";
			case DRConstant.DetailedAssetBundleType.TexSpecialPoint:			return "texture/specialpoint/";
			case DRConstant.DetailedAssetBundleType.TexGachaFriendImage:		return "texture/gacha_friend_image/";
			case DRConstant.DetailedAssetBundleType.TexGachaRareImage:			return "texture/gacha_rare_header/";
			case DRConstant.DetailedAssetBundleType.TexGachaRareListImage:		return "texture/gacha_rare_button/";
			case DRConstant.DetailedAssetBundleType.TexGachaRareBlurb:			return "texture/gacha_rare_blurb/";
			case DRConstant.DetailedAssetBundleType.TexGachaRareRecommend:		return "texture/gacha_rare_select/";
			case DRConstant.DetailedAssetBundleType.TexGachaTicketImage:		return "texture/gacha_ticket_image/";
			case DRConstant.DetailedAssetBundleType.TexGachaFragmentSoulExchangeImage:	return "texture/gacha_soul_image/";
			case DRConstant.DetailedAssetBundleType.TexGachaRingExchangeImage:	return "texture/gacha_ring_image/";
			case DRConstant.DetailedAssetBundleType.PrefUnitModelBody:			return DRResourceConstant.Const.PREF_MODEL_B_PATH.ToString();
			case DRConstant.DetailedAssetBundleType.PrefUnitModelHead:			return DRResourceConstant.Const.PREF_MODEL_H_PATH.ToString();
			case DRConstant.DetailedAssetBundleType.PrefBG:						return DRResourceConstant.Const.PREF_BG_MAIN_PATH.ToString();
			case DRConstant.DetailedAssetBundleType.PrefDemoBG:					return DRResourceConstant.Const.PREF_BG_DEMO_PATH.ToString();
			case DRConstant.DetailedAssetBundleType.PrefStartDemo:				return DRResourceConstant.Const.PREF_BATTLE_DEMO_PATH.ToString();
			case DRConstant.DetailedAssetBundleType.PrefGodSkill:				return DRResourceConstant.Const.PREF_GOD_SKILL_PATH.ToString();
			case DRConstant.DetailedAssetBundleType.ScriptUnitModelBody:		return DRResourceConstant.Const.SOBJ_MODEL_B_ANIMNAME_PATH.ToString();
			case DRConstant.DetailedAssetBundleType.ScriptUnitModelFace:		return DRResourceConstant.Const.SOBJ_MODEL_F_ANIMNAME_PATH.ToString();
			case DRConstant.DetailedAssetBundleType.AnimUnitModelBody:			return DRResourceConstant.Const.ANIM_MODEL_B_PATH.ToString();
		}
		return string.Empty;
	}

	/// <summary>
	/// The data whose image paths the bundle loader reads: a unit instance shows its unit's images.
	/// </summary>
	private static object ToAssetData(object data)
	{
		DRDataPlayerUnitInstance unitInstance = data as DRDataPlayerUnitInstance;
		return (unitInstance != null) ? unitInstance.PlayerUnitBase : data;
	}
}
