/*
 * Holds one game's play duration for one day bucket. It exposes its values to the repository as a
 * name-to-value map and sets them back through overloads typed by value.
 */
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using System.Collections.Generic;

namespace IXVEVO.Omen.GamesCommonLib.GameTime
{
    public class GameTimeEntry : IEntry
    {
        public string ID { get; set; }
        public long TimeStamp { get; set; }
        public int Duration { get; set; }

        #region IEntry
        public Dictionary<string, object> GetProperties()
        {
            return new Dictionary<string, object>
            {
                { "ID", ID },
                { "TimeStamp", TimeStamp },
                { "Duration", Duration }
            };
        }

        /// <summary>
        /// Names are matched case-sensitively. An unknown name, or a known name passed to the wrong
        /// overload (such as "Duration" with a long value), is silently ignored.
        /// </summary>
        public void SetProperty(string propertyName, int value)
        {
            switch (propertyName)
            {
                case "Duration":
                    Duration = value;
                    break;
            }
        }

        public void SetProperty(string propertyName, long value)
        {
            switch (propertyName)
            {
                case "TimeStamp":
                    TimeStamp = value;
                    break;
            }
        }

        public void SetProperty(string propertyName, string value)
        {
            switch (propertyName)
            {
                case "ID":
                    ID = value;
                    break;
            }
        }

        /// <summary>
        /// No field of this entry holds a byte array, so values of this type are ignored.
        /// </summary>
        public void SetProperty(string propertyName, byte[] value)
        {
        }
        #endregion
    }
}
