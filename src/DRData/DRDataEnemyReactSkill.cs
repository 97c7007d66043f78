/*
 * Holds rows of enemy_react_skills, each naming an enemy active skill that fires in reaction to a
 * player skill kind, a player unit element, both, or unconditionally. CreateInstance maps one
 * reader row, in SELECT_ALL column order, onto the constructor. The constructor derives ReactType
 * from which of the two nullable columns are present. The bulk LoadFromDB fills a caller's
 * dictionary with every row, while the id overload fetches one row, and both swallow database
 * errors silently. The enemy skill is resolved lazily through the skill manager on first read of
 * ActiveSkillEnemy.
 */
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataEnemyReactSkill : ADRDatabaseInitializedData
	{
		// ------------------------------------------------
		// String	:	SELECT文
		// ------------------------------------------------
		private static readonly string	SELECT_ALL		=	" SELECT " +
															" id " +
															" , group_id " +
															" , unit_skill_kind " +
															" , unit_trademark " +
															" , enemy_skill_id " +
															" , name " +
															" FROM enemy_react_skills " ;
		#region Properties

		/// <summary>
		/// グループを判別するID
		/// </summary>
		public long GroupID { get; private set; }

		/// <summary>
		/// Only set when ReactType becomes Skill or SkillAndElement; otherwise it stays at the enum
		/// default.
		/// </summary>
		public EPlayerSkillType ActiveSkillPlayerType { get; private set; }

		/// <summary>
		/// Set whenever the element column is non-null, including the Always case reached with
		/// skill kind 0 and an element.
		/// </summary>
		public EElement PlayerUnitElementType { get; private set; }

		// 敵スキル発動
		private DRDataActiveSkillEnemy	_activeSkillEnemy;

		/// <summary>
		/// The lookup is lazy and is repeated on every read while the skill manager returns null.
		/// </summary>
		public DRDataActiveSkillEnemy	ActiveSkillEnemy  {
			get {
				if ( null == _activeSkillEnemy ) {
					LinkDataReferences();
				}
				return( _activeSkillEnemy );
			}
		}


		public string Name { get; private set; }

		private long _activeSkillEnemyID;

		public EReactType ReactType	{ get; private set; }

		/// <summary>
		/// Always is 0 and is also the starting value, so a row with both columns null reacts
		/// unconditionally.
		/// </summary>
		public enum EReactType
		{
			Always = 0 ,
			Skill ,
			Element ,
			SkillAndElement ,
		}
		#endregion Properties

		public DRDataEnemyReactSkill( long id , long groupID , int? playerElement , int? playerSkillType , long skillID , string name ) : base( id )
		{
			GroupID	=	groupID;
			_activeSkillEnemyID = skillID;
			Name	=	name;
			
			// リアクションスキルタイプ判定
			ReactType	=	EReactType.Always;
			// Example with both columns present: skill kind 3 and element 2 give SkillAndElement
			// with kind 3 and element 2, while skill kind 0 and element 2 give Always with the
			// element still stored as 2.
			if( playerSkillType != null && playerElement != null ){
				// 属性とプレイヤースキル判定
				if( playerSkillType.Value == 0 && playerSkillType != null ){
					ReactType	=	EReactType.Always;
				}else{
					ReactType	=	EReactType.SkillAndElement;
					ActiveSkillPlayerType	=	(EPlayerSkillType)playerSkillType.Value;
				}
				PlayerUnitElementType	= (EElement)playerElement.Value;
			}else if( playerSkillType != null && playerElement == null ){
				// 全ての属性のスキル判定
				if( playerSkillType.Value == 0 && playerSkillType != null ){
					ReactType	=	EReactType.Always;
				}else{
					// Example with the skill kind only: kind 5 gives Skill, reacting to kind 5 in
					// any element, while kind 0 falls back to Always.
					ReactType	=	EReactType.Skill;
					ActiveSkillPlayerType	=	(EPlayerSkillType)playerSkillType.Value;
				}
			}else if( playerSkillType == null && playerElement != null ){
				// 全てのスキルの属性判定
				ReactType	=	EReactType.Element;
				// With the element only, the row reacts to any skill of that element.
				PlayerUnitElementType	= (EElement)playerElement.Value;
			}
		}
		
		public override void InitializeFromDB()
		{
		}
		
		public override void LinkDataReferences()
		{
			_activeSkillEnemy	=	DRDataManager.Instance.SkillManager.GetEnemyActiveSkill ( _activeSkillEnemyID ) ;
		}
		
		/// <summary>
		/// Errors are dropped without logging, so a failure or a duplicate id leaves the dictionary
		/// holding only the rows read before it.
		/// </summary>
		public static void LoadFromDB ( ref DRDataDictionary<long , DRDataEnemyReactSkill> reactSkillDict ) {

			DRDatabaseManager db = DRDatabaseManager.Instance ;
			try {
				using ( SqliteDataReader reader = db.ExecuteQuery(
					SELECT_ALL
				) ) {
					if ( reader.HasRows ) {
						while( reader.Read())
						{
							DRDataEnemyReactSkill enemyReactSkill =	CreateInstance ( reader ) ;
							reactSkillDict.Add ( enemyReactSkill.ID , enemyReactSkill );
						}
					}
				}
			} catch ( System.Exception ) {
			}
		}
		
		/// <summary>
		/// Returns null when no row matches or when the query or the row conversion throws, and
		/// only the first matching row is read.
		/// </summary>
		public static DRDataEnemyReactSkill LoadFromDB ( long id ) {
			DRDatabaseManager db = DRDatabaseManager.Instance ;
			DRDataEnemyReactSkill	 enemyReactSkill	=	null;
			try {
				// The filter is appended to a new builder seeded from SELECT_ALL, so the static
				// query text itself is not changed.
				System.Text.StringBuilder selectCommandBuilder	= new System.Text.StringBuilder( SELECT_ALL );
				selectCommandBuilder.AppendFormat( " WHERE id={0} " , id );
				using ( SqliteDataReader reader = db.ExecuteQuery(
					selectCommandBuilder.ToString()
				) ) {
					if ( reader.HasRows ) {
						reader.Read();
						enemyReactSkill =	CreateInstance ( reader ) ;
					}
				}
			} catch ( System.Exception ) {
			}
			return( enemyReactSkill );
		}
		
		private static DRDataEnemyReactSkill CreateInstance ( SqliteDataReader reader ) {
			// ------------------------------------------------
			// SELECT文のカラムの順番に対応.
			// ------------------------------------------------
			int cursor						= 0 ;
			long id						= reader.GetInt64 ( cursor ) ;
			cursor ++ ;
			long groupID					= reader.GetInt64 ( cursor ) ;
			cursor ++ ;
			// The unit_skill_kind column becomes playerSkillType and unit_trademark becomes
			// playerElement, and a database null maps to a C# null, which decides ReactType.
			int? playerSkillType			= reader.IsDBNull ( cursor ) ? null : (int?)reader.GetInt32 ( cursor ) ;
			cursor ++ ;
			int? playerElement				= reader.IsDBNull ( cursor ) ? null : (int?)reader.GetInt32 ( cursor ) ;
			cursor ++ ;
			long skillID				= reader.GetInt64 ( cursor ) ;
			cursor ++ ;
			string name					= reader.IsDBNull ( cursor ) ? null : reader.GetString ( cursor ) ;
			cursor ++ ;
			
			// The element goes before the skill type here, matching the constructor's parameter
			// order rather than the column order.
			DRDataEnemyReactSkill enemyReactSkill = new DRDataEnemyReactSkill( id , groupID , playerElement , playerSkillType , skillID , name  ) ;
			
			return( enemyReactSkill ) ;
		}
	}
}
