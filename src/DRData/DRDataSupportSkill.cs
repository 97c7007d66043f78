/*
 * Loads support skill records from unit_support_skills and maps each row to a subclass by its
 * support_skill_type. The base constructor calls the virtual InitializeFromDB, which reads the
 * shared columns; a subclass override adds its own query after calling the base. Unique unit ids
 * are parsed at load time. They are resolved into DRDataPlayerUnitBase objects through the unit
 * manager only when UniqueUnitList is read. Only ESupportSkillType.Default has a subclass, and
 * query errors are caught and dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DRData
{
	/// <summary>
	/// SUPPORT SKILL abstract base class.
	/// 
	/// Provides common attributes among support skill types.
	/// </summary>
	public abstract class DRDataSupportSkill : ADRDatabaseInitializedData
	{
		/// <summary>
		/// Created by the field initializer, which runs before the base constructor chain. The list
		/// therefore already exists when the constructor's InitializeFromDB call clears it.
		/// </summary>
		private List<DRDataPlayerUnitBase> _uniqueUnitList = new List<DRDataPlayerUnitBase>();
		
		
		/// <summary>
		/// Has no trailing space, so LoadFromDB(id) must start its clause with one.
		/// </summary>
		private static readonly string SELECT_ALL = "SELECT id , support_skill_type FROM unit_support_skills";
		/// <summary>
		/// Unit ids parsed from the comma-separated unique_units column. Null when that column is
		/// NULL.
		/// </summary>
		private long[] _uniqueUnitArray;
		
		public DRDataSupportSkill( long id ) : base( id )
		{
			// Virtual call: a subclass override runs here, before the subclass constructor body.
			InitializeFromDB();
		}
		
		#region DRDataSupportSkill properties
		public string	Name  { get; protected set; }

		public string	Description { get; protected set; }

		public ESupportSkillType Type { get; protected set; }

		public bool		Leader { get; protected set; }

		public bool[]	ElementFlags { get; protected set; }
		public bool[]	ClassFlags { get; protected set; }
		
		/// <summary>
		/// *_tradeMark, *_classと組み合わせ条件（and|or）
		/// 1=and,2=or
		/// </summary>
		public EConditionType ConditionType { get; protected set; }

		public List<DRDataPlayerUnitBase> UniqueUnitList
		{
			get
			{
				// We lazily bind because the DRDataPlayerUnitBase instances may not exist
				// when this is built.
				//
				// Once we've been asked for the data, let's ensure everything is linked.
				if( _uniqueUnitList.Count == 0 && _uniqueUnitArray != null )
				{
					// LinkDataReferences appends without clearing, so the Count == 0 guard keeps
					// repeated reads from adding units twice. If no id resolves, the list stays
					// empty and every read retries, logging the warnings again.
					LinkDataReferences();
				}
				return _uniqueUnitList;
			}
		}

		public int ComboCount { get; protected set; }
		#endregion
		#region ADRDatabaseInitializedData overrides
		public override void InitializeFromDB()
		{
			DRDatabaseManager DRDBMgr = DRDatabaseManager.Instance;
			
			// Emptied so a reload starts fresh. UniqueUnitList then relinks on its next read if
			// ids are present.
			_uniqueUnitList.Clear();
			
			try 
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT name , description , support_skill_type , leader , unit_trademark , unit_class , and_or , ");
				CommandStatementBuilder.Append("unique_units , combo_count ");
				CommandStatementBuilder.Append("FROM unit_support_skills WHERE id = ");
				CommandStatementBuilder.Append(ID);
				using( var supportSkillReader = DRDBMgr.ExecuteQuery( CommandStatementBuilder.ToString() ) )
				{
					if( supportSkillReader.HasRows )
					{
						// colIndex follows the SELECT order. For example, unit_trademark is index
						// 4 and feeds ElementFlags, and unit_class at 5 feeds ClassFlags.
						int colIndex = 0;
						supportSkillReader.Read();
						this.Name = supportSkillReader.GetString(colIndex); colIndex++;
						this.Description = supportSkillReader.GetString(colIndex); colIndex++;
						this.Type = (ESupportSkillType) supportSkillReader.GetInt32(colIndex); colIndex++;
						// A NULL leader column means false. Otherwise the integer goes through
						// DRUtility.Data.DBIntegerToBool.
						this.Leader = supportSkillReader.IsDBNull(colIndex) ? false : DRUtility.Data.DBIntegerToBool(supportSkillReader.GetInt32(colIndex)); colIndex++;
						this.ElementFlags = DRUtility.Data.BoolListStringToArray(supportSkillReader.GetString(colIndex)); colIndex++;
						this.ClassFlags = DRUtility.Data.BoolListStringToArray(supportSkillReader.GetString(colIndex)); colIndex++;
						this.ConditionType = (EConditionType)supportSkillReader.GetInt32(colIndex); colIndex++;
						this._uniqueUnitArray = supportSkillReader.IsDBNull(colIndex) ? null : DRUtility.Data.StringCSVToLongArray(supportSkillReader.GetString(colIndex)); colIndex++;
						this.ComboCount	= supportSkillReader.GetInt32(colIndex); colIndex++;
					}
					else
					{
						// Support skill data was not found, continue.
					}
				}
			}
			catch( Exception e )
			{
			}
		}

		public override void LinkDataReferences()
		{
			DRDataUnitManager DRUMgr = DRDataManager.Instance.UnitManager;
			
			// Stays 0 when no ids were parsed, so the loop does nothing.
			int count = 0;
			
			if( _uniqueUnitArray != null ) 
			{
				count = _uniqueUnitArray.Length;
			}
			for( int loop = 0; loop < count; loop++ )
			{
				long uniqueUnitID = _uniqueUnitArray[ loop ];
				
				DRDataPlayerUnitBase uniqueUnit	= DRUMgr.GetPlayerUnitBase( uniqueUnitID );
				
				// Unknown unit ids are logged and skipped, so the list can hold fewer units than
				// there are ids.
				if( uniqueUnit == null )
				{
					UnityEngine.Debug.LogWarning(string.Format("could not link DRDataSupportSkill data from PlayerUnitBase for id=[{0}]", uniqueUnitID) );
					continue;
				}
				this._uniqueUnitList.Add( uniqueUnit );
			}
		}
		#endregion
		
		#region Static, Public
		/// <summary>
		/// This loads every support skill. CreateInstance returns null for unmapped types, and
		/// those rows are skipped.
		/// </summary>
		public static void LoadFromDB( ref DRDataDictionary<Int64, DRDataSupportSkill> supportSkillDict )
		{
			DRDatabaseManager DRDBMgr = DRDatabaseManager.Instance;

			try 
			{

				using( var supportSkillReader = DRDBMgr.ExecuteQuery( SELECT_ALL ) )
				{
					if( supportSkillReader.HasRows )
					{
						// Each instance is built while this reader is still open, and its
						// constructor runs its own queries.
						while( supportSkillReader.Read() )
						{
							Int64 id							= supportSkillReader.GetInt64(0);
							ESupportSkillType supportSkillType	= (ESupportSkillType)supportSkillReader.GetInt32(1);
							
							DRDataSupportSkill newInstance = CreateInstance(id,supportSkillType);
							if( newInstance == null )
							{
								continue;
							}
							supportSkillDict.Add(newInstance.ID, newInstance);
						}
					}
					else
					{
						// Support skill data was not found, continue.
					}
				}
			}
			catch( Exception e ) 
			{
			}
		}
		
		/// <summary>
		/// Returns support skill matching the given id.
		/// </summary>
		/// <returns>The data from DB.</returns>
		public static DRDataSupportSkill LoadFromDB( Int64 id )
		{
			DRDatabaseManager DRDBMgr = DRDatabaseManager.Instance;
			DRDataSupportSkill supportSkill = null;
			try
			{
				var queryString = new StringBuilder( SELECT_ALL );
				// The leading space is needed because SELECT_ALL lacks a trailing one. For
				// example, id 7 gives "... FROM unit_support_skills WHERE id=7 ".
				queryString.AppendFormat(" WHERE id={0} ", id);

				using( var supportSkillReader = DRDBMgr.ExecuteQuery( queryString.ToString() ) )
				{
					if( supportSkillReader.HasRows )
					{
						// Every returned row rebuilds the instance, so if several rows come back
						// the last one wins.
						while( supportSkillReader.Read() )
						{
							ESupportSkillType supportSkillType	= (ESupportSkillType)supportSkillReader.GetInt32(1);
							
							supportSkill = CreateInstance(id,supportSkillType);
						}
					}
				}
			}
			catch( Exception e ) 
			{
			}
			
			// Null when no row matches, the query fails, or the type is unmapped.
			return supportSkill;
		}
		#endregion
		
		
		
		private static DRDataSupportSkill CreateInstance( Int64 id, ESupportSkillType type )
		{
			DRDataSupportSkill instance = null;
			// Only Default maps to a subclass; any other type returns null.
			switch( type )
			{
			case ESupportSkillType.Default:
				instance = new DRDataSupportSkillDefault( id );
				break;
			default:
				break;
			}
			return instance;
		}
		
	}
}
