/*
 * Assembles one multi-row SQL INSERT for a table. The first record becomes a SELECT that aliases
 * each value to its column, and every later record becomes a UNION ALL SELECT of its raw CSV.
 * Records are queued by AddRecord or AddRecords, turned into text by GetStatement, and dropped by
 * ClearRecords so the builder can be reused.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class DRDatabaseInsertRecordsStatementBuilder
{
    private static readonly string INSERT_STATEMENT = "INSERT INTO {0} ({1}) ";
    private static readonly string FIRST_RECORD_STATEMENT_TOP = "SELECT ";
    private static readonly string FIRST_RECORD_STATEMENT_AFTER = "{0} AS {1} ";
    private static readonly string OTHER_RECORD_STATEMENT = "UNION ALL SELECT {0} ";
    private static readonly string COMMA = ",";

    private string[] _columns;
    private List<string> _records;

    private string _topStatement;
    private string _firstRecordStatement;

    public DRDatabaseInsertRecordsStatementBuilder(string tableName, string columnCsv)
    {
        _topStatement = CreateTopStatement(tableName, columnCsv);
        _columns = DRUtility.Data.DBCsvToStringArray(columnCsv);

        _records = new List<string>();
    }

    public void AddRecord(string recordCsv)
    {
        _records.Add(recordCsv);
        // Only the first record since construction or the last ClearRecords is aliased; later
        // calls just queue their CSV.
        if (string.IsNullOrEmpty(_firstRecordStatement))
        {
            _firstRecordStatement = CreateFirstRecordStatement(recordCsv);
        }
    }

    public void AddRecords(string[] recordCsvArray)
    {
        _records.AddRange(recordCsvArray);
        if (string.IsNullOrEmpty(_firstRecordStatement) && _records.Count > 0)
        {
            _firstRecordStatement = CreateFirstRecordStatement(_records[0]);
        }
    }

    private string CreateTopStatement(string tableName, string columnCsv)
    {
        return string.Format(INSERT_STATEMENT, tableName, columnCsv);
    }

    /// <summary>
    /// Field i is paired with column i, so the record needs at least as many fields as there are
    /// columns. Example: columns a,b and record 1,2 give "SELECT 1 AS a ,2 AS b ", if the CSV
    /// helper splits them that way.
    /// </summary>
    private string CreateFirstRecordStatement(string record)
    {
        StringBuilder statement = new StringBuilder(FIRST_RECORD_STATEMENT_TOP);
        string[] fields = DRUtility.Data.DBCsvToStringArray(record);
        for (int i = 0; i < _columns.Length; i++)
        {
            if (i > 0)
            {
                statement.Append(COMMA);
            }
            statement.AppendFormat(FIRST_RECORD_STATEMENT_AFTER, fields[i], _columns[i]);
        }
        return statement.ToString();
    }

    public string GetStatement()
    {
        StringBuilder statement = new StringBuilder().AppendLine(_topStatement).AppendLine(_firstRecordStatement);
        // The loop starts at 1 because record 0 is already in the aliased SELECT; blank later
        // records are skipped.
        for (int i = 1; i < _records.Count; i++)
        {
            string record = _records[i].Trim();
            if (record.Length == 0)
            {
                continue;
            }
            statement.AppendLine(string.Format(OTHER_RECORD_STATEMENT, record));
        }
        return statement.ToString();
    }

    public bool HasRecords()
    {
        // True once a first record has been aliased, and false again after ClearRecords.
        return !string.IsNullOrEmpty(_firstRecordStatement);
    }

    public void ClearRecords()
    {
        _records.Clear();
        _firstRecordStatement = string.Empty;
    }
}
