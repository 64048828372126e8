/*
 * Schema for a Games table keyed only by ID. Most column names come from App properties through
 * nameof, so renaming such a property renames its column, while InstallDate and ImageUrl are
 * written as plain text.
 */
namespace IXVEVO.Omen.GamesCommonLib.Repository;

using Core.Common.Extensions;
using GameList;
using Core.Model.DataRepository;
using System;
using System.Collections.Generic;

public class GamesTable : ITable
{
    public string Name => "Games";

    /// <summary>
    /// Null here rather than the empty list GameTimeTable returns.
    /// </summary>
    public List<string> UniqueContraints => null;

    /// <summary>
    /// Flags such as IsLauncherFavorite and IsUserAdded are stored as int columns, and the date and
    /// usage values as long.
    /// </summary>
    public Dictionary<string, Type> Columns => new Dictionary<string, Type>
    {
        { nameof(App.ID), typeof(string) },
        { nameof(App.FriendlyName), typeof(string) },
        { nameof(App.LastUsedDate), typeof(long) },
        { nameof(App.NodeType), typeof(int) },
        { "InstallDate", typeof(long) },
        { nameof(App.AppType), typeof(string) },
        { nameof(App.IsLauncherFavorite), typeof(int) },
        { nameof(App.IsUserAdded), typeof(int) },
        { "ImageUrl", typeof(string) },
        { nameof(App.LaunchString), typeof(string) },
        { nameof(App.FullIconPath), typeof(string) },
        { nameof(App.AppInstallPath), typeof(string) },
        { nameof(App.AppPlatformId), typeof(string) },
        { nameof(App.AppPlatform), typeof(string) },
        { nameof(App.WorkingDir), typeof(string) },
        { nameof(App.LastModifiedDate), typeof(long) },
        { nameof(App.TotalUsageLast24Hrs), typeof(long) },
        { nameof(App.TotalUsageLast7Days), typeof(long) },
        { nameof(App.ProcessNameToTrack), typeof(string) },
    };

    /// <summary>
    /// ID alone is the key, so each App ID maps to one row.
    /// </summary>
    public List<string> PrimaryKeyNames => new List<string>() { nameof(App.ID) };
}
