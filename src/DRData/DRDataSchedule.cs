/*
 * Generic base for a schedule that holds entries of type T. Subclasses fill _entryIDList, and
 * EntryList builds the entries by calling the overridden LinkDataReferences the first time it is
 * read while the list is still null.
 */
using Mono.Data.Sqlite;
using System.Collections.Generic;

namespace DRData
{
    // スケジュールの基底データ
    public class DRDataSchedule<T> : ADRDatabaseInitializedData
    {
        // コンストラクタ
        public DRDataSchedule( long id ) : base( id ) { InitializeFromDB(); }

        // スケジュールエントリー
        protected List<T> _entryList; public List<T> EntryList { get { if(_entryList == null) LinkDataReferences(); return _entryList; } }
        protected List<long> _entryIDList;

        // DBから情報を取得して初期化
        public override void InitializeFromDB( ) {
        }

        // 関連するデータの参照を保持（生成後1回だけ呼んでください）
        public override void LinkDataReferences( )
        {
        }
    }
}
