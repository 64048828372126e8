/*
 * Loads predefined color tables from JSON files embedded in the executing assembly and keeps them
 * in static fields, so each table is read and deserialized with Newtonsoft.Json only on its first
 * request. GetAJsonStreamFromCommonDataStructure hands out a raw resource stream by manifest name,
 * and LightingAniColorSpeedHelper uses it to load its own table.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure
{
    using IXVEVO.Omen.Core.Api.DXGI;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Windows.Media;

    public class CommonDataStructureHelper
    {
        private static List<SolidColorBrush> _systemVitalsGradient1ColorTable;
        private static List<SolidColorBrush> _systemVitalsGradient2ColorTable;

        /// <summary>
        /// Takes the full manifest name, meaning namespace, folder and file name joined by dots.
        /// GetManifestResourceStream returns null when no resource has that name. The caller owns
        /// the stream and must dispose it, as ThemeColorTable does with a using block.
        /// </summary>
        public static Stream GetAJsonStreamFromCommonDataStructure(string name)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
        }

        /// <summary>
        /// Get Gradient System Vitals Predefined Color Map
        /// </summary>
        public static List<SolidColorBrush> SystemVitalsGradient1ColorTable
        {
            get
            {
                // Only the first get reads the resource. Later gets return the same list instance,
                // so a caller that edits the list changes it for every other caller.
                if (_systemVitalsGradient1ColorTable == null)
                {
                    _systemVitalsGradient1ColorTable = new List<SolidColorBrush>();

                    using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream($"IXVEVO.Omen.Core.Model.DataStructure.JSON.Gradient1.json"))
                    {
                        string jsonString = new StreamReader(s).ReadToEnd();
                        // This replaces the empty list assigned above. If the JSON text is the
                        // literal null, the field ends up null and the next get loads the file
                        // again.
                        _systemVitalsGradient1ColorTable = JsonConvert.DeserializeObject<List<SolidColorBrush>>(jsonString);
                    }
                }

                return _systemVitalsGradient1ColorTable;
            }
        }

        /// <summary>
        /// Get Gradient2 System Vitals Predefined Color Map
        /// </summary>
        public static List<SolidColorBrush> SystemVitalsGradient2ColorTable
        {
            get
            {
                // Follows the same lazy load as the first table, reading the Gradient2 resource.
                if (_systemVitalsGradient2ColorTable == null)
                {
                    _systemVitalsGradient2ColorTable = new List<SolidColorBrush>();

                    using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream($"IXVEVO.Omen.Core.Model.DataStructure.JSON.Gradient2.json"))
                    {
                        string jsonString = new StreamReader(s).ReadToEnd();
                        _systemVitalsGradient2ColorTable = JsonConvert.DeserializeObject<List<SolidColorBrush>>(jsonString);
                    }
                }

                return _systemVitalsGradient2ColorTable;
            }
        }
    }
}
