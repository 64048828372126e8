/*
 * Declares the GameName table: four string columns matching the keys Game.GetProperties produces,
 * keyed by ID, with no unique constraints; each property returns a new collection on every read.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Tables
{
    class GameNameTable : Core.Model.DataRepository.ITable
    {
        public string Name => "GameName";

        public List<string> UniqueContraints => new List<string>();

        public Dictionary<string, Type> Columns => new Dictionary<string, Type>()
        {
            {"ID", typeof(string) },
            {"Title", typeof(string)},
            {"AlternativeTitles", typeof(string)},
            {"Genre", typeof(string)},
        };

        public List<string> PrimaryKeyNames => new List<string>() { "ID" };
    }
}
