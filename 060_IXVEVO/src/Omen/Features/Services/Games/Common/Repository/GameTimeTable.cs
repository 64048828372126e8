/*
 * Defines the GameTime table: one row per game per timestamp, recording a duration. ID and
 * TimeStamp together form the primary key, and there are no unique constraints.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Features.Services.Games.Common.GameTime;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.Features.Services.Games.Common.Repository
{
    class GameTimeTable : ITable
    {
        public string Name => "GameTime";

        public List<string> PrimaryKeyNames => new List<string>() { "ID", "TimeStamp" };

        /// <summary>
        /// Each access builds a new dictionary, so changing the returned one does not change the
        /// table definition.
        /// </summary>
        public Dictionary<string, Type> Columns => new Dictionary<string, Type>()
        {
            { "ID", typeof(string) },
            { "TimeStamp", typeof(long) },
            { "Duration", typeof(int) },
        };

        public List<string> UniqueContraints => new List<string>();
    }
}
