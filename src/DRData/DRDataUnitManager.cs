/*
 * Loads unit-related data from a local database into ID-keyed dictionaries, connects the loaded
 * objects to each other, and keeps those caches in step when server responses rewrite rows.
 * Start-up has three steps. InitializeFromDB builds one object per row ID. LinkDataReferences then
 * has every object resolve its references and also derives the ordered party list and the main
 * party. PostInitialization prunes the stored list of already-seen unit IDs. After start-up,
 * ReplaceRecord, UpdateParties, UpdateRecord and the unit Replace/Delete methods write to the
 * database first, then reload or relink only the caches they affect.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace DRData
{
	/// <summary>
	/// Keeps two kinds of dictionaries. Player-facing ones are exposed as properties with private
	/// setters, so only this class replaces them. Master and enemy data stay private and are read
	/// through typed getters that call DRGetValue.
	/// </summary>
	public class DRDataUnitManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
	{
		#region フィールド

	//Param
		// ガチャユニットベースID
		private DRDataDictionary<long, DRDataPlayerUnitBase>	_playerUnitBaseDict							= new DRDataDictionary<long, DRDataPlayerUnitBase>();

		// 敵ユニットベース
		private DRDataDictionary<long, DRDataEnemyUnit>			_enemyUnitDict								= new DRDataDictionary<long, DRDataEnemyUnit>();

		// 敵ドロップ
		private DRDataDictionary<long, DRDataDrop>				_dropDict									= new DRDataDictionary<long, DRDataDrop>();

		// 敵ドロップセット
		private DRDataDictionary<long, DRDataDropSet>			_dropSetDict								= new DRDataDictionary<long, DRDataDropSet>();

		// 強ユニットベース
		private DRDataDictionary<long, DRDataDopedUnit>			_dopedUnitDict								= new DRDataDictionary<long, DRDataDopedUnit>();

		// 敵attackTable
		private DRDataDictionary<long, DRDataBattleAbilityTable>	_battleAbilityTableDict						= new DRDataDictionary<long, DRDataBattleAbilityTable>();

		// 敵攻撃スキルセット
		private DRDataDictionary<long, DRDataBattleAbilitySet>	_battleAbilitySetDict						= new DRDataDictionary<long, DRDataBattleAbilitySet>();

		// 敵攻撃スキル
		private DRDataDictionary<long, DRDataBattleAbility>		_battleAbilityDict							= new DRDataDictionary<long, DRDataBattleAbility>();

		// 敵反撃
		private DRDataDictionary<long, DRDataEnemyShootBack>	_enemyShootBackDict							= new DRDataDictionary<long, DRDataEnemyShootBack>();

		// 助っ人マスタ
		private DRDataDictionary<long, DRDataServant>			_servantDict								= new DRDataDictionary<long, DRDataServant>();

		// 助っ人呼び出しポイントマスタ
		private DRDataDictionary<long, DRDataServantAppearancePoint>	_servantAppearancePointDict				= new DRDataDictionary<long, DRDataServantAppearancePoint>();

		// 初期ユニットセット
		private DRDataDictionary<long, DRDataInitialUnitGroup>	_initialUnitGroupDict						= new DRDataDictionary<long, DRDataInitialUnitGroup>();

		// ユニット育成EXP補正
		private DRDataDictionary<long, DRDataGrowthUpExpCorrectionUnit>	_growthUpExpCorrectionUnitDict		= new DRDataDictionary<long, DRDataGrowthUpExpCorrectionUnit>();

		// 敵耐性IDX値マスタ
		private DRDataDictionary<long, DRDataEnemyResistanceValues> _enemyResistanceValuesDict				= new DRDataDictionary<long, DRDataEnemyResistanceValues>();

		// 取得済みユニットID
		private List<long>										_accessedPlayerUnitOwnedIDs					= new List<long>();

		// ボイスマスタ
		private DRDataDictionary<long, DRDataVoice>				_voiceDict									= new DRDataDictionary<long, DRDataVoice>();

		#endregion

		/// <summary>
		/// The public dictionaries are created here and the private ones by field initializers, so
		/// every dictionary exists before any load. PlayerPartyOrderedList and PlayerMainParty stay
		/// null until LinkDataReferences or InitializeParties runs. PartySortieCountMyMax stays 0
		/// until the user row is read.
		/// </summary>
		public DRDataUnitManager()
		{
			PlayerPartyDict						= new DRDataDictionary<long, DRDataParty>();
			UnitBaseDict						= new DRDataDictionary<long, DRDataUnitBase>();
			PlayerUnitOwnedDict					= new DRDataDictionary<long, DRDataPlayerUnitInstance>();
			OtherPlayerUnitDict					= new DRDataDictionary<long, DRDataPlayerUnitInstance>();
			EncyclopediaEntryDict				= new DRDataDictionary<long, DRDataEncyclopediaEntry>();
			SupportSlotDict						= new DRDataDictionary<long, DRDataSupportSlot>();
			UnitCountMyMax						= 0;
		}

		public DRDataDictionary<long, DRDataParty>					PlayerPartyDict							{ get; private set; }
		/// <summary>
		/// Holds the same parties as PlayerPartyDict, sorted by ascending Order. A new list is
		/// built on every party reload, so a reference kept by a caller goes stale after
		/// ReplaceRecord or UpdateParties.
		/// </summary>
		public List<DRDataParty>										PlayerPartyOrderedList							{ get; private set; }
		/// <summary>
		/// Set to whatever GetPlayerParty returns for the player's CurrentSelectParty, recomputed
		/// by LinkDataReferences, ResetMainParty and TutorialLinkDataReferences.
		/// </summary>
		public DRDataParty											PlayerMainParty							{ get; private set; }
		public DRDataDictionary<long, DRDataUnitBase>				UnitBaseDict							{ get; private set; }
		/// <summary>
		/// Holds the user_units rows whose user_id equals the player's ID. UpdateUserUnit searches
		/// this dictionary before OtherPlayerUnitDict.
		/// </summary>
		public DRDataDictionary<long, DRDataPlayerUnitInstance>		PlayerUnitOwnedDict						{ get; private set; }
		/// <summary>
		/// Holds the user_units rows whose user_id differs from the player's ID, loaded by the
		/// complementary query.
		/// </summary>
		public DRDataDictionary<long, DRDataPlayerUnitInstance>		OtherPlayerUnitDict						{ get; private set; }
		public DRDataDictionary<long, DRDataEncyclopediaEntry>		EncyclopediaEntryDict					{ get; private set; }
		public DRDataDictionary<long, DRDataSupportSlot>			SupportSlotDict							{ get; private set; }
		/// <summary>
		/// Read from max_unit_amount in the player's users row; it keeps its previous value, 0 on a
		/// new instance, when that row is missing.
		/// </summary>
		public int													UnitCountMyMax							{ get; private set; }
		/// <summary>
		/// Read from max_sortie_number in the same users row, at the second column position.
		/// </summary>
		public int													PartySortieCountMyMax					{ get; private set; }

		/// <summary>
		/// A unit counts as new while its ID is absent from the accessed list. Every owned unit
		/// reads as new after ResetPlayerUnitOwnedIsNew, or before InitializeFromNonThreadSafe has
		/// loaded the stored list.
		/// </summary>
		public bool		GetPlayerUnitOwnedIsNew						(DRDataPlayerUnitInstance ownedUnit)
		{
			return !_accessedPlayerUnitOwnedIDs.Contains(ownedUnit.ID);
		}

		/// <summary>
		/// Passing true removes the ID, which makes the unit new again. Passing false adds the ID
		/// once; the Contains check keeps duplicates out, so one Remove is enough to undo it. The
		/// whole list is written back under "AccessedOwnedUnitIDs" on every call, even when nothing
		/// changed.
		/// </summary>
		public void		SetPlayerUnitOwnedIsNew						(DRDataPlayerUnitInstance ownedUnit, bool isNew)
		{
			long id = ownedUnit.ID;

			if(isNew)
			{
				_accessedPlayerUnitOwnedIDs.Remove(id);
			}
			else
			{
				if( !_accessedPlayerUnitOwnedIDs.Contains(id) )
				{
					_accessedPlayerUnitOwnedIDs.Add(id);
				}
			}

			DRUtility.Data.PlayerPrefsWriteIDList(_accessedPlayerUnitOwnedIDs, "AccessedOwnedUnitIDs");
		}

		/// <summary>
		/// Empties the list and persists the empty list, so every owned unit reports as new
		/// afterwards.
		/// </summary>
		public void		ResetPlayerUnitOwnedIsNew					()
		{
			_accessedPlayerUnitOwnedIDs.Clear();

			DRUtility.Data.PlayerPrefsWriteIDList(_accessedPlayerUnitOwnedIDs, "AccessedOwnedUnitIDs");
		}

		// 掃除
		public void		TrimPlayerUnitOwnedIsNew( )
		{
			// IDs are collected first and removed in a second loop, because removing from a List
			// while a foreach walks it throws InvalidOperationException. Example: accessed {3, 7,
			// 9} with owned units {3, 9} leaves {3, 9}, dropping the 7 of a unit that is no longer
			// owned.
			List<long> removeIDs = new List<long>();

			foreach(long accessedID in _accessedPlayerUnitOwnedIDs)
			{
				if( !PlayerUnitOwnedDict.ContainsKey(accessedID) )
				{
					removeIDs.Add(accessedID);
				}
			}

			foreach(long removeID in removeIDs)
			{
				_accessedPlayerUnitOwnedIDs.Remove(removeID);
			}

			DRUtility.Data.PlayerPrefsWriteIDList(_accessedPlayerUnitOwnedIDs, "AccessedOwnedUnitIDs");
		}

		public int													UnitCountServerMax
		{
			get
			{
				// Not cached here. Each read goes to the parameter manager, so it needs
				// DRDataManager.Instance and its ParameterManager to be ready.
				return DRDataManager.Instance.ParameterManager.UnitParameters.UnitCountServerMax;
			}
		}

		public void		InitializeFromDB							()
		{
			// The users row loads first. Each following loader clears its own dictionary and fills
			// it with one object per ID, and references between those objects are resolved only
			// when LinkDataReferences runs afterwards.
			InitializeFromDBUser();
			
			InitializeFromDBPlayerMasterUnits();
			InitializeFromDBPlayerOwnedUnits();
			InitializeFromDBOtherPlayerUnits();
			InitializeFromDBPlayerParties();

			InitializeFromDBEnemyUnits();
			InitializeFromDBUnitBases();
			InitializeFromDBDrops();
			InitializeFromDBDropSets();

			InitializeFromDBDopedUnits();
			InitializeFromDBBattleAbilityTableDict();
			InitializeFromDBBattleAbilitySetDict();
			InitializeFromDBBattleAbilityDict();

			InitializeFromDBEnemyShootBackDict();
			InitializeFromDBServantDict();
			InitializeFromDBServantAppearancePointDict();

			InitializeFromDBEncyclopediaEntryDict();
			
			InitializeFromDBInitialUnitGroupDict();
			InitializeFromDBGrowthUpExpCorrectionUnitDict();
			InitializeFromDBSupportSlots();

			InitializeFromDBVoices();

			InitializeFromDBResistanceValues();
		}

		/// <summary>
		/// Replaces the list object as a whole with the stored one, so IDs marked before this call
		/// are lost unless they were already written out.
		/// </summary>
		public void		InitializeFromNonThreadSafe	()
		{
			// NonThreadSafe系
			_accessedPlayerUnitOwnedIDs = DRUtility.Data.PlayerPrefsReadIDList("AccessedOwnedUnitIDs");

		}

		// DBに記録されている各DataManagerが参照しているデータを紐付ける処理
		public void		LinkDataReferences							()
		{
			// Each cache filled by InitializeFromDB is linked in its own loop. A dictionary left
			// empty by a failed or empty query links nothing.
			foreach(DRDataUnitBase unitBase in UnitBaseDict.Values)
			{
				unitBase.LinkDataReferences();
			}

			foreach(DRDataPlayerUnitBase playerUnitBase in _playerUnitBaseDict.Values)
			{
				playerUnitBase.LinkDataReferences();
			}

			foreach(DRDataPlayerUnitInstance ownedUnit in PlayerUnitOwnedDict.Values)
			{
				ownedUnit.LinkDataReferences();
			}

			foreach(DRDataPlayerUnitInstance otherPlayerUnit in OtherPlayerUnitDict.Values)
			{
				otherPlayerUnit.LinkDataReferences();
			}

			foreach(DRDataParty party in PlayerPartyDict.Values)
			{
				party.LinkDataReferences();
			}

			foreach(DRDataEnemyUnit enemyUnit in _enemyUnitDict.Values)
			{
				enemyUnit.LinkDataReferences();
			}

			foreach(DRDataDrop drop in _dropDict.Values)
			{
				drop.LinkDataReferences();
			}

			foreach(DRDataDropSet dropSet in _dropSetDict.Values)
			{
				dropSet.LinkDataReferences();
			}

			foreach(DRDataDopedUnit dopedUnit in _dopedUnitDict.Values)
			{
				dopedUnit.LinkDataReferences();
			}

			foreach(DRDataBattleAbilityTable abilityTable in _battleAbilityTableDict.Values)
			{
				abilityTable.LinkDataReferences();
			}

			foreach(DRDataBattleAbilitySet abilitySet in _battleAbilitySetDict.Values)
			{
				abilitySet.LinkDataReferences();
			}

			foreach(DRDataBattleAbility ability in _battleAbilityDict.Values)
			{
				ability.LinkDataReferences();
			}

			foreach(DRDataEnemyShootBack shootBack in _enemyShootBackDict.Values)
			{
				shootBack.LinkDataReferences();
			}

			foreach(DRDataServant servant in _servantDict.Values)
			{
				servant.LinkDataReferences();
			}

			foreach(DRDataServantAppearancePoint appearancePoint in _servantAppearancePointDict.Values)
			{
				appearancePoint.LinkDataReferences();
			}

			foreach(DRDataEncyclopediaEntry encyclopediaEntry in EncyclopediaEntryDict.Values)
			{
				encyclopediaEntry.LinkDataReferences();
			}

			foreach(DRDataInitialUnitGroup initialUnitGroup in _initialUnitGroupDict.Values)
			{
				initialUnitGroup.LinkDataReferences();
			}

			foreach(DRDataGrowthUpExpCorrectionUnit expCorrectionUnit in _growthUpExpCorrectionUnitDict.Values)
			{
				expCorrectionUnit.LinkDataReferences();
			}

			foreach(DRDataSupportSlot supportSlot in SupportSlotDict.Values)
			{
				supportSlot.LinkDataReferences();
			}

			foreach(DRDataVoice voice in _voiceDict.Values)
			{
				voice.LinkDataReferences();
			}

			foreach(DRDataEnemyResistanceValues resistanceValues in _enemyResistanceValuesDict.Values)
			{
				resistanceValues.LinkDataReferences();
			}

			// order順の保持
			PlayerPartyOrderedList	= new List<DRDataParty>(PlayerPartyDict.Values);
			// The comparer subtracts Orders, giving ascending order. For example, Orders 3 and 1
			// return 2, so the party with Order 1 comes first. List.Sort is not stable, so parties
			// that share an Order can come out in any relative order, while the OrderBy used in
			// InitializeParties keeps them in enumeration order.
			PlayerPartyOrderedList.Sort( (element1, element2) => 
			{
				return (element1.Order - element2.Order);
			});

			// メインパーティ設定
			long mainPartyID	= DRDataManager.Instance.UserManager.Player.CurrentSelectParty ;
			// CurrentSelectParty is read from the user manager's Player, so that object must
			// already be loaded when linking runs.
			PlayerMainParty		= GetPlayerParty(mainPartyID);
		}

		// LinkDataReferences後に呼ばれる処理
		public void		PostInitialization							()
		{
			// Trimming relies on the stored list from InitializeFromNonThreadSafe and on a loaded
			// PlayerUnitOwnedDict. Running it earlier would compare against an empty dictionary
			// and drop every accessed ID.
			TrimPlayerUnitOwnedIsNew();
		}
		
		public DRDataParty		GetPlayerParty							(long id)
		{
			return PlayerPartyDict.DRGetValue(id);
		}

		public DRDataUnitBase	GetUnitBase								(long id)
		{
			return UnitBaseDict.DRGetValue(id);
		}
	
		public DRDataPlayerUnitBase GetPlayerUnitBase					(long id)
		{
			return _playerUnitBaseDict.DRGetValue(id);
		}


		/// <summary>
		/// logWarning is passed straight to DRGetValue. The Replace methods below pass false
		/// because a miss is an expected case there.
		/// </summary>
		public DRDataPlayerUnitInstance GetPlayerUnitOwned				(long id, bool logWarning=true)
		{
			return PlayerUnitOwnedDict.DRGetValue(id, logWarning);
		}

		public DRDataPlayerUnitInstance GetOtherPlayerUnit				(long id, bool logWarning = true)
		{
			return OtherPlayerUnitDict.DRGetValue(id, logWarning);
		}

		public DRDataEnemyUnit GetEnemyUnit								(long id)
		{
			return _enemyUnitDict.DRGetValue(id);
		}

		public DRDataDrop GetDrop										(long id)
		{
			return _dropDict.DRGetValue(id);
		}
		
		public DRDataDropSet GetDropSet									(long id)
		{
			return _dropSetDict.DRGetValue(id);
		}

		public DRDataDopedUnit GetDopedUnit								(long id)
		{
			return _dopedUnitDict.DRGetValue(id);
		}

		public DRDataBattleAbilityTable	GetBattleAbilityTable			(long id)
		{
			return _battleAbilityTableDict.DRGetValue(id);
		}

		public DRDataBattleAbilitySet GetBattleAbilitySet				(long id)
		{
			return _battleAbilitySetDict.DRGetValue(id);
		}

		public DRDataBattleAbility GetBattleAbility						(long id)
		{
			return _battleAbilityDict.DRGetValue(id);
		}

		public DRDataEnemyShootBack GetEnemyShootBack					(long id)
		{
			// Passes false for the flag that GetPlayerUnitOwned exposes as logWarning, unlike most
			// getters here, which use DRGetValue's default.
			return _enemyShootBackDict.DRGetValue(id, false);
		}

		public DRDataServant GetServant									(long id)
		{
			return _servantDict.DRGetValue(id);
		}
		public DRDataServantAppearancePoint	GetServantAppearancePoint	(long id)
		{
			return _servantAppearancePointDict.DRGetValue(id);
		}
		
		/// <summary>
		/// Keys are unit IDs: base_unit_id from user_unit_records for owned entries and id from
		/// units for the rest.
		/// </summary>
		public DRDataEncyclopediaEntry GetEncyclopediaEntry				(long unitID)
		{
			return EncyclopediaEntryDict.DRGetValue(unitID);
		}

		public DRDataInitialUnitGroup GetInitialUnitGroupDict			(EInitialUnitsType type)
		{
			// The enum value is cast to int and widened to the long key. Keys are the distinct
			// trademark values from initial_units, so each enum value must equal one of them to
			// find a group.
			return _initialUnitGroupDict.DRGetValue((int)type);
		}

		public DRDataGrowthUpExpCorrectionUnit GetGrowthUpExpCorrectionUnitDict	(long unitID)
		{
			// Keyed by unit_id and called with that flag off, the same as GetEnemyShootBack.
			return _growthUpExpCorrectionUnitDict.DRGetValue(unitID, false);
		}

		public DRDataEnemyResistanceValues GetEnemyResistanceValuesDict	(long resistanceID)
		{
			return _enemyResistanceValuesDict.DRGetValue(resistanceID);
		}

		public DRDataSupportSlot GetSupportSlot							(long id)
		{
			return SupportSlotDict.DRGetValue(id);
		}

		public DRDataVoice GetUnitVoice									(long id)
		{
			return _voiceDict.DRGetValue(id);
		}

		public void InitializeFromDBUser								()
		{
			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;

			try
			{
				// Two columns are read from the player's users row. fieldIndex steps through them
				// in SELECT order, so a new column must be read at its matching position.
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT max_unit_amount , max_sortie_number FROM users WHERE id=" + DRDataUserManager.PlayerID);

				// Only the first row is read; without a row, both maxima keep their previous
				// values.
				if( dataReader.HasRows )
				{
					dataReader.Read();
					int fieldIndex = 0;
					UnitCountMyMax				= dataReader.GetInt32(fieldIndex); fieldIndex += 1;
					PartySortieCountMyMax		= dataReader.GetInt32(fieldIndex); fieldIndex += 1;
				}
				else
				{
					DRDebug.LogWarning("User data not found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
				// Errors are logged and not rethrown, so a failing query does not stop the loaders
				// that InitializeFromDB calls after this one.
				DRDebug.LogError(e.ToString());
				DRDebug.LogError("Database error! Query:" + e.ToString());
			}
		}


		private void InitializeFromDBUnitBases()
		{
			// Clearing first lets the method run again on a filled dictionary without adding keys
			// that are already present.
			UnitBaseDict.Clear();

			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			// IDs are gathered inside the try and objects built after it. If reading fails
			// partway, the IDs read before the failure still get entries.
			List<long> ids						= new List<long>();

			try
			{
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT id FROM base_units");
				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No base_units data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}
				
			for(int i = 0; i < ids.Count; ++i)
			{
				long id = ids[i];
				// Each object is constructed from its ID alone; no other column of the row is read
				// here.
				UnitBaseDict.Add(id, new DRDataUnitBase(id));
			}
		}

		private void InitializeFromDBPlayerMasterUnits()
		{
			_playerUnitBaseDict.Clear();

			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			List<long> ids						= new List<long>();

			try
			{
				// Reads the units table, which is separate from the base_units table behind
				// UnitBaseDict.
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT id FROM units");
				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No units data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}
				
			for(int i = 0; i < ids.Count; ++i)
			{
				long id = ids[i];
				_playerUnitBaseDict.Add(id, new DRDataPlayerUnitBase(id));
			}
		}

		private void InitializeFromDBPlayerOwnedUnits()
		{
			PlayerUnitOwnedDict.Clear();

			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			List<long> ids						= new List<long>();

			try
			{
				// Only rows of the current player are loaded; the other-players loader uses the
				// opposite comparison.
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT id FROM user_units WHERE user_id=" + DRDataUserManager.PlayerID);
				if(	dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No user_units data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}

			for(int i = 0; i < ids.Count; ++i)
			{
				long id = ids[i];
				PlayerUnitOwnedDict.Add(id, new DRDataPlayerUnitInstance(id));
			}
		}

		private void InitializeFromDBOtherPlayerUnits()
		{
			OtherPlayerUnitDict.Clear();

			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			List<long> ids						= new List<long>();

			try
			{
				// Together with the query in InitializeFromDBPlayerOwnedUnits, this divides
				// user_units rows by whether user_id equals the player's ID.
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT id FROM user_units WHERE user_id != " + DRDataUserManager.PlayerID);
				if(	dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No other user_units data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}

			for(int i = 0; i < ids.Count; ++i)
			{
				long id = ids[i];
				OtherPlayerUnitDict.Add(id, new DRDataPlayerUnitInstance(id));
			}
		}

		private void InitializeFromDBPlayerParties()
		{
			PlayerPartyDict.Clear();

			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			List<long> ids						= new List<long>();

			try
			{
				// No user_id filter, so every row of user_parties is loaded into PlayerPartyDict.
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT id FROM user_parties");
				if(	dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No user_parties data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}

			for(int i = 0; i < ids.Count; ++i)
			{
				long id = ids[i];
				PlayerPartyDict.Add(id, new DRDataParty(id));
			}

		}

		private void InitializeFromDBEnemyUnits()
		{
			_enemyUnitDict.Clear();

			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			List<long> ids						= new List<long>();

			try
			{
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT id FROM enemies");
				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No enemies data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}
			
			for(int i = 0; i < ids.Count; ++i)
			{
				long id = ids[i];
				_enemyUnitDict.Add(id, new DRDataEnemyUnit(id));
			}
		}

		private void InitializeFromDBDrops()
		{
			_dropDict.Clear();

			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			List<long> ids						= new List<long>();

			try
			{
				// Keyed by the id of each enemy_drop_items row.
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT id FROM enemy_drop_items");
				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No enemies data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}
			
			for(int i = 0; i < ids.Count; ++i)
			{
				long id = ids[i];
				_dropDict.Add(id, new DRDataDrop(id));
			}
		}

		private void InitializeFromDBDropSets()
		{
			_dropSetDict.Clear();

			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			List<long> ids						= new List<long>();

			try
			{
				// DISTINCT collapses the several rows a set_id may have into one ID, so one
				// DRDataDropSet exists per set and each key is added once.
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT DISTINCT set_id FROM enemy_drop_items_sets");
				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No enemies data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}
			
			foreach(long id in ids)
			{
				_dropSetDict.Add(id, new DRDataDropSet(id));
			}
		}

		private void InitializeFromDBDopedUnits()
		{
			_dopedUnitDict.Clear();

			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			List<long> ids						= new List<long>();

			try
			{
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT id FROM doping_units");
				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No doping_units data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}
				
			for(int i = 0; i < ids.Count; ++i)
			{
				long id = ids[i];
				_dopedUnitDict.Add(id, new DRDataDopedUnit(id));
			}
		}



		private void InitializeFromDBBattleAbilityTableDict()
		{
			_battleAbilityTableDict.Clear();

			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			List<long> ids						= new List<long>();

			try
			{
				// DISTINCT on group_id gives one DRDataBattleAbilityTable per group, however many
				// ability rows that group holds.
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT DISTINCT group_id FROM enemy_battle_abilities");
				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No battle_abilities data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}
				
			foreach(long id in ids)
			{
				_battleAbilityTableDict.Add(id, new DRDataBattleAbilityTable(id));
			}
		}

		private void InitializeFromDBBattleAbilitySetDict()
		{
			_battleAbilitySetDict.Clear();

			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			List<long> ids						= new List<long>();

			try
			{
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT id FROM battle_ability_sets");
				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No battle_ability_sets data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}
				
			foreach(long id in ids)
			{
				_battleAbilitySetDict.Add(id, new DRDataBattleAbilitySet(id));
			}
		}

		private void InitializeFromDBBattleAbilityDict()
		{
			_battleAbilityDict.Clear();

			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			List<long> ids						= new List<long>();

			try
			{
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT id FROM battle_abilities");
				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No battle_abilities data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}
				
			foreach(long id in ids)
			{
				_battleAbilityDict.Add(id, new DRDataBattleAbility(id));
			}
		}

		private void InitializeFromDBEnemyShootBackDict()
		{
			_enemyShootBackDict.Clear();

			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			List<long> ids						= new List<long>();

			try
			{
				// Keyed by battle_ability_id instead of an id column, so GetEnemyShootBack takes a
				// battle ability ID.
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT battle_ability_id FROM enemy_shoot_backs");
				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No servants data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}
				
			foreach(long id in ids)
			{
				_enemyShootBackDict.Add(id, new DRDataEnemyShootBack(id));
			}
		}

		private void InitializeFromDBServantDict()
		{
			_servantDict.Clear();

			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			List<long> ids						= new List<long>();

			try
			{
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT id FROM servants");
				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No servants data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}
				
			foreach(long id in ids)
			{
				_servantDict.Add(id, new DRDataServant(id));
			}
		}

		private void InitializeFromDBServantAppearancePointDict()
		{
			_servantAppearancePointDict.Clear();

			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			List<long> ids						= new List<long>();

			try
			{
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT id FROM servant_appearance_points");
				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No servant_appearance_points data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}
				
			foreach(long id in ids)
			{
				_servantAppearancePointDict.Add(id, new DRDataServantAppearancePoint(id));
			}
		}

		private void InitializeFromDBEncyclopediaEntryDict				()
		{
			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			// This loader clears the dictionary once and then fills it from two queries, so an
			// entry is built for every unit in the units table, not only for recorded ones.
			EncyclopediaEntryDict.Clear();

			List<long> ownedIDs					= new List<long>();
			List<long> unownedIDs					= new List<long>();

			try
			{
				// user_unit_records supplies the base unit IDs that count as owned.
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT base_unit_id FROM user_unit_records");
				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ownedIDs.Add(dataReader.GetInt64(0));
					}
				}

				dataReader.Dispose();


				// The units table supplies every unit ID; those without a record become unowned
				// entries.
				dataReader = databaseManager.ExecuteQuery("SELECT id FROM units");
				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						unownedIDs.Add(dataReader.GetInt64(0));
					}
				}

				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}

			// Owned IDs are added first with true, then any unit ID not yet present is added with
			// false. Example: records {5} and units {4, 5, 6} give 5 as owned and 4 and 6 as
			// unowned. A recorded ID missing from units still gets an owned entry.
			for(int i = 0; i < ownedIDs.Count; ++i)
			{
				long id = ownedIDs[i];
				EncyclopediaEntryDict.Add(id, new DRDataEncyclopediaEntry(id, true));
			}

			foreach(long unowned in unownedIDs)
			{
				if( !EncyclopediaEntryDict.ContainsKey(unowned) )
				{
					EncyclopediaEntryDict.Add(unowned, new DRDataEncyclopediaEntry(unowned, false));
				}
			}
		}

		private void InitializeFromDBInitialUnitGroupDict()
		{
			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			_initialUnitGroupDict.Clear();

			List<long> ids						= new List<long>();

			try
			{
				// Keys are the distinct trademark values, which GetInitialUnitGroupDict looks up
				// through EInitialUnitsType.
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT DISTINCT trademark FROM initial_units");

				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No initial_unitsdata found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}
			
			foreach(long id in ids)
			{
				_initialUnitGroupDict.Add(id, new DRDataInitialUnitGroup(id));
			}
		}

		private void InitializeFromDBGrowthUpExpCorrectionUnitDict()
		{
			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			_growthUpExpCorrectionUnitDict.Clear();

			List<long> ids						= new List<long>();

			try
			{
				// DISTINCT unit_id gives one entry per unit, even when a unit has several
				// correction rows.
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT DISTINCT unit_id FROM growth_up_exp_correction_units");

				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No growth_up_exp_correction_units data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}
			
			foreach(long id in ids)
			{
				_growthUpExpCorrectionUnitDict.Add(id, new DRDataGrowthUpExpCorrectionUnit(id));
			}
		}

		private void InitializeFromDBSupportSlots						()
		{
			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			SupportSlotDict.Clear();

			List<long> ids						= new List<long>();
			try
			{
				// No user filter, so every row of user_support_slot_units becomes a slot.
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT id FROM user_support_slot_units");
				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No user_support_slot_units data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}
			
			foreach(long id in ids)
			{
				SupportSlotDict.Add(id, new DRDataSupportSlot(id));
			}
		}

		private void InitializeFromDBVoices()
		{
			_voiceDict.Clear();

			// The dictionary is passed by ref, so LoadFromDB may replace the instance held in
			// _voiceDict; the field is cleared beforehand either way.
			DRDataVoice.LoadFromDB(ref _voiceDict);
		}

		/// <summary>
		/// Public, unlike the other loaders, so it can be run again alone. The new objects it
		/// creates are not linked until LinkDataReferences runs.
		/// </summary>
		public void	InitializeFromDBResistanceValues()
		{
			DRDatabaseManager databaseManager	= DRDatabaseManager.Instance;
			_enemyResistanceValuesDict.Clear();

			List<long> ids						= new List<long>();

			try
			{
				DbDataReader dataReader = databaseManager.ExecuteQuery("SELECT id FROM enemy_resistance_values");

				if( dataReader.HasRows )
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt64(0));
					}
				}
				else
				{
					DRDebug.LogWarning("No enemy_resistance_values data found.");
				}
				dataReader.Dispose();
			}
			catch(Exception e)
			{
                DRDebug.LogError(e.ToString());
                DRDebug.LogError("Database error! Query:" + e.ToString());
			}
			
			foreach(long id in ids)
			{
				_enemyResistanceValuesDict.Add(id, new DRDataEnemyResistanceValues(id));
			}
		}


		// リクエストdatabase操作関連
		// レコードのReplace
		public void ReplaceRecord(string tableName, string data)
		{
		// ReplaceRecord使ってはいけないテーブル
			if( "user_units".Equals(tableName) )
			{
				// user_units rows go through ReplacePlayerUnitRecord or
				// ReplaceOtherPlayerUnitRecord instead; those write the row and also refresh the
				// unit caches.
				return; // 処理はほかの場所に記述する
			}

		// リクエストにはRecordのIDはあるが各カラムの名前が無いためDBに上書き
			long id = DRUtility.Data.GetIDFromCsv(data);

		// テーブル共通処理
			DRDatabaseManager.Instance.ReplaceRecord(tableName, data);

		// 特定のテーブル処理
			switch(tableName)
			{
			// The ID is parsed before the switch, but ReplaceUserUnitRecord rebuilds the whole
			// encyclopedia whatever its value. Tables not listed here are written to the database,
			// but no cache in this class is refreshed.
			case "user_unit_records":	ReplaceUserUnitRecord(id);	break;
			// Any replaced party row reloads support slots and parties and relinks both through
			// InitializeParties.
			case "user_parties":		ReplaceParty();				break;
			case "user_party_units": 	break;												// 処理はほかの場所に記述する
			}
		}

	// テーブル固有処理群
	// ユーザーユニットレコードテーブル
		private void ReplaceUserUnitRecord(long id)
		{
			// 再初期化
			InitializeFromDBEncyclopediaEntryDict();
			// The rebuild creates new entry objects, so each must be linked again before use;
			// references to the old entries held elsewhere are not updated.
			foreach( DRDataEncyclopediaEntry encyclopediaEntry in EncyclopediaEntryDict.Values )
			{
				encyclopediaEntry.LinkDataReferences();
			}
		}

	// パーティテーブル
		private void ReplaceParty()
		{
			// 再初期化
			InitializeParties();
		}

	// パーティ更新
		public void UpdateParties( string[] user_parties_csv, string[] user_party_units_csv, string[] user_support_slot_units_csv, bool isClearTable )
		{
		// パーティデータ入れ替え
			if( user_parties_csv != null && user_parties_csv.Length > 0 )
			{
				// isClearTable only acts when its array has rows, so a null or empty array leaves
				// that table unchanged even when clearing is requested. InitializeParties still
				// runs at the end even if nothing was written.
				if( isClearTable )
				{
					DRDatabaseManager.Instance.ClearTable("user_parties");
				}

				foreach( string str in user_parties_csv )
				{
					// Each string is one CSV row, written in array order; a later row with the
					// same ID replaces an earlier one.
					DRDatabaseManager.Instance.ReplaceRecord("user_parties", str);
				}
			}

		// パーティユニットデータ入れ替え
			if( user_party_units_csv != null && user_party_units_csv.Length > 0 )
			{
				if( isClearTable )
				{
					DRDatabaseManager.Instance.ClearTable("user_party_units");
				}

				foreach( string str in user_party_units_csv )
				{
					DRDatabaseManager.Instance.ReplaceRecord("user_party_units", str);
				}
			}

		// サポートユニットデータ入れ替え
			if( user_support_slot_units_csv != null && user_support_slot_units_csv.Length > 0 )
			{
				if( isClearTable )
				{
					DRDatabaseManager.Instance.ClearTable("user_support_slot_units");
				}

				foreach( string str in user_support_slot_units_csv )
				{
					DRDatabaseManager.Instance.ReplaceRecord("user_support_slot_units", str);
				}
			}

			// 再初期化
			InitializeParties();
		}


	// ユニットのパーティリストをクリアする
		private void ClearPlayerUnitPartyLists()
		{
			// Empties the party and support-party lists of every owned unit before the reload, so
			// relinking starts from empty membership. Units in OtherPlayerUnitDict are not
			// cleared.
			foreach( DRDataPlayerUnitInstance playerUnit in PlayerUnitOwnedDict.Values )
			{
				playerUnit.PartyClear();
				playerUnit.SupportUnitPartyClear();
			}
		}

	// パーティの初期化
		private void InitializeParties()
		{
			// PlayerUnitのpartyリストクリア
			ClearPlayerUnitPartyLists();

			// 再初期化
			InitializeFromDBSupportSlots();
			// Support slots are reloaded before parties, and the slot links below also run before
			// the party links.
			InitializeFromDBPlayerParties();

			// 再リンク
			foreach( DRDataSupportSlot supportSlot in SupportSlotDict.Values )
			{
				supportSlot.LinkDataReferences();
			}

			foreach( DRDataParty party in PlayerPartyDict.Values )
			{
				party.LinkDataReferences();
			}

			//オーダー順の保持
			PlayerPartyOrderedList = PlayerPartyDict.Values.OrderBy(x => x.Order).ToList();

			// メインパーティ設定
			ResetMainParty();
		}

	// パーティリストからメインパーティを再設定する
		public void ResetMainParty()
		{
			// Callers that change CurrentSelectParty can call this to point PlayerMainParty at the
			// new party without reloading any table.
			long mainPartyID = DRDataManager.Instance.UserManager.Player.CurrentSelectParty ;
			PlayerMainParty = GetPlayerParty(mainPartyID);
		}


	// 他プレイヤーユニットの再設定
		public void ReplaceOtherPlayerUnitRecord(string data)
		{
			// The row is written before the cache lookup, so InitializeFromDB below reads the new
			// values.
			DRDatabaseManager.Instance.ReplaceRecord("user_units", data);

			// リクエストにはRecordのIDはあるが各カラムの名前が無いためDBに上書き
			long id = DRUtility.Data.GetIDFromCsv(data);

			// false because a miss is expected here; an unknown ID gets a new instance added to
			// OtherPlayerUnitDict, built from its ID and then linked.
			DRDataPlayerUnitInstance otherPlayerUnit = GetOtherPlayerUnit(id, false);
			if( otherPlayerUnit != null )
			{
				otherPlayerUnit.InitializeFromDB();
				otherPlayerUnit.LinkDataReferences();
			}
			else
			{
				DRDataPlayerUnitInstance unit = new DRDataPlayerUnitInstance(id); 
				OtherPlayerUnitDict.Add(id, unit);
				unit.LinkDataReferences();
			}
		}

	// 自分プレイヤーユニットの追加（ガチャ召還用）
		public void ReplacePlayerUnitRecord(string data)
		{
			// Same flow as ReplaceOtherPlayerUnitRecord, but for the player's own units; a new
			// unit is added to PlayerUnitOwnedDict and, being absent from the accessed list,
			// reports as new.
			DRDatabaseManager.Instance.ReplaceRecord("user_units", data);

			// リクエストにはRecordのIDはあるが各カラムの名前が無いためDBに上書き
			long id = DRUtility.Data.GetIDFromCsv(data);

			DRDataPlayerUnitInstance playerUnit = GetPlayerUnitOwned(id, false);
			if( playerUnit != null )
			{
				playerUnit.InitializeFromDB();
				playerUnit.LinkDataReferences();
			}
			else
			{
				DRDataPlayerUnitInstance unit = new DRDataPlayerUnitInstance(id); 
				PlayerUnitOwnedDict.Add(id, unit);
				unit.LinkDataReferences();
			}
		}

		// 自身のデータ更新処理
		public void UpdateRecord( string tableName, long id, DRDataDictionary<string,string> data )
		{
			// The in-memory object is refreshed only when the database update reports success;
			// otherwise nothing here changes.
			if( false == DRDatabaseManager.Instance.UpdateRecord(tableName, id, data) )
			{
				return;
			}

			switch(tableName)
			{
			// Only user_units has an in-memory refresh; other tables are updated in the database
			// alone.
			case "user_units":	UpdateUserUnit(id, data);	break;
			}
		}

		private void UpdateUserUnit( long id, DRDataDictionary<string,string> data )
		{
			DRDataPlayerUnitInstance unit = null;
			// The owned dictionary is checked first; when the ID is not there, the unit is read
			// from OtherPlayerUnitDict through its indexer.
			DRDataPlayerUnitInstance playerUnit = PlayerUnitOwnedDict.TryGetValue(id, out unit) ? unit : OtherPlayerUnitDict[id];
			if( playerUnit != null )
			{
				// Reloads the unit from the row that was just updated, then relinks it.
				playerUnit.InitializeFromDB();
				playerUnit.LinkDataReferences();
			}
		}

		// 自分プレイヤーユニットの削除（進化素材で使われる場合）
		public void DeletePlayerUnits(long user_units_id)
		{
			// この情報だけで動作するためデータベースの書き換えなど追加処理が必要
			DRDatabaseManager.Instance.DeleteRecord("user_units", user_units_id);
			// Only the database row and the dictionary entry are removed. The accessed-ID list
			// keeps the ID until TrimPlayerUnitOwnedIsNew next runs.
			PlayerUnitOwnedDict.Remove(user_units_id);

		// パーティ情報のUpdateは他で処理するため呼び出し元で実行

		}
		// 自分プレイヤーユニットの削除（進化素材で使われる場合）
		public void DeleteOtherPlayerUnits(long user_units_id)
		{
			// この情報だけで動作するためデータベースの書き換えなど追加処理が必要
			DRDatabaseManager.Instance.DeleteRecord("user_units", user_units_id);
			// Removes the unit only from OtherPlayerUnitDict; the owned dictionary is not touched.
			OtherPlayerUnitDict.Remove(user_units_id);

			// パーティ情報のUpdateは他で処理するため呼び出し元で実行
		}


		/// <summary>
		/// チュートリアルから呼ばれるのみ使用してください
		/// </summary>
		public void TutorialInitializeFromDB()
		{
			// Reloads only the user row, both unit dictionaries, the parties and the encyclopedia;
			// master, enemy and support-slot data keep whatever they held before.
			InitializeFromDBUser();
			
			InitializeFromDBPlayerOwnedUnits();
			InitializeFromDBOtherPlayerUnits();
			InitializeFromDBPlayerParties();
			InitializeFromDBEncyclopediaEntryDict();
		}

		/// <summary>
		/// チュートリアルから呼ばれるのみ使用してください
		/// </summary>
		public void TutorialLinkDataReferences()
		{
			// _playerUnitBaseDict is linked without being reloaded, so it depends on an earlier
			// InitializeFromDB having filled it. UnitBaseDict, enemy data and support slots are
			// not linked here.
			foreach(DRDataPlayerUnitBase playerUnitBase in _playerUnitBaseDict.Values)
			{
				playerUnitBase.LinkDataReferences();
			}

			foreach(DRDataPlayerUnitInstance ownedUnit in PlayerUnitOwnedDict.Values)
			{
				ownedUnit.LinkDataReferences();
			}

			foreach(DRDataPlayerUnitInstance otherPlayerUnit in OtherPlayerUnitDict.Values)
			{
				otherPlayerUnit.LinkDataReferences();
			}

			foreach(DRDataParty party in PlayerPartyDict.Values)
			{
				party.LinkDataReferences();
			}

			foreach(DRDataEncyclopediaEntry encyclopediaEntry in EncyclopediaEntryDict.Values)
			{
				encyclopediaEntry.LinkDataReferences();
			}

			//オーダー順の保持
			PlayerPartyOrderedList = PlayerPartyDict.Values.OrderBy(x => x.Order).ToList();

			// メインパーティ設定
			long mainPartyID	= DRDataManager.Instance.UserManager.Player.CurrentSelectParty ;
			// Same main-party lookup as in LinkDataReferences, so the user manager's Player must
			// already be loaded.
			PlayerMainParty		= GetPlayerParty(mainPartyID);
		}
	}
}
