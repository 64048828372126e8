/*
 * Holds the radio group name shared by the FPS-location menu items, plus the format strings for
 * this module's VCP log messages.
 */
using System.Linq;

namespace IXVEVO.Omen.AccessoryDisplayPerformanceModule.Models
{
    public class PerformanceConsts
    {
        public const string FPSCounterLocationGroupName = "FPSCounterLocation_GroupName";
        public const string ExceptionMessage = "[Accessory display] VCP command exception";
        public const string VCPSetMessage = "[Accessory display] VCP command : {0}, Set result : {1}";
        /// <summary>
        /// Takes four format arguments: the code, the result, the current value and the maximum.
        /// </summary>
        public const string VCPGetMessage = "[Accessory display] VCP command : {0}, Get result : {1}, current = {2}, max = {3}";
        public const string DeviceDoNotAvailable = "[Accessory display] Display do not connected but still want to r/w information from it";
    }
}
