using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace OMENOverlay.Utilities
{
    /// <summary>
    /// Reads and writes the overlay's settings (Config.json) and the widgets' states
    /// (WidgetState.json) in LocalApplicationData\Publishers\v10z8vjag6ke6\Overlay, the folder and
    /// file the background OverlayBg (041) reads to decide whether a locked widget needs the overlay.
    /// A missing, empty or unreadable file gives an empty list; for the settings, a copy of the
    /// built-in defaults (DefaultValues), which the overlay's first start draws with.
    /// </summary>
    public class FileHandler
    {
        public const string CONFIG_FILE = "Config.json";
        public const string WIDGET_STATE_FILE = "WidgetState.json";

        public string _ShareCache_SelectorRootPath;
        public string _ConfigPath;
        public string _WidgetStatePath;

        public FileHandler()
        {
            _ShareCache_SelectorRootPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Publishers",
                "v10z8vjag6ke6",
                "Overlay");
            _ConfigPath = Path.Combine(_ShareCache_SelectorRootPath, CONFIG_FILE);
            _WidgetStatePath = Path.Combine(_ShareCache_SelectorRootPath, WIDGET_STATE_FILE);
        }

        public async Task<List<Config>> ReadConfigFile()
        {
            List<Config> list = await ReadList<Config>(_ConfigPath).ConfigureAwait(false);
            return list.Count > 0 ? list : JsonConvert.DeserializeObject<List<Config>>(JsonConvert.SerializeObject(DefaultValues._defaultConfig));
        }

        public async Task<List<WidgetState>> ReadWidgetStateFile()
        {
            return await ReadList<WidgetState>(_WidgetStatePath).ConfigureAwait(false);
        }

        /// <summary>The file holds a one-element list, as ReadConfigFile returns it.</summary>
        public async Task SaveConfigFile(Config config)
        {
            await Task.Delay(1);
            SaveConfigFile_sync(config);
        }

        public void SaveConfigFile_sync(Config config)
        {
            Write(_ConfigPath, new List<Config> { config });
        }

        public async Task SaveWidgetStateFile(List<WidgetState> widgetStates)
        {
            await Task.Delay(1);
            Write(_WidgetStatePath, widgetStates);
        }

        private async Task<List<T>> ReadList<T>(string path)
        {
            await Task.Delay(1);
            try
            {
                if (File.Exists(path))
                {
                    List<T> list = JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(path));
                    if (list != null)
                    {
                        return list;
                    }
                }
            }
            catch { }

            return new List<T>();
        }

        private void Write<T>(string path, List<T> list)
        {
            Directory.CreateDirectory(_ShareCache_SelectorRootPath);
            File.WriteAllText(path, JsonConvert.SerializeObject(list));
        }

        /// <summary>
        /// Overlay settings: hotkey index (0-3), auto hide, transparencies in percent (0-100), text
        /// colour (palette index, -1 for a custom colour, and its RGB) and the selector position.
        /// </summary>
        public class Config
        {
            public int Hotkey;
            public bool AutoHideEnabled;
            public int AutoHideTime;
            public int BackgroundTransparency;
            public int TextTransparency;
            public int TextColorIndex;
            public int TextColor_R;
            public int TextColor_G;
            public int TextColor_B;
            public double PositionX;
            public double PositionY;
        }

        /// <summary>
        /// State of one widget, the same fields OverlayBg (041) reads.
        /// </summary>
        public class WidgetState
        {
            public String ID;
            public Double PositionX;
            public Double PositionY;
            public bool Launched;
            public bool Locked;
        }
    }
}
