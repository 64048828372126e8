/*
 * Stores game records in a database table and searches them by title. The constructor creates the
 * table, the add methods insert one or many records, and both search methods match a substring
 * against Title and AlternativeTitles.
 */
using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.ImageGalleryCommonLib.Models;
using IXVEVO.Omen.ImageGalleryCommonLib.Repository.Interfaces;
using IXVEVO.Omen.ImageGalleryCommonLib.Repository.Tables;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Repository
{
    public class GameNameRepository : DatabaseRepository<Game>, IGameNameRepository
    {
        private readonly ITable _table;

        public GameNameRepository() : base(true, false)
        {
            _table = new GameNameTable();
            // The table is created here, before any query or insert names _table.Name.
            CreateTables(new List<ITable> { _table });
        }

        public virtual int GetGameNamePredictionCollectionCount()
        {
            return Convert.ToInt32(ExecuteScaler($"SELECT COUNT(ID) from {_table.Name}"));
        }

        public bool AddGameNameList(Game gameName)
        {
            return InsertValues(_table.Name, new List<Game>() { gameName });
        }

        public bool AddGameNameLists(List<Game> gameNameList)
        {
            return InsertValues(_table.Name, gameNameList);
        }

        public virtual List<Game> GetAllGameTitles(string str)
        {
            // A null search becomes empty, so the pattern is '%%' and matches any row with a
            // non-null Title or AlternativeTitles. Each single quote is doubled, so O'Brien stays
            // inside the SQL literal as O''Brien.
            var escaped = (str ?? string.Empty).Replace("'", "''");
            return GetValue(_table, $"SELECT * from {_table.Name} WHERE Title like '%" + escaped + "%' or AlternativeTitles like '%" + escaped + "%'");
        }

        public List<Game> GetAllGameNameTitle(string str)
        {
            // Delegates to the virtual GetAllGameTitles, so an override of that method also
            // changes this one.
            return GetAllGameTitles(str);
        }
    }
}
