/*
 * Nests the module's enums, two small structs and two string-constant classes inside
 * NetworkBoosterEnums, so callers name them as NetworkBoosterEnums.Priority and so on. Priority
 * and BlockPriority set explicit values, carry LocalizedDescription attributes naming resource
 * keys and use EnumDescriptionTypeConverter as their type converter; the other enums count from 0
 * in declaration order.
 */
using IXVEVO.Omen.Core.UI.Common.Attribute;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.NetworkBoosterModule.Properties;
using System.ComponentModel;

namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    public class NetworkBoosterEnums
    {
        public enum BackgroundMonitor : int
        {
            Start,
            Stop
        }
        public enum BoosterMode : int
        {
            Off,
            Auto,
            Custom
        }
        public enum SdkInitFailReason : int
        {
            SUCCESS,
            DRIVER_ERROR,
            ADAPTER_ERROR,
            SDK_INIT_ERROR,
            SDK_NOT_EXIST,
            SDK_VERSION_NOT_SUPPORT,
            SDK_UNEXPECTED_REBOOT
        }

        public enum StartupSanityResult : int
        {
            /// <summary>
            /// TRUE is 0 and FALSE is 1, the reverse of converting a bool to an int.
            /// </summary>
            TRUE, FALSE
        }

        [TypeConverter(typeof(EnumDescriptionTypeConverter))]
        public enum Priority : int
        {
            [LocalizedDescription("Text_High", typeof(Resources))]
            High = 1,
            [LocalizedDescription("Text_Medium", typeof(Resources))]
            Medium = 3,
            [LocalizedDescription("Text_Low", typeof(Resources))]
            Low = 0

        }

        [TypeConverter(typeof(EnumDescriptionTypeConverter))]
        public enum BlockPriority : int
        {
            [LocalizedDescription("Text_Blocked", typeof(Resources))]
            Blocked = 0,

        }

        public enum WarningPrompt : int
        {
            OFF,
            ON
        }

        public enum AppInfoCategory : int
        {
            Name,
            Download,
            Upload,
            Prioirty,
            Block
        }

        public enum TopNavMenu : int
        {
            Prioritization,
            Settings
        }
        public enum DualForceFeature
        {
            Supported,
            NicErrored,
            WiFiErrored,
            WiFiNotLinked,
            NicNotLinked,
            NotSupported
        }

        public enum DualForceState
        {
            OFF,
            ON
        }

        public enum DualForceInitial
        {
            Succeed,
            DriverErrored,
            AdapterErrored,
            Failed
        }

        /// <summary>
        /// A default instance has all four fields zero.
        /// </summary>
        public struct NetworkDualForceInfo
        {
            public int Supported;
            public int High;
            public int Medium;
            public int Low;
        }

        /// <summary>
        /// A default instance has null strings and a zero adaSpeed.
        /// </summary>
        public struct NetworkAdapterInfo
        {
            public string adaType;
            public string adaName;
            public string adaIP;
            public string adaMAC;
            public double adaSpeed;
            public string adaState;
        }

        public static class AdapterState
        {
            public const string Connected = "Connected";
            public const string Disconnected = "Disconnected";
        }

        public static class AdapterType
        {
            public const string NIC = "NIC";
            public const string WIFI = "WIFI";
            /// <summary>
            /// The WWAN constant's text is "LTE", so adapter type strings should be compared with
            /// this constant rather than the word WWAN.
            /// </summary>
            public const string WWAN = "LTE";
        }
    }
}
