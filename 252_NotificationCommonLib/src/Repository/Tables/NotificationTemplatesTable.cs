using IXVEVO.Omen.Core.Model.DataRepository;
using System;
using System.Collections.Generic;

namespace NotificationCommonLib.Repository.Tables
{
    /// <summary>
    /// Message templates, one row per template id; DefaultActions holds the actions as JSON.
    /// </summary>
    internal class NotificationTemplatesTable : ITable
    {
        public string Name => "NotificationTemplates";

        public List<string> UniqueContraints => new List<string>();

        public Dictionary<string, Type> Columns => new Dictionary<string, Type>
        {
            { "ID", typeof(string) },
            { "Category", typeof(string) },
            { "SubCategory", typeof(string) },
            { "Title", typeof(string) },
            { "Description", typeof(string) },
            { "DefaultActions", typeof(string) }
        };

        public List<string> PrimaryKeyNames => new List<string>() { "ID" };
    }
}
