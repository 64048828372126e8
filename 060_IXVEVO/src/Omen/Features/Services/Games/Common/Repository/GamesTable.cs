/*
 * Defines the Games table: one row per app ID holding its name, type, dates, launch and icon
 * details, and usage totals. Flags and NodeType are stored as integers and dates as longs.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataRepository;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.Features.Services.Games.Common.Repository
{
    public class GamesTable : ITable
    {
        public string Name => "Games";

        /// <summary>
        /// Null here, whereas GameTimeTable returns an empty list; whatever reads this property
        /// receives null for this table.
        /// </summary>
        public List<string> UniqueContraints => null;

        public Dictionary<string, Type> Columns => new Dictionary<string, Type>()
        {
            { "ID", typeof(string) },
            { "FriendlyName", typeof(string) },
            { "LastUsedDate", typeof(long) },
            { "NodeType", typeof(int) },
            { "InstallDate", typeof(long) },
            { "AppType", typeof(string) },
            { "IsLauncherFavorite", typeof(int) },
            { "IsUserAdded", typeof(int) },
            { "ImageUrl", typeof(string) },
            { "LaunchString", typeof(string) },
            { "FullIconPath", typeof(string) },
            { "AppInstallPath", typeof(string) },
            { "AppPlatformId", typeof(string) },
            { "AppPlatform", typeof(string) },
            { "WorkingDir", typeof(string) },
            { "LastModifiedDate", typeof(long) },
            { "TotalUsageLast24Hrs", typeof(long) },
            { "TotalUsageLast7Days", typeof(long) },
            { "ProcessNameToTrack", typeof(string) }
        };

        /// <summary>
        /// ID alone is the key, so each app ID has at most one row.
        /// </summary>
        public List<string> PrimaryKeyNames => new List<string>() { "ID" };
        
    }
}
