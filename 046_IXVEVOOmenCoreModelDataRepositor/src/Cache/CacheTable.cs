/*
 * Describes the Cache table with two columns named after CacheItem's properties and no primary key
 * or unique constraint; each getter returns a fresh collection.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Model.DataRepository.Cache
{
    public class CacheTable : ITable
    {
        public string Name => "Cache";

        public Dictionary<string, Type> Columns => new()
        {
                {nameof(CacheItem.ID), typeof(string)},
                {nameof(CacheItem.Data), typeof(byte[])}
        };

        public List<string> PrimaryKeyNames => new();

        public List<string> UniqueContraints => new();
    }
}
