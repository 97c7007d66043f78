/*
 * Models the point thresholds of a special-point quest group and the player's position among them.
 * InitializeFromDB, run by the constructor, reads the group's rows from special_quest_group_points
 * into parallel lists. LinkDataReferences then turns those lists into PointRewardList behind a
 * zero-point placeholder, attaches the player's DRDataQuestGroupSpecialPoints record, and derives
 * the next target, the indices and the completion flag. PointRange answers a separate question for
 * any point value: which reward level lies at or below it and which lies next above it, counting
 * repeating levels.
 */
using System;
using DRData;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Text;
using UnityEngine;

namespace DRData
{
    /// <summary>
    /// クエストグループごとの特殊ポイント情報テーブル情報を扱う
    /// </summary>
	public class DRDataQuestGroupSpecialPointTable : ADRDatabaseInitializedData
	{
        /// <summary>
        /// 報酬設定
        /// </summary>
        /// <remarks>マスタから独自に組み上げるため抽象クラスへ簡易的にまとめる</remarks>
        public class PointReward
        {
            /// <summary>
            /// Points is the threshold; when IsLooping is set, the reward repeats every LoopPoints
            /// beyond it. RewardSet may be null, as it is for the zero-point entry that
            /// LinkDataReferences adds first.
            /// </summary>
            public PointReward( int points ,bool isLooping ,int loopPoints , DRDataRewardSet rewardSet )
            {
                this.Points = points;
                this.IsLooping = isLooping;
                this.LoopPoints = loopPoints;
                this.RewardSet = rewardSet;
            }
            public int Points { get; private set; }
            public DRDataRewardSet RewardSet { get; private set; }
            public bool IsLooping { get; private set; }
            public int LoopPoints { get; private set; }

            public override string ToString()
            {
                return string.Format( "Points:[{0}],IsLooping=[{1}],LoopPoints=[{2}],Reward=[{3}]" , Points , IsLooping , LoopPoints , RewardSet );
            }
        }

        /// <summary>
        /// 特殊ポイント情報・報酬アイテム範囲を扱うクラス
        /// </summary>
        public class PointRange
        {
            /// <summary>
            /// Works out the nearest reward level at or below point (Prev) and the nearest level
            /// above it (Next) over the given list.
            /// </summary>
            public PointRange( int point, List<PointReward> pointRewards )
            {
                this.PrevRewards = new List<DRReward>();
                this.NextRewards = new List<DRReward>();
                SetRange( point , pointRewards );
            }

            /// <summary>
            /// 範囲の前に入ったポイント
            /// </summary>
            public int PrevPoint { get; private set; }

            /// <summary>
            /// 範囲の後に入ったポイント
            /// </summary>
            public int NextPoint { get; private set; }

            /// <summary>
            /// 範囲の前報酬
            /// </summary>
            public List<DRReward> PrevRewards { get; private set; }

            /// <summary>
            /// 範囲の後報酬
            /// </summary>
            public List<DRReward> NextRewards { get; private set; }

