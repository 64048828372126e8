/*
 * Holds the lighting module's shared constants and enums, and loads default data from JSON files
 * embedded in the assembly. DefaultPhaseColorInfo reads its resource once and caches the list in a
 * static field. GlobalKeysList and JPKeysList re-read and deserialize their layout resource on
 * every access, and both store the result in the same static kbDefaultData field. The registry
 * names, device ids and effect enums are shared with other code such as LightingHSAClient, which
 * opens the keyboard with the Melrodex ids.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Media;

using Newtonsoft.Json;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    public class LightingConsts
    {
        /// <summary>
        /// A manifest resource name is the default namespace plus the folder path plus the file
        /// name, joined with dots. Renaming or moving the JSON file changes that name, and
        /// GetManifestResourceStream then returns null.
        /// </summary>
        private const string chassisDataJSONFilePath = "IXVEVO.Omen.DragonLightingModule.JSON.ChassisData.json";

        /// <summary>
        /// Cache for DefaultPhaseColorInfo; it stays null until the first read.
        /// </summary>
        private static List<string> _defaultPhaseColorInfo;
        private const string KeyboardGlobalLayoutJsonFile = "IXVEVO.Omen.DragonLightingModule.JSON.KBKeysGlobalData.json";
        private const string KeyboardJPLayoutJsonFile = "IXVEVO.Omen.DragonLightingModule.JSON.KBKeysJPData.json";

        /// <summary>
        /// Shared by both layout properties, and each access overwrites it, so it holds whichever
        /// layout was read last.
        /// </summary>
        private static KBDefaultData kbDefaultData;

        public static List<string> DefaultPhaseColorInfo
        {
            get
            {
                // This is a lazy load: the first get deserializes the resource as a JSON string
                // array. Later gets return the same list instance, so a change made by one caller
                // is seen by every later caller.
                if (_defaultPhaseColorInfo == null)
                {
                    using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(chassisDataJSONFilePath);
                    // A missing resource gives a null stream, and the StreamReader constructor
                    // then throws ArgumentNullException.
                    _defaultPhaseColorInfo = JsonConvert.DeserializeObject<List<string>>(new StreamReader(stream).ReadToEnd());
                }

                return _defaultPhaseColorInfo;
            }
        }

        public static List<string[]> GlobalKeysList
        {
            get
            {
                // Unlike DefaultPhaseColorInfo, there is no cache here: each get opens the
                // resource and builds a new list. Callers should keep the result rather than read
                // the property in a loop.
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(KeyboardGlobalLayoutJsonFile))
                {
                    kbDefaultData = JsonConvert.DeserializeObject<KBDefaultData>(new StreamReader(stream).ReadToEnd());
                }

                return kbDefaultData.KeysBasicInfo;
            }
        }

        public static List<string[]> JPKeysList
        {
            get
            {
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(KeyboardJPLayoutJsonFile))
                {
                    kbDefaultData = JsonConvert.DeserializeObject<KBDefaultData>(new StreamReader(stream).ReadToEnd());
                }

                return kbDefaultData.KeysBasicInfo;
            }
        }

        /// <summary>
        /// Deserialization target for the layout JSON. Only its KeysBasicInfo list of string arrays
        /// is read.
        /// </summary>
        public struct KBDefaultData
        {
            public List<string[]> KeysBasicInfo;
        }

        public enum EditModeBtn
        {
            Save,
            Cancel
        }

        public enum BasicBtns
        {
            Apply,
            Discard,
            Restore,
        }

        public enum LightingType
        {
            Keyboard,
            Exterior
        }

        public enum KeyboardMode
        {
            Animation,
            Static,
            Off
        }

        public enum StaticMode
        {
            WASD,
            FPS,
            MOBA,
            MMO,
            P1P6,
            AllKeys,
            CUSTOM,
            /// <summary>
            /// -1 lies outside the 0 to 6 range of the other members, so it can mark that no preset
            /// is chosen.
            /// </summary>
            NONE = -1
        }

        public enum KeyboardLang
        {
            Global,
            JP
        }
        /// <summary>
        /// Unlike the rest of the class, this is an instance field: 140 slots, all null until they
        /// are filled.
        /// </summary>
        public SolidColorBrush[] keyBrushes = new SolidColorBrush[140];

        /// <summary>
        /// This path carries the HKEY_CURRENT_USER hive prefix; the Temp variant below is the same
        /// path written relative to the hive.
        /// </summary>
        public const string KeyChassisRootPath = @"HKEY_CURRENT_USER\SOFTWARE\IXVEVO\OMEN Ally\DragonLighting\Chassis";
        public const string KeyChassisRootPathTemp = @"SOFTWARE\IXVEVO\OMEN Ally\DragonLighting\Chassis";
        public const string KeyModeName = "Mode";
        public const string KeyBrightnessName = "Brightness";
        public const string KeyDurationName = "Duration";
        public const string KeyZoneName = "Z";
        public const string KeyPhaseName = "P";

        public const int MelrodexPid = 0x4E8A;
        public const int MelrodexVid = 0x461;
        public const string MelrodexCompareString = "mi_02";
        public const int MCU_DATA_SIZE = 64;
        public const int MCU_OFF_COMMAND = 9;
        public const int MCU_OFF_VALUE = 1;

        public const string KeyDragonRootPath = @"SOFTWARE\IXVEVO\OMEN Ally\DragonLighting";
        public const string KeyDragonKbStaticRootPath = @"SOFTWARE\IXVEVO\OMEN Ally\DragonLighting\KBStatic";
        public const string KeyDragonKbStaticRootPathTemp = @"SOFTWARE\IXVEVO\OMEN Ally\DragonLighting\KBStatic";
        public const string KeyKbModeName = "KbLightingMode";
        public const string KeyKeyName = "Key";
        public const string KeyKBZone0Name = "zone0";
        public const string KeyKBZone1Name = "zone1";
        /// <summary>
        /// Equals both the number of KbLightingEffect members and their highest value, 9.
        /// </summary>
        public const int EffectCount = 9;

        public const string KeyCommandName = "Command";
        public const string KeyAniMode = "AniEffect";


        /// <summary>
        /// Byte-backed, so a value can be placed straight into a byte array.
        /// </summary>
        public enum KbLightingEffect : byte
        {
            LIGHTING_EFFECT_STATIC_SHUFFLE = 1,
            LIGHTING_EFFECT_SPARKLE = 2,
            LIGHTING_EFFECT_BREATHING = 3,
            LIGHTING_EFFECT_GHOSTING = 4,
            LIGHTING_EFFECT_RIPPLE = 5,
            LIGHTING_EFFECT_WAVE = 6,
            LIGHTING_EFFECT_X_SHAPE = 7,
            LIGHTING_EFFECT_RAINDROP = 8,
            LIGHTING_EFFECT_HP_ANIMATION = 9,
        }

        /// <summary>
        /// Effect ids as stored under the animation registry key; they follow KbLightingEffect's
        /// numbering. OFF (0) means no effect was ever stored, Music is the bass/treble effect.
        /// </summary>
        public enum KeyboardAnimationMode
        {
            OFF = 0,
            /// <summary>
            /// These resolve to StarryNight 1, Drops 8 and Music 9. A stored value such as 5 has no
            /// named member here.
            /// </summary>
            StarryNight = KbLightingEffect.LIGHTING_EFFECT_STATIC_SHUFFLE,
            Drops = KbLightingEffect.LIGHTING_EFFECT_RAINDROP,
            Music = KbLightingEffect.LIGHTING_EFFECT_HP_ANIMATION,
        }
    }

}
