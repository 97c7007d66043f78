/*
 * Lays out one notice entry. SettingNoticeData fills in the date and message, stacks the message
 * label and the underline downward from the entry's top, and records the total offset that
 * GetNoticeDataHeight returns. Update keeps the entry's x at 0 every frame.
 */
using UnityEngine;
using System;
using DRData;

/// <summary>
/// 「お知らせ」の個別データの処理
/// </summary>
public class DRNoticeData : MonoBehaviour
{
	#region INSPECTOR

	/// <summary>
	/// 日付
	/// </summary>
	public UILabel RefDateLabel;

	/// <summary>
	/// メッセージ内容
	/// </summary>
	public UILabel RefMessageLabel;

	/// <summary>
	/// メッセージラベルのゲームオブジェクトのTransform
	/// </summary>
	public Transform RefMessageLabelTransform;

	/// <summary>
	/// 下線のゲームオブジェクトのTransform
	/// </summary>
	public Transform RefUnderLineTransform;

	#endregion INSPECTOR

	#region フィールド
	/// <summary>
	/// 高さ
	/// </summary>
	private float NoticeDataHeight;

	private Transform MyTransform;
	#endregion フィールド
	#region START, UPDATE ------------------------------------------------------------------------
	/// <summary>
	/// 開始処理
	/// </summary>
	private void Start()
	{
		MyTransform = gameObject.transform;
		
	}

	private void Update()
	{
		// MyTransform is set only in Start, so Update does nothing before then.
		if(MyTransform != null)
		{
			MyTransform.localPosition = new Vector3(0, MyTransform.localPosition.y, MyTransform.localPosition.z );
		}
	}

	#endregion START, UPDATE ------------------------------------------------------------------------	
	
	#region Setter / Getter - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 

	public void SettingNoticeData(DRDataMessage noticeData)
	{
		RefDateLabel.text = noticeData.DateRange.StartDate.ToString("yyyy/MM/dd");
		// Literal backslash-n sequences in the text become real line breaks.
		RefMessageLabel.text = noticeData.Description.Replace("\\n", "\n");
		
		// Heights are negative offsets. With a 60-pixel label, the message sits at -35, the
		// underline at -115, and the entry ends at -140.
		NoticeDataHeight = 0f;
		NoticeDataHeight -= 35f; // 上からの高さ
		RefMessageLabelTransform.localPosition = new Vector3( -220f , NoticeDataHeight, -20f);
		NoticeDataHeight -= (RefMessageLabel.height+20f); // メッセージとメッセージの間の高さ
		RefUnderLineTransform.localPosition = new Vector3( 0f , NoticeDataHeight, -25f);
		NoticeDataHeight -= (25f); // 線の下の高さ
	}

	public float GetNoticeDataHeight()
	{
		return NoticeDataHeight;	
	}

	#endregion Setter / Getter - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
}
