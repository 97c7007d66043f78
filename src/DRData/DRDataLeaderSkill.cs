/*
 * Loads leader skill records from the unit_leader_skills table and turns each row into a subclass
 * chosen by its leader_skill_type. CreateInstance picks the subclass, and the base constructor
 * then calls the virtual InitializeFromDB. Each override first calls the base version, which reads
 * the shared columns, and then runs its own query on the same row for type-specific columns.
 * Condition ids are kept as raw numbers and resolved into DRDataLeaderSkillCondition objects
 * through the skill manager only when Conditions is first read. Query errors are caught and
 * dropped, so properties keep their defaults.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DRData
{
	/// <summary>
	/// リーダースキル のベースクラス.
	/// </summary>
	public abstract class DRDataLeaderSkill : ADRDatabaseInitializedData
	{
		/// <summary>
		/// Ends with a space so LoadFromDB(id) can append its WHERE clause directly. Unfiltered, it
		/// returns the id and type of every row.
		/// </summary>
		private static readonly string SELECT_ALL = "SELECT id , leader_skill_type FROM unit_leader_skills ";
		
		#region ADRData overrides
		
		public DRDataLeaderSkill( long id ) : base( id )
		{
			// Virtual call from the constructor: a subclass override runs here, before that
			// subclass's own constructor body, so an override cannot rely on anything that body
			// sets.
			InitializeFromDB();

		}

		public ELeaderSkillType Type { get; protected set; }

		public string Name { get; protected set; }

		public string Description { get; protected set; }

		/// <summary>
		/// *_tradeMark, *_classと組み合わせ条件（and|or）
		/// 1=and,2=or
		/// </summary>
		public EConditionType ConditionType { get; protected set; }

		public bool[] TargetClassFlags { get; protected set; }

		public bool[] TargetElementFlags { get; protected set; }

		public List<DRDataLeaderSkillCondition> Conditions
		{
			get
			{
				// Linking happens on first read. After LinkDataReferences the list is non-null
				// even when empty, so later reads return it as is.
				if( _conditions == null )
				{
					LinkDataReferences();
				}
				
				return _conditions;
			}
		}
		
		private List<DRDataLeaderSkillCondition> _conditions;
		/// <summary>
		/// Parsed from the comma-separated unit_leader_skill_condition_ids column. Null when that
		/// column is NULL, in which case Conditions becomes an empty list.
		/// </summary>
		private long[] _conditionIds;

		public override void InitializeFromDB()
		{
			DRDatabaseManager DRDBMgr = DRDatabaseManager.Instance;
			try 
			{
				// The builder is shared with subclasses, so it is cleared before each statement.
				// Subclass overrides clear it again for their own query.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT leader_skill_type , name , description , and_or , target_class , target_trademark , unit_leader_skill_condition_ids ");
				CommandStatementBuilder.Append("FROM unit_leader_skills WHERE id = ");
				CommandStatementBuilder.Append(ID);
				using( var leaderSkillReader = DRDBMgr.ExecuteQuery( CommandStatementBuilder.ToString() ) )
				{
					if( leaderSkillReader.HasRows )
					{
						// colIndex must advance in the same order as the SELECT column list. For
						// example, and_or is index 3 and feeds ConditionType, target_class at 4
						// feeds TargetClassFlags, and target_trademark at 5 feeds
						// TargetElementFlags.
						int colIndex = 0;
						leaderSkillReader.Read();
						this.Type = (ELeaderSkillType)leaderSkillReader.GetInt32(colIndex); colIndex++;
						this.Name = leaderSkillReader.GetString(colIndex); colIndex++;
						this.Description = leaderSkillReader.GetString(colIndex); colIndex++;
						this.ConditionType = (EConditionType)leaderSkillReader.GetInt32(colIndex); colIndex++;
						this.TargetClassFlags = DRUtility.Data.BoolListStringToArray(leaderSkillReader.GetString(colIndex)); colIndex++;
						this.TargetElementFlags = DRUtility.Data.BoolListStringToArray(leaderSkillReader.GetString(colIndex)); colIndex++;
						this._conditionIds = leaderSkillReader.IsDBNull(colIndex) ? null : DRUtility.Data.StringCSVToLongArray(leaderSkillReader.GetString(colIndex)); colIndex++;
					}
					else
					{
						
						// Leader skill data was not found, continue.
					}
				}
			}
			catch( Exception e )
			{
			}
		}
		
		public override void LinkDataReferences()
		{
			// Rebuilt on every call, so a second call replaces any earlier list instead of
			// appending to it.
			_conditions = new List<DRDataLeaderSkillCondition>();
			if( _conditionIds != null )
			{
					DRDataSkillManager SkillMgr = DRDataManager.Instance.SkillManager;
					
				foreach( var conditionId in _conditionIds )
				{
					DRDataLeaderSkillCondition condition = SkillMgr.GetLeaderSkillCondition(conditionId);
					
					// Ids with no matching condition in the skill manager are skipped, so the list
					// can be shorter than the id column.
					if( condition != null )
					{
						_conditions.Add(condition);
					}
					
				}
			}
		}
		#endregion
		
		#region Static, Public
		public static void LoadFromDB( ref DRDataDictionary<Int64,DRDataLeaderSkill> leaderSkillDict )
		{
			DRDatabaseManager DRDBMgr = DRDatabaseManager.Instance;
			List<Int64> ids = new List<long>();
			List<ELeaderSkillType> types = new List<ELeaderSkillType>();
			try 
			{

				using( var reader = DRDBMgr.ExecuteQuery( SELECT_ALL ) )
				{
					if( reader.HasRows )
					{
						while( reader.Read() )
						{
							// gather them first because we can't make additional queries from inside this one?
							ids.Add(reader.GetInt64(0));
							types.Add( (ELeaderSkillType)reader.GetInt32(1));
							
						}
					}
					else
					{
						// Did not find data.
					}
				}
			}
			catch( Exception e )
			{
			}
			
			// Instances are built only after the reader is disposed, and each constructor runs its
			// own queries. If reading failed partway, the rows gathered before the failure are
			// still built.
			for( int i = 0; i < ids.Count; i++ )
			{
				Int64 id = ids[i];
				ELeaderSkillType type = types[i];
				
				// CreateInstance returns null for a type not listed in its switch, and that null
				// is stored under the id.
				leaderSkillDict.Add( id, CreateInstance(id, type));
			}
		}
		
		/// <summary>
		/// Returns DRDataLeaderSkill identified by the provided id.
		/// </summary>
		/// <returns>The data from DB.</returns>
		public static DRDataLeaderSkill LoadFromDB( Int64 id )
		{
			DRDatabaseManager DRDBMgr = DRDatabaseManager.Instance;
			DRDataLeaderSkill dataInstance = null;
			try 
			{
				// Relies on SELECT_ALL's trailing space. For example, id 12 gives "... FROM
				// unit_leader_skills WHERE id = 12 ".
				var queryString = new StringBuilder( SELECT_ALL );
				queryString.AppendFormat("WHERE id = {0} ", id);
				
				using( var reader = DRDBMgr.ExecuteQuery( queryString.ToString() ) )
				{
					if( reader.HasRows )
					{
						reader.Read();
						ELeaderSkillType type = (ELeaderSkillType)reader.GetInt32(1);
						dataInstance = CreateInstance(id, type);
					}
					else
					{
						// Did not find data.
					}
				}
			}
			catch( Exception e )
			{
			}
			
			// Null when no row matches, the query throws, or the type has no subclass in
			// CreateInstance.
			return dataInstance;
		}
		#endregion
		
		
		private static DRDataLeaderSkill CreateInstance( Int64 id, ELeaderSkillType type )
		{
			DRDataLeaderSkill instance = null;
			// Each case constructs a subclass whose constructor runs its database loading. A type
			// not listed leaves instance null.
			switch( type )
			{
			case ELeaderSkillType.BuffParty:
				instance = new DRDataLeaderSkillBuffParty( id );
				break;
			case ELeaderSkillType.DamageReduction:
				instance = new DRDataLeaderSkillDamageReduction( id );
				break;
			case ELeaderSkillType.SkillGaugeExtension:
				instance = new DRDataLeaderSkillSkillGaugeExtension( id );
				break;
			case ELeaderSkillType.SkillGaugeCharge:
				instance = new DRDataLeaderSkillSkillGaugeCharge( id );
				break;
			case ELeaderSkillType.WaitReduction:
				instance = new DRDataLeaderSkillWaitReduction( id );
				break;
			case ELeaderSkillType.SkillGaugeChargeFromRecover:
				instance = new DRDataLeaderSkillSkillGaugeChargeFromRecover( id );
				break;
			case ELeaderSkillType.RecoverFromSkillResouce:
				instance = new DRDataLeaderSkillRecoverFromSkillResouce( id );
				break;
			case ELeaderSkillType.SuperRiseProbability:
				instance = new DRDataLeaderSkillSuperRiseProbability( id );
				break;
			case ELeaderSkillType.BuffLeader:
				instance = new DRDataLeaderSkillBuffLeader( id );
				break;
			case ELeaderSkillType.IncreaseAttackSkillDamage:
				instance = new DRDataLeaderSkillIncreaseAttackSkillDamage( id );
				break;
			default:
				break;
			}
			return instance;
		}

	}
}
