/// <summary>
/// プレイヤーユニットマスターデータ更新通知コンポーネント.
/// </summary>
public class DRPlayerUnitBaseObserver : DRObserverBase<DRData.DRDataPlayerUnitBase>
{
	/// <summary>
	/// マスターデータ更新通知メソッド名.
	/// </summary>
	protected override string ModifiedMessageMethod
	{
		get { return "OnModifiedPlayerUnitBaseData"; }
	}
}
