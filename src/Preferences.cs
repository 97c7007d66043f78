/*
 * Loads a JSON text asset from Resources and fills the public fields with server URLs, predownload
 * directory lists and string settings. Init must run before any field is read; it sets the URLs
 * first, then the directory lists, then the single values, converting the two clear revisions from
 * strings to ints.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class Preferences
{
	private const		string		path				= "preferences";
	
	public		string[]			SERVER;
	public		string[]			RESOURCESERVER;
	public		string[]			MASTERSERVER;
	
	public		string[]			TUTORIAL_PREDOWNLOADDIRECTORY;
	public		string[]			PREDOWNLOADDIRECTORY;

	public List<string>				ALL_PREDOWNLOADDIRECTORY;
	
	public 		string				GAME_NAME;
	public      string				VERSION;
	public      int					PREFERENCES_RESOURCE_CLEAR_REVISION;
	public      int					PREFERENCES_MASTER_CLEAR_REVISION;
	public      string				BATTLERESUMEVERSION;
	public      string				BUNDLE_IDENTIFIER;
	public      string				APP_KEY;
	public      string				PACKAGENAME;
	public      string				GCM_ProjectID;
	
	
	/// <summary>
	/// A missing asset leaves textAsset null, so reading its text throws; the cast expects the JSON
	/// top level to be an object.
	/// </summary>
	public void Init()
	{
		// loading asset from resource (normal)
		TextAsset textAsset = (TextAsset)Resources.Load( path );
		
		// デシリアライズ
		IDictionary data = (IDictionary)MiniJSON.Json.Deserialize ( textAsset.text );
		
		ParseServerURL( data );
		ParsePreResourceDownloadDirectory( data );
		
		string resource_clear_revision = string.Empty,
			   master_clear_revision = string.Empty;
		
		WebApi.Helper.Parse<string>( data, "GAME_NAME", out GAME_NAME, true );
		WebApi.Helper.Parse<string>( data, "VERSION", out VERSION, true );
		WebApi.Helper.Parse<string>( data, "PREFERENCES_RESOURCE_CLEAR_REVISION", out resource_clear_revision, true );
		WebApi.Helper.Parse<string>( data, "PREFERENCES_MASTER_CLEAR_REVISION", out master_clear_revision, true );
		WebApi.Helper.Parse<string>( data, "BATTLERESUMEVERSION", out BATTLERESUMEVERSION, true );
		WebApi.Helper.Parse<string>( data, "BUNDLE_IDENTIFIER", out BUNDLE_IDENTIFIER, true );
		WebApi.Helper.Parse<string>( data, "APP_KEY", out APP_KEY, true );
		WebApi.Helper.Parse<string>( data, "PACKAGENAME", out PACKAGENAME, true );
		WebApi.Helper.Parse<string>( data, "GCM_ProjectID", out GCM_ProjectID, true );

		// int.Parse throws when the value is empty or not a number; "3" becomes 3.
		PREFERENCES_RESOURCE_CLEAR_REVISION = int.Parse( resource_clear_revision );
		PREFERENCES_MASTER_CLEAR_REVISION = int.Parse( master_clear_revision );
	}

	private void ParseServerURL( IDictionary data )
	{
		// Debug builds keep every URL; other builds keep the single entry selected by
		// RELEASE_FULLBOKKO.
		DRWWWConstant.EURLTYPE type = Debug.isDebugBuild? DRWWWConstant.EURLTYPE.DEBUG: DRWWWConstant.EURLTYPE.RELEASE_FULLBOKKO;
		InitializeURL( data, type );
	}
	
	private void InitializeURL( IDictionary data, DRWWWConstant.EURLTYPE type )
	{
		// URL初期化.
		var server = WebApi.Helper.ParseArrayString( data, "SERVER" );
		var resourceserver = WebApi.Helper.ParseArrayString( data, "RESOURCESERVER" );
		var masterserver = WebApi.Helper.ParseArrayString( data, "MASTERSERVER" );
		
		server = WebApi.Helper.ParseArrayString( data, "SERVER" );
		resourceserver = WebApi.Helper.ParseArrayString( data, "RESOURCESERVER" );
		masterserver = WebApi.Helper.ParseArrayString( data, "MASTERSERVER" );
		
		switch( type )
		{
			// 段階的に引数の列挙型が足りない場合は.
			// 規定値として一つにしておく.
		case DRWWWConstant.EURLTYPE.DEBUG:
			SERVER = server;
			RESOURCESERVER = resourceserver;
			MASTERSERVER = masterserver;
			return;
		}

		// Any type but DEBUG uses its integer value as an index into each array and wraps the
		// chosen URL in a one-element array; an index past the end throws
		// IndexOutOfRangeException.
		SERVER = new string[1]{ server[(int)type] };
		RESOURCESERVER = new string[1]{ resourceserver[(int)type] };
		MASTERSERVER = new string[1]{ masterserver[(int)type] };
	}
	
	private void ParsePreResourceDownloadDirectory( IDictionary data )
	{
		var		tutorialReplaceBeforeText = "#";
		var		lastPreDLsearchstring	  = "zip";
		TUTORIAL_PREDOWNLOADDIRECTORY = WebApi.Helper.ParseArrayString( data, "TUTORIAL_PREDOWNLOADDIRECTORY" );
		PREDOWNLOADDIRECTORY = WebApi.Helper.ParseArrayString( data, "PREDOWNLOADDIRECTORY" );
		
		ALL_PREDOWNLOADDIRECTORY = new List<string>();
		for( int i = 0; i < TUTORIAL_PREDOWNLOADDIRECTORY.Length; i++ )
		{
			// Each "#" is replaced in the stored array itself, so "#/ui" becomes the platform type
			// followed by "/ui".
			TUTORIAL_PREDOWNLOADDIRECTORY[i] = TUTORIAL_PREDOWNLOADDIRECTORY[i].Replace( tutorialReplaceBeforeText, DRResourceConstant.Const.PLATFORM_TYPE );
			// A substring test: any entry containing "zip" anywhere stays in its own array but is
			// left out of the combined list. Tutorial entries come first and duplicates are kept.
			if( !		TUTORIAL_PREDOWNLOADDIRECTORY[i].Contains( lastPreDLsearchstring ) )
				ALL_PREDOWNLOADDIRECTORY.Add( TUTORIAL_PREDOWNLOADDIRECTORY[i] );
		}
		
		for( int i = 0; i < PREDOWNLOADDIRECTORY.Length; i++ )
		{
			PREDOWNLOADDIRECTORY[i] = PREDOWNLOADDIRECTORY[i].Replace( tutorialReplaceBeforeText, DRResourceConstant.Const.PLATFORM_TYPE );
			if( !		PREDOWNLOADDIRECTORY[i].Contains( lastPreDLsearchstring ) )
				ALL_PREDOWNLOADDIRECTORY.Add( PREDOWNLOADDIRECTORY[i] );
		}
	}
}
