using IXVEVO.Omen.Core.Model.DataRepository;
using System;
using System.Collections.Generic;

namespace NotificationCommonLib.Repository.Tables
{
    /// <summary>
    /// One row per app launch; the id is the launch time in seconds.
    /// </summary>
    internal class OmenLaunchTimeStampTable : ITable
    {
        public string Name => "OmenLaunchTimeStamp";

        public List<string> UniqueContraints => new List<string>();

        public Dictionary<string, Type> Columns => new Dictionary<string, Type>
        {
            { "ID", typeof(string) },
            { "AppLaunchTS", typeof(long) }
        };

        public List<string> PrimaryKeyNames => new List<string>() { "ID" };
    }
}
