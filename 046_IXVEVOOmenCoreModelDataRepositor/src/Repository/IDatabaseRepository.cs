/*
 * Declares the SQL-table repository contract that DbCache and RepositoryExtensions build on. It
 * covers table creation from ITable descriptions, inserts from property dictionaries or IEntry
 * items, queries returning T rows, and raw statements.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Model.DataRepository.Repository
{
    public interface IDatabaseRepository<T> : IDisposable
    {
        bool CreateTables(IList<ITable> tables);

        string AddColumns(ITable table);
        string CreateTableString(ITable table);
        void AddColumnsToTable(IList<Tuple<string, Type>> columns, ITable table);

        bool InsertValue(string tableName, Dictionary<string, object> properties);

        List<T> GetValue(ITable table, string stringQuery);

        bool InsertValues(string tableName, IEnumerable<IEntry> itemsToAdd);

        bool DeleteItems(string tableName, IEnumerable<IEntry> itemsToDelete);

        bool DeleteItems(string tableName, List<string> itemIds);

        /// <summary>
        /// Callers pass a complete SQL statement here, such as the DELETE and UPDATE text that
        /// RepositoryExtensions builds.
        /// </summary>
        bool ExecuteNonResultQuery(string id);

        List<T> GetValue(Dictionary<string, Type> columnDictionary, string stringQuery);
        string GetUniqueContrants(List<string> uniqueContrants);
        object ExecuteScaler(string query);

        bool TruncateTable(ITable table);

        bool DropTable(string tableName);
    }
}
