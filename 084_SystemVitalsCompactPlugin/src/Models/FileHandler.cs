/*
 * Keeps the plugin's settings as a JSON array of Config objects in one fixed file under the user's
 * local application data folder. The constructor computes the folder and file paths once, and
 * every method shares them. Reading retries until the file can be opened, replaces a missing or
 * empty file with defaults, then opens the file again and deserializes the whole array. Saving
 * first calls CreateDefaultFile so the folder and file exist, then overwrites the file with the
 * serialized list. CreateDefaultFile writes only when the file is absent, so it never replaces
 * existing settings.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace SystemVitalsCompactPlugin.Models
{
    public class FileHandler
    {
        /// <summary>
        /// Folder that holds the config file; CreateDefaultFile creates it on demand.
        /// </summary>
        public String _ShareCache_OverlayRootPath;
        public String _SystemVitalsConfigPath;
        public const string CONFIG_FILE = "Config.json";

        public FileHandler()
        {
            //ShareCache Publish
            _ShareCache_OverlayRootPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Publishers", "v10z8vjag6ke6", "Overlay", "Plugins", "SystemVitalsCompactPlugin");
            // Built from the root path, so the file always sits inside the folder that
            // CreateDefaultFile creates.
            _SystemVitalsConfigPath = Path.Combine(_ShareCache_OverlayRootPath, CONFIG_FILE);
        }

        /// <summary>
        /// Creates the folder if it is missing. If the file is absent, it creates the file and
        /// writes a one-entry list with every meter on and horizontal layout. An existing file is
        /// left untouched, which is why SaveConfigFile can call this before every write.
        /// </summary>
        private async Task CreateDefaultFile()
        {
            await Task.Delay(1);
            if (!Directory.Exists(_ShareCache_OverlayRootPath))
            {
                Directory.CreateDirectory(_ShareCache_OverlayRootPath);
            }

            if (!File.Exists(_SystemVitalsConfigPath))
            {
                // Close releases the handle from File.Create so the StreamWriter in SaveConfigFile
                // can open the same file.
                File.Create(_SystemVitalsConfigPath).Close();
                await Task.Delay(100);
                Config config = new Config
                {
                    CPU = true,
                    GPU = true,
                    RAM = true,
                    FPS = true,
                    NET_UP = true,
                    NET_DOWN = true,
                    VERTICAL_ORIENTATION = false,
                };
                // Wrapped in a list because the file holds a JSON array, the shape ReadConfigFile
                // deserializes.
                List<Config> configList = new List<Config>();
                configList.Add(config);

                await SaveConfigFile(_SystemVitalsConfigPath, configList);
            }
        }

        public async Task<List<Config>> ReadConfigFile()
        {
            // Reads from the fixed config path; the continuation does not resume on the caller's
            // captured context.
            return await ReadConfigFile(_SystemVitalsConfigPath).ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// A sharing or lock violation while opening the file is retried every 100 ms; any other
        /// error is passed to the caller.
        /// A missing or empty file is replaced by the default file before the final read.
        /// </summary>
        public async Task<List<Config>> ReadConfigFile(string path)
        {
            await Task.Delay(1);

            // check config file can be read
            bool readable = false;
            // The loop ends only after an existing file was read or a missing one was created;
            // sharing and lock violations go round again.
            while (!readable)
            {
                try
                {
                    if (File.Exists(path))
                    {
                        FileStream fs = File.OpenRead(path);
                        using (TextReader tr = new StreamReader(fs))
                        {
                            string json = tr.ReadToEnd();
                            fs.Close();
                            // A file that exists but has zero characters gets defaults, and
                            // readable still becomes true, so the second read below parses those
                            // defaults.
                            if (json.Equals(String.Empty))
                            {
                                // delete empty config file and generate default one
                                File.Delete(path);

                                await Task.Delay(50);
                                await CreateDefaultFile();
                                await Task.Delay(50);
                            }
                        }
                        readable = true;
                    }
                    else
                    {
                        // Missing file: create the default one, then fall through to the read
                        // below.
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
                // The file is opened a second time so the read sees whatever CreateDefaultFile
                // just wrote; this open sits outside the retry loop, so any IOException here
                // reaches the caller.
                FileStream fs = File.OpenRead(path);
                using (TextReader tr = new StreamReader(fs))
                {
                    string json = tr.ReadToEnd();
                    fs.Close();

                    // Fields absent from the JSON keep the initial values declared on Config.
                    return JsonConvert.DeserializeObject<List<Config>>(json);
                }
            }
            else
            {
                return new List<Config>();
            }
        }

        public async Task SaveConfigFile(List<Config> newConfig)
        {
            // Makes sure the folder exists before StreamWriter opens the path; a missing file
            // first gets defaults and is then overwritten.
            await CreateDefaultFile();
            await SaveConfigFile(_SystemVitalsConfigPath, newConfig);
        }

        public async Task SaveConfigFile(string path, List<Config> newConfig)
        {
            await Task.Delay(1);

            // append is false, so the previous content is truncated and fully replaced.
            StreamWriter sw = new StreamWriter(path, false);
            sw.Write(JsonConvert.SerializeObject(newConfig));
            sw.Close();

            await Task.Delay(100);
        }

        /// <summary>
        /// One entry of meter toggles; the field names are the JSON property names and match the
        /// ConfigID constants.
        /// </summary>
        public class Config
        {
            public bool CPU = true;
            public bool GPU = true;
            public bool RAM = true;
            public bool FPS = true;
            public bool NET_UP = true;
            public bool NET_DOWN = true;
            public bool VERTICAL_ORIENTATION = false;
        }
    }
}
