using UnityEngine;

/// <summary>
/// ベストレコードポップアップ.
/// </summary>
public class DRBattleResultBestRecordPopUp : DRPopUpWindowBase
{
	/// <summary>
	/// ベストレコードのタイム表示.
	/// </summary>
	public UILabel RefBestRecordLabel;

	/// <summary>
	/// 初期設定.
	/// </summary>
	/// <param name="bestRecordString">表示するタイム（"MM : SS : T" の装飾付き文字列）</param>
	public void Initialize(string bestRecordString)
	{
		this.RefBestRecordLabel.text = bestRecordString;
	}
}