            public void SetRange( int point, List<PointReward> pointRewards )
            {
                // Null or empty input returns early, so a fresh range keeps 0 points and empty
                // reward lists.
                if ( pointRewards == null || pointRewards.Count == 0 )
                {
                    return;
                }

                this.PrevPoint = 0;
                this.PrevRewards.Clear();
                this.NextPoint = 0;
                this.NextRewards.Clear();

                // Each entry is compared with the best candidate so far, and entries that share a
                // threshold add their rewards together. Example with thresholds 0, 100, 200, 300
                // and point 150: the 0 entry has no rewards and is skipped, 100 becomes Prev, 200
                // becomes Next, and 300 is rejected as farther than 200.
                foreach ( var ptRwd in pointRewards )
                {
                    // A threshold above point is a candidate for Next; the lowest such threshold
                    // wins.
                    if ( point < ptRwd.Points )
                    {
                        // 次の報酬

                        if ( this.NextRewards.Count > 0 && ptRwd.Points > this.NextPoint )
                        {
                            continue; // 今入ったポイントの報酬のほうが小さいので弾く
                        }

                        if ( ptRwd.Points < this.NextPoint )
                        {
                            this.NextRewards.Clear(); // 以前入った後報酬よりも今入ったポイントの報酬のほうが小さい場合リセットする
                        }

                        // Entries without rewards, such as the zero-point placeholder, never set a
                        // level.
                        if ( ptRwd.RewardSet == null || ptRwd.RewardSet.RewardList == null || ptRwd.RewardSet.RewardList.Count <= 0 )
                        {
                            continue; // 報酬が入ってない
                        }

                        this.NextRewards.AddRange( ptRwd.RewardSet.RewardList );
                        this.NextPoint = ptRwd.Points;
                    }
                    else if ( ptRwd.IsLooping == false )
                    {
                        // 前の報酬 (繰り返し無し)

                        if ( this.PrevRewards.Count > 0 && ptRwd.Points < this.PrevPoint )
                        {
                            continue; // 今入ったポイントの報酬のほうが大きいので弾く
                        }

                        // A non-looping entry at or below point is a candidate for Prev; the
                        // highest such threshold wins, and a strictly higher one drops what was
                        // collected before.
                        if ( ptRwd.Points > this.PrevPoint )
                        {
                            this.PrevRewards.Clear(); // 以前入った前報酬よりも今入ったポイントの報酬のほうが大きい場合リセットする
                        }

                        if ( ptRwd.RewardSet == null || ptRwd.RewardSet.RewardList == null || ptRwd.RewardSet.RewardList.Count <= 0) 
                        {
                            continue; // 報酬が入ってない
                        }

                        this.PrevRewards.AddRange( ptRwd.RewardSet.RewardList );
                        this.PrevPoint = ptRwd.Points;
                    }
                    else
                    {
                        // 繰り返しの場合

                        // 現在の設定で受取可能なポイント算出
                        int gotLoopCount = ( point - ptRwd.Points ) / ptRwd.LoopPoints;
                        int prevPoint = ptRwd.Points + ( ptRwd.LoopPoints * gotLoopCount ); // ２回繰り返しループの場合、設定では３つの報酬(設定値、設定値+ループ値*1,設定値+ループ値*2)があるが、prevPointには報酬を２つ受け取っていた場合設定値+ループ値*2の値が格納される
                        int nextPoint = ptRwd.Points + ( ptRwd.LoopPoints * ( gotLoopCount + 1 ) ); // ２回繰り返しループの場合なら、次に受け取る報酬を格納する。上記と同様２つ受け取っているなら値は設定値+ループ値*3

                        // Looping entries are reached only when point is at least Points, so the
                        // count is never negative, and LoopPoints must be nonzero because integer
                        // division by zero throws. With Points 100, LoopPoints 50 and point 230,
                        // gotLoopCount is 2, prevPoint is 200 and nextPoint is 250. The same entry
                        // then competes for both Prev and Next.
                        if ( this.PrevRewards.Count == 0 || prevPoint >= this.PrevPoint )
                        {
                            if ( prevPoint > this.PrevPoint )
                            {
                                this.PrevRewards.Clear(); // 以前入った前報酬よりも今入ったポイントの報酬のほうが大きい場合リセットする
                            }

                            if ( ptRwd.RewardSet != null && ptRwd.RewardSet.RewardList != null && ptRwd.RewardSet.RewardList.Count > 0 )
                            {
                                this.PrevRewards.AddRange( ptRwd.RewardSet.RewardList );
                                this.PrevPoint = prevPoint;
                            }
                        }

                        if ( this.NextRewards.Count == 0 || nextPoint <= this.NextPoint )
                        {
                            if ( nextPoint < this.NextPoint )
                            {
                                this.NextRewards.Clear(); // 以前入った後報酬よりも今入ったポイントの報酬のほうが小さい場合リセットする
                            }

                            if ( ptRwd.RewardSet == null || ptRwd.RewardSet.RewardList == null || ptRwd.RewardSet.RewardList.Count <= 0 )
                            {
                                continue; // 報酬が入ってない
                            }

                            this.NextRewards.AddRange( ptRwd.RewardSet.RewardList );
                            this.NextPoint = nextPoint;
                        }
                    }
                }
            }

            public override string ToString()
            {
                StringBuilder prevRwdInfo = new StringBuilder();
                foreach ( var reward in PrevRewards )
                {
                    prevRwdInfo.Append( "[" + reward + "]" );
                }

                StringBuilder nextRwdInfo = new StringBuilder();
                foreach(var reward in NextRewards){
                    nextRwdInfo.Append( "[" + reward +"]" );
                }

                return string.Format( "Prev({0}):[{1}],Next({2})=[{3}]" , PrevPoint , prevRwdInfo.ToString() , NextPoint , nextRwdInfo.ToString() );
            }
        }

        /// <summary>
        /// クエストグループIDから特殊ポイント情報テーブルを作る
        /// </summary>
        public DRDataQuestGroupSpecialPointTable( long id )
            : base(id)
        {
            // The list starts empty and is filled only by LinkDataReferences. The constructor
            // already runs InitializeFromDB, so creating the object issues a query.
            this.PointRewardList = new List<PointReward>();
            InitializeFromDB();
        }

        /// <summary>
        /// 報酬情報
        /// </summary>
        public List<PointReward> PointRewardList { get; private set; }

        /// <summary>
        /// 現在ポイント
        /// </summary>
        public int CurrentPoints
        {
            get
            {
                // Returns 0 when no player points record is linked, which includes the state
                // before linking.
                return 
                    ( this._specialPoints == null ) ?
                    0 :
                    this._specialPoints.Points;
            }
        }

