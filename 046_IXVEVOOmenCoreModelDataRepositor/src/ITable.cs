using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Model.DataRepository
{
    public interface ITable
    {
        //Name of the table
        string Name { get;}

        //List of columns that are primary keys in the table
        List<string> PrimaryKeyNames { get; }

        //Dictionary of string and type columns
        Dictionary<string, Type> Columns { get; }

        /// <summary>
        /// Column names that must be unique. CacheTable leaves this empty.
        /// </summary>
        List<string> UniqueContraints { get; }
    }
}
