// Part of the game server stand-in: the master tables it serves, read from the CSV texts under Masters/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// Master data: one CSV text per table (header line, then rows of SQL literals), served as
	/// GET masters?tb=... returns it, and read back as rows for the server's own rules.
	/// </summary>
	public class Masters
	{
		/// <summary>The one update time of every table (the data ships with the stand-in).</summary>
		public const string UpdatedAt = "2024-01-01 00:00:00";

		/// <summary>Tables that come from another call than masters?tb= (wave_enemies and the shop's items come from both: the sortie sends the quest's rows, the shop's index its items).</summary>
		static readonly string[] NotDownloaded = { "settings", "banners" };

		readonly Dictionary<string, string> _texts = new Dictionary<string, string>();
		readonly Dictionary<string, List<Dictionary<string, string>>> _rows = new Dictionary<string, List<Dictionary<string, string>>>();

		public Masters(string directory)
		{
			foreach (string file in Directory.GetFiles(directory, "*.csv").OrderBy(f => f, StringComparer.Ordinal)) {
				string[] lines = File.ReadAllLines(file).Where(l => !l.StartsWith("//") && l.Length > 0).ToArray();
				string table = Path.GetFileNameWithoutExtension(file);
				_texts[table] = string.Join("\n", lines);
				string[] cols = Split(lines[0]);
				List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
				for (int i = 1; i < lines.Length; i++) {
					string[] fields = Split(lines[i]);
					Dictionary<string, string> row = new Dictionary<string, string>();
					for (int c = 0; c < cols.Length; c++) {
						row[cols[c]] = fields[c].Trim('"').Replace("\"\"", "\"");
					}
					rows.Add(row);
				}
				_rows[table] = rows;
			}
		}

		/// <summary>Splits on commas outside double quotes, as the client's DBCsvToStringArray does.</summary>
		static string[] Split(string line)
		{
			List<string> fields = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			foreach (char c in line) {
				if (c == ',' && !quoted) {
					fields.Add(field.ToString());
					field.Length = 0;
					continue;
				}
				if (c == '"') {
					quoted = !quoted;
				}
				field.Append(c);
			}
			fields.Add(field.ToString());
			return fields.ToArray();
		}

		public string Text(string table)
		{
			string text;
			return _texts.TryGetValue(table, out text) ? text : null;
		}

		public List<Dictionary<string, string>> Rows(string table)
		{
			List<Dictionary<string, string>> rows;
			return _rows.TryGetValue(table, out rows) ? rows : new List<Dictionary<string, string>>();
		}

		public Dictionary<string, string> Row(string table, long id)
		{
			return Rows(table).FirstOrDefault(r => r["id"] == id.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>data_version[] {id, table_name, updated_at} of every downloadable table.</summary>
		public JsonArray DataVersions()
		{
			JsonArray list = new JsonArray();
			int id = 1;
			foreach (string table in _texts.Keys.Where(t => !NotDownloaded.Contains(t))) {
				list.Add(new JsonObject { ["id"] = id++, ["table_name"] = table, ["updated_at"] = UpdatedAt });
			}
			return list;
		}

		/// <summary>table name → CSV text for the comma list tb (a trailing comma is allowed).</summary>
		public JsonObject Tables(string tb)
		{
			JsonObject data = new JsonObject();
			foreach (string table in (tb ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)) {
				string text = Text(table.Trim());
				if (text != null) {
					data[table.Trim()] = text;
				}
			}
			return data;
		}
	}
}
