using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataRepository;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles.ProfileDatabase
{
    /// <summary>
    /// One row per entry ID. IsValueDeleted is added later by the schema upgrade.
    /// </summary>
    class ProfilesTable : ITable
    {
        public string Name => "Profiles";

        public List<string> PrimaryKeyNames => new List<string>() { "ID" };

        public Dictionary<string, Type> Columns => new Dictionary<string, Type>()
        {
            { "ID", typeof(string) },
            { "Timestamp", typeof(long) },
            { "IsDeleted", typeof(int) },
        };

        public List<string> UniqueContraints => new List<string>();
    }
}
