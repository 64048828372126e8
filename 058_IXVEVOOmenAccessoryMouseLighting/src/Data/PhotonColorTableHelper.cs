/*
 * Lazily loads two color lookup tables from JSON files embedded in the executing assembly and
 * keeps them in static fields for the rest of the process. On the first read, each property opens
 * its resource stream, reads it to a string and deserializes it into a list of record objects. It
 * then keys that list by theme or by level. Later reads return the same cached dictionary, so
 * edits made by a caller are seen by every other caller.
 */
#region Using directives

using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

#endregion

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV2.Data
{
    public class PhotonColorTableHelper
    {
        /// <summary>
        /// These must match the manifest resource names exactly; for an unknown name
        /// GetManifestResourceStream returns null, and the StreamReader constructor then throws.
        /// </summary>
        private const string staticThemesColorJSONFilePath = "IXVEVO.Omen.AccessoryMouseLightingModuleV2.JSON.DefaultColorThemes.json";
        private const string staticDPIColorJSONFilePath = "IXVEVO.Omen.AccessoryMouseLightingModuleV2.JSON.DefaultColorDPIlv.json";

        private static Dictionary<KbThemes, List<string>> _themeColorTable;
        private static Dictionary<int, string> _dpiColorTable;

        public static Dictionary<KbThemes, List<string>> ThemeColorTable
        {
            get
            {
                // A null field means the table has not been built yet; once it is set, it is never
                // reloaded.
                if (_themeColorTable == null)
                {
                    _themeColorTable = new Dictionary<KbThemes, List<string>>();
                    
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(staticThemesColorJSONFilePath))
                    {
                        string json = new StreamReader(stream).ReadToEnd();
                        var rawList = JsonConvert.DeserializeObject<List<KbThemeDefault>>(json);

                        // ToDictionary replaces the empty dictionary assigned above and throws on
                        // a repeated theme id, so the JSON must list each theme only once.
                        _themeColorTable = rawList.ToDictionary(x => x.ThemesId, x => x.Data);
                    }
                }
                return _themeColorTable;
            }
        }

        public static  Dictionary<int, string> DPIColorTable
        {
            get
            {
                if (_dpiColorTable == null)
                {
                    _dpiColorTable = new Dictionary<int, string>();
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(staticDPIColorJSONFilePath))
                    {
                        string json = new StreamReader(stream).ReadToEnd();
                        var rawList = JsonConvert.DeserializeObject<List<DPIlvDefault>>(json);

                        foreach (var dpi in rawList)
                        {
                            // Add throws on a repeated level, and by then the earlier entries are
                            // already in the cached field.
                            _dpiColorTable.Add(dpi.DPIlv, dpi.Data);
                        }
                    }
                }

                return _dpiColorTable;
            }
        }
    }
}
