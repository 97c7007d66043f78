/*
 * Named effective-range pattern. LoadFromDB reads every effective_ranges row, builds one instance
 * per row, and adds it to the given dictionary. The constructor turns the positions string into
 * one integer level per character. InitializeFromDB and LinkDataReferences do nothing, because all
 * the data comes in through the constructor.
 */
using System;
using System.Globalization;
using Mono.Data.Sqlite;

namespace DRData {
	public class DRDataEffectivePattern : ADRDatabaseInitializedData {
		public int[] PositionEffectiveLevels { get; private set; }
		public string Name { get; private set; }
		
		public DRDataEffectivePattern(long id, string name, string positionEffectiveLevels)
			: base(id)
		{
			Name = name;
			PositionEffectiveLevels = ConvertPositionEffectiveLevels(positionEffectiveLevels);
		}
		
		public override void InitializeFromDB ()
		{
		}
		
		private int[] ConvertPositionEffectiveLevels(string positionEffectiveLevelStr)
		{
			var count = positionEffectiveLevelStr.Length;
			var effectiveLevels = new int[count];
			for (int i = 0; i < count; i++) {
				switch (positionEffectiveLevelStr[i])
				{
				// Each character is read as one lowercase hex digit, giving a level from 0 to 15.
				// For example, "0a3" yields {0, 10, 3}. Any other character, including uppercase
				// A–F, yields 0.
				case '0':case '1':case '2':case '3':case '4':case '5':case '6':case '7':case '8':case '9':
				case 'a':case 'b':case 'c':case 'd':case 'e':case 'f':
					effectiveLevels[i] = int.Parse(positionEffectiveLevelStr[i].ToString(), NumberStyles.HexNumber);
					break;
				default:
					effectiveLevels[i] = 0;
					break;
				}
			}
		
			return effectiveLevels;
		}
		
		public override void LinkDataReferences() {	}
		
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataEffectivePattern> effectivePatternDict)
		{
			var db = DRDatabaseManager.Instance;
			try {
				using(var reader = db.ExecuteQuery("SELECT id , name , positions FROM effective_ranges ")) {
					if(reader.HasRows) {
						while (reader.Read()) {
							var index = 0;
							var id = reader.GetInt64(index);							index = index+1;
							// A null name becomes an empty string, but positions is read with no
							// null check. An exception ends the loop and is caught below, and the
							// rows already added stay in the dictionary.
							var name = reader.IsDBNull(index) ? string.Empty : reader.GetString(index);		index = index+1;
							var hexStr = reader.GetString(index);						index = index+1;

							var effectivePattern = new DRDataEffectivePattern(id, name, hexStr);
							effectivePatternDict.Add(effectivePattern.ID, effectivePattern);
						}
					} else {

					}
				}
			} catch(Exception) {
			}
		}
	}
}
