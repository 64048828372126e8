using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.TyphonLightingModule.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;

namespace IXVEVO.Omen.TyphonLightingModule.Models
{
    /// <summary>
    /// Class to hold the consts used in this module.
    /// </summary>
    public class TyphonLightingConsts
    {
        /// <summary>
        /// Background image path.
        /// </summary>
        public const string BackgroundImagePath = "/IXVEVO.Omen.TyphonLightingModule;component/Assets/BackgroundImage.png";

        /// <summary>
        /// Json file name for chassis data.
        /// </summary>
        private const string chassisDataJSONFilePath = "IXVEVO.Omen.TyphonLightingModule.JSON.ChassisData.json";

        /// <summary>
        /// Default phase colors.
        /// </summary>
        private static List<string> _defaultPhaseColorInfo;

        /// <summary>
        /// Get default phase color info.
        /// </summary>
        public static List<string> DefaultPhaseColorInfo
        {
            get
            {
                // Parsed once from the embedded ChassisData.json and cached, so all callers share
                // the returned list and see each other's changes to it.
                if (_defaultPhaseColorInfo == null)
                {
                    // The name must equal the resource's manifest name, which is the default
                    // namespace plus folder and file name; moving or renaming the file means
                    // changing chassisDataJSONFilePath.
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(chassisDataJSONFilePath))
                    {
                        // The file must hold a JSON array of strings, and the list keeps the
                        // file's order.
                        _defaultPhaseColorInfo = JsonConvert.DeserializeObject<List<string>>(new StreamReader(stream).ReadToEnd());
                    }
                }
                return _defaultPhaseColorInfo;
            }
        }

        /// <summary>
        /// The border width of color picker.
        /// </summary>
        public const int ColorPickerBorderWidth = 48;

        /// <summary>
        /// The border height of color picker.
        /// </summary>
        public const int ColorPickerBorderHeight = 21;

        /// <summary>
        /// The default hue value of color picker.
        /// </summary>
        public const int DefaultHueValue = 50;

        /// <summary>
        /// The default bright value of color picker.
        /// </summary>
        public const int DefaultBrightValue = 50;

        /// <summary>
        /// The bright value for brightness control bright.
        /// </summary>
        public const int BrightnessBright = 255;

        /// <summary>
        /// Image path of gradient1.
        /// </summary>
        public const string Gradient1 = "/IXVEVO.Omen.TyphonLightingModule;component/Assets/new_gradient-1.png";

        /// <summary>
        /// Image path of gradient2.
        /// </summary>
        public const string Gradient2 = "/IXVEVO.Omen.TyphonLightingModule;component/Assets/new_gradient-2.png";
    }
}
