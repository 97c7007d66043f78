/*
 * Observer for player data; its receivers define a method named exactly as the string below.
 */
using DRData;

public class DRPlayerObserver : DRObserverBase<DRDataPlayer>
{
    // 変更時に呼ばれるメソッド名を指定する
    protected override string ModifiedMessageMethod { get { return "OnModifiedPlayerData"; } }
}
