/*
 * Holds one row of the battle_items table as a record built entirely from constructor arguments,
 * with the player active skill resolved by id on demand. LoadFromDB reads every row in SELECT_ALL
 * column order, builds one instance per row and adds it under its id to the caller's dictionary.
 * Skill calls LinkDataReferences lazily, which asks the skill manager for the stored skill id.
 * GetCurrentAmount looks up the owned-item record in the battle item manager on every call instead
 * of caching it.
 */
using System.Text;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataBattleItem : ADRDatabaseInitializedData
	{
		// ------------------------------------------------
		// String	:	SELECT文
		// ------------------------------------------------
		private static readonly string	SELECT_ALL		=	"SELECT id , order_number , kind , cool_time , max_amount , max_formation_amount , "
															+	" unit_skill_id , name , icon_id FROM battle_items " ;
		#region Properties
		/// <summary>
		/// 並び順
		/// </summary>
		public int OrderNumber { get ; private set; }

		/// <summary>
		/// アイテムの種類
		/// </summary>
		public EBattleItemType Type { get ; private set; }

		/// <summary>
		/// クールタイム
		/// </summary>
		public float CoolTime { get ; private set; }

		/// <summary>
		/// 持つことができるアイテム数
		/// </summary>
		public int MaxAmount { get ; private set; }

		/// <summary>
		/// 編成で持つことができるアイテム数
		/// </summary>
		public int MaxFormationAmount { get ; private set; }

		// アクティブスキル
		private DRDataActiveSkillPlayer	_skill;
		/// <summary>
		/// The lookup is lazy, and while the skill manager returns null for _unitSkillId, every
		/// read of Skill repeats it.
		/// </summary>
		public DRDataActiveSkillPlayer	Skill  {
			get {
				if ( null == _skill ) {
					LinkDataReferences();
				}
				return( _skill );
			}
		}
		

		/// <summary>
		/// テクスチャパスを作るStringBuilder
		/// </summary>
		public StringBuilder ImageIconPath { get ; private set; }

		/// <summary>
		/// アイテム名
		/// </summary>
		public string Name { get ; private set; }
		
		
		private long _unitSkillId;
		
		#endregion Properties

		#region Constructor
		/// <summary>
		/// skillId is only stored here and resolved later in LinkDataReferences, so building an
		/// item does not need the skill data to be available yet.
		/// </summary>
		public DRDataBattleItem( long id , int orderNumber , EBattleItemType type , float coolTime , int maxAmount , int maxFormationAmount , long skillId , string name ,
								int iconId ) : base ( id )
		{
			OrderNumber			=	orderNumber;
			Type				=	type;
			CoolTime			=	coolTime;
			MaxAmount			=	maxAmount;
			MaxFormationAmount	=	maxFormationAmount;
			
			Name				=	name;
			
			_unitSkillId		=	skillId;
			
			// ImageIconPath
			ImageIconPath	=	new System.Text.StringBuilder();
			// D4 pads the icon id to at least four digits: iconId 7 gives
			// "texture/battleitem/tex_battleitem_0007.bin", while 12345 keeps all five digits.
			ImageIconPath.AppendFormat( "texture/battleitem/tex_battleitem_{0:D4}" , iconId ) ;
			ImageIconPath.Append( ".bin" );
		}
		#endregion Constructor

		/// <summary>
		/// Empty because every field already arrives through the constructor from LoadFromDB.
		/// </summary>
		public override void InitializeFromDB()
		{
		}
		
		public override void LinkDataReferences()
		{
			_skill	=	DRDataManager.Instance.SkillManager.GetPlayerActiveSkill ( _unitSkillId ) ;
		}

		/// <summary>
		/// 所有数を取得
		/// </summary>
		public int GetCurrentAmount()
		{
			DRDataBattleItemOwned dataBattleItemOwned = DRDataManager.Instance.BattleItemManager.GetBattleItemOwned( ID , false );
			// With no owned record the item counts as zero held, so callers never see null here.
			return( dataBattleItemOwned == null ? 0 : dataBattleItemOwned.Amount );
		}
		
		/// <summary>
		/// The name and icon columns are read without null checks, so a null value throws and ends
		/// the whole load, and the exception is logged. A duplicate id makes Add throw the same way.
		/// </summary>
		public static void LoadFromDB ( ref DRDataDictionary<long , DRDataBattleItem> battleItemDict ) {

			DRDatabaseManager db = DRDatabaseManager.Instance ;
			try {
				using ( SqliteDataReader reader = db.ExecuteQuery(
					SELECT_ALL
				) ) {
					if ( reader.HasRows ) {
						// If an exception is thrown partway through, rows already added stay in
						// battleItemDict and the remaining rows are skipped.
						while( reader.Read())
						{
							// The cursor walks the columns in the exact order of SELECT_ALL, so
							// adding or reordering a column there must be mirrored here.
							int cursor					= 0 ;
							long id						= reader.GetInt64 ( cursor ) ;
							cursor ++ ;
							int orderNumber				= reader.GetInt32 ( cursor ) ;
							cursor ++ ;
							EBattleItemType type		= (EBattleItemType)reader.GetInt32 ( cursor ) ;
							cursor ++ ;
							// The column holds an integer that DBIntegerToFloat turns into the
							// float cool time.
							float coolTime				= DRUtility.Data.DBIntegerToFloat( reader.GetInt32 ( cursor )) ;
							cursor ++ ;
							int maxAmount				= reader.GetInt32 ( cursor ) ;
							cursor ++ ;
							int maxFormationAmount		= reader.GetInt32 ( cursor ) ;
							cursor ++ ;
							// The skill id column is read as a 32-bit integer and widened to long.
							long skillId				= reader.GetInt32 ( cursor ) ;
							cursor ++ ;
							string name					= reader.GetString ( cursor ) ;
							cursor ++ ;
							int iconId					= reader.GetInt32 ( cursor ) ;
							cursor ++ ;
							
							DRDataBattleItem dataBattleItem = new DRDataBattleItem( id , orderNumber , type , coolTime , maxAmount , maxFormationAmount , skillId , name , iconId ) ;

							battleItemDict.Add ( dataBattleItem.ID , dataBattleItem );
						}
					}
				}
			} catch ( System.Exception e ) {
				UnityEngine.Debug.LogException( e );
			}
		}
		
	}
}
