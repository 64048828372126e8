/*
 * Keeps one SQLite connection in the static base-class field, opened with the database name and
 * password reported by SQLiteMigrator, and shares it among instances. Most public methods that use
 * the connection run under the base-class lock. The constructor migrates and then tries Init up to
 * three times; Init opens the connection if none exists and counts the instance as a holder.
 * Dispose counts the instance down and closes the connection when the count for this T reaches
 * zero. Schema methods build CREATE and ALTER statements from an ITable's column dictionary,
 * writes go through parameterized INSERT OR REPLACE, and reads map each row into a new T by column
 * type.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using LiteDB;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using FileMode = System.IO.FileMode;
using Path = System.IO.Path;

namespace IXVEVO.Omen.Core.Model.DataRepository.Repository
{
    /// <summary>
    /// This class will make all database calls to get and save data to the database
    /// </summary>
    public class DatabaseRepositorySQLCipher<T> : DatabaseRepositorySQLCipherBase, IDatabaseRepository<T>
        where T : IEntry, new()
    {
        #region private functions
        /// <summary>
        /// Used as the data source in test mode in place of the file name from the migrator.
        /// </summary>
        private const string IN_MEMORY_DB = ":memory:";
        /// <summary>
        /// Static; set when the shared connection is disposed and cleared when Init opens a new
        /// shared connection.
        /// </summary>
        static bool _disposed;
        /// <summary>
        /// Rebuilt on every Init, but only an Init that finds Connection null opens a connection
        /// with it; later instances reuse the connection already set.
        /// </summary>
        private SqliteConnectionStringBuilder _connectionStringBuilder;
        /// <summary>
        /// True from a successful Init until this instance's Dispose; it keeps an instance from
        /// counting ConnectionCount down twice, or from counting down without having counted up.
        /// </summary>
        private bool _holdsConnection;
        private const int MAX_OPEN_ATTEMPTS = 3;
        /// <summary>
        /// Number of live holders of the shared connection. As a static member of a generic class
        /// it is kept separately for each T, while Connection and its lock sit in the non-generic
        /// base and are shared by all T.
        /// </summary>
        private static int ConnectionCount { get; set; }
        #endregion

        #region Public functions
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="readOnly"></param>
        public DatabaseRepositorySQLCipher(bool readOnly = true, bool testMode = false)
        {
            // Runs before any open attempt, so Init reads the database name and password only
            // after Migrate has returned.
            SQLiteMigrator.Migrate(true);

            // An Init that finds no database under the key deletes the file, so a later attempt
            // opens a fresh file; after three failures the instance stays with no connection and
            // calls can fail.
            for (var attempt = 0; attempt < MAX_OPEN_ATTEMPTS; attempt++)
            {
                if (Init(readOnly, testMode))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Opens the shared connection if none exists, registers this instance as a holder and
        /// returns true; any exception is logged and returns false. Example: a second instance
        /// finds Connection already set, skips opening, and only raises ConnectionCount from 1 to
        /// 2.
        /// </summary>
        bool Init(bool readyOnly, bool testMode = false)
        {
            var dbName = string.Empty;

            try
            {
                if (testMode)
                {
                    dbName = IN_MEMORY_DB;
                }
                else
                {
                    dbName = SQLiteMigrator.GetDatabaseName();
                }

                // Shared cache is requested for this connection, and a null password from the
                // migrator becomes an empty one.
                _connectionStringBuilder = new SqliteConnectionStringBuilder
                {
                    DataSource = dbName,
                    Cache = SqliteCacheMode.Shared,
                    Password = SQLiteMigrator.GetDatabasePassword() ?? ""
                };

                // The null check and the assignment share the lock, so two instances initializing
                // at once open only one connection. Connection is assigned only after Open
                // succeeds, so a failed open leaves it null for the next attempt.
                lock (_connectionLock)
                {
                    if (Connection == null)
                    {
                        var connection = new SqliteConnection(_connectionStringBuilder.ConnectionString);
                        connection.Open();
                        Connection = connection;
                        _disposed = false;
                    }
                }

                // Counted even when the connection already existed, because every successful Init
                // needs a matching Dispose to count down.
                ConnectionCount++;
                _holdsConnection = true;

                return true;
            }
            catch (Exception exc)
            {
                var x = "Init failed " + exc.Message;
                this.LogException(exc, "Failed to create database instance.");

                // Only a file that is no database under this key (damaged, or another key) is
                // deleted; a passing failure such as a locked file keeps the stored data. In test
                // mode the name is the in-memory name, which is never an existing file.
                if (exc is SqliteException sqliteExc && sqliteExc.SqliteErrorCode == SQLitePCL.raw.SQLITE_NOTADB)
                {
                    ResetDatabaseFile(dbName);
                }

                // Returning false hands control back to the loop in the constructor or in
                // retryDBConnection, which tries again; in the SQLITE_NOTADB case the file has
                // been deleted first.
                return false;
            }
        }

        /// <summary>
        /// Deletes the file at the given path if it exists. An empty path or a missing file counts
        /// as success. A delete that throws is logged and returns false, and Init does not check
        /// that result.
        /// </summary>
        bool ResetDatabaseFile(string dbFilepath)
        {
            try
            {
                if (!string.IsNullOrEmpty(dbFilepath))
                {
                    if (File.Exists(dbFilepath))
                    {
                        File.Delete(dbFilepath);
                    }
                }

                return true;
            }
            catch (Exception exc)
            {
                var x = "ResetDatabaseFile failed " + exc.Message;
                this.LogError("Failed to delete dabaseFile " + exc.Message);

                return false;
            }
        }

        /// <summary>
        /// This function will create the tables based on the table schema defined in the schemaProvider
        /// </summary>
        /// <returns></returns>
        public bool CreateTables(IList<ITable> tables)
        {
            // All CREATE statements run in one transaction on the shared connection. If any of
            // them throws, the transaction is disposed without Commit, so none of the tables are
            // kept, and the method returns false. An unsupported column type arrives here as the
            // InvalidOperationException thrown by AddColumns.
            try
            {
                lock (_connectionLock)
                {
                    using (var command = new SqliteCommand())
                    {
                        command.Connection = Connection;

                        using (var transaction = Connection.BeginTransaction())
                        {
                            command.Transaction = transaction;

                            foreach (ITable table in tables)
                            {
                                command.CommandText = this.CreateTableString(table);

                                if (command.ExecuteNonQuery() == 0)
                                {
                                    // This is not an error, just a notification
                                    // The database may already have been created
                                    // and/or the schema may already be up to date
                                    this.LogInfo("Table not created. Name: " + table.Name);
                                }
                            }

                            transaction.Commit();
                        }
                    }

                    return true;
                }
            }
            catch (Exception exc)
            {
                var x = "CreateTables failed " + exc.Message;
                this.LogError(x);

                return false;
            }
        }

        /// <summary>
        /// Builds the statement text without running it. Example: table Items with columns ID
        /// (string) and Count (int), primary key ID and unique list [Name] gives CREATE TABLE IF
        /// NOT EXISTS Items(ID TEXT,Count INTEGER, PRIMARY KEY (ID), UNIQUE(Name)).
        /// </summary>
        public string CreateTableString(ITable table)
        {
            StringBuilder queryBuilder = new StringBuilder("CREATE TABLE IF NOT EXISTS ");
            queryBuilder.Append(table.Name).Append("(");
            queryBuilder.Append(this.AddColumns(table));

            List<string> uniqueContrants = table.UniqueContraints;
            if (uniqueContrants != null && uniqueContrants.Count != 0)
            {
                queryBuilder.Append(", ");
                queryBuilder.Append(this.GetUniqueContrants(uniqueContrants));
            }

            queryBuilder.Append(")");

            return queryBuilder.ToString();
        }

        /// <summary>
        /// This function will create the columns based on the type of columns
        /// </summary>
        /// <returns></returns>
        public void AddColumnsToTable(IList<Tuple<string, Type>> columns, ITable table)
        {
            try
            {
                lock (_connectionLock)
                {
                    using (var command = new SqliteCommand())
                    {
                        command.Connection = Connection;

                        // All ALTER statements share one transaction. Any exception is logged and
                        // swallowed after the uncommitted transaction rolls back on dispose, so
                        // the caller gets no failure signal from this void method.
                        using (var transaction = Connection.BeginTransaction())
                        {
                            command.Transaction = transaction;


                            foreach (var column in columns)
                            {
                                // Only names missing from table.Columns are altered in; a name
                                // already there is logged and skipped, so passing the full column
                                // list is harmless.
                                if (table.Columns.Keys.Contains(column.Item1) == false)
                                {
                                    // A type that GetSqliteType does not map yields null, which
                                    // StringBuilder appends as nothing, so that column is added
                                    // with no declared type.
                                    var columnType = this.GetSqliteType(column.Item2);

                                    StringBuilder queryBuilder = new StringBuilder("ALTER TABLE ");
                                    queryBuilder.Append(table.Name);
                                    queryBuilder.Append(" ADD COLUMN ");
                                    queryBuilder.Append(column.Item1);
                                    queryBuilder.Append(" ");
                                    queryBuilder.Append(columnType);
                                    queryBuilder.Append(";");



                                    // Example: column (Score, double) on table Items gives ALTER
                                    // TABLE Items ADD COLUMN Score REAL;
                                    command.CommandText = queryBuilder.ToString();

                                    if (command.ExecuteNonQuery() == 0)
                                    {
                                        this.LogError("Columns not added to table: " + table.Name);
                                    }
                                }
                                else
                                {
                                    this.LogInfo($"Skipped duplicate column: {column}");
                                }
                            }

                            transaction.Commit();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                var x = "AddColumnsToTable to table:" + table.Name + " failed " + exc.Message;
                this.LogError(x);
            }
        }

        /// <summary>
        /// Emits the column definitions in the dictionary's enumeration order, separated by commas
        /// with no space, then one composite PRIMARY KEY clause if any key names are set. Example:
        /// {ID: string, Size: long} with key [ID] gives ID TEXT,Size INTEGER, PRIMARY KEY (ID).
        /// </summary>
        public virtual string AddColumns(ITable table)
        {
            StringBuilder queryBuilder = new StringBuilder();
            for (int i = 0; i < table.Columns.Count; i++)
            {
                var item = table.Columns.ElementAt(i);
                queryBuilder.Append(item.Key);
                queryBuilder.Append(" ");
                var columnType = this.GetSqliteType(item.Value);

                if (columnType == null)
                {
                    // An unmapped type such as bool or DateTime stops table creation here, whereas
                    // AddColumnsToTable adds such a column without a declared type.
                    throw new InvalidOperationException($"Type {item.Value} is not supported");
                }

                queryBuilder.Append(columnType);

                if (i != table.Columns.Count - 1)
                {
                    queryBuilder.Append(",");
                }
            }

            if (table.PrimaryKeyNames != null && table.PrimaryKeyNames.Count > 0)
            {
                queryBuilder.Append(", PRIMARY KEY (");
                queryBuilder.Append(string.Join(", ", table.PrimaryKeyNames));
                queryBuilder.Append(")");
            }

            return queryBuilder.ToString();
        }

        /// <summary>
        /// Emits one composite UNIQUE clause over all the given names: [A, B] gives UNIQUE(A,B),
        /// and an empty list gives an empty string.
        /// </summary>
        public virtual string GetUniqueContrants(List<string> uniqueContrants)
        {
            if (uniqueContrants.Count == 0)
            {
                return string.Empty;
            }

            StringBuilder queryBuilder = new StringBuilder("UNIQUE(");

            queryBuilder.Append(string.Join(",", uniqueContrants));
            queryBuilder.Append(")");

            return queryBuilder.ToString();
        }

        /// <summary>
        /// Matches the exact type, so only int, long, string, double and byte[] map; anything else,
        /// including nullable int, returns null.
        /// </summary>
        public string GetSqliteType(Type type)
        {
            if (type == typeof(int) || type == typeof(long))
            {
                return "INTEGER";
            }
            else if (type == typeof(string))
            {
                return "TEXT";
            }
            else if (type == typeof(double))
            {
                return "REAL";
            }
            else if (type == typeof(byte[]))
            {
                return "BLOB";
            }

            return null;
        }

        /// <summary>
        /// Copies each field of the current row into newValue by name, choosing the reader getter
        /// from the type in columnDictionary. A selected column missing from the dictionary throws
        /// KeyNotFoundException, which GetValue turns into an empty result. NULL values are
        /// skipped, leaving the property as new T() set it. Types other than int, long, string and
        /// byte[], such as double, are not set.
        /// </summary>
        void ParseValueFromColumn(T newValue, SqliteDataReader reader, Dictionary<string, Type> columnDictionary)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                var name = reader.GetName(i);
                var type = columnDictionary[name];
                var value = reader.GetValue(i);

                if (value != null && !(value is DBNull))
                {
                    if (type == typeof(int))
                    {
                        newValue.SetProperty(name, reader.GetInt32(i));
                    }
                    else if (type == typeof(long))
                    {
                        newValue.SetProperty(name, reader.GetInt64(i));
                    }
                    else if (type == typeof(string))
                    {
                        newValue.SetProperty(name, reader.GetString(i));
                    }
                    else if (type == typeof(byte[]))
                    {
                        var rawValue = value as byte[];
                        newValue.SetProperty(name, rawValue);
                    }
                }
            }
        }

        void MakeSQLCommand(StringBuilder queryBuilder, string tableName, SqliteCommand sqliteCommand, SqliteTransaction transaction, Dictionary<string, object> properties)
        {
            sqliteCommand.Connection = Connection;
            sqliteCommand.Transaction = transaction;

            queryBuilder.Append("INSERT OR REPLACE INTO ")
                   .Append(tableName);

            StringBuilder columns = new StringBuilder();
            StringBuilder valueBuilder = new StringBuilder();
            // With an empty dictionary both lists stay empty, which produces SQL that SQLite
            // rejects, so the call throws.
            for (int i = 0; i < properties.Count; i++)
            {
                var item = properties.ElementAt(i);
                columns.Append(item.Key);
                valueBuilder.Append("@" + item.Key);

                if (i != properties.Count - 1)
                {
                    columns.Append(",");
                    valueBuilder.Append(",");
                }

                // A null value is bound as DBNull.Value so that the column is stored as SQL NULL.
                sqliteCommand.Parameters.AddWithValue(
                "@" + item.Key,
                item.Value ?? DBNull.Value);
            }

            queryBuilder.Append("(").Append(columns.ToString()).Append(")");
            queryBuilder.Append(" SELECT * FROM (SELECT ")
                         .Append(valueBuilder.ToString())
                         .Append(") as temp");

            sqliteCommand.CommandText = queryBuilder.ToString();

            sqliteCommand.ExecuteReader();
        }

        /// <summary>
        /// Runs a caller-supplied SELECT under the lock and maps every row into a new T using the
        /// given name-to-type map, which must cover every column the query returns. Any failure,
        /// including a bad query or an unmapped column, is logged and yields an empty list, which
        /// looks the same as a query that matched no rows.
        /// </summary>
        public List<T> GetValue(Dictionary<string, Type> columnDictionary, string stringQuery)
        {
            string error = string.Empty;

            try
            {
                var returnValues = new List<T>();

                lock (_connectionLock)
                {
                    using (SqliteCommand sqliteCommand = new SqliteCommand(stringQuery))
                    {
                        sqliteCommand.Connection = Connection;

                        var sqliteReader = sqliteCommand.ExecuteReader();

                        while (sqliteReader.Read())
                        {
                            T newValue = new T();
                            ParseValueFromColumn(newValue, sqliteReader, columnDictionary);
                            returnValues.Add(newValue);
                        }
                    }
                }

                return returnValues;
            }
            catch (Exception exc)
            {
                var x = "GetValue failed " + exc.Message;
                this.LogError(x);

                return new List<T>();
            }
        }

        /// <summary>
        /// Same as the dictionary overload, but uses table.Columns as the map, so the query may
        /// select only columns declared in the table.
        /// </summary>
        public List<T> GetValue(ITable table, string stringQuery)
        {
            string error = string.Empty;

            try
            {
                var returnValues = new List<T>();

                lock (_connectionLock)
                {
                    using (SqliteCommand sqliteCommand = new SqliteCommand(stringQuery))
                    {
                        sqliteCommand.Connection = Connection;

                        var sqliteReader = sqliteCommand.ExecuteReader();

                        while (sqliteReader.Read())
                        {
                            T newValue = new T();
                            ParseValueFromColumn(newValue, sqliteReader, table.Columns);
                            returnValues.Add(newValue);
                        }
                    }
                }

                return returnValues;
            }
            catch (Exception exc)
            {
                var x = "GetValue failed " + exc.Message;
                this.LogError(x);

                return new List<T>();
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or null when there is no row. Unlike GetValue
        /// there is no try here, so query errors reach the caller.
        /// </summary>
        public  object ExecuteScaler(string query)
        {
            lock (_connectionLock)
            {
                using (var sqliteCommand = new SqliteCommand())
                {
                    sqliteCommand.Connection = Connection;
                    sqliteCommand.CommandText = query;

                    return sqliteCommand.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Writes one row in its own transaction; on failure the transaction is rolled back and
        /// false is returned. The connection is used as it is, without the validity check and retry
        /// that InsertValues performs.
        /// </summary>
        public bool InsertValue(string tableName, Dictionary<string, object> properties)
        {
            lock (_connectionLock)
            {
                using (var sqliteCommand = new SqliteCommand())
                {
                    sqliteCommand.Connection = Connection;
                    using (var transaction = Connection.BeginTransaction())
                    {
                        StringBuilder queryBuilder = new StringBuilder();
                        try
                        {
                            MakeSQLCommand(queryBuilder, tableName, sqliteCommand, transaction, properties);
                            transaction.Commit();
                        }
                        catch (Exception exc)
                        {
                            var x = "tableName:" + tableName + ", InsertValue failed " + exc.Message;
                            transaction.Rollback();
                            this.LogError(x);
                            return false;
                        }
                    }
                }

            }

            // Reached only when the insert succeeded.
            return true;

        }

        /// <summary>
        /// Writes all items in one transaction, turning each item's GetProperties dictionary into
        /// one INSERT OR REPLACE. If any insert throws, the whole batch is rolled back and false is
        /// returned, so none of the items are stored. An empty sequence commits an empty
        /// transaction and returns true.
        /// </summary>
        public bool InsertValues(string tableName, IEnumerable<IEntry> itemsToAdd)
        {
            if (itemsToAdd == null)
            {
                return false;
            }

            lock (_connectionLock)
            {
                try
                {
                    // A missing, closed or broken connection is rebuilt through retryDBConnection
                    // before the transaction starts. The methods it calls take the lock again,
                    // which works because C# lock is reentrant for the same thread.
                    if (!IsValidConnection())
                    {
                        this.LogError("Invalid Connection to DB, retry");
                        if (!retryDBConnection())
                        {
                            var x = string.Format("InsertValues failed tableName:{0}, due to valid connection state:{1}.", tableName, Connection.State);
                            this.LogError("Retry Connection to DB failed");
                            return false;
                        }
                    }

                    using (var transaction = Connection.BeginTransaction())
                    {
                        try
                        {
                            foreach (var item in itemsToAdd)
                            {
                                InsertObjectProperties(tableName, transaction, item.GetProperties());
                            }

                            transaction.Commit();
                            return true;
                        }
                        catch (Exception excTx)
                        {
                            var x = "tableName:" + tableName + ", Transaction failed. " + excTx.Message;
                            transaction.Rollback();
                            this.LogError(x);
                        }

                        return false;
                    }
                }
                catch (Exception exc)
                {
                    var x = "InsertValues for tableName:" + tableName + ", failed " + exc.Message;
                    this.LogError(x);
                    return false;
                }
            }
        }

        /// <summary>
        /// Gives each row its own command object, then logs and rethrows so the exception reaches
        /// InsertValues, whose catch rolls back the whole batch.
        /// </summary>
        void InsertObjectProperties(string tableName, SqliteTransaction transaction,  Dictionary<string, object> properties)
        {
            StringBuilder queryBuilder = new StringBuilder();
            using (var sqliteCommand = new SqliteCommand())
            {
                try
                {
                    MakeSQLCommand(queryBuilder, tableName, sqliteCommand, transaction, properties);
                }
                catch (Exception exc)
                {
                    var x = "InsertObjectProperties failed for tableName:" + tableName + ", with " + exc.Message;
                    this.LogError(x);
                    throw;
                }
            }
        }

        /// <summary>
        /// True when Connection exists and is neither Closed nor Broken; the state is logged on
        /// every call. The lock it takes is reentrant, so callers already inside the lock can call
        /// it.
        /// </summary>
        private bool IsValidConnection()
        {
            lock (_connectionLock)
            {
                if (Connection != null)
                {
                    this.LogInfo(Connection.State.ToString());
                }
                else
                {
                    this.LogInfo("Connection is Null");
                }

                return Connection != null &&
                       (Connection.State != ConnectionState.Closed &&
                       Connection.State != ConnectionState.Broken);
            }
        }

        /// <summary>
        /// Returns true only when the statement changed at least one row. A statement that runs but
        /// changes nothing, such as DDL or an UPDATE matching no rows, returns false, as do an
        /// invalid connection and a failed statement.
        /// </summary>
        public bool ExecuteNonResultQuery(string query)
        {
            lock (_connectionLock)
            {
                try
                {
                    if (IsValidConnection())
                    {
                        using (SqliteCommand sqliteCommand = new SqliteCommand(query, Connection))
                        {
                            return sqliteCommand.ExecuteNonQuery() > 0;
                        }
                    }
                    else
                    {
                        this.LogError("Connection to DB Not Valid");
                    }
                }
                catch (Exception exc)
                {
                    var x = "ExecuteNonResultQuery, query:" + query + ". Error:" + exc.Message;
                    this.LogError(x);
                }

                return false;
            }
        }

        public bool DeleteItems(string tableName, IEnumerable<IEntry> itemsToDelete)
        {
            lock (_connectionLock)
            {
                if (Connection == null)
                {
                    return false;
                }

                using (SqliteCommand sqliteCommand = new SqliteCommand(null, Connection))
                {
                    StringBuilder queryBuilder = new StringBuilder("DELETE FROM ");
                    queryBuilder.Append(tableName);
                    queryBuilder.Append(" WHERE ID in (");

                    int index = 0;
                    foreach (var item in itemsToDelete)
                    {
                        var paramName = "@id" + index.ToString();

                        queryBuilder.Append(paramName);

                        sqliteCommand.Parameters.AddWithValue(paramName, item.ID);

                        if (index != itemsToDelete.Count() - 1)
                        {
                            queryBuilder.Append(" ,");
                        }
                        index++;
                    }

                    queryBuilder.Append(")");

                    sqliteCommand.CommandText = queryBuilder.ToString();
                    return sqliteCommand.ExecuteNonQuery() > 0;
                }
            }
        }

        /// <summary>
        /// Same statement shape as the entry overload, binding the given ID strings directly.
        /// </summary>
        public bool DeleteItems(string tableName, List<string> itemIds)
        {
            lock (_connectionLock)
            {
                if (Connection == null)
                {
                    return false;
                }

                using (SqliteCommand sqliteCommand = new SqliteCommand(null, Connection))
                {
                    StringBuilder queryBuilder = new StringBuilder("DELETE FROM ");
                    queryBuilder.Append(tableName);
                    queryBuilder.Append(" WHERE ID in (");

                    int index = 0;
                    foreach (var item in itemIds)
                    {
                        var paramName = "@id" + index.ToString();

                        queryBuilder.Append(paramName);

                        sqliteCommand.Parameters.AddWithValue(paramName, item);

                        if (index != itemIds.Count - 1)
                        {
                            queryBuilder.Append(" ,");
                        }
                        index++;
                    }

                    queryBuilder.Append(")");

                    sqliteCommand.CommandText = queryBuilder.ToString();
                    return sqliteCommand.ExecuteNonQuery() > 0;
                }
            }
        }

        /// <summary>
        /// An unfiltered DELETE removes every row but keeps the table and its schema. It returns
        /// false when the table was already empty, and errors such as a missing table reach the
        /// caller.
        /// </summary>
        public bool TruncateTable(ITable table)
        {
            lock (_connectionLock)
            {
                if (Connection == null)
                {
                    this.LogInfo("TruncateTable(): Connection is null");
                    return false;
                }

                using (SqliteCommand sqliteCommand = new SqliteCommand(null, Connection))
                {
                    StringBuilder queryBuilder = new StringBuilder("DELETE FROM ");
                    queryBuilder.Append(table.Name);

                    sqliteCommand.CommandText = queryBuilder.ToString();
                    return sqliteCommand.ExecuteNonQuery() > 0;
                }
            }
        }


        /// <summary>
        /// There is no IF EXISTS, so dropping a table that does not exist throws to the caller
        /// instead of returning false.
        /// </summary>
        public bool DropTable(string tableName)
        {
            lock (_connectionLock)
            {
                if (Connection == null)
                {
                    this.LogInfo("DropTable(): Connection is null");
                    return false;
                }

                using (SqliteCommand sqliteCommand = new SqliteCommand(null, Connection))
                {
                    StringBuilder queryBuilder = new StringBuilder("DROP TABLE ");
                    queryBuilder.Append(tableName);

                    sqliteCommand.CommandText = queryBuilder.ToString();
                    // DROP TABLE reports zero changed rows, so success is reported once the
                    // statement runs without error.
                    sqliteCommand.ExecuteNonQuery();
                    return true;
                }
            }
        }

        // Not the standard dispose, for use within the SDK only
        public void Dispose()
        {
            lock (_connectionLock)
            {
                // Only the last user closes the shared connection; earlier Dispose calls only
                // count down. Only an instance holding a share from a successful Init counts down.
                var holds = _holdsConnection;
                _holdsConnection = false;
                // Example with two holders of the same T: the first Dispose takes ConnectionCount
                // from 2 to 1 and leaves the connection open, and the second takes it to 0 and
                // disposes it. A repeat Dispose on either instance changes nothing, because
                // _holdsConnection is already false.
                if (holds && --ConnectionCount == 0)
                {
                    try
                    {
                        Dispose(true);
                        // Cleared so a later Init opens a new connection.
                        Connection = null;
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the shared connection at most once. The static _disposed flag makes later calls
        /// no-ops until Init opens a new connection and clears it. Connection is set to null by
        /// Dispose, not here.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // dispose managed-state being used by this object
                Connection?.Dispose();
            }

            // Note disposing has been done.
            _disposed = true;
        }

        /// <summary>
        /// Reset the db and reinitialize the Connection 
        /// </summary>
        /// <returns>True if successfull, else false </returns>
        public bool retryDBConnection()
        {
            this.LogInfo("Retry Connection to DB");

            // Each attempt first releases this instance's share through Dispose, which disposes
            // and nulls the connection if this was the last holder. A connection still held by
            // others is disposed and nulled only when IsValidConnection reports it closed or
            // broken. Init then opens a new connection if none remains and re-registers this
            // instance. Example: with ConnectionCount 1, Dispose drops it to 0 and closes the
            // connection, and Init reopens it and restores the count to 1.
            for (var attempt = 0; attempt < MAX_OPEN_ATTEMPTS; attempt++)
            {
                Dispose();
                if (Connection != null && !IsValidConnection())
                {
                    Connection.Dispose();
                    Connection = null;
                }
                // testMode is left false, so a retry always opens the file named by
                // SQLiteMigrator, never the in-memory database.
                if (Init(false))
                {
                    this.LogInfo("Connection Initalized successfully");
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
