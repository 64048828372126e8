using IXVEVO.Omen.Core.Model.DataRepository;
using System;
using System.Collections.Generic;

namespace NotificationCommonLib.Repository.Tables
{
    /// <summary>
    /// Schema with one row per category, because Category is the primary key.
    /// </summary>
    internal class NotificationSettingesTable : ITable
    {
        public string Name => "NotificationSettings";

        public List<string> UniqueContraints => new List<string>();

        /// <summary>
        /// EnableNotification is stored as an int, not a bool.
        /// </summary>
        public Dictionary<string, Type> Columns => new Dictionary<string, Type>
        {
            { "Category", typeof(string) },
            { "EnableNotification", typeof(int) },
            { "AlertStyle", typeof(string) }
        };

        public List<string> PrimaryKeyNames => new List<string>() { "Category" };
    }
}
