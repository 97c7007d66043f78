/*
 * Loads the current player's quest-group progress from the user_quest_groups table and derives one
 * combined status for each group. LoadFromDB gathers the player's row ids and builds one object
 * per id. Each constructor then queries its own row for the group id, the clear flag and an
 * optional ranking quest id. LinkDataReferences must run after loading to resolve QuestGroup,
 * because Status walks that group's quests. Query errors are swallowed, so fields keep their
 * defaults.
 */
using System;
using System.Collections.Generic;

using Mono.Data.Sqlite;

namespace DRData
{
public class DRDataQuestGroupStatus : ADRDatabaseInitializedData
{
	//--------------------------------------------------------------
	//	Initializer
	//--------------------------------------------------------------
public DRDataQuestGroupStatus( long id ) : base( id ) { InitializeFromDB(); }
	//--------------------------------------------------------------
	//	Property
	//--------------------------------------------------------------
public EQuestStatus Status
{
	get
	{
		// Precedence runs: all unavailable, then any new, then all special-cleared, then all
		// cleared (special-cleared counts as cleared), otherwise NotCleared. For example, quests
		// Cleared and SpecialCleared give Cleared.
		var newStatus = EQuestStatus.NotCleared;
		var hasNewQuest = false;
		var hasAllUnavailableQuest = true;
		var hasAllClearQuest = true;
		var hasAllSpecialClearQuest = true;
		
		foreach( var quest in QuestGroup.FullQuestList ) {
			// Skipped quests don't touch the flags, so if every quest is skipped the result is
			// Unavailable.
			if( quest == null || quest.IsAvailable( DRServerTime.Time ) == false ) { continue; }
			
			var questStatus = quest.Status;
			
			if( questStatus != EQuestStatus.Unavailable ) { hasAllUnavailableQuest = false; }
			if( questStatus == EQuestStatus.New ) { hasNewQuest = true; }
			if( questStatus != EQuestStatus.SpecialCleared ) { hasAllSpecialClearQuest = false; }
			if( questStatus != EQuestStatus.Cleared && questStatus != EQuestStatus.SpecialCleared ) { hasAllClearQuest = false; }
		}
		
		if( hasAllUnavailableQuest ) { newStatus = EQuestStatus.Unavailable; }
		else if( hasNewQuest ) { newStatus = EQuestStatus.New; }
		else if( hasAllSpecialClearQuest ) { newStatus = EQuestStatus.SpecialCleared; }
		else if( hasAllClearQuest ) { newStatus = EQuestStatus.Cleared; }
		
		return newStatus;
	}
}
public bool					Cleared						{ get; private set; }
public DRDataQuestGroup		QuestGroup					{ get; private set; }

		/// <summary>
		/// クリアしていればranking_questのID
		/// </summary>
public long?				EntriedRankingQuestID	{ get; private set; }
	//--------------------------------------------------------------
	//	ADRDatabaseInitializedData
	//--------------------------------------------------------------
public override void InitializeFromDB()
{
	var databaseManager = DRDatabaseManager.Instance;
	
	try
	{
		// The builder is shared, so it is emptied before this query is built.
		CommandStatementBuilder.Length = 0;
		CommandStatementBuilder.Append( "SELECT quest_group_id , clear , entried_ranking_quest_id FROM user_quest_groups WHERE id=" );
		CommandStatementBuilder.Append( ID );
		
		using( var reader = databaseManager.ExecuteQuery( CommandStatementBuilder.ToString() ) )
		{
			// With no row, the fields keep their defaults: group id 0, Cleared false and no
			// ranking quest id.
			if( reader.HasRows )
			{
				reader.Read();
				
				// The reads must follow the SELECT column order.
				var index = 0;
				
				_groupID				= reader.GetInt64( index );		index++;
				Cleared					= DRUtility.Data.DBIntegerToBool( reader.GetInt32( index ) );	index++;
				EntriedRankingQuestID	= reader.IsDBNull( index ) ? (long?)null : reader.GetInt64( index );	index++;
			}
		}
	}
	catch( Exception ) { }
}
public override void LinkDataReferences()
{
	// This relies on InitializeFromDB having already set _groupID.
	QuestGroup = DRDataManager.Instance.QuestManager.GetQuestGroup( _groupID );
}
	//--------------------------------------------------------------
	//	Util
	//--------------------------------------------------------------
private long _groupID;
public static void LoadFromDB( ref DRDataDictionary<long, DRDataQuestGroupStatus> questGroupStatusDict )
{
	var databaseManager = DRDatabaseManager.Instance;
	var idList = new List<long>();
	
	try
	{
		var playerID = DRDataUserManager.PlayerID;
		
		using( var reader = databaseManager.ExecuteQuery( "SELECT id FROM user_quest_groups WHERE user_id=" + playerID ) )
		{
			if( reader.HasRows )
			{
				// All ids are gathered first, so each constructor's own query runs after this
				// reader is disposed.
				while( reader.Read() ) { idList.Add( reader.GetInt64( 0 ) ); }
			}
		}
	}
	catch( Exception ) { }
	
	// If the query failed partway through, only the ids read before the failure get objects.
	foreach( var id in idList ) { questGroupStatusDict.Add( id, new DRDataQuestGroupStatus( id ) ); }
}   
}
}
