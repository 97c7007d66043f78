/*
 * Generic base for a schedule set that holds schedules of type T. Subclasses supply
 * _scheduleIDList, and ScheduleList calls the overridden LinkDataReferences to build the list on
 * first access while it is still null.
 */
using Mono.Data.Sqlite;
using System.Collections.Generic;

namespace DRData
{
    // スケジュールセットは、バトルシステムのスケジュールを管理するデータ群
    // 一定区間においてどんな敵がどのようなタイミングでどのように出現するかを保持するデータ
    public class DRDataScheduleSet<T> : ADRDatabaseInitializedData
    {
        protected List<T> _scheduleList; public List<T> ScheduleList { get { if(_scheduleList == null) LinkDataReferences(); return _scheduleList; } }
        protected List<long> _scheduleIDList;

        // コンストラクタ
        public DRDataScheduleSet( long id ) : base( id ) { InitializeFromDB(); }
        
        // DBから情報を取得して初期化
        public override void InitializeFromDB( ) {
        }

        // 関連するデータの参照を保持（生成後1回だけ呼んでください）
        public override void LinkDataReferences( )
        {
            
        }
    }
}
