/*
 * Declares the SearchHistory table: a string ID as primary key and a string SearchHistoryValue
 * column, with no unique constraints; each property returns a new collection on every read.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Tables
{
    class SearchHistoryTable : Core.Model.DataRepository.ITable
    {
        public string Name => "SearchHistory";
        public List<string> UniqueContraints => new List<string>();

        public Dictionary<string, Type> Columns => new Dictionary<string, Type>()
        {
            {"ID", typeof(string) },
            {"SearchHistoryValue", typeof(string)}
        };

        public List<string> PrimaryKeyNames => new List<string>() { "ID" };
    }
}
