/*
 * Builds combine limits and factors from three settings entries. composition_growth is JSON, and
 * only its max_element_user_unit_count member is used; the other two entries are plain numbers.
 * All reads share one try, so a failure on an earlier entry leaves the later properties at zero.
 */
using System;
using System.Collections;

namespace DRData
{
	public class CombineParameters
	{
		public CombineParameters(DRDataDictionary<string, string> settingsDict)
		{
			try
			{
				string value = settingsDict.DRGetValue("composition_growth", true);
				IDictionary dic = (IDictionary)MiniJSON.Json.Deserialize(value);
				if (dic != null)
				{
					// The member is converted through its text form, so a JSON number 5 becomes
					// "5" before Convert.ToInt32 turns it into 5.
					value = dic["max_element_user_unit_count"].ToString();
					CombineCountMax = System.Convert.ToInt32(value);
				}
				
				value = settingsDict.DRGetValue("composition_growth_congeneric_rate", true);
				if (value != null)
				{
					// float.Parse uses the invariant culture, so the decimal separator does not
					// depend on the device locale.
					ReinforceSameElementFactor = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
				}
				
				value = settingsDict.DRGetValue("composition_skill_up_probability_min", true);
				if (value != null)
				{
					// The stored value is an integer that DBIntegerToFloat turns into the minimum
					// probability. A non-integer text throws and leaves this value at 0.
					SkillUpProbabilityMin = DRUtility.Data.DBIntegerToFloat(int.Parse(value));
				}
			}
			catch(Exception)
			{
			}
		}
		

		public int CombineCountMax
		{
			get;
			private set;
		}

		
		/// <summary>
		/// 同属性補正値.
		/// </summary>
		public float ReinforceSameElementFactor
		{
			get;
			private set;
		}
		
		
		/// <summary>
		/// スキルレベルアップ成功確率の最小値
		/// </summary>
		public float SkillUpProbabilityMin
		{
			get;
			private set;
		}

		
		public string ParametersToString()
		{
			return string.Format("CombineCountMax=[{0}],ReinforceSameElementFactor=[{1}]", CombineCountMax, ReinforceSameElementFactor);
		}
	}
}
