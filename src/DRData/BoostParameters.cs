/*
 * Reads the special_sally_period setting, a JSON object whose "period" member holds day and night
 * entries, and turns each entry into a clock range through the inherited GetFormatTime. A missing
 * setting, a JSON null, a value that is not an object, or any exception leaves both ranges null.
 */
using System;
using System.Collections;

namespace DRData
{
	public class BoostParameters :ParameterCommonFunction
	{
		public BoostParameters( DRDataDictionary<string, string> SettingsDict )
		{
			try
			{
				string targetSetting = SettingsDict.DRGetValue( "special_sally_period", true);
				if (targetSetting == null) {
					return;
				}
				IDictionary dic = (IDictionary)MiniJSON.Json.Deserialize(targetSetting);
				if(dic == null) {
					return;
				}
				IDictionary period = (IDictionary)dic["period"];
				ResetTimingDay = GetFormatTime(period, "day", "start", "end");
				ResetTimingNight = GetFormatTime(period, "night", "start", "end");
			}
			catch(Exception)
			{
			}
		}

		
		public DRDataTimeConditionClockRange ResetTimingDay
		{
			get;
			private set;
		}
		
		
		public DRDataTimeConditionClockRange ResetTimingNight
		{
			get;
			private set;
		}
		
		public string ParametersToString()
		{
			// Null ranges are printed as empty text so the method never dereferences them.
			return string.Format("ResetTimingDay=[{0}],ResetTimingNight=[{1}]", ResetTimingDay == null ? string.Empty : ResetTimingDay.ToString(), ResetTimingNight == null ? string.Empty : ResetTimingNight.ToString());
		}
	}
}
