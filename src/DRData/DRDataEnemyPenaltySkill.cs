using System;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// A penalty an enemy lays on the player's units (Heat, Curse or Venom); the kinds add their
	/// own columns.<br />
	/// enemy_penalty_skillsと対応しています。<br />
	/// </summary>
	public abstract class DRDataEnemyPenaltySkill : ADRDatabaseInitializedData
	{
		protected DRDataEnemyPenaltySkill(long id) : base(id)
		{
		}

		public EPenaltyType PenaltyType { get; private set; }

		public string Name { get; private set; }

		public string Description { get; private set; }

		/// <summary>
		/// Reads the columns every kind has.
		/// </summary>
		public override void InitializeFromDB()
		{
			DRDatabaseManager db = DRDatabaseManager.Instance;
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT penalty_kind , name , description FROM enemy_penalty_skills WHERE id = @p0");

				SqliteDataReader reader = db.ExecuteQuery(CommandStatementBuilder.ToString(), ID);
				if (reader.HasRows)
				{
					reader.Read();
					PenaltyType = (EPenaltyType)reader.GetInt32(0);
					Name = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
					Description = reader.IsDBNull(2) ? string.Empty : reader.GetString(2);
				}
				reader.Dispose();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Reads the given columns of this skill's row as fractions stored as integers (null as 0).
		/// </summary>
		protected float[] ReadFloatColumns(string columns, int count)
		{
			float[] values = new float[count];
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT ");
				CommandStatementBuilder.Append(columns);
				CommandStatementBuilder.Append(" FROM enemy_penalty_skills WHERE id = @p0");

				SqliteDataReader reader = DRDatabaseManager.Instance.ExecuteQuery(CommandStatementBuilder.ToString(), ID);
				if (reader.HasRows)
				{
					reader.Read();
					for (int i = 0; i < count; i++)
					{
						values[i] = reader.IsDBNull(i) ? 0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(i));
					}
				}
				reader.Dispose();
			}
			catch (Exception)
			{
			}
			return values;
		}
	}
}
