/*
 * Reads ServerTimeSettings from a JSON file under the local application data folder. It falls back
 * to a 10-second wait when the file is missing, cannot be opened, is empty, or deserializes to
 * null. A static lock serializes reads across all instances. Each instance creates its own
 * CustomJsonObjectSerializer.
 */
using System;
using System.IO;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public class SettingsDataProvider
    {
        static object _objLock = new object();
        private readonly string filePath = "\\Packages\\AD2F1837.OMENCommandCenter_v10z8vjag6ke6\\LocalState\\Data\\ServerTimeSettings.json";
        private readonly int defaultWaitTimeInSeconds = 10;
        private readonly ICustomJsonObjectSerializer customJsonObjectSerializer;
        public SettingsDataProvider()
        {
            customJsonObjectSerializer = new CustomJsonObjectSerializer();
        }
        public ServerTimeSettings ReadFileFromLocalAppData()
        {
            lock (_objLock)
            {
                ServerTimeSettings serverTimeSettings = null;
                // The relative path starts with a backslash, so it is appended as a plain string.
                // Path.Combine would treat that rooted part as the whole path.
                var localAppDataFilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + filePath;

                // IsFileLocked is checked last, so it runs only for a file that exists.
                if (File.Exists(localAppDataFilePath) && Path.GetExtension(localAppDataFilePath) == ".json" && !IsFileLocked(localAppDataFilePath))
                {
                    var settingsFileContent = File.ReadAllText(localAppDataFilePath);

                    if (!string.IsNullOrEmpty(settingsFileContent))
                    {
                        // A deserialization exception is not caught here and reaches the caller.
                        serverTimeSettings = (ServerTimeSettings)customJsonObjectSerializer.Deserialize(typeof(ServerTimeSettings), settingsFileContent);
                    }

                }

                if (serverTimeSettings == null)
                {
                    serverTimeSettings = new ServerTimeSettings();
                    serverTimeSettings.WaitTimeInSeconds = defaultWaitTimeInSeconds;
                }
                return serverTimeSettings;
            }
          
        }

        private bool IsFileLocked(string filename)
        {
            try
            {
                // The file is opened for reading and closed at once to test access. An
                // IOException, such as a sharing violation, counts as locked. Other exceptions,
                // such as access denied, are rethrown.
                using (FileStream inputStream = File.Open(filename, FileMode.Open, FileAccess.Read))
                {
                    inputStream.Close();
                }
                return false;
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