        /// <summary>
        /// 次の報酬アイテムセット
        /// </summary>
        public DRDataRewardSet NextRewardSet { get; private set; }

        /// <summary>
        /// 次報酬に必須なポイント
        /// </summary>
        public int NextRewardPoints { get; private set; }

        /// <summary>
        /// 現在位置
        /// </summary>
        public int NowPointRewardIndex { get; private set; }

        /// <summary>
        /// 次のpointrewardlistにあるindex
        /// </summary>
        public int NextPointRewardIndex { get; private set; }

        /// <summary>
        /// 報酬をすべて受け取ったか
        /// </summary>
        /// <remarks>
        /// ループ設定がある場合でも報酬１回受け取ったら完了宣言</remarks>
        public bool IsComplete { get; private set; }

        /// <summary>
        /// ループ指定されている報酬アイテムセットのpointrewardlistのindex
        /// </summary>
        public int? LoopRewardIndex { get; private set; }

        /// <summary>
        /// DBから土台作成
        /// </summary>
        public override void InitializeFromDB()
        {
            var dbManager = DRDatabaseManager.Instance;
            // Rows are read in ascending point order into parallel lists. Index i in each list
            // describes the same row, and LinkDataReferences relies on that.
            _pointList.Clear();
            _loopList.Clear();
            _loopPointsList.Clear();
            try
            {
                // Any exception is caught and dropped, and the rows read before it stay in the
                // lists.
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append( "SELECT point , is_loop , increment_amount , reward_set_id " );
                CommandStatementBuilder.Append( "FROM special_quest_group_points " );
                CommandStatementBuilder.Append( "WHERE quest_group_id = " );
                CommandStatementBuilder.Append( ID );
                CommandStatementBuilder.Append( " ORDER BY point" );
                using ( var reader = dbManager.ExecuteQuery( CommandStatementBuilder.ToString() ) )
                {
                    if ( reader.HasRows )
                    {
                        while ( reader.Read() )
                        {
                            int i = 0;
                            _pointList.Add( reader.GetInt32( i ) ); ++i;
                            _loopList.Add( DRUtility.Data.DBIntegerToBool( reader.GetInt32( i ) ) ); ++i;
                            // A null increment_amount becomes 0.
                            _loopPointsList.Add( reader.IsDBNull( i ) ? 0 : reader.GetInt32( i ) ); ++i;
                            _rewardSetIDList.Add( reader.GetInt64( i ) ); ++i;
                        }
                    }
                }
            }
            catch ( Exception )
            {
            }
        }

        /// <summary>
        /// データから参照貼る
        /// </summary>
        public override void LinkDataReferences()
        {
            var manager = DRDataManager.Instance.EconomyManager;
            // Cleared and rebuilt on each call. The zero-point placeholder shifts indices, so row
            // i of the lists becomes PointRewardList[i + 1].
            this.PointRewardList.Clear();
            // 開始地点の報酬（存在しない報酬枠のため報酬設定はせず仮想報酬を設定する）
            if ( 0 < _pointList.Count )
            {
                this.PointRewardList.Add( new PointReward( 0, false, 0, null ) );
            }

            // ランタイム上使いやすい形で準備
            for ( int i = 0 ; i < _pointList.Count ; i++ )
            {
                var tempRewardSet = manager.GetRewardSet( _rewardSetIDList[ i ] );
                this.PointRewardList.Add(
                    new PointReward(
                        _pointList[ i ],
                        _loopList[ i ],
                        _loopPointsList[ i ],
                        tempRewardSet
                        ) );
            }

            // The player's points record is linked before syncing, because the sync reads it.
            _specialPoints = DRDataManager.Instance.QuestManager.GetQuestGroupSpecialPoints( this.ID );

            SyncWithSpecialPoints();
        }

