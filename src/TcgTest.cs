/*
 * Times two ways of reading every row of the SQLite table named in an input field, and shows the
 * row count and elapsed ticks for each. Start starts DRDatabaseManager and loads files into the
 * database, and OnDestroy stops it. The old way collects ids and then issues one query per id,
 * while the new way reads all rows with a single SELECT.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

using Mono.Data.Sqlite;


public class TcgTest : MonoBehaviour
{
    [SerializeField]
    private InputField TableNameInput;
    [SerializeField]
    private Text OldResultTable;
    [SerializeField]
    private Text OldResultTime;

    [SerializeField]
    private Text NewResultTable;
    [SerializeField]
    private Text NewResultTime;

	// Use this for initialization
	public void Start ()
    {
        DRDatabaseManager.Instance.Start();
        DRDatabaseManager.Instance.FileLoadAllToDB(false, null);
	}

    public void OnDestroy()
    {
        DRDatabaseManager.Instance.Stop();
    }

    public void LoadOldWay ()
    {
        string tableName = TableNameInput.text;        
        long elapse = 0;

        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();
        int records = this.LoadTableByOldWay(tableName);
        stopwatch.Stop();

        // These are Stopwatch ticks, whose length depends on Stopwatch.Frequency, not TimeSpan's
        // 100-nanosecond ticks.
        elapse = stopwatch.ElapsedTicks;
        OldResultTable.text = string.Format("{0}\n({1} records)", tableName, records);
        OldResultTime.text = elapse.ToString() + " ticks";
    }

    public void LoadNewWay()
    {
        string tableName = TableNameInput.text;        
        long elapse = 0;
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();
        int records = this.LoadTableByNewWay(tableName);
        stopwatch.Stop();

        elapse = stopwatch.ElapsedTicks;
        NewResultTable.text = string.Format("{0}\n({1} records)", tableName, records);
        NewResultTime.text = elapse.ToString() + " ticks";
    }

    private static string QuoteIdentifier(string name)
    {
        // Doubling inner quotes keeps the name a single SQLite identifier: my"t becomes "my""t",
        // and null becomes "".
        return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
    }

    private int LoadTableByNewWay(string table)
    {
        string query = string.Format("SELECT * FROM {0}", QuoteIdentifier(table));
        SqliteDataReader reader = DRDatabaseManager.Instance.ExecuteQuery(query);
        List<long> idlist = new List<long>();
        if (reader.HasRows)
        {
            while (reader.Read())
            {
                // Rows are counted by reading each row's first column as a 64-bit integer.
                idlist.Add(reader.GetInt64(0));
            }
        }

        return idlist.Count; 
    }

    private int LoadTableByOldWay(string table)
    {
        // The first pass fetches only the id column to build the list of rows to query one by one.
        string query = string.Format("SELECT id FROM {0}", QuoteIdentifier(table));
        SqliteDataReader reader = DRDatabaseManager.Instance.ExecuteQuery(query);
        List<long> idlist = new List<long>();

        if (reader.HasRows)
        {
            while (reader.Read())
            {
                idlist.Add(reader.GetInt64(0));
            }
            reader.Dispose();
        }

        foreach (long id in idlist)
        {
            query = string.Format("SELECT * FROM {0} WHERE id={1}", QuoteIdentifier(table), id);
            // Each per-id reader is disposed without reading its row, so this loop times one query
            // execution per id.
            reader = DRDatabaseManager.Instance.ExecuteQuery(query);
            reader.Dispose();
        }

        // The count comes from the first pass, matching the new way's row count for the same
        // table.
        return idlist.Count;
    }
}
