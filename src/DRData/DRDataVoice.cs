/*
 * Holds one voice entry: its type, play length, conversation id and a flag that suppresses the
 * overhead voice on skill attacks. Instances are built in bulk by the static LoadFromDB from every
 * unit_voices row, not by per-id queries, so the instance InitializeFromDB and LinkDataReferences
 * have nothing to do. Each row is added to the caller's dictionary under its id.
 */
namespace DRData{



	public class DRDataVoice : ADRDatabaseInitializedData
	{

/* 
	 * プロパティ
	 */

		/// <summary>
		/// ボイスの種類
		/// </summary>
		public EVoiceType Type{get; private set;}

		/// <summary>
		/// ボイスの再生時間
		/// </summary>
		public float Length{get; private set;}

		/// <summary>
		/// ボイスの会話ID
		/// </summary>
		public int VoiceID {get; private set;}

		/// <summary>
		/// スキル発動時はModelの頭上にボイスを再生するがそれを再生しないフラグ
		/// </summary>
		public bool IsSkipSkillAttackVoice{get; private set;}




		/* 
		 * インスタンス初期化
		 */

		public DRDataVoice ( long id , EVoiceType type, float length, int voiceID, bool skipSkillAttackVoice) : base( id )
		{
			Type    = type;
			Length  = length;
			VoiceID = voiceID;
			IsSkipSkillAttackVoice = skipSkillAttackVoice;
		}

		public override void InitializeFromDB(){
			// 何もしない
		}

		public override void LinkDataReferences(){
			// 何もしない
		}




		/* 
		 * 静的メンバ
		 */
		public static void LoadFromDB( ref DRDataDictionary<long,DRDataVoice> voiceDict)
		{
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

			try{

				string    sqlQuery  = "SELECT " +
					"id " +
					", voice_type " +
					", length " +
					", voice_id " +
					", is_skip_skill_attack_voice " +
					"FROM unit_voices ";

				var dr = dbMgr.ExecuteQuery( sqlQuery ) ;

				if (dr.HasRows) {
					while ( dr.Read() )
					{
						// n walks the columns in the order of the SELECT list, so any change to
						// that list needs the reads below reordered to match.
						int n = 0 ;

						long id        = dr.GetInt64( n ) ; n ++ ;
						EVoiceType type= (EVoiceType)dr.GetInt32( n ) ; n ++ ;
						// The length column holds an integer that DBIntegerToFloat converts to
						// seconds as a float.
						float length   = DRUtility.Data.DBIntegerToFloat( dr.GetInt32 ( n ) ) ; n ++ ;
						int voiceID    = dr.GetInt32( n ) ; n ++ ;
						// A null skip flag counts as false, so the overhead voice plays.
						bool skipSkillAttackVoice = !dr.IsDBNull(n) ? DRUtility.Data.DBIntegerToBool( dr.GetInt32( n ) ) : false; n ++ ;

						var data = new DRDataVoice( id, type, length, voiceID, skipSkillAttackVoice ) ;

						voiceDict.Add( data.ID , data ) ;
					}
				} else {
				}
				
				dr.Dispose();

			}catch( System.Exception ){
			}
		}
	}
}
