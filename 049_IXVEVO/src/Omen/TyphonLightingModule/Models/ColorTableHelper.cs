/*
 * Lazily builds two static lists of solid color brushes, one per gradient, from JSON arrays of
 * color strings embedded in the assembly. On its first read, each property opens its own manifest
 * resource, deserializes the array, converts every string through the shared color converter and
 * caches the result in its static field. The two tables are independent, so reading one never
 * loads the other.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.Converter;

namespace IXVEVO.Omen.TyphonLightingModule.Models
{
    /// <summary>
    /// Helper class to container of gradient1 and gradient2 color tables.
    /// </summary>
    public class ColorTableHelper
    {
        /// <summary>
        /// Json file name for gradient1 color table.
        /// </summary>
        private const string staticGradient1JSONFilePath = "IXVEVO.Omen.TyphonLightingModule.JSON.Gradient1.json";

        /// <summary>
        /// Json file name for gradient2 color table.
        /// </summary>
        private const string staticGradient2JSONFilePath = "IXVEVO.Omen.TyphonLightingModule.JSON.Gradient2.json";

        /// <summary>
        /// Gradient1 color table.
        /// </summary>
        private static List<SolidColorBrush> _gradient1ColorTable;

        /// <summary>
        /// Gradient2 color table.
        /// </summary>
        private static List<SolidColorBrush> _gradient2ColorTable;

        /// <summary>
        /// Get Gradient1 color table.
        /// </summary>
        public static List<SolidColorBrush> Gradient1ColorTable
        {
            get
            {
                // Only the first read loads and parses the resource. Later reads return the same
                // cached list, so any change a caller makes to it is seen by every later caller.
                if (_gradient1ColorTable == null)
                {
                    _gradient1ColorTable = new List<SolidColorBrush>();

                    // The lookup uses the full manifest resource name, so the constant must match
                    // the embedded file's name exactly.
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(staticGradient1JSONFilePath))
                    {
                        List<string> gradient1HexTable = JsonConvert.DeserializeObject<List<string>>(new StreamReader(stream).ReadToEnd());

                        foreach (string hex in gradient1HexTable)
                        {
                            // Brushes are added in the order of the JSON array, so an index into
                            // the table is the position of that color in the file.
                            _gradient1ColorTable.Add((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(hex));
                        }
                    }
                }
                return _gradient1ColorTable;
            }
        }

        /// <summary>
        /// Get Gradient2 color table.
        /// </summary>
        public static List<SolidColorBrush> Gradient2ColorTable
        {
            get
            {
                if (_gradient2ColorTable == null)
                {
                    _gradient2ColorTable = new List<SolidColorBrush>();

                    // This is the same load as Gradient1ColorTable, but it reads the Gradient2
                    // resource into its own cache.
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(staticGradient2JSONFilePath))
                    {
                        List<string> gradient2HexTable = JsonConvert.DeserializeObject<List<string>>(new StreamReader(stream).ReadToEnd());
                        
                        foreach (string hex in gradient2HexTable)
                        {
                            _gradient2ColorTable.Add((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(hex));
                        }
                    }
                }
                return _gradient2ColorTable;
            }
        }
    }
}
