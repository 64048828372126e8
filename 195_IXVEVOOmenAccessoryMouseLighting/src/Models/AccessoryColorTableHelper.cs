/*
 * Builds two lookup tables from JSON files embedded in the executing assembly, one from keyboard
 * theme to a list of color strings and one from DPI level to a color string. Each public property
 * loads its table the first time it is read and then returns the cached dictionary on every later
 * read. To load a table, the property opens the manifest resource stream, reads the whole text and
 * deserializes it into a list of the nested record types. It then turns that list into a
 * dictionary. The two nested classes only describe the JSON shape, and their JsonProperty names
 * set the keys the files must use.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace IXVEVO.Omen.AccessoryMouseLightingModule.Models
{
    public class AccessoryColorTableHelper
    {
        /// <summary>
        /// JSON record for one theme: KbThemesId maps onto the theme enum and Data holds that
        /// theme's color strings.
        /// </summary>
        public class KbThemeDefault
        {
            [JsonProperty("KbThemesId")]
            public KeyboardLightingConsts.KbThemes ThemesId { get; set; }

            [JsonProperty("Data")]
            public List<string> Data { get; set; }
        }

        /// <summary>
        /// JSON record for one DPI level: DPIlv is the integer key and Data is its single color
        /// string.
        /// </summary>
        public class DPIlvDefault
        {
            [JsonProperty("DPIlv")]
            public int DPIlv { get; set; }

            [JsonProperty("Data")]
            public string Data { get; set; }
        }

        /// <summary>
        /// Manifest resource name, so the JSON must be embedded under this exact dotted path; if it
        /// is not, GetManifestResourceStream returns null and the StreamReader constructor throws.
        /// </summary>
        private const string staticThemesColorJSONFilePath = "IXVEVO.Omen.AccessoryMouseLightingModule.JSON.DefaultColorThemes.json";

        private const string staticDPIColorJSONFilePath = "IXVEVO.Omen.AccessoryMouseLightingModule.JSON.DefaultColorDPIlv.json";

        private static Dictionary<KeyboardLightingConsts.KbThemes, List<string>> _themeColorTable;

        /// <summary>
        /// This table is loaded from JSON file.
        /// </summary>
        public static Dictionary<KeyboardLightingConsts.KbThemes, List<string>> ThemeColorTable
        {
            get
            {
                // The null check makes the load happen once per process; after that the cached
                // dictionary is returned as is.
                if (_themeColorTable == null)
                {
                    // This empty table is replaced further down. If deserialization throws, the
                    // field keeps this empty dictionary, so later reads return it empty instead of
                    // trying the load again.
                    _themeColorTable = new Dictionary<KeyboardLightingConsts.KbThemes, List<string>>();

                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(staticThemesColorJSONFilePath))
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        string jsonString = reader.ReadToEnd();

                        // ToDictionary throws on a repeated KbThemesId, so each theme may appear
                        // only once in the JSON file.
                        _themeColorTable = JsonConvert.DeserializeObject<List<KbThemeDefault>>(jsonString).ToDictionary(x => x.ThemesId, x => x.Data);
                    }
                }

                return _themeColorTable;
            }
        }

        private static Dictionary<int, string> _dpiColorTable;

        /// <summary>
        /// This table is loaded from JSON file.
        /// </summary>
        public static Dictionary<int, string> DPIColorTable
        {
            get
            {
                if (_dpiColorTable == null)
                {
                    // Unlike the theme table, entries are added one at a time into this same
                    // instance, so a failure partway through leaves a partial table cached.
                    _dpiColorTable = new Dictionary<int, string>();

                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(staticDPIColorJSONFilePath))
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        string jsonString = reader.ReadToEnd();

                        var dictionary = JsonConvert.DeserializeObject<List<DPIlvDefault>>(jsonString);
                        foreach (DPIlvDefault lv in dictionary)
                        {
                            // Dictionary.Add throws on a duplicate key, so each DPIlv value must
                            // be unique in the file.
                            _dpiColorTable.Add(lv.DPIlv, lv.Data);
                        }
                    }
                }

                return _dpiColorTable;
            }
        }
    }
}
