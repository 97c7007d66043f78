/*
 * Holds quest settings: whether the client checks sortie conditions, and a time-attack ranking URL
 * that is shown only while an optional time condition set is met. The URL text is filled in with
 * the player's invite code each time it is read.
 */
using System;

namespace DRData
{
	public class QuestParameters : ParameterCommonFunction
	{
		public QuestParameters( DRDataDictionary<string, string> SettingsDict )
		{
			// Defaults are set before the try, so any exception leaves these values in place.
			_timeAttackRankingUrlTimeConditionSetID = 0;
			_timeAttackRankingUrlFormat = string.Empty;
			DoSortieConditionCheck = false;

			try
			{
				// 派遣チェックするかどうか
				DoSortieConditionCheck = bool.Parse(SettingsDict.DRGetValue("check_client_quest_sortie_condition", true ));
				// タイアタ・ランキングURL.
				_timeAttackRankingUrlFormat = SettingsDict.DRGetValue( "time_attack_url_format", true );
				long timeAttackRankingUrlId = 0;
				// TryParse leaves 0 when the text is missing or not a number.
				if( long.TryParse( SettingsDict.DRGetValue( "time_attack_url_time_condition_set_id", true ), out timeAttackRankingUrlId ) )
				{
					_timeAttackRankingUrlTimeConditionSetID = timeAttackRankingUrlId;
				}
			}
			catch(Exception)
			{
			}
		}
		
		public bool DoSortieConditionCheck
		{
			get;
			private set;
		}

		public string _timeAttackRankingUrlFormat;

		public long _timeAttackRankingUrlTimeConditionSetID;

		public string TimeAttackRankingUrl
		{
			get
			{
				string inviteCode = DRDataManager.Instance.UserManager.Player.InviteCode;
				// Each literal "{0}" in the format is replaced with the player's invite code. For
				// example, the format "rank?c={0}" with code AB12 becomes "rank?c=AB12".
				return _timeAttackRankingUrlFormat.Replace("{0}", inviteCode );				
			}
		}

		public bool IsEnableTimeAttackRankingURL()
		{
			if( string.IsNullOrEmpty( _timeAttackRankingUrlFormat ) )
			{
				return false;
			}

			DRDataTimeConditionGroupSet timeConditionSet = DRDataManager.Instance.MiscManager.GetTimeConditionGroupSet( _timeAttackRankingUrlTimeConditionSetID );
			// The URL is enabled when the format is non-empty and either no condition set exists
			// for the id or that set's condition holds at the current server time.
			return timeConditionSet == null || timeConditionSet.IsConditionMet( DRServerTime.Time );
		}
	}
}
