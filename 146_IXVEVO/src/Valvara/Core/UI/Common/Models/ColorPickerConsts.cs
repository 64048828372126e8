/*
 * Supplies two colour lists read lazily from JSON resources embedded in this assembly, plus two
 * enums of colour-picker button actions. Each list is parsed on first access, and its static field
 * then serves it to every later call.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class ColorPickerConsts
    {
        #region field
        /// <summary>
        /// These must match the embedded resource names exactly; otherwise
        /// GetManifestResourceStream returns null and the getter throws.
        /// </summary>
        private const string colorListJSONFilePath = "IXVEVO.Omen.Core.UI.Common.JSON.ChassisColorPickerData.json";
        private const string colorPicker2019DataJsonPath = "IXVEVO.Omen.Core.UI.Common.JSON.2019BasicColorPickerData.json";
        private static List<string> _colorList;
        public static List<string> ColorList
        {
            get
            {
                // A null field means the list has not been loaded yet; once it is deserialized,
                // later calls return the same list object.
                if (_colorList == null)
                {
                    using (var colorListJSONFile = Assembly.GetExecutingAssembly()
                                       .GetManifestResourceStream(colorListJSONFilePath))
                    {
                        _colorList = JsonConvert.DeserializeObject<List<string>>(new StreamReader(colorListJSONFile).ReadToEnd());
                    }
                }

                return _colorList;
            }
        }

        private static List<string> _colorList2019;
        
        public static List<string> ColorList2019
        {
            get
            {
                if (_colorList2019 == null)
                {
                    using (var colorListJSONFile = Assembly.GetExecutingAssembly()
                        .GetManifestResourceStream(colorPicker2019DataJsonPath))
                    {
                        _colorList2019 = JsonConvert.DeserializeObject<List<string>>(new StreamReader(colorListJSONFile).ReadToEnd());
                    }
                }

                return _colorList2019;
            }
        }

        #endregion

        /// <summary>
        /// Button actions for the colour-picker dialogs, as plain enum values.
        /// </summary>
        public enum ButtonActions
        {
            Apply,
            ApplyAll,
            Cancel
        }
        public enum FourZoneButtonActions
        {
            Restore,
            Discard,
            Apply,
            Basic,
            Advanced,
            Cancel
        }
    }
}
