/*
 * Stores the plugin's settings as a JSON list of Config entries in a folder under the user's local
 * application data. Reading creates the folder and a default file if the file is missing, and
 * rebuilds an empty file the same way. It then deserializes the whole file. Saving first makes
 * sure the default file exists, then overwrites it with the given list. All members share the two
 * path fields set by the constructor.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace FanMonitorPlugin.Models
{
    public class FileHandler
    {
        public string _ShareCache_OverlayRootPath = String.Empty;
        public string _FanMonitorPluginConfigPath = String.Empty;

        public FileHandler() 
        {
            //%LOCALAPPDATA%\Publishers\v10z8vjag6ke6\Overlay\Plugins\FanMonitorPlugin
            _ShareCache_OverlayRootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Publishers", "v10z8vjag6ke6", "Overlay", "Plugins", "FanMonitorPlugin");
            // The config path is Config.json inside the root folder.
            _FanMonitorPluginConfigPath = Path.Combine(_ShareCache_OverlayRootPath, CONFIG_FILE);
        }

        /// <summary>
        /// FanIndex holds either a fan number as text, such as "0", or the SHOWTEMPERATURE marker.
        /// Checked is the on/off flag for that entry.
        /// </summary>
        public class Config
        {
            public string FanIndex = "0";
            public bool Checked = true;
        }

        public const string CONFIG_FILE = "Config.json";

        private const string SHOWTEMPERATURE = "SHOWTEMPERATURE";
        /// <summary>
        /// Does nothing to an existing file. Otherwise it writes two checked entries: fan "0" and
        /// SHOWTEMPERATURE.
        /// </summary>
        private async Task CreateDefaultFile()
        {
            await Task.Delay(1);
            if (!Directory.Exists(_ShareCache_OverlayRootPath))
            {
                Directory.CreateDirectory(_ShareCache_OverlayRootPath);
            }
            if (!File.Exists(_FanMonitorPluginConfigPath))
            {
                // File.Create returns an open stream, so it is closed at once to free the file for
                // the writer in SaveConfigFile.
                File.Create(_FanMonitorPluginConfigPath).Close();
                await Task.Delay(100);
                Config Fan1Config = new Config()
                {
                    FanIndex = "0",
                    Checked = true,
                };
                Config ShowTemperatureConfig = new Config()
                {
                    FanIndex = SHOWTEMPERATURE,
                    Checked = true,
                };
                List<Config> newConfigLst = new List<Config>();
                newConfigLst.Add(Fan1Config);
                newConfigLst.Add(ShowTemperatureConfig);
                await SaveConfigFile(_FanMonitorPluginConfigPath, newConfigLst);
            }
        }

        public async Task<List<Config>> ReadConfigFile()
        {
            return await ReadConfigFile(_FanMonitorPluginConfigPath).ConfigureAwait(false);
        }

        /// <summary>
        /// Missing or empty files are always rebuilt at the handler's own config path, whatever
        /// path is passed in.
        /// </summary>
        public async Task<List<Config>> ReadConfigFile(string path)
        {
            await Task.Delay(1);
            bool readable = false;
            // A sharing or lock violation inside is retried every 100 ms; any other error is
            // passed to the caller.
            while (readable == false)
            {
                try
                {
                    if (File.Exists(path))
                    {
                        FileStream fs = File.OpenRead(path);
                        using (TextReader reader = new StreamReader(fs))
                        {
                            string fileContent = reader.ReadToEnd();
                            fs.Close();
                            // A file that exists but holds no text is deleted and recreated with
                            // defaults, so it is never deserialized empty.
                            if (fileContent.Equals(String.Empty))
                            {
                                File.Delete(path);
                                await Task.Delay(50);
                                await CreateDefaultFile();
                                await Task.Delay(50);
                            }
                        }
                        readable = true;
                        // With readable set, this continue ends the loop.
                        continue;
                    }
                    else
                    {
                        await CreateDefaultFile();
                        readable = true;
                    }
                    await Task.Delay(10);
                }
                catch (IOException ex) when ((ex.HResult & 0xFFFF) == 32 || (ex.HResult & 0xFFFF) == 33)
                {
                    await Task.Delay(100);
                }
            }
            if (readable == true)
            {
                // The file is read again because its content may have been replaced with defaults
                // inside the loop.
                FileStream fs = File.OpenRead(path);
                using (TextReader reader = new StreamReader(fs))
                {
                    string fileContent = reader.ReadToEnd();
                    fs.Close();
                    return JsonConvert.DeserializeObject<List<Config>>(fileContent);
                }
            }
            else
            {
                return new List<Config>();
            }
        }

        /// <summary>
        /// If the file is missing, the defaults are written first and then overwritten by the given
        /// list.
        /// </summary>
        public async Task SaveConfigFile(List<Config> newConfig)
        {
            await CreateDefaultFile();
            await SaveConfigFile(_FanMonitorPluginConfigPath, newConfig);
        }

        public async Task SaveConfigFile(string path, List<Config> newConfig)
        {
            await Task.Delay(1);
            // Passing false for append replaces the whole file rather than adding to it.
            StreamWriter writer = new StreamWriter(path, false);
            writer.Write(JsonConvert.SerializeObject(newConfig));
            writer.Close();
            await Task.Delay(100);
        }
    }
}
