/*
 * Holds one game time record as a property bag, so a repository can read it through GetProperties
 * and refill it by name through the typed SetProperty overloads.
 */
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTime
{
    public class GameTimeEntry : IEntry
    {
        public string ID { get; set; }
        public long TimeStamp { get; set; }
        public int Duration { get; set; }

        public Dictionary<string, object> GetProperties()
        {
            return new Dictionary<string, object>
            {
                { nameof(ID), ID },
                { nameof(TimeStamp), TimeStamp },
                { nameof(Duration), Duration }
            };
        }

        /// <summary>
        /// Each overload sets only the property of its own type and ignores any other name, so a
        /// mismatched name or type leaves the entry unchanged.
        /// </summary>
        public void SetProperty(string propertyName, int value)
        {
            if (propertyName == nameof(Duration))
            {
                Duration = value;
            }
        }

        public void SetProperty(string propertyName, long value)
        {
            if (propertyName == nameof(TimeStamp))
            {
                TimeStamp = value;
            }
        }

        public void SetProperty(string propertyName, string value)
        {
            if (propertyName == nameof(ID))
            {
                ID = value;
            }
        }

        /// <summary>
        /// No property holds bytes, so this overload does nothing.
        /// </summary>
        public void SetProperty(string propertyName, byte[] value)
        {
        }
    }
}
