/*
 * Provides lazily built, cached static data for the display module: a XAML style dictionary, the
 * crosshair color list read from an embedded JSON resource, a default DisplayDataInfo and the
 * crosshair placement dimensions. Each property builds its object on first access and returns that
 * same instance afterward, so every caller shares it. The order of ColorList sets the numeric
 * color codes that JawaDisplayControlModel sends and decodes.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.Device;
using System.Windows.Media;
using System.Windows;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.JawaDisplayModule.Models
{
    public class JawaDisplayHelper
    {
        /// <summary>
        /// This is the manifest resource name of a JSON array of color strings. A missing resource
        /// makes GetManifestResourceStream return null, and the StreamReader constructor throws on
        /// null.
        /// </summary>
        const string colorListJSONFilePath = "IXVEVO.Omen.JawaDisplayModule.JSON.JawaCrosshairColor.json";
        private static ResourceDictionary _resourceDictionary;
        private static List<string> _colorList;
        private static DisplayDataInfo _defaultConfiguration;
        private static CrosshairDimension _dimension;

        /// <summary>
        /// Loaded from a relative pack URI on first access; setting Source is what loads and parses
        /// the XAML.
        /// </summary>
        public static ResourceDictionary ResourceDictionary
        {
            get
            {
                if (_resourceDictionary == null)
                {
                    _resourceDictionary = new ResourceDictionary();
                    _resourceDictionary.Source = new Uri("/IXVEVO.Omen.JawaDisplayModule;component/Styles/JawaDisplayStyle.xaml", UriKind.Relative);
                }
                return _resourceDictionary;
            }
        }

        /// <summary>
        /// Entry i is sent to the monitor as color code i + 1 and is compared against
        /// Color.ToString() text, so reordering the file changes the device codes.
        /// </summary>
        public static List<string> ColorList
        {
            get
            {
                if (_colorList == null)
                {
                    using (Stream sm = Assembly.GetExecutingAssembly().GetManifestResourceStream(colorListJSONFilePath))
                    {
                        using (StreamReader jsonFileReader = new StreamReader(sm))
                        {
                            _colorList = JsonConvert.DeserializeObject<List<string>>(jsonFileReader.ReadToEnd());
                        }
                    }
                }
                return _colorList;
            }
        }

        public static DisplayDataInfo DefaultConfiguration
        {
            get
            {
                if (_defaultConfiguration == null)
                {
                    // The position is the middle of the crosshair area, half of end point minus
                    // start point, not half of the 2560x1440 resolution. The Dot, Cross and Side
                    // entries that are on match style mask 7 in GetCrosshairStyleTable's bit
                    // layout.
                    _defaultConfiguration = new DisplayDataInfo()
                    {
                        FpsCounterStatus = OnOffSwitch.OFF,
                        CrosshairOverlayStatus = OnOffSwitch.OFF,
                        FpsCounterLocation = FPSCounterLocation.CenterBottom,
                        ResponseTime = ResponseTime.Standard,
                        CrosshairColor = System.Windows.Media.Color.FromArgb(255, 255, 0, 0), // Red
                        CrosshairStyleTable = new Dictionary<CrosshairStyle, bool>
                        {
                            { CrosshairStyle.Dot, true },
                            { CrosshairStyle.Cross, true },
                            { CrosshairStyle.Side, true },
                            { CrosshairStyle.X, false },
                            { CrosshairStyle.Circle, false },
                        },
                        Position_X = (JawaDisplayConst.EndPointX - JawaDisplayConst.StartPointX) / 2, //1210
                        Position_Y = (JawaDisplayConst.EndPointY - JawaDisplayConst.StartPointY) / 2 //650
                    };
                }
                return _defaultConfiguration;
            }
        }

        /// <summary>
        /// Bundles the resolution and the crosshair area corners as WPF Points, with all values
        /// taken from JawaDisplayConst.
        /// </summary>
        public static CrosshairDimension Dimension
        {
            get
            {
                if (_dimension == null)
                {
                    _dimension = new CrosshairDimension()
                    {
                        Resolution = new Point(JawaDisplayConst.ResolutionX, JawaDisplayConst.ResolutionY),
                        StartPoint = new Point(JawaDisplayConst.StartPointX, JawaDisplayConst.StartPointY),
                        EndPoint = new Point(JawaDisplayConst.EndPointX, JawaDisplayConst.EndPointY)
                    };
                }
                return _dimension;
            }
        }

    }
}
