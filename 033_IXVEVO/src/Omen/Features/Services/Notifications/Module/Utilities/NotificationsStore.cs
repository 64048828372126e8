/*
 * Persists the notification list as JSON text in the file at PathToNotifications, through the
 * injected IFileSystem. Reading gives an empty collection when the file is absent, or when reading
 * or parsing throws, after logging the exception. Assigning a collection serializes it and hands
 * the text to WriteToFile.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.IO.Abstractions;

namespace IXVEVO.Omen.Features.Services.Notifications.Module.Utilities
{
    public class NotificationsStore : OCCCommonStore
    {
        private readonly IFileSystem _fileSystem;

        public NotificationsStore(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public StringCollection Notifications
        {
            get
            {
                try
                {
                    if (!_fileSystem.File.Exists(PathToNotifications))
                    {
                        return new StringCollection();
                    }
                    // A file whose whole content is the JSON literal null deserializes to null
                    // rather than to an empty collection.
                    return JsonConvert.DeserializeObject<StringCollection>(_fileSystem.File.ReadAllText(PathToNotifications));
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                    return new StringCollection();
                }
            }
            set
            {
                // The setter ignores the bool that SaveNotifications returns; assigning null
                // writes the text null.
                SaveNotifications(JsonConvert.SerializeObject(value));
            }
        }

        internal bool SaveNotifications(string data)
        {
            return WriteToFile(PathToNotifications, data, _fileSystem);
        }
    }
}
