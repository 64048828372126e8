using IXVEVO.Omen.Core.Model.DataRepository;
using System;
using System.Collections.Generic;

namespace ImageGalleryCommonLib.Repository.Tables
{
    /// <summary>
    /// Represents the SearchHistory table for storing search history.
    /// </summary>
    internal class SearchHistoryTable : ITable
    {
        /// <summary>
        /// Gets the name of the SearchHistory table.
        /// </summary>
        public string Name => "SearchHistory";

        /// <summary>
        /// Gets the list of unique constraints.
        /// </summary>
        public List<string> UniqueContraints => new List<string>() { };

        /// <summary>
        /// Gets a dictionary containing column names and their data types.
        /// </summary>
        public Dictionary<string, Type> Columns => new Dictionary<string, Type>()
        {
            { "ID", typeof(string) },
            { "SearchHistoryValue", typeof(string) },
        };

        /// <summary>
        /// Gets a list containing the primary key names.
        /// </summary>
        public List<string> PrimaryKeyNames => new List<string>() { "ID" };
    }
}
