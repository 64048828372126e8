/*
 * Keeps one encrypted SQLite connection for each entry type T. Every repository instance of that T
 * shares the connection and counts as one holder: a successful Init opens the connection if none
 * exists and adds a share, and Dispose removes the share and closes the connection when the count
 * reaches zero. Schema methods build CREATE TABLE and ALTER TABLE text from an ITable's column map
 * through GetSqliteType. Reads run a caller's SELECT and fill new T objects column by column.
 * Writes turn property dictionaries into parameterized INSERT OR REPLACE statements inside a
 * transaction. Each statement takes _connectionLock, so statements on the shared connection run
 * one at a time.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace IXVEVO.Omen.Core.Model.DataRepository.Repository
{
    public class DatabaseRepositorySQLite<T> : IDatabaseRepository<T>, IDisposable where T : IEntry, new()
    {
        private const string IN_MEMORY_DB = ":memory:";
        /// <summary>
        /// Static; set when the shared connection is disposed and cleared when Init opens a new
        /// shared connection.
        /// </summary>
        private static bool _disposed = false;
        /// <summary>
        /// Static fields of a generic class exist once per constructed type, so each T gets its own
        /// lock, connection and count, and two repositories with different T open two separate
        /// connections to the same file.
        /// </summary>
        private static object _connectionLock = new object();
        /// <summary>
        /// Rebuilt on every Init; its connection string is only used when this instance is the one
        /// that finds no shared connection and opens it.
        /// </summary>
        private SQLiteConnectionStringBuilder _connectionStringBuilder;
        /// <summary>
        /// True only after this instance's Init succeeds, and cleared again by Dispose, so
        /// disposing twice or after a failed constructor never lowers the shared count.
        /// </summary>
        private bool _holdsConnection;
        /// <summary>
        /// Bounds both the constructor's open loop and RetryDBConnection's loop, so a file rejected
        /// as no database can be deleted up to three times in a row.
        /// </summary>
        private const int MAX_OPEN_ATTEMPTS = 3;

        /// <summary>
        /// Null until the first successful Init for this T, and set back to null once the last
        /// share is disposed, so the next Init opens a fresh connection.
        /// </summary>
        private static SQLiteConnection Connection
        {
            get;
            set;
        }

        /// <summary>
        /// Number of instances whose Init succeeded and that have not yet been disposed; Dispose
        /// closes the connection when this drops to zero.
        /// </summary>
        private static int ConnectionCount { get; set; }

        /// <summary>
        /// Opens a connection to the database
        /// </summary>
        public DatabaseRepositorySQLite(bool readOnly = true, bool testMode = false)
        {
            // Init deletes the database file when it is no database under the key, so the retry
            // starts from a new empty file; after three failures the instance is left without a
            // working connection and no exception is thrown.
            for (int i = 0; i < MAX_OPEN_ATTEMPTS; ++i)
            {
                if (Init(readOnly, testMode))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true once this instance holds a share of the shared connection and false on any
        /// exception, after logging it. If a connection already exists, it is reused in whatever
        /// state it is in, and the newly built connection string is ignored.
        /// </summary>
        private bool Init(bool readyOnly, bool testMode = false)
        {
            var filepath = string.Empty;

            try
            {
                if (testMode)
                {
                    filepath = IN_MEMORY_DB;
                }
                else
                {
                    // The folder is created first so that SQLite can create the database file
                    // there on the first open.
                    var localAppData = OCCCommonStore.LocalAppDataPath;

                    if (!Directory.Exists(localAppData))
                    {
                        Directory.CreateDirectory(localAppData);
                    }

                    filepath = Path.Combine(localAppData, "omen.db");
                }

                // The key from CryptUtil becomes the connection's encryption password, and WAL
                // journaling lets readers keep reading while a write is in progress.
                var cryptUtil = new CryptUtil();
                _connectionStringBuilder = new SQLiteConnectionStringBuilder()
                {
                    DataSource = filepath,
                    JournalMode = SQLiteJournalModeEnum.Wal,
                    HexPassword = cryptUtil.GetDecrypt16bitKey(),
                };

                lock (_connectionLock)
                {
                    // Only the first instance of this T to get here opens a connection; later
                    // instances skip straight to taking a share.
                    if (null == Connection)
                    {
                        var connection = new SQLiteConnection(_connectionStringBuilder.ConnectionString);
                        connection.Open();
                        Connection = connection;
                        // Clearing the static flag lets Dispose(bool) dispose this new connection
                        // later, after an earlier connection was already disposed.
                        _disposed = false;
                    }
                }

                // Each success adds one share, whether this call opened the connection or reused
                // it; Dispose takes the share back.
                ConnectionCount += 1;
                _holdsConnection = true;
                return true;
            }
            catch (Exception ex)
            {
                var message = "Init failed " + ex.Message;

                Debug.WriteLine(message);

                this.LogException(ex, "Failed to create database instance.");

                // Only a file that is no database under this key (damaged, or another key) is
                // discarded before the next attempt; a passing failure such as a locked file or a
                // key lookup error keeps the stored data.
                if (ex is SQLiteException sqliteEx && sqliteEx.ResultCode == SQLiteErrorCode.NotADb)
                {
                    ResetDatabaseFile(filepath);
                }

                return false;
            }
        }

        /// <summary>
        /// Deletes the file so that the next Init creates an empty database. In test mode the path
        /// is the in-memory name, which is no file, so nothing is deleted. Returns false when the
        /// delete throws, and Init does not look at the result.
        /// </summary>
        private bool ResetDatabaseFile(string dbFilepath)
        {
            try
            {
                if (!string.IsNullOrEmpty(dbFilepath) && File.Exists(dbFilepath))
                {
                    // remove the database file if exists.

                    File.Delete(dbFilepath);
                }

                return true;
            }
            catch (Exception ex)
            {
                var message = "ResetDatabaseFile failed " + ex.Message;

                Debug.WriteLine(message);
                this.LogError("Failed to delete dabaseFile " + ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Create table
        /// </summary>
        public bool CreateTables(IList<ITable> tables)
        {
            // All tables are created in one transaction. An exception, such as an unsupported
            // column type from AddColumns, skips Commit, so disposing the transaction rolls back
            // the tables made so far and the method returns false.
            try
            {
                lock (_connectionLock)
                {
                    using (var command = new SQLiteCommand())
                    {
                        command.Connection = Connection;

                        using (var transaction = Connection.BeginTransaction())
                        {
                            command.Transaction = transaction;
                            foreach (var table in tables)
                            {
                                command.CommandText = CreateTableString(table);

                                if (0 == command.ExecuteNonQuery())
                                {
                                    this.LogError("Failed to create table " + table.Name);
                                }
                            }

                            transaction.Commit();
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var message = "CreateTables failed " + ex.Message;

                this.LogError(message);
                return false;
            }
        }

        /// <summary>
        /// Example: table Foo with columns ID string and Name string, primary key ID and unique
        /// constraint Name gives "CREATE TABLE IF NOT EXISTS Foo(ID TEXT,Name TEXT, PRIMARY KEY
        /// (ID), UNIQUE(Name))". Because of IF NOT EXISTS, an existing table is left as it is even
        /// when its columns differ.
        /// </summary>
        public string CreateTableString(ITable table)
        {
            var query = new StringBuilder("CREATE TABLE IF NOT EXISTS ");

            query.Append(table.Name).Append("(");

            query.Append(AddColumns(table));

            var uniqueContraints = table.UniqueContraints;
            if (uniqueContraints != null && uniqueContraints.Count > 0)
            {
                query.Append(", ");
                query.Append(GetUniqueContrants(uniqueContraints));
            }

            query.Append(")");

            return query.ToString();
        }

        /// <summary>
        /// Adds only the columns whose names are not yet keys in table.Columns; the check uses the
        /// in-memory ITable, not the database. The new columns go in one transaction, and errors
        /// are logged rather than rethrown, so the caller gets no result.
        /// </summary>
        public void AddColumnsToTable(IList<Tuple<string, Type>> columns, ITable table)
        {
            try
            {
                lock (_connectionLock)
                {
                    using (var command = new SQLiteCommand())
                    {
                        command.Connection = Connection;
                        using (var transaction = Connection.BeginTransaction())
                        {
                            command.Transaction = transaction;
                            foreach (var column in columns)
                            {
                                // A name already in the map is logged and skipped, so repeating a
                                // column in the list does not stop the rest.
                                if (!table.Columns.Keys.Contains(column.Item1))
                                {
                                    var type = GetSqliteType(column.Item2);
                                    var stringBuilder = new StringBuilder("ALTER TABLE ");

                                    stringBuilder.Append(table.Name);
                                    stringBuilder.Append(" ADD COLUMN ");
                                    stringBuilder.Append(column.Item1);
                                    stringBuilder.Append(" ");
                                    stringBuilder.Append(type);
                                    stringBuilder.Append(";");

                                    command.CommandText = stringBuilder.ToString();

                                    if (0 == command.ExecuteNonQuery())
                                    {
                                        this.LogError("Failed to Add columns to table: " + table.Name);
                                    }
                                }
                                else
                                {
                                    this.LogInfo(string.Format("Skipped duplicate column: {0}", column));
                                }
                            }

                            transaction.Commit();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var message = "AddColumnsToTable to table:" + table.Name + " failed " + ex.Message;

                this.LogError(message);
            }
        }


        /// <summary>
        /// Separted into seperate method for testing
        /// </summary>
        public virtual string AddColumns(ITable table)
        {
            // Column order follows the dictionary's enumeration order. An unsupported type throws,
            // which makes CreateTables fail as a whole instead of sending a column with no type.
            var stringBuilder = new StringBuilder();

            for (int index = 0; index < table.Columns.Count; index++)
            {
                KeyValuePair<string, Type> column = table.Columns.ElementAt(index);
                stringBuilder.Append(column.Key);
                stringBuilder.Append(" ");
                var type = this.GetSqliteType(column.Value);
                if (type == null)
                {
                    throw new InvalidOperationException(string.Format("Type {0} is not supported", column.Value));
                }

                stringBuilder.Append(type);

                // The separator goes between entries only, so the last column has no trailing
                // comma before any PRIMARY KEY clause.
                if (index != table.Columns.Count - 1)
                {
                    stringBuilder.Append(",");
                }
            }

            // Several names make a composite key, for example ["A","B"] gives ", PRIMARY KEY (A,
            // B)".
            if (table.PrimaryKeyNames != null && table.PrimaryKeyNames.Count > 0)
            {
                stringBuilder.Append(", PRIMARY KEY (");
                stringBuilder.Append(string.Join(", ", table.PrimaryKeyNames));
                stringBuilder.Append(")");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Separted into seperate method for testing
        /// </summary>
        public virtual string GetUniqueContrants(List<string> uniqueContrants)
        {
            // CreateTableString checks for an empty list before calling, so this branch only
            // matters to other callers.
            if (uniqueContrants.Count == 0)
            {
                return string.Empty;
            }

            var query = new StringBuilder("UNIQUE(");

            query.Append(string.Join(",", uniqueContrants));

            query.Append(")");

            return query.ToString();
        }


        /// <summary>
        /// Maps int and long to INTEGER, string to TEXT, double to REAL and byte[] to BLOB. Any
        /// other type, such as bool or DateTime, returns null, which AddColumns turns into an
        /// exception.
        /// </summary>
        public string GetSqliteType(Type type)
        {
            if (type == typeof(int) || type == typeof(long))
            {
                return "INTEGER";
            }

            if (type == typeof(string))
            {
                return "TEXT";
            }

            if (type == typeof(double))
            {
                return "REAL";
            }

            if (type == typeof(byte[]))
            {
                return "BLOB";
            }

            return null;
        }

        /// <summary>
        /// Each result column's name selects its declared type from columnDictionary. A result
        /// column missing from the dictionary throws KeyNotFoundException, which GetValue turns
        /// into an empty list. SQL NULL values are skipped, so the property keeps whatever new T()
        /// set. Only the int, long, string and byte[] branches set a value; any other mapped type
        /// leaves the property unchanged.
        /// </summary>
        private void ParseValueFromColumn(T newValue, SQLiteDataReader reader, Dictionary<string, Type> columnDictionary)
        {
            for (int index = 0; index < reader.FieldCount; index++)
            {
                var name = reader.GetName(index);

                var type = columnDictionary[name];
                var value = reader.GetValue(index);

                if (value is null || value is DBNull)
                {
                    continue;
                }

                if (type == typeof(int))
                {
                    newValue.SetProperty(name, reader.GetInt32(index));
                }
                else if (type == typeof(long))
                {
                    newValue.SetProperty(name, reader.GetInt64(index));
                }
                else if (type == typeof(string))
                {
                    newValue.SetProperty(name, reader.GetString(index));
                }
                else if (type == typeof(byte[]))
                {
                    // A BLOB column is returned by GetValue as a byte array, so the object already
                    // read is reused rather than read a second time.
                    var valueStream = value as byte[];
                    newValue.SetProperty(name, valueStream);
                }
            }
        }

        private void MakeSQLCommand(StringBuilder queryBuilder, string tableName, SQLiteCommand sqliteCommand, SQLiteTransaction transaction, Dictionary<string, object> properties)
        {
            sqliteCommand.Connection = Connection;
            sqliteCommand.Transaction = transaction;

            queryBuilder.Append("INSERT OR REPLACE INTO ").Append(tableName);

            StringBuilder ColumnsBuilder = new StringBuilder();
            StringBuilder valueBuilder = new StringBuilder();

            for (int index = 0; index < properties.Count; index++)
            {
                var entry = properties.ElementAt(index);
                ColumnsBuilder.Append(entry.Key);
                valueBuilder.Append("@" + entry.Key);

                if (index != properties.Count - 1)
                {
                    ColumnsBuilder.Append(",");
                    valueBuilder.Append(",");
                }

                sqliteCommand.Parameters.AddWithValue("@" + entry.Key, entry.Value);
            }

            queryBuilder.Append("(").Append(ColumnsBuilder.ToString()).Append(")");
            queryBuilder.Append(" SELECT * FROM (SELECT ").Append(valueBuilder.ToString()).Append(") as temp");

            sqliteCommand.CommandText = queryBuilder.ToString();
            // The statement runs inside the caller's transaction, so it only becomes lasting when
            // the caller commits.
            sqliteCommand.ExecuteReader();
        }

        /// <summary>
        /// Execute a select query
        /// </summary>
        public List<T> GetValue(Dictionary<string, Type> columnDictionary, string stringQuery)
        {
            // The query text runs as given, and result columns are matched to types by name
            // through columnDictionary. Any error, including an unknown column, returns an empty
            // list, just as a query with no rows does.
            try
            {
                var result = new List<T>();
                lock (_connectionLock)
                {
                    using (SQLiteCommand command = new SQLiteCommand(stringQuery))
                    {
                        command.Connection = Connection;

                        SQLiteDataReader reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            var newValue = new T();

                            //Parse Columns into their types then set the values
                            this.ParseValueFromColumn(newValue, reader, columnDictionary);

                            result.Add(newValue);
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                var message = "GetValue failed " + ex.Message;

                this.LogError(message);
                return new List<T>();
            }
        }

        /// <summary>
        /// Execute a select query
        /// </summary>
        public List<T> GetValue(ITable table, string stringQuery)
        {
            // Same as the overload above, but the types come from the table's own column map, so
            // the query may only return columns that the table declares.
            try
            {
                var result = new List<T>();
                lock (_connectionLock)
                {
                    using (SQLiteCommand command = new SQLiteCommand(stringQuery))
                    {
                        command.Connection = Connection;
                        SQLiteDataReader reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            var newValue = new T();
                            //Parse Columns into their types then set the values
                            this.ParseValueFromColumn(newValue, reader, table.Columns);
                            result.Add(newValue);
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                var message = "GetValue failed " + ex.Message;

                this.LogError(message);
                return new List<T>();
            }
        }

        /// <summary>
        /// Execute query
        /// </summary>
        public object ExecuteScaler(string query)
        {
            // Unlike the other methods there is no try here, so errors reach the caller. The
            // result is the first column of the first row, or null when there are no rows.
            lock (_connectionLock)
            {
                using (var command = new SQLiteCommand())
                {
                    command.Connection = Connection;
                    command.CommandText = query;

                    return command.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Insert value into a table
        /// </summary>
        /// <returns>true/false for insert</returns>
        public bool InsertValue(string tableName, Dictionary<string, object> properties)
        {
            // Returns false after an error and rollback.
            lock (_connectionLock)
            {
                // A failure while building or running the insert rolls back the transaction, so
                // the row is never half written.
                using (var command = new SQLiteCommand())
                {
                    command.Connection = Connection;

                    using (var transaction = Connection.BeginTransaction())
                    {
                        StringBuilder query = new StringBuilder();
                        try
                        {
                            this.MakeSQLCommand(query, tableName, command, transaction, properties);

                            transaction.Commit();

                            return true;
                        }
                        catch (Exception ex)
                        {
                            var message = "tableName:" + tableName + ", InsertValue failed " + ex.Message;

                            transaction.Rollback();
                            this.LogError(message);
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Insert values into a table
        /// </summary>
        /// <returns>true/false for insert</returns>
        public bool InsertValues(string tableName, IEnumerable<IEntry> itemsToAdd)
        {
            // A null collection returns false at once. An empty one commits an empty transaction
            // and returns true.
            if (itemsToAdd == null)
            {
                return false;
            }

            lock (_connectionLock)
            {
                try
                {
                    // A closed or broken shared connection is reopened before the transaction
                    // starts, since BeginTransaction needs an open connection.
                    if (!IsValidConnection())
                    {
                        this.LogError("Invalid Connection to DB, retry");

                        if (!RetryDBConnection())
                        {
                            var message = String.Format("InsertValues failed tableName:{0}, due to valid connection state:{1}.", tableName, Connection.State);
                            Debug.WriteLine(message);
                            this.LogError("Retry Connection to DB failed");
                            return false;
                        }
                    }

                    // All items share one transaction: if any row fails, InsertObjectProperties
                    // rethrows, everything is rolled back and the method returns false.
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
                        catch (Exception ex)
                        {
                            var message = "tableName:" + tableName + ", Transaction failed. " + ex.Message;

                            transaction.Rollback();
                            this.LogError(message);
                        }

                        return false;
                    }
                }
                catch (Exception ex)
                {
                    var message = "InsertValues for tableName:" + tableName + ", failed " + ex.Message;

                    this.LogError(message);

                    return false;
                }
            }
        }

        /// <summary>
        /// A new command per row keeps each row's parameters apart. The error is logged here and
        /// then rethrown, so that InsertValues can roll back the whole batch.
        /// </summary>
        private void InsertObjectProperties(string tableName, SQLiteTransaction transaction, Dictionary<string, object> properties)
        {
            StringBuilder query = new StringBuilder();
            using (var command = new SQLiteCommand())
            {
                try
                {
                    this.MakeSQLCommand(query, tableName, command, transaction, properties);
                    return;
                }
                catch (Exception ex)
                {
                    var message = "InsertObjectProperties failed for tableName:" + tableName + ", with " + ex.Message;
                    this.LogError(message);
                    throw;
                }
            }
        }

        /// <summary>
        /// Open, Connecting, Executing and Fetching count as valid; only null, Closed and Broken do
        /// not. The lock can be taken again by the same thread, so callers that already hold it can
        /// call this.
        /// </summary>
        private bool IsValidConnection()
        {
            lock (_connectionLock)
            {
                if (Connection != null)
                {
                    this.LogInfo(string.Format("{0}", Connection.State));
                }
                else
                {
                    this.LogInfo("Connection is Null");
                }

                return null != Connection && System.Data.ConnectionState.Closed != Connection.State && System.Data.ConnectionState.Broken != Connection.State;
            }
        }

        /// <summary>
        /// Execute a non result query
        /// </summary>
        /// <returns>true iff the statement has execued successfully</returns>
        public bool ExecuteNonResultQuery(string query)
        {
            // Returns true only when at least one row changed, so a statement that runs but
            // changes nothing, such as DDL, also gives false.
            lock (_connectionLock)
            {
                try
                {
                    if (this.IsValidConnection())
                    {
                        using (SQLiteCommand command = new SQLiteCommand(query, Connection))
                        {
                            return command.ExecuteNonQuery() > 0;
                        }
                    }

                    this.LogError("Connection to DB Not Valid");
                }
                catch (Exception e)
                {
                    var message = "ExecuteNonResultQuery, query:" + query + ". Error:" + e.Message;
                    this.LogError(message);
                }

                return false;
            }
        }

        /// <summary>
        /// Delete from a row from a table
        /// </summary>
        public bool DeleteItems(string tableName, IEnumerable<IEntry> itemsToDelete)
        {
            // Each ID gets its own parameter, for example two items give "DELETE FROM T WHERE ID
            // in (@id0 ,@id1)". Returns true when at least one row was deleted. Errors are not
            // caught and reach the caller.
            lock (_connectionLock)
            {
                if (Connection == null)
                {
                    return false;
                }

                using (SQLiteCommand command = new SQLiteCommand(Connection))
                {
                    var query = new StringBuilder("DELETE FROM ");
                    query.Append(tableName);
                    query.Append(" WHERE ID in (");

                    int index = 0;
                    foreach (var item in itemsToDelete)
                    {
                        var parameterId = "@id" + index.ToString();
                        query.Append(parameterId);
                        command.Parameters.AddWithValue(parameterId, item.ID);

                        if (index != itemsToDelete.Count() - 1)
                        {
                            query.Append(" ,");
                        }
                        index++;
                    }
                    query.Append(")");

                    command.CommandText = query.ToString();

                    return command.ExecuteNonQuery() > 0;
                }
            }
        }

        /// <summary>
        /// Same statement as the overload above, but it binds the given ID strings directly instead
        /// of reading each item's ID.
        /// </summary>
        public bool DeleteItems(string tableName, List<string> itemIds)
        {
            lock (_connectionLock)
            {
                if (Connection == null)
                {
                    return false;
                }

                using (SQLiteCommand command = new SQLiteCommand(Connection))
                {
                    var query = new StringBuilder("DELETE FROM ");
                    query.Append(tableName);
                    query.Append(" WHERE ID in (");

                    int index = 0;
                    foreach (var itemId in itemIds)
                    {
                        var parameterId = "@id" + index.ToString();
                        query.Append(parameterId);
                        command.Parameters.AddWithValue(parameterId, itemId);

                        if (index != itemIds.Count - 1)
                        {
                            query.Append(" ,");
                        }
                        index++;
                    }
                    query.Append(")");

                    command.CommandText = query.ToString();

                    return command.ExecuteNonQuery() > 0;
                }
            }
        }

        /// <summary>
        /// Truncates a table
        /// </summary>
        public bool TruncateTable(ITable table)
        {
            // DELETE without a WHERE clause removes every row but keeps the table. An already
            // empty table changes no rows and so returns false.
            lock (_connectionLock)
            {
                if (Connection == null)
                {
                    this.LogInfo("TruncateTable(): Connection is null");
                    return false;
                }

                using (SQLiteCommand command = new SQLiteCommand(Connection))
                {
                    var query = new StringBuilder("DELETE FROM ");
                    query.Append(table.Name);

                    command.CommandText = query.ToString();

                    return command.ExecuteNonQuery() > 0;
                }
            }
        }

        /// <summary>
        /// Drops a table
        /// </summary>
        public bool DropTable(string tableName)
        {
            // Without IF EXISTS, dropping a table that does not exist throws, and the exception
            // reaches the caller.
            lock (_connectionLock)
            {
                if (Connection == null)
                {
                    this.LogInfo("DropTable(): Connection is null");
                    return false;
                }

                using (SQLiteCommand command = new SQLiteCommand(Connection))
                {
                    var query = new StringBuilder("DROP TABLE ");
                    query.Append(tableName);

                    command.CommandText = query.ToString();

                    // DROP TABLE reports zero changed rows, so success is reported once the
                    // statement runs without error.
                    command.ExecuteNonQuery();
                    return true;
                }
            }
        }

        /// <summary>
        /// Disposes and releases resources used by the repository.
        /// </summary>
        public void Dispose()
        {
            // Count changes and closing happen under the lock, so another instance cannot take a
            // share while the connection is being closed.
            lock (_connectionLock)
            {
                // Decrements only when this instance holds a share taken by a successful Init.
                var holds = _holdsConnection;
                _holdsConnection = false;
                // Example: with three holders the count goes 3, 2, 1, 0, and only the last Dispose
                // closes the connection.
                if (holds && 0 == --ConnectionCount)
                {
                    try
                    {
                        this.Dispose(true);
                        // Clearing the reference makes the next Init open a new connection instead
                        // of reusing the disposed one.
                        Connection = null;
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The static flag stops the shared connection from being disposed twice when more than one
        /// instance reaches this point.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                Connection?.Dispose();
            }

            _disposed = true;
        }

        /// <summary>
        /// Each attempt first releases this instance's share and then opens again writable. If
        /// other instances still hold a count, the old connection is kept and reused unless it is
        /// closed or broken.
        /// </summary>
        private bool RetryDBConnection()
        {
            this.LogInfo("Retry Connection to DB");

            // A failed Init leaves _holdsConnection false, so the Dispose in later rounds does not
            // lower the count again. A successful round leaves the count as it was before the
            // retry.
            for (int attemp = 0; attemp < MAX_OPEN_ATTEMPTS; attemp++)
            {
                Dispose();
                if (Connection != null && !IsValidConnection())
                {
                    // Other instances read the static property on each call, so after Init they
                    // use the replacement connection.
                    Connection.Dispose();
                    Connection = null;
                }
                if (Init(false))
                {
                    this.LogInfo("Connection Initalized successfully");
                    return true;
                }
            }

            return false;
        }
    }
}
