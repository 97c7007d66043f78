/*
 * Loads one row of user_support_slot_units by ID in the constructor and keeps the raw party and
 * unit IDs. LinkDataReferences then turns those IDs into the Party and PlayerUnit objects through
 * the unit manager, so the two steps must run in that order.
 */
using System;

namespace DRData
{
  /// <summary>
  /// サポートスロット
  /// </summary>
  public class DRDataSupportSlot: ADRDatabaseInitializedData
  {
    public DRDataSupportSlot(long id) : base(id)
    {
      this.InitializeFromDB();
    }

    public override void InitializeFromDB()
    {
      // DBにアクセスしてデータを取得
      var database = DRDatabaseManager.Instance;
      try
      {
        this.CommandStatementBuilder.Length = 0;
        this.CommandStatementBuilder.Append("SELECT user_party_id , user_unit_id , slot_row_number , slot_column_number ");
        this.CommandStatementBuilder.Append("FROM user_support_slot_units WHERE id = ");
        this.CommandStatementBuilder.Append(this.ID);

        // SQLiteリーダーをロードする
        var reader = database.ExecuteQuery(this.CommandStatementBuilder.ToString());
        // When no row matches, every field keeps its default, so _partyId stays 0 and
        // _playerUnitId stays null.
        if (reader.HasRows)
        {
          var index = 0;
          reader.Read(); // SQLiteデータを最初から最後まで読み込む

          _partyId = reader.GetInt64(index); index++; // 1 実体：user_party_id
          // A NULL user_unit_id marks a slot with no unit, and it is kept as null rather than as a
          // number.
          _playerUnitId = reader.IsDBNull(index) ? null : (long?)reader.GetInt64(index); index++; //2 実体：user_unit_id
          SlotRowNumber = reader.GetInt32(index); index++; // 3 slot_row_number
          SlotColumnNumber = reader.GetInt32(index); index++; // 4 slot_column_number
        }
        else
        {
        }
        reader.Dispose();
      }
      catch (Exception)
      {
      }
    }

    public override void LinkDataReferences()
    {
      var unitManager = DRDataManager.Instance.UnitManager;
      Party = unitManager.GetPlayerParty(_partyId);
      // An empty slot gives a null PlayerUnit without calling the manager; otherwise the unit is
      // looked up with the second argument set to true.
      this.PlayerUnit =  _playerUnitId != null ? unitManager.GetPlayerUnitOwned((long)_playerUnitId, true) : null;
    }

    /// <summary>
    /// サポートスロットに所属するパーティ
    /// </summary>
    public DRDataParty Party { get; private set; }

    /// <summary>
    /// サポートスロットに所属するユニット
    /// </summary>
    public DRDataPlayerUnitInstance PlayerUnit { get; private set; }

    /// <summary>
    /// サポートスロットの行
    /// </summary>
    public int SlotRowNumber { get; private set; }

    /// <summary>
    /// サポートスロットの列
    /// </summary>
    public int SlotColumnNumber { get; private set; }

    private long _partyId; // 所属パーティID
    private long? _playerUnitId; //ユニットID
  }
}
