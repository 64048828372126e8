/*
 * Loads the keyboard theme colors and two gradient color lists from JSON resources embedded in
 * this assembly, and turns each color string into a SolidColorBrush with KBAdvColorConverter. Each
 * of the three static properties builds its table on its first read and caches it in a static
 * field, so the resource is read and parsed once. Later reads return that same instance. Theme
 * entries are read through the nested KbThemeDefault shape, and the gradient files are plain JSON
 * arrays of color strings.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Models;
using Newtonsoft.Json;

namespace IXVEVO.Omen.TracerLightingModule.Models
{
    public class ColorTableHelper
    {
        // Embedded Resource 

        private const string staticThemesColorJSONFilePath = "IXVEVO.Omen.TracerLightingModule.JSON.DefaultColorThemes.json";

        /// <summary>
        /// Color theme table
        /// </summary>
        private static Dictionary<KeyboardLightingConsts.KbThemes, List<SolidColorBrush>> _themeColorTable;

        /// <summary>
        /// Gradient table 1
        /// </summary>
        private static List<SolidColorBrush> _gradient1ColorTable;

        /// <summary>
        /// Gradient table 2
        /// </summary>
        private static List<SolidColorBrush> _gradient2ColorTable;

        /// <summary>
        /// Get color in color theme table
        /// </summary>
        public static Dictionary<KeyboardLightingConsts.KbThemes, List<SolidColorBrush>> ThemeColorTable
        {
            get
            {
                if (_themeColorTable == null)
                {
                    // Table initialization
                    _themeColorTable = new Dictionary<KeyboardLightingConsts.KbThemes, List<SolidColorBrush>>();
                    // The resource name is the assembly's default namespace plus folder and file
                    // name, so moving or renaming the JSON file changes the name this lookup
                    // needs.
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(staticThemesColorJSONFilePath))
                    {
                        // The JSON is expected to be an array of objects, each carrying a theme id
                        // and its list of color strings.
                        var allData = JsonConvert.DeserializeObject<List<KbThemeDefault>>(new StreamReader(stream).ReadToEnd());
                        foreach (var tempData in allData)
                        {
                            List<SolidColorBrush> tempDatas = new List<SolidColorBrush>();
                            // Brush order follows the order of the strings in the JSON, so an
                            // index into a theme's list matches a position in its Data array.
                            foreach (string keyData in tempData.Data)
                            {
                                // The as-cast stores null for any converted value that is not a
                                // SolidColorBrush, so that entry is null rather than an exception.
                                tempDatas.Add(KBAdvColorConverter.conv.ConvertFromString(keyData) as SolidColorBrush);
                            }
                            // Dictionary.Add throws if two JSON entries share the same KbThemesId,
                            // so each theme may appear only once in the file.
                            _themeColorTable.Add(tempData.ThemesId, tempDatas);
                        }
                    }

                }

                return _themeColorTable;
            }
        }

        /// <summary>
        /// Get color in Gradient 1
        /// </summary>
        public static List<SolidColorBrush> Gradient1ColorTable
        {
            get
            {
                if (_gradient1ColorTable == null)
                {
                    _gradient1ColorTable = new List<SolidColorBrush>();
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(staticGradient1JSONFilePath))
                    {
                        // Gradient files are a flat JSON array of color strings, not theme
                        // objects.
                        var allData = JsonConvert.DeserializeObject<List<string>>(new StreamReader(stream).ReadToEnd());
                        foreach (string tempData in allData)
                        {
                            _gradient1ColorTable.Add(KBAdvColorConverter.conv.ConvertFromString(tempData) as SolidColorBrush);
                        }
                    }
                }

                return _gradient1ColorTable;
            }
        }
        private const string staticGradient1JSONFilePath = "IXVEVO.Omen.TracerLightingModule.JSON.Gradient1.json";


        /// <summary>
        /// JSON shape of one theme entry: the property names are bound to the "KbThemesId" and
        /// "Data" keys of the resource file.
        /// </summary>
        public class KbThemeDefault
        {
            [JsonProperty("KbThemesId")]
            public KeyboardLightingConsts.KbThemes ThemesId { get; set; }
            [JsonProperty("Data")]
            public List<string> Data { get; set; }
        }


        /// <summary>
        /// Get color in Gradient 2
        /// </summary>
        public static List<SolidColorBrush> Gradient2ColorTable
        {
            get
            {
                if (_gradient2ColorTable == null)
                {
                    _gradient2ColorTable = new List<SolidColorBrush>();
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(staticGradient2JSONFilePath))
                    {
                        // Same load as Gradient1ColorTable, but from the second gradient resource.
                        var allData = JsonConvert.DeserializeObject<List<string>>(new StreamReader(stream).ReadToEnd());
                        foreach (string tempData in allData)
                        {
                            _gradient2ColorTable.Add(KBAdvColorConverter.conv.ConvertFromString(tempData) as SolidColorBrush);
                        }
                    }
                }

                return _gradient2ColorTable;
            }
        }
        private const string staticGradient2JSONFilePath = "IXVEVO.Omen.TracerLightingModule.JSON.Gradient2.json";
    }
}
