/*
 * Defines the record describing one supported accessory and the numeric codes that identify
 * accessory kinds. An Accessory pairs an AccessoryType with string lists (VID, PID, interface
 * strings, HDMI and DP identifiers, features and background features) and the DeviceEventType tied
 * to it. AccessoryType numbers its members implicitly from 0 up to OmenGaming5V2Wired at 51, then
 * continues with explicit values from 52. Several short names are aliases that reuse the value of
 * a display or mouse member.
 */
namespace IXVEVO.Omen.Core.Model.Device.Models
{
    using System;
    using System.Collections.Generic;

    using IXVEVO.Omen.Core.Common.MessageHook.Enums;

    /// <summary>
    /// Every list property starts as null rather than empty, and Type starts at Unsupported (0)
    /// until it is set, so readers must handle both.
    /// </summary>
    public class Accessory
    {
        public AccessoryEnums.AccessoryType Type { get; set; }

        public List<string> VID { get; set; }

        public List<string> PID { get; set; }

        public List<string> InterfaceString { get; set; }

        public List<string> ID_HDMI { get; set; }

        public List<string> ID_DP { get; set; }

        public List<string> Feature { get; set; }

        public List<string> BackgroundFeature { get; set; }

        public DeviceEventType DeviceEventType { get; set; }
    }

