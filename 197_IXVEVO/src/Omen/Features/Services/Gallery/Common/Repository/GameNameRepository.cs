using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Tables;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository
{
    /// <summary>
    /// Lookup table of game titles that feeds search suggestions. It is opened read-only and holds
    /// a single table.
    /// </summary>
    public class GameNameRepository : DatabaseRepository<Game>, IGameNameRepository
    {
        private readonly ITable _table;

        public GameNameRepository()
            : base(true) // Read only
        {
            _table = new GameNameTable();
            // The table has to be registered before any of the query methods below can use
            // _table.Name.
            CreateTables(new List<ITable>() { _table });
        }

        /// <summary>
        /// Get the count of game names available
        /// </summary>
        /// <returns></returns>
        public virtual int GetGameNamePredictionCollectionCount()
        {
            // COUNT(ID) counts only rows whose ID is not null. An empty table gives 0.
            return Convert.ToInt32(ExecuteScaler($"SELECT COUNT(ID) from {_table.Name}"));
        }
        /// <summary>
        /// Attach the game to the DB (only for new game name insertion)
        /// </summary>
        /// <param name="gameName"></param>
        /// <returns></returns>
        public bool AddGameNameList(Game gameName)
        {
            return InsertValues(_table.Name, new List<Game>() { gameName });
        }

        public bool AddGameNameLists(List<Game> gameNameList)
        {
            return InsertValues(_table.Name, gameNameList);
        }

        /// <summary>
        /// Retrieve game names available in the DB
        /// </summary>
        /// <returns>Return a list of game names</returns>
        public virtual List<Game> GetAllGameTitles(string str)
        {
            string querySelect = $"SELECT * from {_table.Name}";
            string safeStr = EscapeSqlValue(str);
            // This is a substring match on either column, so "ace" finds "Space" as well as any
            // alternative title containing it. Quotes are doubled before the value is placed
            // inside the literal.
            string queryWhreClause = $" WHERE Title like '%{safeStr}%' or AlternativeTitles like '%{safeStr}%'";
            return GetValue(_table, querySelect + queryWhreClause);
        }
        /// <summary>
        /// Retrieve game names available in the DB
        /// </summary>
        /// <returns>Return a list of game names</returns>
        public List<Game> GetAllGameNameTitle(string str)
        {
            return GetAllGameTitles(str);
        }

        /// <summary>
        /// Retrieve game names available in the DB
        /// </summary>
        /// <returns>Return a list of game names</returns>
        public List<Game> GetAllGameNames()
        {
            string querySelect = $"SELECT * from {_table.Name}";
            return GetValue(_table, querySelect);
        }

        /// <summary>
        /// Doubling single quotes keeps the value inside a SQL string literal, so O'Neil becomes
        /// O''Neil. A null value passes through as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value?.Replace("'", "''");
        }

    }
}
