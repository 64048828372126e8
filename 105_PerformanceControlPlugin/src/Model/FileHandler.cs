/*
 * Keeps the plugin's settings as a JSON list of name and checked pairs in a file under the user's
 * local application data folder. The constructor fixes the folder and file paths that the
 * parameterless overloads use. Reading first makes sure a usable file exists, then deserializes
 * the whole file. When the file is missing or empty, reading writes a default list whose single
 * entry turns the temperature setting on. Saving serializes the full list and replaces the file's
 * contents.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace PerformanceControlPlugin.Model
{
    public class FileHandler
    {
        public string _ShareCache_OverlayRootPath;
        public string _PluginConfigPath;

        public const string CONFIG_FILE = "Config.json";
        const string SHOWTEMPERATURE = "SHOWTEMPERATURE";

        public FileHandler()
        {
            //Overlay基底路徑の建立
            _ShareCache_OverlayRootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Publishers\v10z8vjag6ke6\Overlay\Plugins\PerformanceControlPlugin");
            _PluginConfigPath = Path.Combine(_ShareCache_OverlayRootPath, CONFIG_FILE);
        }

        /// <summary>
        /// Creates the folder and file only when they are absent, and writes the default list only
        /// into a file it has just created; an existing file, even an empty one, is left as it is.
        /// </summary>
        private async Task CreateDefaultFile()
        {
            await Task.Delay(1);
            if (!Directory.Exists(_ShareCache_OverlayRootPath))
            {
                Directory.CreateDirectory(_ShareCache_OverlayRootPath);
            }
            if (!File.Exists(_PluginConfigPath))
            {
                // Close releases the handle at once so the StreamWriter in SaveConfigFile can open
                // the same file.
                File.Create(_PluginConfigPath).Close();
                await Task.Delay(100);
                {
                    Config newConfig = new Config()
                    {
                        Name = SHOWTEMPERATURE,
                        Checked = true
                    };
                    List<Config> configs = new List<Config>();
                    configs.Add(newConfig);
                    await SaveConfigFile(_PluginConfigPath, configs);
                }
            }
        }

        public async Task<List<Config>> ReadConfigFile()
        {
            return await ReadConfigFile(_PluginConfigPath).ConfigureAwait(false);
        }
        
        public async Task<List<Config>> ReadConfigFile(string path)
        {
            await Task.Delay(1);
            
            bool readable = false;

            // The loop ends only after a pass completes without throwing. A sharing or lock
            // violation, such as the file being held open elsewhere, retries every 100 ms; any
            // other error is passed to the caller.
            while(!readable)
            {
                try
                {
                    if (File.Exists(path))
                    {
                        FileStream fs = File.OpenRead(path);
                        using (TextReader tr = new StreamReader(fs))
                        {
                            string cf = tr.ReadToEnd();
                            // The stream is closed before the possible delete below, which would
                            // fail on a file still held open.
                            fs.Close();
                            // An empty file is deleted first because CreateDefaultFile would
                            // otherwise skip it, leaving nothing to deserialize.
                            if (cf.Equals(string.Empty))
                            {
                                File.Delete(path);
                                await Task.Delay(50);
                                await CreateDefaultFile();
                                await Task.Delay(50);
                            }
                        }
                        readable = true;
                        continue;
                    }
                    else
                    {
                        await CreateDefaultFile();
                        readable = true;
                        await Task.Delay(10);
                    }
                }
                catch (IOException ex) when ((ex.HResult & 0xFFFF) == 32 || (ex.HResult & 0xFFFF) == 33)
                {
                    await Task.Delay(100);
                }
            }

            if (readable)
            {
                // The file is opened again so the text deserialized is what is on disk after any
                // default was written; for example, [{"Name":"SHOWTEMPERATURE","Checked":true}]
                // yields a one-item list.
                FileStream fs = File.OpenRead(path);
                using (TextReader tr = new StreamReader(fs))
                {
                    string cf = tr.ReadToEnd();
                    fs.Close();
                    return JsonConvert.DeserializeObject<List<Config>>(cf);
                }
            }
            else
            {
                return new List<Config>();
            }
        }
        public async Task SaveConfigFile(List<Config> newConfig)
        {
            // Makes sure the folder exists before writing; if the file was missing, the default
            // list is written first and then replaced by newConfig.
            await CreateDefaultFile();
            await SaveConfigFile(_PluginConfigPath, newConfig);
        }
        public async Task SaveConfigFile(string path, List<Config> newConfig)
        {
            await Task.Delay(1);
            // The false argument truncates rather than appends, so the file holds only this one
            // serialized list.
            StreamWriter sw = new StreamWriter(path, false);
            sw.Write(JsonConvert.SerializeObject(newConfig));
            sw.Close();
            await Task.Delay(100);
        }
        /// <summary>
        /// One named on/off setting; Newtonsoft.Json serializes its public fields under their own
        /// names.
        /// </summary>
        public class Config
        {
            public string Name; public bool Checked;
        }
    }
}
