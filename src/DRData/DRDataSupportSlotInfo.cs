namespace DRData
{
  /// <summary>
  /// サポートスロット情報
  /// スロットパラメータに存在する情報に等しく生成される対応関係にある。
  /// </summary>
  public class DRDataSupportSlotInfo
  {
    /// <summary>
    /// DBData starts null, so the slot counts as not released until SetSuppotSlot gives it a
    /// non-null value.
    /// </summary>
    public DRDataSupportSlotInfo(int releaseLevel)
    {
      this.ReleaseLevel = releaseLevel;
      this.DBData = null;
    }

    /// <summary>
    /// 解放されている状態かどうか
    /// </summary>
    public bool IsReleased
    {
      // Released means only that DB data has been set; ReleaseLevel is not checked here.
      get { return DBData != null ?  true : false; }
    }

    /// <summary>
    /// スロット解放レベル
    /// </summary>
    public int ReleaseLevel { get; private set; }

    /// <summary>
    /// サポートスロットのデータベースの情報
    /// </summary>
    public DRDataSupportSlot DBData { get; private set; }

    /// <summary>
    /// サポートスロット情報を設定する
    /// </summary>
    /// <param name="supportSlot"></param>
    public void SetSuppotSlot(DRDataSupportSlot supportSlot)
    {
      // Passing null turns the slot back to not released.
      this.DBData = supportSlot;
    }
  }
}
