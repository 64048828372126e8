/*
 * Holds the registry locations and value-name prefixes shared by the chassis lighting code, plus a
 * lazily loaded list of default phase colours read from an embedded JSON resource. Phase subkeys
 * are built as P0, P1 and so on under the chassis root, and zone values as Z0, Z1 and so on.
 */
namespace IXVEVO.Omen.PerseusLightingModule.Models
{
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using Core.Common;
    using Newtonsoft.Json;

    /// <summary>
    /// Class LightingConsts.
    /// </summary>
    public class LightingConsts
    {
        const string chassisDataJSONFilePath = "IXVEVO.Omen.PerseusLightingModule.JSON.ChassisData.json";

        static List<string> _defaultPhaseColorInfo;

        /// <summary>
        /// Full path including the hive, used with the registry helper; KeyChassisRootPathTemp
        /// names the same location relative to HKEY_CURRENT_USER, for the Microsoft.Win32 calls.
        /// </summary>
        public const string KeyChassisRootPath = @"HKEY_CURRENT_USER\SOFTWARE\IXVEVO\OMEN Ally\PerseusLighting\Chassis";

        public const string KeyChassisRootPathTemp = @"SOFTWARE\IXVEVO\OMEN Ally\PerseusLighting\Chassis";
        public const string KeyModeName = "Mode";
        public const string KeyBrightnessName = "Brightness";
        public const string KeyDurationName = "Duration";
        public const string KeyZoneName = "Z";
        public const string KeyPhaseName = "P";

        /// <summary>
        /// Gets the default phase color information.
        /// </summary>
        /// <value>The default phase color information.</value>
        public static List<string> DefaultPhaseColorInfo
        {
            get
            {
                // Loaded on first access and cached, so later reads return the same list.
                if (_defaultPhaseColorInfo == null)
                {
                    using (Stream fileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(chassisDataJSONFilePath))
                    using (StreamReader sr = new StreamReader(fileStream))
                    {
                        _defaultPhaseColorInfo = JsonConvert.DeserializeObject<List<string>>(sr.ReadToEnd());
                    }
                }
                return _defaultPhaseColorInfo;
            }
        }
    }
}
