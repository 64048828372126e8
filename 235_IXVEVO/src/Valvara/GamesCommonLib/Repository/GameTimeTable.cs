/*
 * Schema for the GameTime table: ID and TimeStamp form a composite primary key, so a game has at
 * most one row per timestamp, and Duration is an int. Each getter builds a fresh collection.
 */
namespace IXVEVO.Omen.GamesCommonLib.Repository;

using System;
using System.Collections.Generic;
using Core.Model.DataRepository;

internal class GameTimeTable : ITable
{
    public string Name => "GameTime";

    public List<string> PrimaryKeyNames => new List<string>() { "ID", "TimeStamp" };

    public Dictionary<string, Type> Columns => new Dictionary<string, Type>()
    {
        { "ID", typeof(string) },
        { "TimeStamp", typeof(long) },
        { "Duration", typeof(int) },
    };

    public List<string> UniqueContraints => new List<string>();
}