        /// <summary>
        /// 現在ポイントで情報をマスタデータと同期
        /// </summary>
        private void SyncWithSpecialPoints()
        {
            // ゴール判定の次報酬IDを示す値としてループ上でindexをインクリメントし続けていたので初期化
            this.IsComplete = false;
            // NextPointRewardIndex is reset because the scan below advances it past every
            // non-looping entry that has already been rewarded.
            this.NextPointRewardIndex = 0;
            this.LoopRewardIndex = null;

            // ポイントの報酬のフラグを見ていき、ループ設定のあるindexを調べて渡す
            for ( int i = 0 ; i < this.PointRewardList.Count ; ++i )
            {
                var ptRwd = this.PointRewardList[ i ];
                if ( ptRwd.IsLooping )
                {
                    this.LoopRewardIndex = i;
                }
            }

            // 現在点数算出不能？
            if ( this._specialPoints == null || this.PointRewardList.Count == 0 )
            {
                this.NextRewardSet = null;
                this.NextRewardPoints = 0;
                return;
            }

            // 今入ってる現在点数で判定し、進行度を見ていく
            for ( int i = 0 ; i < this.PointRewardList.Count ; ++i )
            {
                // Non-looping entries are judged by RewardedPoints, looping ones by CurrentPoints.
                // With thresholds 0, 100, 200 and RewardedPoints 120, indices 0 and 1 are passed,
                // so NextRewardPoints is 200, NextPointRewardIndex is 2 and NowPointRewardIndex is
                // 1. With RewardedPoints 250 the index reaches 3, so IsComplete is set and both
                // indices become 2.
                var ptRwd = this.PointRewardList[ i ];
                if ( ptRwd.IsLooping == false )
                {
                    if ( this._specialPoints.RewardedPoints < ptRwd.Points )
                    {
                        // おそらく次に目指すべきポイント報酬
                        this.NextRewardPoints = ptRwd.Points;
                        this.NextRewardSet = ptRwd.RewardSet;

                        // ★ここでrewardindexを調べる
                        this.NowPointRewardIndex = this.NextPointRewardIndex - 1;
                        // The break ends the scan, so entries after the first unreached
                        // non-looping threshold, including looping ones, are not examined.
                        break;
                    }
                    else
                    {// 報酬が見つからなかったので次のindexをさらに調べる
                        this.NextPointRewardIndex++;
                        if ( this.PointRewardList.Count <= this.NextPointRewardIndex )
                        {
                            // ゴールまでたどり着き、それより上の点数をもらっている場合、報酬index最後でゴールしたことにする。

                            this.IsComplete = true;
                            this.NextPointRewardIndex = this.PointRewardList.Count - 1;
                            this.NowPointRewardIndex = this.NextPointRewardIndex;
                        }
                    }
                }
                else
                {
                    // 次報酬IDを報酬要求を満たしているかにかかわらずループの最終報酬ポイントを登録する。

                    this.NextRewardSet = ptRwd.RewardSet;

                    // Below the loop's start, the start itself is the target. Past it, the target
                    // is the next repeat step: Points 300, LoopPoints 50 and CurrentPoints 420
                    // give (120 / 50 + 1) * 50 + 300 = 450, and exactly 300 gives 350.
                    if ( this.CurrentPoints < ptRwd.Points )
                    {
                        this.NextRewardPoints = ptRwd.Points;
                    }
                    else
                    {
                        // ループ設定の最終報酬を更新しつづける。
                        int resultPoints = this.CurrentPoints - ptRwd.Points;
                        this.NextRewardPoints = ( ( resultPoints / ptRwd.LoopPoints ) + 1 ) * ptRwd.LoopPoints + ptRwd.Points;
                    }
                }
            }
        }

        /// <summary>
        /// 報酬範囲情報作成
        /// </summary>
        /// <param name="point">今現在入っているポイント</param>
        /// <returns>特殊クエスト用範囲情報</returns>
        public PointRange GetPointRange( int point )
        {
            // Uses the current PointRewardList, so it needs LinkDataReferences to have run; before
            // that the list is empty and the range stays at zero.
            return new PointRange( point, this.PointRewardList );
        }

		public static void LoadFromDB( ref DRDataDictionary<long,DRDataQuestGroupSpecialPointTable> specialPointTableDict )
		{
            var dbManager = DRDatabaseManager.Instance;

            var questGroupIDList = new List<long>();

    		try
    		{
                // 一意なクエストグループIDで取得したほうが軽いんじゃないかとふと考えてこうしてみた
				using( var reader = dbManager.ExecuteQuery( "SELECT DISTINCT quest_group_id FROM special_quest_group_points " ) )
				{
					if( reader.HasRows )
					{
						while( reader.Read() )
						{
                            questGroupIDList.Add( reader.GetInt64( 0 ) );
						}
					}
				}
			}
            catch ( Exception )
            {
            }

            // Tables are built after the ID reader has closed, and each constructor runs its own
            // per-group query. If the ID query throws, tables are built only for the IDs read
            // before the failure.
            foreach ( var questGroupID in questGroupIDList )
            {
                var specialQuestGroup = new DRDataQuestGroupSpecialPointTable( questGroupID );
                specialPointTableDict.Add( questGroupID, specialQuestGroup );
            }
		}

        // 報酬アイテム関連
        private List<int> _pointList = new List<int>();
        private List<bool> _loopList = new List<bool>();
        private List<int> _loopPointsList = new List<int>();
        private List<long> _rewardSetIDList = new List<long>();

        /// <summary>
        /// The player's points record for this group, linked in LinkDataReferences. CurrentPoints
        /// and SyncWithSpecialPoints both allow it to be null.
        /// </summary>
        private DRDataQuestGroupSpecialPoints _specialPoints;
	}
}
