namespace IXVEVO.Omen.Core.Model.Device.Models
{
    using System;
    using System.Collections.Generic;

    using IXVEVO.Omen.Core.Common.MessageHook.Enums;

    /// <summary>
    /// Identifiers used to recognise an accessory; each list may hold several alternatives.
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
        /// The values are numbered in order from Unsupported = 0, so inserting an entry renumbers
        /// every entry after it and changes any stored or compared number.
        /// </summary>
        public enum AccessoryType
        {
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
        } 
    }
}
