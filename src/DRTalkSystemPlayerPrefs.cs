/*
 * Records, for each talk managed ID, that the talk has been saved, by storing 1 under a key built
 * from the ID and saving immediately. HasKey only tests whether the key exists; the stored value
 * is never read back.
 */
using UnityEngine;

public static class DRTalkSystemPlayerPrefs
{
	//---------------------------------------------------------
	// 保存.
	//---------------------------------------------------------
	public static void Save(long talkManagedId) {
		DRPlayerPrefs.SetInt(GetKeyName(talkManagedId), 1);
		DRPlayerPrefs.Save ();
	}
	
	//---------------------------------------------------------
	// 存在確認.
	//---------------------------------------------------------
	public static bool HasKey(long talkManagedId) {
		return DRPlayerPrefs.HasKey (GetKeyName (talkManagedId));
	}

	//---------------------------------------------------------
	// 削除.
	//---------------------------------------------------------
	public static void Delete(long talkManagedId) {
		Debug.LogWarning ("DRTalkSystemPlayerPrefs Delete talkManagerId = " + talkManagedId);
		DRPlayerPrefs.DeleteKey(GetKeyName(talkManagedId));
		DRPlayerPrefs.Save ();
	}
	
	//---------------------------------------------------------
	// キー名取得.
	//---------------------------------------------------------
	private static string GetKeyName(long talkManagedId) {
		// Each ID gets its own key; for example, ID 12 maps to
		// TalkSystemSaveData_TalkManagedId[12].
		return string.Format ("TalkSystemSaveData_TalkManagedId[{0}]", talkManagedId);
	}
}
