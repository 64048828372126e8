/*
 * Declares the TagInfo table with string columns ID and TagKey and no unique constraints.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Tables
{
    public class TagInfoTable : Core.Model.DataRepository.ITable
    {
        public string Name => "TagInfo";

        public List<string> UniqueContraints => new List<string>();

        public Dictionary<string, Type> Columns => new Dictionary<string, Type>()
        {
            {"ID", typeof(string) },
            {"TagKey", typeof(string)},
        };

        /// <summary>
        /// Composite key: one ID may carry many TagKey values, but each ID and TagKey pair appears
        /// only once.
        /// </summary>
        public List<string> PrimaryKeyNames => new List<string>() { "ID", "TagKey" };

    }
}
