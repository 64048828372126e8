/*
 * Holds one cache row as an ID string plus a byte payload and converts it to and from the
 * name-to-value form the repository uses. GetProperties feeds inserts, and the SetProperty
 * overloads accept values by property name.
 */
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using System.Collections.Generic;


namespace IXVEVO.Omen.Core.Model.DataRepository.Cache
{
    public class CacheItem : IEntry
    {
        public string ID { get; set; }
        public byte[] Data { get; set; }

        public Dictionary<string, object> GetProperties()
        {
            return new Dictionary<string, object>
            {
                {nameof(ID), ID},
                {nameof(Data), Data}
            };
        }

        /// <summary>
        /// The int and long overloads ignore every call, because this row has only a string and a
        /// byte-array property.
        /// </summary>
        public void SetProperty(string propertyName, int value)
        {
        }

        public void SetProperty(string propertyNaem, long value)
        {
        }

        public void SetProperty(string propertyName, string value)
        {
            if (propertyName == nameof(ID))
            {
                ID = value;
            }
        }

        public void SetProperty(string propertyName, byte[] value)
        {
            if (propertyName == nameof(Data))
            {
                Data = value;
            }
        }

    }
}
