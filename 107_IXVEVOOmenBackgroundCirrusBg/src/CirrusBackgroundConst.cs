/*
 * Shared constants for the Cirrus background. They set the pause after each monitor command and
 * the base values that the display helper adds to a setting before writing it to VCP code 0xF4.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;

namespace IXVEVO.Omen.Background.CirrusBg
{
    public class CirrusBackgroundConst
    {

        public const string DeviceDoNotAvailable = "Device Do Not Available";
        /// <summary>
        /// Milliseconds awaited after each VCP write so that commands reach the monitor one at a
        /// time.
        /// </summary>
        public const int CommandDelayTime = 80;
        public const int PlugInDelayTime = 1500;


        public const int FPSCounterLocation_Offset = 0x0200;
        public const int CrosshairStatus_Offset = 0x0A00;
        public const int CrosshairColor_Offset = 0xB00;
        public const int CrosshairStyle_Offset = 0x1100;

        public const int FPSCounter_Reset = 0x03;
        public const int Crosshair_Reset = 0x0A05;
    }
}
