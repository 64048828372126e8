/*
 * Persists notifications as a JSON array of strings in a file, and each string is itself a
 * serialized notification. Every read goes back to the file, so each access returns a new
 * collection. Changes therefore persist only when the collection is assigned back through the
 * setter.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.IO;

namespace IXVEVO.Omen.ReleaseNotesModule
{
    public class ReleaseNotesStore : OCCCommonStore
    {
        /// <summary>
        /// Property to read and write Omen context notifications to json file. 
        /// </summary>
        public StringCollection Notifications
        {
            get
            {
                try
                {
                    // A missing file means nothing has been saved yet, so an empty collection is
                    // returned instead of an error.
                    if (!File.Exists(PathToNotifications))
                    {
                        return new StringCollection();
                    }

                    var serializedNotifications = File.ReadAllText(PathToNotifications);
                    return JsonConvert.DeserializeObject<StringCollection>(serializedNotifications);
                }
                catch (Exception exception)
                {
                    this.LogError("ReleaseNotesStore: Notifications [" + exception.Message + "]", "Notifications");
                    return new StringCollection();
                }
            }
            // Overwrites the whole file with the given collection rather than appending to it.
            set
            {
                var serializedFeedback = JsonConvert.SerializeObject(value);
                this.SaveNotifications(serializedFeedback);
            }
        }

        internal bool SaveNotifications(string data)
        {
            return WriteToFile(PathToNotifications, data);
        }
    }
}
