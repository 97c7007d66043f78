/*
 * Singleton around an in-memory SQLite database plus an on-disk store of encrypted table dumps.
 * Start opens a fresh memory connection and creates tables from the SQL text assets under
 * Resources/Database/TableCreates. The file methods then save, load and delete dumps below
 * FileDataPath. Each table there is either one file or a directory of sub-table files, and its
 * name is passed through SimpleCipher. Loading parses a dump whose first line holds column names
 * and inserts the rest in batches inside a transaction. The execute helpers swallow SQLite
 * exceptions and return 0 or null, so callers see failure only through those values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;


public class DRDatabaseManager
{
    /// <summary>
    /// Receives the fraction of top-level table files already loaded, from 0 up to just below 1.
    /// </summary>
    public delegate void ProgressCallback(float progress);


    /// <summary>
    /// Pairs a dump line's position with the file ID it belongs to, so lines can be sorted by file
    /// and still be fetched by index.
    /// </summary>
    private struct IndexID
    {
        public long Index;
        public long ID;
        public IndexID(long index, long id) { Index = index; ID = id; }
    }


    /// <summary>
    /// The only connection; every statement below runs on it, so nothing works before Start or
    /// after Stop.
    /// </summary>
    private SqliteConnection _dbConnectionMemory;


    /// <summary>
    /// Set only in Start, so every file method needs Start to have run first.
    /// </summary>
    public string FileDataPath { get; private set; }


    private DRDatabaseManager()
    {
    }


    /// <summary>
    /// Created once with the class; Instance always returns this object.
    /// </summary>
    private static DRDatabaseManager _instance = new DRDatabaseManager();
    public static DRDatabaseManager Instance { get { return _instance; } }


    /// <summary>
    /// Releases the connection if the object is ever collected.
    /// </summary>
    ~DRDatabaseManager()
    {
        Stop();
    }


    public void Start()
    {
        FileDataPath = SysGame.File.FileContentPath + "data";
        // CreateDirectory does nothing when the folder already exists, so Start can be called
        // again.
        Directory.CreateDirectory(FileDataPath);
        GARVONO.JALMEVIODataObject.fullPrinevoDBPath = FileDataPath;

        //各スリープ状態に対応するため、露骨にインスタンスを再生成する
        string connectionMemoryString = "URI=file::memory:";
        // Closing first means a repeated Start replaces the old memory database, and all rows it
        // held are lost.
        Stop();
        _dbConnectionMemory = new SqliteConnection(connectionMemoryString);
        ConnectionOpen(_dbConnectionMemory);
        // Passing false is right because the new in-memory database is empty: tables are created
        // straight from the assets without comparing saved definitions.
        CreateDatabaseTables(_dbConnectionMemory, false);
    }
    public void Stop()
    {
        if (_dbConnectionMemory != null)
        {
            _dbConnectionMemory.Close();
            _dbConnectionMemory.Dispose();
            _dbConnectionMemory = null;
        }
    }


	/// <summary>
	/// Statements run one by one, outside any transaction unless the caller opened one. A failing
	/// statement is skipped and the rest still run.
	/// </summary>
	public void ExecuteScript(string text)
	{
		List<string> statements = TextToStatementList(text);
		foreach (string statement in statements)
		{
			ExecuteNonQuery(statement);
		}
	}


    /// <summary>
    /// Returns the affected row count, or 0 when the statement fails.
    /// </summary>
    public int ExecuteNonQuery(string commandStatement)
    {
        int result = 0;
        using (SqliteCommand command = new SqliteCommand(commandStatement, _dbConnectionMemory))
        {
            result = ExecuteNonQuery(command);
        }
        return result;
    }
    /// <summary>
    /// Returns null when the query fails, so callers must check before reading.
    /// </summary>
    public SqliteDataReader ExecuteQuery(string commandStatement)
    {
        SqliteDataReader reader = null;
        using (SqliteCommand command = new SqliteCommand(commandStatement, _dbConnectionMemory))
        {
            reader = ExecuteQuery(command);
        }
        return reader;
    }
    /// <summary>
    /// Runs a query with its values bound to @p0, @p1 ... in the statement.
    /// </summary>
    public SqliteDataReader ExecuteQuery(string commandStatement, params object[] values)
    {
        SqliteDataReader reader = null;
        using (SqliteCommand command = new SqliteCommand(commandStatement, _dbConnectionMemory))
        {
            // Names follow argument position: ExecuteQuery("... WHERE id = @p0 AND name = @p1", 5,
            // "a") binds 5 and "a".
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            reader = ExecuteQuery(command);
        }
        return reader;
    }
    /// <summary>
    /// Returns the first column of the first row, or null on failure.
    /// </summary>
    public object ExecuteScalar(string commandStatement)
    {
        object retVal = null;
        using (SqliteCommand command = new SqliteCommand(commandStatement, _dbConnectionMemory))
        {
            retVal = ExecuteScalar(command);
        }
        return retVal;
    }


    /// <summary>
    /// Issued as plain SQL through the error-swallowing path. SQLite rejects a BEGIN inside an open
    /// transaction, so calls must be paired and not nested.
    /// </summary>
    public void TransactionBegin()
    {
        ExecuteNonQuery("BEGIN");
    }
    public void TransactionCommit()
    {
        ExecuteNonQuery("COMMIT");
    }


    /// <summary>
    /// The table name goes into the SQL text as is, so it must be a valid identifier.
    /// </summary>
    public void ClearTable(string tableName)
    {
        ExecuteNonQuery("DELETE FROM " + tableName);
    }


    /// <summary>
    /// Returns one row as CSV text. It returns an empty string when the row is missing or anything
    /// fails, including a null reader.
    /// </summary>
    public string SelectRecord(string tableName, long id)
    {
        string record = string.Empty;
        try
        {
            SqliteDataReader dataReader = ExecuteQuery("SELECT * FROM " + tableName + " WHERE ID = " + id.ToString());
            if (dataReader.HasRows)
            {
                dataReader.Read();
                object[] values = new object[dataReader.FieldCount];
                for (int i=0; i < dataReader.FieldCount; i++)
                {
                    if (!dataReader.IsDBNull(i))
                    {
                        Type valueType = dataReader.GetFieldType(i);
                        // Every integer width is read as Int64, so 16, 32 and 64-bit columns reach
                        // the CSV in the same form; NULL columns stay null in the array.
                        values[i] = (valueType == typeof(Int16) || valueType == typeof(Int32) || valueType == typeof(Int64)) ? dataReader.GetInt64(i) : dataReader.GetValue(i);
                    }
                }
                record = DRUtility.Data.ConvertValuesToCSVString(values);
            }
            dataReader.Dispose();
        }
        catch (Exception)
        {
        }
        return record;
    }
    /// <summary>
    /// data is raw SQL placed inside VALUES(...), for example "1,'abc',3", so text values must
    /// carry their own quotes. Returns true only when exactly one row was written.
    /// </summary>
    public bool InsertRecord(string tableName, string data, bool replace = true)
    {
        if (tableName == null || data == null || tableName.Length <= 0 || data.Length <= 0)
            return false;

        // SQLiteは列名でのindex取得が時間がかかるので、getter側で列の順番に合わせてtable定義を作る
        string commandString = string.Format("INSERT{0} INTO {1} VALUES ({2})", replace ? " OR REPLACE" : string.Empty, tableName, data);
        return 1 == ExecuteNonQuery(commandString);
    }
    /// <summary>
    /// data is a dump whose first line holds column names and each later non-blank line holds one
    /// record; the builder turns these into multi-row INSERT statements.
    /// </summary>
    public void InsertRecordWithColumnName(string tableName, string data)
    {
        if (tableName == null || data == null || tableName.Length <= 0 || data.Length <= 0)
            return;

        string[] lines = data.Split('\n');
        DRDatabaseInsertRecordsStatementBuilder builder = new DRDatabaseInsertRecordsStatementBuilder(tableName, lines[0]);
        for (int i=1; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.Length == 0)
                continue;

            builder.AddRecord(line);
            if (i % 100 == 0)
            {
                ExecuteNonQuery(builder.GetStatement());
                builder.ClearRecords();
            }
        }

        if (builder.HasRecords())
        {
            ExecuteNonQuery(builder.GetStatement());
            builder.ClearRecords();
        }
    }
    public bool UpdateRecord(string tableName, long id, Dictionary<string, string> dataDict)
    {
        if (tableName == null || dataDict == null || tableName.Length <= 0 || dataDict.Count <= 0)
            return false;

        string setCommand = string.Empty;
        List<string> setValues = new List<string>();
        foreach (string key in dataDict.Keys)
        {
            setCommand += key + "=@p" + setValues.Count + ",";
            setValues.Add(dataDict[key] ?? string.Empty);
        }
        setCommand = setCommand.Substring(0, setCommand.Length - 1);	// Remove last comma

        string commandString = string.Format("UPDATE {0} SET {1} WHERE id = {2}", tableName, setCommand, id);
        int rows = 0;
        using (SqliteCommand command = new SqliteCommand(commandString, Instance._dbConnectionMemory))
        {
            for (int i = 0; i < setValues.Count; i++)
            {
                command.Parameters.AddWithValue("@p" + i, setValues[i]);
            }
            rows = Instance.ExecuteNonQuery(command);
        }
        
        return rows > 0;
    }
    /// <summary>
    /// True only when exactly one row was deleted, so a missing id or duplicate ids give false.
    /// </summary>
    public bool DeleteRecord(string tableName, long id)
    {
        if (tableName == null || tableName.Length <= 0)
            return false;

        string commandString = string.Format("DELETE FROM {0} WHERE id = {1}", tableName, id);
        int rows = Instance.ExecuteNonQuery(commandString);
        return 1 == rows;
    }
    /// <summary>
    /// Same statement as InsertRecord with replace on, but invalid input is logged in debug builds.
    /// </summary>
    public bool ReplaceRecord(string tableName, string data)
    {
        if (tableName == null || data == null || tableName.Length <= 0 || data.Length <= 0)
        {
            if (Debug.isDebugBuild)
                Debug.Log(string.Format("invalid tableName=[{0}] or data=[{1}]", tableName, data));
            return false;
        }

        string commandString = string.Format("INSERT OR REPLACE INTO {0} VALUES ( {1} )", tableName, data);
        int rows = Instance.ExecuteNonQuery(commandString);
        return 1 == rows;
    }


    // メモリ上のデータをファイルへ保存
    public void SaveTableToFile(string tableName, string records)
    {
        // wave_enemies is split into one file per file ID instead of a single dump.
        if (tableName == "wave_enemies")
        {
            SaveWaveEnemiesToFile(tableName, records);
            return;
        }

        // The file name is the ciphered table name and the content is encrypted; the load methods
        // reverse both.
        DRUtility.Data.SimpleCipher(ref tableName);
        DRUtility.Data.Encrypt(ref records);

        StringBuilder path = new StringBuilder();
        path.Append(FileDataPath); path.Append("/"); path.Append(tableName);

        // A directory of the same name, from the per-sub-table form, is removed first so the plain
        // file can be written.
        if (Directory.Exists(path.ToString()))
        {
            Directory.Delete(path.ToString());
        }

        File.WriteAllText(path.ToString(), records);
    }
    /// <summary>
    /// Stores one sub-table as FileDataPath/&lt;ciphered table&gt;/&lt;subTableID&gt;. A
    /// single-file dump of that table is removed first so the path can be a directory.
    /// </summary>
    public void SaveTableToFile(string tableName, string records, string subTableID)
    {
        DRUtility.Data.SimpleCipher(ref tableName);
        DRUtility.Data.Encrypt(ref records);

        StringBuilder path = new StringBuilder();
        path.Append(FileDataPath); path.Append("/"); path.Append(tableName);
        if (File.Exists(path.ToString()))
        {
            File.Delete(path.ToString());
        }

        if (!Directory.Exists(path.ToString()))
        {
            Directory.CreateDirectory(path.ToString());
        }

        path.Append("/"); path.Append(subTableID);
        File.WriteAllText(path.ToString(), records);
    }
    /// <summary>
    /// Each record's third column is a battle formation ID mapped to a file ID. Records are sorted
    /// by that ID, and each run of equal IDs is written, with the header line, as a sub-table file
    /// named by the ID. Lines mapping to 5, 3, 5 are written as file 3 with one record and file 5
    /// with two.
    /// </summary>
    private void SaveWaveEnemiesToFile(string tableName, string tableRecords)
    {
        string[] lines = tableRecords.Split('\n');
        string columnName = lines[0];
        List<IndexID> sortMap = new List<IndexID>();
        for (int i=1; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.Length == 0)
                continue;

            string[] values = line.Split(',');
            // Index i keeps the line's position, so the sorted map can fetch the untrimmed line
            // later.
            sortMap.Add(new IndexID(i, DRUtility.Data.BattleFormationIDToFileID(long.Parse(values[2]))));
        }
        sortMap.Sort(delegate(IndexID entry1, IndexID entry2) { return entry1.ID.CompareTo(entry2.ID); });

        string subTableRecords = string.Empty;
        long currID = 0;
        foreach (IndexID indexID in sortMap)
        {
            // A new ID flushes the lines collected for the previous one before collecting again.
            if (indexID.ID != currID)
            {
                if (subTableRecords != null)
                    SaveTableToFile(tableName, columnName + "\n" + subTableRecords, currID.ToString());
                currID = indexID.ID;
                subTableRecords = string.Empty;
            }
            subTableRecords += lines[indexID.Index] + "\n";
        }
        if (subTableRecords != null)
            SaveTableToFile(tableName, columnName + "\n" + subTableRecords, currID.ToString());
    }


    // データファイルのテーブル存在確認
    public bool FileDoesTableExist(string tableName, string subTableID = null)
    {
        DRUtility.Data.SimpleCipher(ref tableName);
        // A null subTableID formats as empty, so the path is the table file itself. File.Exists is
        // false for a directory, so a table stored per sub-table reports false unless an ID is
        // given.
        string path = string.Format("{0}{1}", FileDataPath + "/" + tableName,
                                           subTableID == null ? null : "/" + subTableID);

        return File.Exists(path);
    }
    // データファイルのテーブル存在確認（ディレクトリ）
    public bool FileDoesTableDirectoryExist(string tableName)
    {
        DRUtility.Data.SimpleCipher(ref tableName);
        StringBuilder path = new StringBuilder();
        path.Append(FileDataPath); path.Append("/"); path.Append(tableName);

        return Directory.Exists(path.ToString());
    }


    /// <summary>
    /// Reads and decrypts a dump; records is null and the result false when the file is missing.
    /// </summary>
    public bool FileGetTableRecords(string tableName, out string records, string subTableID = null)
    {
        bool retVal = false;

        DRUtility.Data.SimpleCipher(ref tableName);

        string path = string.Format("{0}{1}", FileDataPath + "/" + tableName,
                                           subTableID == null ? null : "/" + subTableID);
        if (File.Exists(path))
        {
            records = File.ReadAllText(path);
            DRUtility.Data.Decrypt(ref records);
            retVal = true;
        }
        else
        {
            records    = null;
            retVal = false;
        }

        return retVal;
    }


    /// <summary>
    /// Without subTableID the whole table goes, whether it is a file or a directory with its
    /// contents. With one, only that sub-table file is removed and the directory stays.
    /// </summary>
    public void FileDeleteTable(string tableName, string subTableID = null)
    {
        DRUtility.Data.SimpleCipher(ref tableName);
        StringBuilder path = new StringBuilder();

        if (subTableID == null)
        {
            path.Append(FileDataPath); path.Append("/"); path.Append(tableName);

            if (File.Exists(path.ToString()))
            {
                File.Delete(path.ToString());
            }
            else if (Directory.Exists(path.ToString()))
            {
                Directory.Delete(path.ToString(), true);
            }
        }
        else
        {
			path.Append(FileDataPath); path.Append("/"); path.Append(tableName);
			path.Append("/"); path.Append(subTableID);
			if (File.Exists(path.ToString()))
			{
				File.Delete(path.ToString());
			}
        }
    }


    /// <summary>
    /// All loading runs in one transaction. Each top-level file replaces its table's rows. When
    /// loadSubTables is set, each directory's table is cleared once and every sub-table file in it
    /// is appended.
    /// </summary>
    public void FileLoadAllToDB(bool loadSubTables, ProgressCallback updateProgress = null)
    {
        DirectoryInfo directory = new DirectoryInfo(FileDataPath);
        DRDatabaseManager dbInstance = DRDatabaseManager.Instance;

        dbInstance.TransactionBegin();

        FileInfo[] infos = directory.GetFiles();
        for (int fileCount = 0; fileCount < infos.Length; fileCount++)
        {
            // Names are deciphered here because FileGetTableRecords ciphers them again.
            string tableName = DRUtility.Data.SimpleDecipher(infos[fileCount].Name);
            string records = null;

            FileGetTableRecords(tableName, out records);

            dbInstance.ClearTable(tableName);
            InsertRecordWithColumnName(tableName, records);

            if (updateProgress != null)
            {
                // Measured before the file counts as done: 4 files report 0, 0.25, 0.5 and 0.75,
                // and sub-table directories are not counted.
                float progress = (float)fileCount / (float)infos.Length;
                updateProgress(progress);
            }
        }

        if (loadSubTables)
        {
            DirectoryInfo[] subDirectories = directory.GetDirectories();
            for (int dirCount = 0; dirCount < subDirectories.Length; dirCount++)
            {
                DirectoryInfo subDirectory = subDirectories[dirCount];
                string tableName = DRUtility.Data.SimpleDecipher(subDirectory.Name);
                string records = null;

                dbInstance.ClearTable(tableName);

                FileInfo[] subInfos = subDirectory.GetFiles();
                for (int fileCount = 0; fileCount < subInfos.Length; fileCount++)
                {
                    FileGetTableRecords(tableName, out records, subInfos[fileCount].Name);

                    InsertRecordWithColumnName(tableName, records);
                }
            }
        }

        dbInstance.TransactionCommit();
    }
    /// <summary>
    /// Clears the table and loads one dump in a transaction. With a subTableID, only that
    /// sub-table's rows remain in the table afterwards.
    /// </summary>
    public bool FileLoadTableToDB(string tableName, string subTableID = null)
    {
        string records = null;
        bool result = FileGetTableRecords(tableName, out records, subTableID);
        if (result)
        {
            DRDatabaseManager dbInstance = DRDatabaseManager.Instance;
            dbInstance.TransactionBegin();
            dbInstance.ClearTable(tableName);
            InsertRecordWithColumnName(tableName, records);
            dbInstance.TransactionCommit();
        }
        return result;
    }


    //ファイルリソースを全て削除
    public void DeleteDatabaseFiles()
    {
        // The data folder itself is kept; only its files and subfolders are removed.
        if (Directory.Exists(FileDataPath))
        {
            DirectoryInfo information = new DirectoryInfo(FileDataPath);
            // filesを削除
            foreach (FileInfo file in information.GetFiles())
            {
                file.Delete();
            }
            // directoriesを削除
            foreach (DirectoryInfo directory in information.GetDirectories())
            {
                directory.Delete(true);
            }
        }
        
    }
    
    
    //テーブル定義群を強制リセット
    public void ResetTableDefinitions()
    {
        // Deletes the same key that CreateDatabaseTables reads as the saved definitions when it
        // checks them.
        DRPlayerPrefs.DeleteKey("TableDefinitions");
        DRPlayerPrefs.Save();
    }


    public void ResetMasterDownloadTimes()
    {
        // Deletes the key holding per-table update times, the same key CreateDatabaseTables
        // rewrites.
        DRPlayerPrefs.DeleteKey("MasterDataUpdateTimes");
        DRPlayerPrefs.Save();
    }


    /// <summary>
    /// Returns deciphered names of every dump file and every sub-table directory, files first.
    /// </summary>
    public List<string> FileGetAllDatabaseFileTableNames()
    {
        List<string> tableNames = new List<string>();

        if (Directory.Exists(FileDataPath))
        {
            DirectoryInfo directory = new DirectoryInfo(FileDataPath);
            foreach (FileInfo info in directory.GetFiles())
            {
                tableNames.Add(DRUtility.Data.SimpleDecipher(info.Name));
            }
            foreach (DirectoryInfo info in directory.GetDirectories())
            {
                tableNames.Add(DRUtility.Data.SimpleDecipher(info.Name));
            }
        }

        return tableNames;
    }


    /// <summary>
    /// A failed open is only logged; the connection stays closed and later commands fail silently.
    /// </summary>
    private void ConnectionOpen(SqliteConnection dbConnection)
    {
        if (dbConnection == null)
        {
            return;
        }

        try
        {
            dbConnection.Open();
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("Failed to open DB. ConnectionString=[{0}] Exception=[{1}]", dbConnection.ConnectionString, e));
        }
    }
    /// <summary>
    /// Logs instead of throwing when the close fails.
    /// </summary>
    private void ConnectionClose(SqliteConnection dbConnection)
    {
        if (dbConnection == null)
        {
            return;
        }

        try
        {
            dbConnection.Close();
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("Failed to close DB. ConnectionString=[{0}] Exception=[{1}]", dbConnection.ConnectionString, e));
        }

    }


    /// <summary>
    /// Exceptions are caught and 0 is returned, the same as for a statement that touched no rows.
    /// </summary>
    private int ExecuteNonQuery(SqliteCommand command)
    {
        int commandResult = 0;
        try
        {
            // for INSERT, UPDATE and DELETE statements, it returns affected rows count
            commandResult = command.ExecuteNonQuery();
        }
        catch (Exception)
        {
        }

        return commandResult;
    }
    /// <summary>
    /// Returns null on any exception.
    /// </summary>
    private SqliteDataReader ExecuteQuery(SqliteCommand command)
    {
        SqliteDataReader reader = null;
        try
        {
            reader = command.ExecuteReader();
        }
        catch (Exception)
        {
        }

        return reader;
    }
    /// <summary>
    /// Returns null on exception, which looks the same as a NULL result.
    /// </summary>
    private object ExecuteScalar(SqliteCommand command)
    {
        object retVal = null;
        try
        {
            retVal = command.ExecuteScalar();
        }
        catch (Exception)
        {
        }

        return retVal;
    }


    /// <summary>
    /// With checkDefinitions, each asset's text is compared with the saved text for that table
    /// name. A missing or changed table is dropped and recreated, and its saved update time is
    /// removed. Tables that are saved but no longer in the assets are dropped. Without
    /// checkDefinitions, every asset's statements run directly.
    /// </summary>
    private void CreateDatabaseTables(SqliteConnection dbConnection, bool checkDefinitions)
    {
        if (checkDefinitions)
        {
            // スキーマテーブル読み込み
            Dictionary<string, string> tableDefinitionDictCurr = new Dictionary<string, string>();
            Dictionary<string, string> tableDefinitionDictPrev = DRUtility.Data.PlayerPrefsReadDictionary('^', '|', "TableDefinitions");
            Dictionary<string, string> masterDataUpdatedAts    = DRUtility.Data.PlayerPrefsReadDictionary(',', ';', "MasterDataUpdateTimes");

            TransactionBegin();

            SqliteCommand dropCommand = null;
            SqliteCommand createCommand = null;

            // 生成されているスキーマと現在のデータの【差】をチェックして必要に応じてスキーマを再生成
            UnityEngine.Object[] tableFiles = Resources.LoadAll(@"Database/TableCreates");
            foreach (UnityEngine.Object tableFile in tableFiles)
            {
                TextAsset tableAsset = tableFile as TextAsset;
                if (tableAsset != null)
                {
                    string tableName = tableAsset.name;
                    string tableDefinition = tableAsset.text;
                    string diffDefinition = null;

                    tableDefinitionDictCurr.Add(tableName, tableDefinition); // 今回動的に読み込んだものはすべて格納

                    // The asset name doubles as the table name for DROP and for both saved
                    // dictionaries, so it must match the table the SQL creates.
                    if (!tableDefinitionDictPrev.TryGetValue(tableName, out diffDefinition) ||
                        tableDefinition != diffDefinition)
                    {
                        // 不一致もしくは存在しない場合はCreate実行
                        dropCommand = new SqliteCommand(string.Format("DROP TABLE IF EXISTS {0}", tableName), dbConnection);
                        ExecuteNonQuery(dropCommand);

                        // An asset may hold several statements separated by semicolons; pieces
                        // that are empty after trimming are skipped.
                        string[] createTableStatements = tableDefinition.Split(';');
                        for (int i = 0; i < createTableStatements.Length; i++)
                        {
                            string statement = createTableStatements[i].Trim();
                            if (statement.Length > 0)
                            {
                                createCommand = new SqliteCommand(statement, dbConnection);
                                ExecuteNonQuery(createCommand);
                            }
                        }

                        // ダウンロード時刻をリセットする
                        masterDataUpdatedAts.Remove(tableName);
                    }
                }
            }


            // かつてのバージョンには存在したが、最前の更新で削除されている項目をここで消し込む
            List<string> tablesGone = new List<string>(tableDefinitionDictPrev.Keys).FindAll(delegate(string data) { return tableDefinitionDictCurr.ContainsKey(data) == false; });
            for (int i = 0; i < tablesGone.Count; i++)
            {
                dropCommand = new SqliteCommand(string.Format("DROP TABLE IF EXISTS {0}", tablesGone[i]), dbConnection);
                ExecuteNonQuery(dropCommand);

                // ダウンロード時刻も削除
                masterDataUpdatedAts.Remove(tablesGone[i]);
            }

            // 全て終わってから
            TransactionCommit();

            // ダウンロード時刻を再保存する
            DRUtility.Data.PlayerPrefsWriteDictionary(masterDataUpdatedAts, ',', ';', "MasterDataUpdateTimes");
        }
        else
        {
            // 初期起動時はここから
            TransactionBegin();

            // Nothing is dropped here because a fresh memory database has no tables yet.
            UnityEngine.Object[] tableFiles = Resources.LoadAll(@"Database/TableCreates");
            foreach (UnityEngine.Object tableFile in tableFiles)
            {
                TextAsset tableAsset = tableFile as TextAsset;
                if (tableAsset != null)
                {
                    // テーブル群を直接作成
                    string[] createTableStatements = tableAsset.text.Split(';');
                    for (int i = 0; i < createTableStatements.Length; i++)
                    {
                        string statement = createTableStatements[i].Trim();
                        if (statement.Length > 0)
                        {
                            using (SqliteCommand command = new SqliteCommand(statement, dbConnection))
                            {
                                ExecuteNonQuery(command);
                            }
                        }
                    }
                }
            }

            TransactionCommit();
        }
    }
    /// <summary>
    /// Splits at every semicolon, including any inside a quoted value, then trims and drops
    /// empties: "A; ;B;" gives A and B.
    /// </summary>
    private List<string> TextToStatementList(string text)
    {
        List<string> retVal = new List<string>();

        string[] values = text.Split(';');
        foreach (string value in values)
        {
            string statement = value.Trim();
            if (statement.Length > 0)
            {
                retVal.Add(statement);
            }
        }

        return retVal;
    }


}
