/*
 * Observer for gacha table data; the gacha table setters define a method named exactly as the
 * string below.
 */
using DRData;

public class DRGachaTableObserver : DRObserverBase<DRDataGachaTable>
{
	// 変更時に呼ばれるメソッド名を指定する
	protected override string ModifiedMessageMethod { get { return "OnModifiedGachaTableData"; } }
}
