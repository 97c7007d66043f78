using UnityEngine;

/// <summary>
/// フレンド申請完了の画面管理
/// </summary>
public class DRPopUpRequestFriendUserUtility : MonoBehaviour
{
	#region Property

	/// <summary>フレンド申請したかどうかのフラグ</summary>
	public static bool IsRequestSuccess = false;

	/// <summary>申請成功したユーザ情報</summary>
	public static DRData.DRDataPlayer RequestSuccessUser;

	#endregion Property
}
