/*
 * Lazily loads two color tables from JSON resources embedded in the running assembly and keeps
 * them in static fields: theme id to a list of color strings, and DPI level to one color string.
 * Each table is parsed on the first read of its property. Every later read returns that same
 * dictionary instance, so a caller that changes it changes what all other callers see.
 */
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Data;
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.Data
{
    public class ColorTableHelper
    {
        private const string staticThemesColorJSONFilePath = "IXVEVO.Omen.AccessoryMouseLightingModuleV3.JSON.DefaultColorThemes.json";
        private const string staticDPIColorJSONFilePath = "IXVEVO.Omen.AccessoryMouseLightingModuleV3.JSON.DefaultColorDPIlv.json";
        private static Dictionary<KbThemes, List<string>> _themeColorTable = null;
        private static Dictionary<int, string> _dpiColorTable = null;

        public static Dictionary<KbThemes, List<string>> ThemeColorTable
        {
            get
            {
                // A null field means the resource has not been read yet; once set, the JSON is
                // never parsed again.
                if (_themeColorTable is null)
                {
                    _themeColorTable = new Dictionary<KbThemes, List<string>>();
                    // The resource is found by its manifest name in the assembly that contains
                    // this code.
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(staticThemesColorJSONFilePath))
                    using (StreamReader reading = new StreamReader(stream))
                    {
                        string json = reading.ReadToEnd();
                        // This replaces the empty dictionary set above; ToDictionary throws if two
                        // entries share a ThemesId, and each theme's Data list becomes its value.
                        _themeColorTable = JsonConvert.DeserializeObject<List<KbThemeDefault>>(json).ToDictionary(x => x.ThemesId, x => x.Data);
                    }
                }

                return _themeColorTable;
            }
        }

        public static Dictionary<int, string> DPIColorTable
        {
            get
            {
                if (_dpiColorTable is null)
                {
                    // It is created before parsing because the loop below fills it one entry at a
                    // time.
                    _dpiColorTable = new Dictionary<int, string>();
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(staticDPIColorJSONFilePath))
                    using (StreamReader reading = new StreamReader(stream))
                    {
                        string json = reading.ReadToEnd();
                        foreach (DPIlvDefault data in JsonConvert.DeserializeObject<List<DPIlvDefault>>(json))
                        {
                            // Add throws on a repeated DPI level, so the resource must list each
                            // level only once.
                            _dpiColorTable.Add(data.DPIlv, data.Data);
                        }
                    }
                }

                return _dpiColorTable;
            }
        }
    }
}
