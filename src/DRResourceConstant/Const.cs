/*
 * Shared path fragments and stored-setting names for resources. The string fields are immutable,
 * but the StringBuilder fields are readonly only in their reference, so an Append on one changes
 * its text for every later reader.
 */
using System.Text;

namespace DRResourceConstant
{
	public class Const
	{
		public static readonly string		PLATFORM_TYPE					= "a";

		/// <summary>
		/// The trailing slash means a path such as "ab/x" does not start with this value, while
		/// "a/x" does.
		/// </summary>
		public static readonly string		PLATFORM_START_STR_CHECK		= "a/";
		/// <summary>
		/// Slashes on both sides match the segment only as a whole directory inside a longer path,
		/// as in "root/a/zip/".
		/// </summary>
		public static readonly string		PLATFORM_CONTAIN_STR_CHECK		= "/a/";
		/// <summary>
		/// Same text as PLATFORM_START_STR_CHECK but held in a StringBuilder, so readonly fixes the
		/// object, not its contents.
		/// </summary>
		public static readonly StringBuilder	PLATFORM_PATH					= new StringBuilder("a/");
		
		/// <summary>
		/// Folder segments that end in a slash, so a file name can follow directly.
		/// </summary>
		public static readonly string		ZIP_STR						= "zip/";
		public static readonly string		TUTORIAL_ZIP_STR			= "zip_tutorial/";
		
		public static readonly string		RESOURCES_VERSION_PREFS_NAME	= "ResourcesVersion" ;

		// アプリ側のリソースリビジョン変更したりしてクリアすべき対象クリアさせるため用意
		public static readonly string		PREFERENCES_RESOURCE_CLEAR_REVISION	= "PreferencesResourceClearRevision" ;
		public static readonly string		PREFERENCES_MASTER_CLEAR_REVISION	= "PreferencesMasterClearRevision" ;
		
		public static readonly string		SETTINGS_RESOURCE_CLEAR_REVISION	= "SettingsResourceClearRevision" ;
		public static readonly string		SETTINGS_MASTER_CLEAR_REVISION		= "SettingsMasterClearRevision" ;

		
		/// <summary>
		/// Extension with its leading dot, placed after a complete asset name.
		/// </summary>
		public static readonly StringBuilder	ASSETBUNDLE_EXTENSION		      			= new StringBuilder(".bin");
		
		// テクスチャ関連大本
		public static readonly StringBuilder	TEX_MODEL_B_PATH						= new StringBuilder("texture/unit_model_body/");
		public static readonly StringBuilder	TEX_MODEL_H_PATH						= new StringBuilder("texture/unit_model_head/");
		public static readonly StringBuilder	TEX_MODEL_F_PATH						= new StringBuilder("texture/unit_model_face/");
		
		/// <summary>
		/// Ends in a file-name prefix rather than a slash, so a suffix must be appended to complete
		/// the name.
		/// </summary>
		public static readonly StringBuilder	TEX_NAVI_PATH						= new StringBuilder("texture/navi/tex_navi_");
		
		
		// プレハブ関連大本
		public static readonly StringBuilder	PREF_MODEL_H_PATH						= new StringBuilder("prefab/unit_model_head/");
		public static readonly StringBuilder	PREF_MODEL_B_PATH						= new StringBuilder("prefab/unit_model_body/");
		
		public static readonly StringBuilder	PREF_BATTLE_DEMO_PATH				= new StringBuilder("prefab/battlestart_demo/pref_battlestart_demo_");
		public static readonly StringBuilder	PREF_BG_MAIN_PATH					= new StringBuilder("prefab/bg/pref_bg_main_");
		public static readonly StringBuilder	PREF_BG_DEMO_PATH					= new StringBuilder("prefab/demo_bg/pref_bg_demo_");
		public static readonly StringBuilder	PREF_GOD_SKILL_PATH					= new StringBuilder("prefab/godskill/pref_godskill_");
		
		
		// ScriptableObject関連大本
		public static readonly StringBuilder	SOBJ_MODEL_B_ANIMNAME_PATH			= new StringBuilder("scriptobject/unit_model_body/anmname_");
		/// <summary>
		/// Body and face use parallel folders with the same anmname_ prefix.
		/// </summary>
		public static readonly StringBuilder	SOBJ_MODEL_F_ANIMNAME_PATH			= new StringBuilder("scriptobject/unit_model_face/anmname_");
		
		// アニメーション曲線関連
		public static readonly StringBuilder	ANIM_MODEL_B_PATH						= new StringBuilder("animation/unit_model_body/");
	}
}
