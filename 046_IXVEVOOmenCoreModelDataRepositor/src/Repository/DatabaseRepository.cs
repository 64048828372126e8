/*
 * Forwards every IDatabaseRepository call unchanged to one backend chosen once in the constructor.
 * That backend is the SQLCipher-based repository when the SQLite migration feature toggle is on,
 * and the plain SQLite one otherwise. The wrapper keeps no state of its own besides that backend.
 * Return values, logging and exception behavior therefore all come from the chosen backend, and
 * Dispose is passed straight through to it.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using FileMode = System.IO.FileMode;
using Path = System.IO.Path;

namespace IXVEVO.Omen.Core.Model.DataRepository.Repository
{
    /// <summary>
    /// This class will make all database calls to get and save data to the database
    /// </summary>
    public  class DatabaseRepository<T> : IDatabaseRepository<T>
        where T : IEntry, new()
    {
        #region private functions
        /// <summary>
        /// Set once in the constructor and never replaced, so a later change to the feature toggle
        /// does not switch an existing instance to the other backend.
        /// </summary>
        private IDatabaseRepository<T> _proxy;
        #endregion

        #region public functions
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="readOnly"></param>
        public DatabaseRepository(bool readOnly = true, bool testMode = false)
        {
            // A missing FeatureToggle instance counts as the feature being off. The backend is
            // constructed here, so the SQLCipher backend's migration and connection opening both
            // happen during this constructor.
            if (FeatureToggle.Instance != null && FeatureToggle.Instance.ShouldEnableSQLiteMigrationFeature())
            {
                _proxy = new DatabaseRepositorySQLCipher<T>(readOnly, testMode);
            }
            else
            {
                _proxy = new DatabaseRepositorySQLite<T>(readOnly, testMode);
            }
        }

        /// <summary>
        /// This function will create the tables based on the table schema defined in the schemaProvider
        /// </summary>
        /// <returns></returns>
        public bool CreateTables(IList<ITable> tables)
        {
            return _proxy.CreateTables(tables);
        }

        public string CreateTableString(ITable table)
        {
            return _proxy.CreateTableString(table);
        }

        /// <summary>
        /// Virtual, but this implementation only forwards. An override changes only what outside
        /// callers of this wrapper get; the SQLCipher backend's CreateTableString calls its own
        /// AddColumns, not this one.
        /// </summary>
        public virtual string AddColumns(ITable table)
        {
            return _proxy.AddColumns(table);
        }

        /// <summary>
        /// This function will create the columns based on the type of columns
        /// </summary>
        /// <returns></returns>
        public void AddColumnsToTable(IList<Tuple<string, Type>> columns, ITable table)
        {
            _proxy.AddColumnsToTable(columns, table);
        }

        public  List<T> GetValue(Dictionary<string, Type> columnDictionary, string stringQuery)
        {
            return _proxy.GetValue(columnDictionary, stringQuery);
        }

        public List<T> GetValue(ITable table, string stringQuery)
        {
            return _proxy.GetValue(table, stringQuery);
        }

        public virtual string GetUniqueContrants(List<string> uniqueContrants)
        {
            return _proxy.GetUniqueContrants(uniqueContrants);
        }

        public  object ExecuteScaler(string query)
        {
            return _proxy.ExecuteScaler(query);
        }

        public bool InsertValue(string tableName, Dictionary<string, object> properties)
        {
            return _proxy.InsertValue(tableName, properties);
        }

        public bool InsertValues(string tableName, IEnumerable<IEntry> itemsToAdd)
        {
            return _proxy.InsertValues(tableName, itemsToAdd);
        }

        public bool ExecuteNonResultQuery(string query)
        {
            return _proxy.ExecuteNonResultQuery(query);
        }

        public bool DeleteItems(string tableName, IEnumerable<IEntry> itemsToDelete)
        {
            return _proxy.DeleteItems(tableName, itemsToDelete);
        }

        public bool DeleteItems(string tableName, List<string> itemIds)
        {
            return _proxy.DeleteItems(tableName, itemIds);
        }

        public bool TruncateTable(ITable table)
        {
            return _proxy.TruncateTable(table);
        }

        public bool DropTable(string tableName)
        {
            return _proxy.DropTable(tableName);
        }

        public void Dispose()
        {
            _proxy.Dispose();
        }
        #endregion
    }
}
