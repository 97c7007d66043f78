/*
 * Reads every key/value row of the settings table into one string dictionary, then builds each
 * typed parameter group from it. Each group's constructor picks out its own keys and keeps
 * defaults for keys that are missing or invalid. InitializeFromDB is the only method with work to
 * do; the other interface methods are empty.
 */
using System;

using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataParameterManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
	{
		public DRDataParameterManager ()
		{
			_tableDictSettings = new DRDataDictionary<string, string>();
		}
		
		public QuestParameters QuestParameters
		{
			get;
			private set;
		}

		public BattleParameters BattleParameters
		{
			get;
			private set;
		}
		
		public BoostParameters BoostParameters
		{
			get;
			private set;
		}
		
		public CombineParameters CombineParameters
		{
			get;
			private set;
		}
		
		public UserParameters UserParameters
		{
			get;
			private set;
		}
		
		public UnitParameters UnitParameters
		{
			get;
			private set;
		}
		
		public GachaParameters GachaParameters
		{
			get;
			private set;
		}

		public SNSParameters SNSParameters
		{
			get;
			private set;
		}

		public EconomyParameters EconomyParameters
		{
			get;
			private set;
		}

		public ServerInfos ServerInfos
		{
			get;
			private set;
		}

		public RevisionParameters RevisionParameters
		{
			get;
			private set;
		}

		public YellParameters YellParameters
		{
			get;
			private set;
		}

		public SupportUnitParameters SupportUnitParameters
		{
			get;
			private set;
		}

		public LayoutParameters LayoutParameters
		{
			get;
			private set;
		}
		/// <summary>
		/// メインスレッド以外から呼ぶ初期化(主にLoaderの種類を作る)
		/// </summary>
		public void InitializeFromNonThreadSafe()
		{}

		/// <summary>
		/// ゲーム基本データのDB読み込みをする
		/// </summary>
		public void InitializeFromDB()
		{
			// Cleared first, so a repeated load does not add onto the previous rows.
			_tableDictSettings.Clear();
			
			// DBマネージャ取得
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			
			try
			{
				SqliteDataReader sqliteDataReader = databaseManager.ExecuteQuery( "SELECT * FROM settings" );
				
				if (sqliteDataReader.HasRows) {
					while (sqliteDataReader.Read())
					{
						// Columns are read by name, so they must be called key and value whatever
						// else the table holds.
						string key = sqliteDataReader["key"].ToString();
						string value = sqliteDataReader["value"].ToString();
						
						// If reading throws, the catch keeps whatever rows were added so far, and
						// the groups below are still built from them.
						_tableDictSettings.Add( key, value );
					}
				}
				else {
				}
				
				sqliteDataReader.Dispose();
			}
			catch(Exception)
			{
			}
			
			// The groups are built after the try, so they are recreated on every call even when
			// the query fails. In that case they all see an empty or partial dictionary and keep
			// their defaults.
			QuestParameters = new QuestParameters(_tableDictSettings);// クエスト
			BattleParameters = new BattleParameters(_tableDictSettings);// 戦闘
			BoostParameters = new BoostParameters(_tableDictSettings);// 特殊出撃
			CombineParameters = new CombineParameters(_tableDictSettings); // 合成
			UserParameters = new UserParameters(_tableDictSettings);// ユーザー設定
			UnitParameters = new UnitParameters(_tableDictSettings);// ユニット設定
			GachaParameters = new GachaParameters(_tableDictSettings);// ガチャ
			SNSParameters =new SNSParameters(_tableDictSettings); // SNS
			EconomyParameters = new EconomyParameters(_tableDictSettings);
			ServerInfos = new ServerInfos( _tableDictSettings );//Server設定
			RevisionParameters = new RevisionParameters(_tableDictSettings); 
			YellParameters = new YellParameters(_tableDictSettings); 
			SupportUnitParameters = new SupportUnitParameters(_tableDictSettings);
			LayoutParameters = new LayoutParameters(_tableDictSettings);
			
		}
		
		/// <summary>
		/// 生成後に他データとデータ連結
		/// </summary>
		public void LinkDataReferences()
		{}
		
		public void PostInitialization()
		{}

		/// <summary>
		/// Raw setting text keyed by setting name; it is shared with every parameter group built
		/// from it.
		/// </summary>
		private DRDataDictionary<string, string> _tableDictSettings;
		
	}//DRDataParameterManager
}
