/*
 * Static holder for the debug login choice. UUIDDict parses a comma-separated text resource into
 * name-to-UUID pairs on first access and caches them. UseGUID and PlayerUUID are set by the
 * account selection screens. Assigning PlayURL switches the game server and, for a known URL, the
 * matching resource and master servers.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using DRData;

/// <summary>
/// PlayerUUID管理
/// </summary>
public abstract class SysDebugUUIDSetting
{
	public const string DebugScriptPath   = "Framework/UUIDList";
	public const string OutsideScriptPath = "Framework/OutsideUUIDList";

	/// <summary>
	/// デバッグ主体UUIDを利用するか
	/// </summary>
	public static bool UseGUID;

	/// <summary>
	/// デバッガーのユーザーID
	/// </summary>
	public static string PlayerUUID;

	/// <summary>
	/// Debug用のUUID一覧
	/// </summary>
	private static DRDataDictionary<string, string> _uuidDict = null;
	public static DRDataDictionary<string,string> UUIDDict
	{
		get
		{
			if(_uuidDict == null)
			{
				_uuidDict = new DRDataDictionary<string, string>();
				TextAsset uuids = Resources.Load(DebugScriptPath) as TextAsset;
				// Lines are split on '\n' only. A line with fewer than two fields, such as a blank
				// line, is skipped, and fields after the second are ignored.
				string[] lines = uuids.text.Split('\n');
				foreach(string line in lines)
				{
					string[] record = line.Split(',');
					if (2 <= record.Length)
					{
						_uuidDict.Add(record[0], record[1]);
					}
				}
			}
			return _uuidDict;
		}
	}

	/// <summary>
	/// 接続URLを入力
	/// </summary>
	public static string PlayURL
	{
		set
		{
			WWWTemplete.ChangeServer(value);

			// The resource and master URL lists are indexed in parallel with urlList. An unlisted
			// URL changes only the game server.
			int index = WWWTemplete.urlList.FindIndex(v => v == value);
			if (index != -1)
            {
				WWWTemplete.ChangeResourceServer(WWWTemplete.resourceUrlList[index]);
                WWWTemplete.ChangeMasterServer(WWWTemplete.masterUrlList[index]);
            }
		}
	}
}