    namespace AccessoryEnums
    {
        /// <summary>
        /// Members from Display_Kimura to OmenGaming5V2Wired take implicit values 1 through 51.
        /// Inserting or reordering a member in that run shifts every later implicit value and can
        /// collide with the explicit 52 given to AccessoryLink.
        /// </summary>
        public enum AccessoryType
        {
            /// <summary>
            /// Zero, so it is the default value of an uninitialised AccessoryType field or
            /// property; it is a different value from None (90) and Unknown (101).
            /// </summary>
            Unsupported = 0,
            Display_Kimura,
            Display_Turbulence,
            Display_Jawa,
            Display_Ewok,
            Display_Cirrus,
            Display_Rath,
            Display_Hypno,
            Display_Redd,
            Display_Nook,
            Display_KKSlider,
            Display_Gulliver,
            Display_Isabelle,
            Display_Blathers,
            Display_Resetti,
            Display_Jynx,
            Display_Mew,
            Display_Raiden,
            Display_Spyro,
            Display_PaRappa,
            Display_Ratchet,
            Display_Clank,
            Display_Drake,
            Display_Crash,
            Display_Spike,
            Display_Sly,
            Display_MegaDrive,
            Display_Sackboy,
            Headset,
            Headset_Zazu,
            Headset_Sombra,
            Headset_Foghorn,
            Speaker_Viper,
            Headset_Pharah,
            Keyboard_Woodstock,
            Keyboard_Woody2,
            Keyboard_Winston,
            Mouse_Daisy,
            Mouse_McCree,
            Accelerator,
            MousePad,
            Mouse_Daffy2,
            Mouse_Drake2,
            Mouse_Jolteon,
            Chassis_Articuno,
            Fan_DaisyChain,
            OmenChargingStation,
            Diablo,
            Mouse2_4,
            Keyboard,
            OmenGaming5V2Wireless,
            OmenGaming5V2Wired,
            /// <summary>
            /// Explicit numbering resumes here at 52, one past the implicit 51 of
            /// OmenGaming5V2Wired, and runs without gaps up to 144.
            /// </summary>
            AccessoryLink = 52,
            AccessoryRing = 53,
            /// <summary>
            /// Aliases such as Cirrus share the value of their original member (Display_Cirrus, 5),
            /// so the two compare equal. A switch cannot have a case for both, and converting the
            /// value to a string may give either name.
            /// </summary>
            Cirrus = Display_Cirrus,
            D1 = 54,
            D2 = 55,
            D3 = 56,
            Daffy2 = Mouse_Daffy2,
            Daffy2Keyboard = 57,
            Daffy2MouseEscort = 58,
            Drake2 = Mouse_Drake2,
            Drake2Keyboard = 59,
            Drake2MouseSentinel = 60,
            Fan = 61,
            FourZone = 62,
            G4 = 63,
            G5 = 64,
            Gulliver = Display_Gulliver,
            HeadsetSource = 65,
            Hypno = Display_Hypno,
            Isabelle = Display_Isabelle,
            Jolteon = Mouse_Jolteon,
            JolteonKeyboard = 66,
            JolteonMouse = 67,
            JolteonMousePad = 68,
            KKSlider = Display_KKSlider,
            KeyBoard_UltraFast_OFKB_9009 = 69,
            Keyboard_30002_ = 70,
            Keyboard_HyperSpeed = 71,
            Keyboard_Wireless_OFKB_9005 = 72,
            Kix = 73,
            KixGreen = 74,
            KixPurple = 75,
            Memory = 76,
            Mouse = 77,
            MouseV4 = 78,
            MouseV5 = 79,
            MouseV6 = 80,
            MouseV8 = 81,
            MouseV9 = 82,
            Mouse_Essential = 83,
            Mouse_GZ = 84,
            Mouse_Haste = 85,
            Mouse_UltraFast_OFMS_906B = 86,
            Mouse_WiredGamming = 87,
            Mouse_Wireless = 88,
            Mouse_Wireless_OFMS_906A = 89,
            None = 90,
            OmenGaming7V2Pro = 91,
            OmenPc = 92,
            OmenScorpion = 93,
            OrisaKeyboard = 94,
            Raiden = Display_Raiden,
            Rath = Display_Rath,
            SnowballMouse = 95,
            SnowflakeMousepad = 96,
            Sonix = 97,
            Speaker = 98,
            SpyroBrand = 99,
            SpyroStreamOverlay = 100,
            Unknown = 101,
            UnknownHeadSet = 102,
            UnknownKeyboard = 103,
            UnknownMouse = 104,
            WindRoar = 105,
            WinstonKeyboard = 106,
            WinstonMouseV2 = 107,
            Woody2Keyboard = 108,
            Woody2Mouse = 109,
            Woody2Mousepad = 110,
            Monitor = 111,
            Monitor_Gaming27 = 112,
            Monitor_Gaming32 = 113,
            Keyboard_4Zone = 114,
            Keyboard_5NKro = 115,
            Mouse_LiftOffDistance = 116,
            Mouse_DangerZone = 117,
            Mouse_WirelessDangerZone = 118,
            Mouse_WirelessPollingRate = 119,
            OMEN_Headset1 = 120,
            Headset_Gaming = 121,
            OmenReaction = 122,
            OmenPhoton = 123,
            Keyboard75 = 124,
            KeyboardRapidDx = 125,
            MouseRapierSapphire = 126,
            JadeHeadset = 127,
            // Profile-capable accessories named by the profile background (131); no entry in
            // AccessoryList.json detects them yet.
            Hx5500SeriesPeakAndToyote = 128,
            Hx3000SeriesPeak = 129,
            OmenIndus55001 = 130,
            Hx5500SeriesVenom = 131,
            OmenHp7ECooling = 132,
            OmenPactoAdapterBuzzard = 133,
            OmenFalcon3 = 134,
            OmenGxtXBaseStationCooling = 135,
            OmenGxtDockCooling = 136,
            // Keyboards the V3 keyboard macro screens (037) name; no entry in AccessoryList.json
            // detects them yet.
            Taranis = 137,
            Spektra_G3 = 138,
            OmenSequencer = 139,
            // Headsets the audio lab screens (222) name; no entry in AccessoryList.json detects
            // them yet.
            PharahV2 = 140,
            OmenHeadset = 141,
            HyperXCloudIIIWireless = 142,
            HyperXCloud2 = 143,
            OmenBlackhawk5 = 144,
        } 
    }
}
