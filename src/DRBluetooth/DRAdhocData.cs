/*
 * Holds a lazily created shared instance with the link's connection type and the battle mode and
 * type, and nests the message classes exchanged during a battle. Each class deriving from AData
 * has its constructor pass a fixed EADataType, an ID and a sync time to the base, which stores the
 * type as an int. ToDictionary turns a message into string-keyed values: GetParameter supplies ID
 * and SyncTime, and only BattleSchedule adds its own fields on top. WaitPhase stands apart, with
 * no type tag, ID or dictionary form.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

namespace DRBluetooth
{
    public class DRAdhocData
    {
			#region シングルトン.
        /// <summary>
        /// Backing field for Instance; stays null until Instance is first read.
        /// </summary>
        static DRAdhocData _instance;
        /// <summary>
        /// The private constructor leaves Instance as the only way to obtain an object of this
        /// class.
        /// </summary>
        DRAdhocData() {}
        public static DRAdhocData Instance
        {
            get
            {
                // Creates the instance on first access; every later read returns that same object.
                if (_instance == null)
                {
                    _instance = new DRAdhocData();
                }
                return _instance;
            }
        }
			#endregion

        /// <summary>
		/// 通信の種類
		/// </summary>
		public EConnectionType ConnectionType { get; private set;}
        /// <summary>
		/// バトルモード
		/// </summary>
        public EBattleMode BattleMode { get; set; }
        /// <summary>
		/// バトルタイプ
		/// </summary>
        public EBattleType BattleType { get; set; }

        /// <summary>
        /// True only when the mode is Multi and the type is Control; any other pairing, Multi with
        /// View included, gives false.
        /// </summary>
        public bool IsMultiControl
        {
            get
            {
                return BattleMode == EBattleMode.Multi && BattleType == EBattleType.Control;
            }
        }
        /// <summary>
        /// Counterpart of IsMultiControl: Multi mode together with the View type.
        /// </summary>
        public bool IsMultiView
        {
            get
            {
                return BattleMode == EBattleMode.Multi && BattleType == EBattleType.View;
            }
        }

        /// <summary>
        /// Private contract implemented by AData, so every message class has to provide
        /// ToDictionary.
        /// </summary>
        private interface IConverter
        {
            Dictionary<string, object> ToDictionary();
        }

        /// <summary>
        /// Common base for battle messages: the derived constructor fixes the type tag, and the
        /// caller supplies the ID and the battle time in seconds.
        /// </summary>
        public abstract class AData : IConverter
        {
            /// <summary>
            /// Holds the EADataType value as a plain int, written once by the constructor.
            /// </summary>
            public int DataType;
            public long ID; 
            public float SyncTime; // バトル開始からの経過時間

            public abstract Dictionary<string,object> ToDictionary();

            /// <summary>
            /// The enum is cast to int here, so the tag lives in a numeric field rather than as the
            /// enum type.
            /// </summary>
            public AData(EADataType type, long id, float syncTime)
            {
                this.DataType = (int)type;
                this.ID = id;
                this.SyncTime = syncTime;
            }

            /// <summary>
            /// Builds the keys shared by all messages. SyncTime leaves as whole milliseconds:
            /// seconds are multiplied by 1000 and the cast truncates, so 1.2345 becomes 1234.
            /// DataType is not one of the keys.
            /// </summary>
            protected Dictionary<string,object> GetParameter()
            {
                var dic = new Dictionary<string,object>();
                dic["ID"] = ID;
                dic["SyncTime"] = (int)(1000 * SyncTime);
                return dic;
            }
        }

        public class Item : AData
        {
            public bool Spawned;        // 他機で何かしらの操作
            public bool Got;            // 他機で何かしらの操作
            public bool Destroyed;      // 他機で何かしらの操作
            public float MoveNormalVecX;// 他機で何かしらの操作
            public float MoveNormalVecZ;// 他機で何かしらの操作
            public float NowPosX;       // 他機で何かしらの操作

            public float NowPosZ;       // 他機で何かしらの操作

            /// <summary>
            /// Unlike the other messages, this constructor takes the sync time as an int, which
            /// widens to float when handed to the base.
            /// </summary>
            public Item(long id, int syncTime, bool spawned, bool got, bool destroyed, float moveVecX, float moveVecZ, float nowPosX, float nowPosZ) : base(EADataType.Item, id, syncTime)
            {
                this.Spawned = spawned;
                this.Got = got;
                this.Destroyed = destroyed;
                this.MoveNormalVecX = moveVecX;
                this.MoveNormalVecZ = moveVecZ;
                this.NowPosX = nowPosX;
                this.NowPosZ = nowPosZ;
            }

            /// <summary>
            /// Returns only the shared ID and SyncTime keys; the item's flags and coordinates are
            /// not added.
            /// </summary>
            public override Dictionary<string, object> ToDictionary()
            {
                return GetParameter();
            }
        }

		/// <summary>
		/// 位置情報
		/// </summary>
        public class PlayerPosition : AData
        {
            public float PosX;
            public PlayerPosition(long id, float syncTime, float posx) : base(EADataType.PlayerPosition, id, syncTime)
            {
                this.PosX = posx;
            }

            /// <summary>
            /// As with Item, only ID and SyncTime are emitted; PosX is left out.
            /// </summary>
            public override Dictionary<string, object> ToDictionary()
            {
                return GetParameter();
            }
        }

		/// <summary>
		/// 行動スケジュール
		/// </summary>
        public class BattleSchedule : AData
        {
            public long UseAbilityID;
            public long[] LotAbilityID;
            public int[] LotPriority;
            public int[] LotCount;
            public int[] CoopMemberID;

            /// <summary>
            /// Stores the array references as given, so later changes the caller makes to those
            /// arrays show through this object.
            /// </summary>
            public BattleSchedule(long id, float syncTime, long useAbId, long[] lotAbId, int[] lotPri, int[] lotCnt, int[] coopId) : base(EADataType.BattleSchedule, id, syncTime)
            {
                this.UseAbilityID = useAbId;
                this.LotAbilityID = lotAbId;
                this.LotPriority = lotPri;
                this.LotCount = lotCnt;
                this.CoopMemberID = coopId;
            }

            /// <summary>
            /// Extends GetParameter's result with the ability ID and the four arrays under their
            /// field names; the arrays go in as the same references, not copies.
            /// </summary>
            public override Dictionary<string, object> ToDictionary()
            {
                var dic = GetParameter();
                dic["UseAbilityID"] = UseAbilityID;
                dic["LotAbilityID"] = LotAbilityID;
                dic["LotPriority"] = LotPriority;
                dic["LotCount"] = LotCount;
                dic["CoopMemberID"] = CoopMemberID;
                return dic;
            }
        }

		/// <summary>
		/// 弾の位置
		/// </summary>
        public class Shot : AData
        {
            public EShotType ShotType;
            public float PosX;
            public float PosZ;
            public float AngleY;
            public bool IsCollision;
            public bool IsEnd;

            /// <summary>
            /// IsEnd is not a constructor parameter and starts false on every new shot.
            /// </summary>
            public Shot(long id, float syncTime, EShotType shotType, float posX, float posZ, float angleY, bool isCollision) : base(EADataType.ShotPosition, id, syncTime)
            {
                this.ShotType = shotType;
                this.PosX = posX;
                this.PosZ = posZ;
                this.AngleY = angleY;
                this.IsCollision = isCollision;
                this.IsEnd = false;
            }

            public override Dictionary<string, object> ToDictionary()
            {
                return GetParameter();
            }
        }

		/// <summary>
		/// 敵スキル実行
		/// </summary>
        public class EnemySkillAction : AData
        {
            public int Type;
            public int[] Value;
            public int[] TargetID;

            /// <summary>
            /// Value and TargetID keep the caller's array references.
            /// </summary>
            public EnemySkillAction(long id, float syncTime, int type, int[] val, int[] tagId) : base(EADataType.EnemySkillAction, id, syncTime)
            {
                this.Type = type;
                this.Value = val;
                this.TargetID = tagId;
            }

            public override Dictionary<string, object> ToDictionary()
            {
                return GetParameter();
            }
        }

		/// <summary>
		/// 敵増援
		/// </summary>
        public class ReinforcementEnemyAction : AData
        {
            public int Type;
            public ReinforcementEnemyAction(long id, float syncTime, int type) : base(EADataType.ReinforcementEnemyAction, id, syncTime)
            {
                this.Type = type;
            }

            public override Dictionary<string, object> ToDictionary()
            {
                return GetParameter();
            }
        }

		/// <summary>
		/// 味方スキル実行
		/// </summary>
        public class CreateServant : AData
        {
            public int MyNumber;
            /// <summary>
            /// MyNumber is stored as given; ToDictionary does not include it.
            /// </summary>
            public CreateServant(long id, float syncTime, int myNumber) : base(EADataType.CreateServant, id, syncTime)
            {
                this.MyNumber = myNumber;
            }

            public override Dictionary<string, object> ToDictionary()
            {
                return GetParameter();
            }
        }

		/// <summary>
		/// ウェーブ遷移
		/// </summary>
        public class ChangeWaveMove : AData
        {
            public int Type;

            public ChangeWaveMove(long id, float syncTime, int type) : base(EADataType.ChangeWaveMove, id, syncTime)
            {
                this.Type = type;
            }

            public override Dictionary<string, object> ToDictionary()
            {
                return GetParameter();
            }
        }

		/// <summary>
		/// 待機フェイズ
		/// </summary>
        public class WaitPhase
        {
            /// <summary>
            /// Plain holder with no constructor; the fields start at 0 and null until assigned.
            /// </summary>
            public float BattleScheduleWaitTime;
            public long[] UsedBattleScheduleID;
        }

		/// <summary>
		/// 弾のヒット判定
		/// </summary>
        public class ShotHitDamage : AData
        {
            public EnemyInfo Info;
            private int EnemyId;
            public float PosX;
            public float PosZ;
            public DRConstant.AttributeRelativeMeritsType MeritsType;
            public int Damage;
            public bool IsShield;
            public EElement ShieldElement;
            public bool IsEnd;

            /// <summary>
            /// Separate from ShotHitEvent.EnemyInfo: here Lasser is 0, while in that enum Lasser is
            /// 1 and 0 means None.
            /// </summary>
            public enum EnemyInfo
            {
                Lasser = 0,
                Reinforce = 1,
            }

            /// <summary>
            /// Copies each argument into its field and starts IsEnd as false.
            /// </summary>
            public ShotHitDamage(long id, float syncTime, EnemyInfo type, float posX, float posZ, DRConstant.AttributeRelativeMeritsType meritsType, int damage, bool isShield, EElement shieldElement) : base(EADataType.ShotHitDamage, id, syncTime)
            {
                this.Info = type;
                this.PosX = posX;
                this.PosZ = posZ;
                this.MeritsType = meritsType;
                this.Damage = damage;
                this.IsShield = isShield;
                this.ShieldElement = shieldElement;

                this.IsEnd = false;
            }

            public override Dictionary<string, object> ToDictionary()
            {
                return GetParameter();
            }
        }

		/// <summary>
		/// 弾のヒットエフェクト
		/// </summary>
        public class ShotHitEvent : AData
        {
            /// <summary>
            /// Explicit values fix the int behind each kind of hit event.
            /// </summary>
            public enum HitEventType
            {
                Explosion = 0,
                EnemyExplosion = 1,
                SlashAddCompornent = 2,
                DamageArea = 3,
                LockOnTarget = 4,
                LockOnDamage = 5,
            }

            public enum EnemyInfo
            {
                None = 0,  // OnDamageAreaのみ通常はNone
                Lasser = 1,
                Support = 2,
                Servants = 3,
                Barrier = 4,
                SpecialShot = 5,
            }

            public HitEventType Type;
            public EnemyInfo Info;
            public int EnemyId;
            public bool IsEnd;

            /// <summary>
            /// The parameters Info and EnemyId share the fields' names, so the this. prefix is what
            /// directs each assignment to the field.
            /// </summary>
            public ShotHitEvent(long id, float syncTime, HitEventType type, EnemyInfo Info, int EnemyId) : base(EADataType.ShotHitEvent, id, syncTime)
            {
                this.Type = type;
                this.Info = Info;
                this.EnemyId = EnemyId;
                this.IsEnd = false;
            }

            public override Dictionary<string, object> ToDictionary()
            {
                return GetParameter();
            }
        }
    }
}
