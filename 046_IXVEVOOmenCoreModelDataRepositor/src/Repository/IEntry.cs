/*
 * Each row exposes an ID, returns its values as a name-to-value dictionary, and accepts named
 * values through typed SetProperty overloads.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Model.DataRepository.Repository
{
    public interface IEntry
    {
        string ID { get; set; }
        void SetProperty(string propertyName, int value);

        void SetProperty(string propertyName, long value);

        void SetProperty(string propertyName, string value);

        void SetProperty(string propertyName, byte[] value);

        Dictionary<string, object> GetProperties();
    }
}
