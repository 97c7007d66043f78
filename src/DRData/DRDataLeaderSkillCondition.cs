using System;
using System.Text;
using System.Linq;

namespace DRData
{
	/// <summary>
	/// リーダースキル条件 のベースクラス
	/// </summary>
	public class DRDataLeaderSkillCondition : ADRDatabaseInitializedData
	{
		#region DRDataManager
		public DRDataLeaderSkillCondition( Int64 id, bool[]targetClass , bool[] targetElement, EConditionType type ) : base( id )
		{
			this.TargetClassFlags = targetClass;
			this.TargetElementFlags = targetElement;
			this.Condition = type;
		}
		#endregion

		private static readonly string SELECT_ALL = "SELECT id , target_trademark , target_class , and_or FROM unit_leader_skill_conditions ";

		#region DRDataLeaderSkillCondition properties
		public bool[] TargetClassFlags { get; protected set; }

		public bool[] TargetElementFlags { get; protected set; }

		/// <summary>
		/// *_tradeMark, *_classと組み合わせ条件（and|or）
		/// 1=and,2=or
		/// </summary>
		public EConditionType Condition { get; protected set; }
		#endregion

		#region ADRDatabaseInitializedData
		public override void InitializeFromDB()
		{
			// DONE in LoadFromDB().
			return;
		}
		
		public override void LinkDataReferences()
		{
			return;
		}
		#endregion
		
		/// <summary>
		/// Returns true if the unit meets this condition.
		/// EConditionType.And OR EConditionType.Or.
		/// </summary>
		/// <param name="unit">Unit.</param>
		public bool IsMetCondition( DRDataPlayerUnitInstance unit )
		{
			if( unit == null )
			{
				return false;
			}
			
			bool elementMatches = true;
			
			// Only meaningful if we have conditions to compare to ( non-null ).
			// We also check the count here to catch initialized but empty arrays/lists
			if( TargetElementFlags != null )
			{
				int targetElementIndex = (int)unit.Element - 1; // Account for no 0 enum start
				
				if( targetElementIndex < 0 || targetElementIndex >= TargetElementFlags.Count() )
				{
					return false;// means we're specifying an element that doesn't exist. we can't match any units!
				}
				
				elementMatches = TargetElementFlags[targetElementIndex];
			}
			
			bool classMatches = true;

			// Only meaningful if we have conditions to compare to ( non-null ).
			// We also check the count here to catch initialized but empty arrays/lists
			if( TargetClassFlags != null )
			{
				int targetClassIndex = (int)unit.Class - 1; // Account for no 0 enum start
				
				if( targetClassIndex < 0 || targetClassIndex >= TargetClassFlags.Count() )
				{
					return false;// means we're specifying an race not found in database! we can't match any units!
				}
				
				classMatches = TargetClassFlags[targetClassIndex];
			}


			// And is the default, so an unknown Condition value behaves like And.
			bool met = elementMatches && classMatches;
			switch( Condition )
			{
			case EConditionType.And:
				met = elementMatches && classMatches;
				break;
			case EConditionType.Or:
				met = elementMatches || classMatches;
				break;
			default:
				break;
			}

			return met;
		}
		
		
		#region Static, public
		/// <summary>
		/// This loads every condition into the dictionary. A duplicate id throws, and the catch
		/// stops loading the remaining rows.
		/// </summary>
		public static void LoadFromDB( ref DRDataDictionary<Int64, DRDataLeaderSkillCondition> leaderSkillConditionDict )
		{
			DRDatabaseManager DRDBMgr = DRDatabaseManager.Instance;

			try 
			{

				using( var Data = DRDBMgr.ExecuteQuery( SELECT_ALL ) )
				{
					if( Data.HasRows ) 
					{
						while( Data.Read() )
						{
							DRDataLeaderSkillCondition newInstance = CreateInstance(Data);
							leaderSkillConditionDict.Add(newInstance.ID, newInstance);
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
		}
		
		/// <summary>
		/// Returns DRDataLeaderSkillCondition with the provided ID.
		/// </summary>
		/// <returns>The data from DB</returns>
		public static DRDataLeaderSkillCondition LoadFromDB( Int64 id )
		{
			DRDatabaseManager DRDBMgr = DRDatabaseManager.Instance;
			DRDataLeaderSkillCondition leaderSkill = null;
			try
			{
				var queryString = new StringBuilder( SELECT_ALL );
				queryString.AppendFormat("WHERE id = {0} ", id);
				
				using( var Data = DRDBMgr.ExecuteQuery( queryString.ToString() ) )
				{
					if( Data.HasRows )
					{
						Data.Read();
						leaderSkill = CreateInstance(Data);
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
			
			return leaderSkill;
		}
		#endregion
		
		
		/// <summary>
		/// This expects the SELECT_ALL column order: id, target_trademark, target_class, and_or.
		/// The trademark column becomes the element flags. The constructor takes class before
		/// element, hence the swapped arguments.
		/// </summary>
		private static DRDataLeaderSkillCondition CreateInstance( Mono.Data.Sqlite.SqliteDataReader reader )
		{
			int colIndex = 0;
			Int64 id 							= reader.GetInt64(colIndex);colIndex++;
			bool[] targetElementFlags				= reader.IsDBNull(colIndex) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(colIndex));colIndex++;
			bool[] targetClassFlags					= reader.IsDBNull(colIndex) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(colIndex));colIndex++;
			EConditionType type					= (EConditionType)reader.GetInt32(colIndex);colIndex++;
			
			return new DRDataLeaderSkillCondition( id, targetClassFlags, targetElementFlags, type );
		}
	}
}
