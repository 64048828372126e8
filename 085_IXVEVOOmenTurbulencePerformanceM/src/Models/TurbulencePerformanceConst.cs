/*
 * Log message formats and the pause used between VCP calls to the monitor.
 */
namespace IXVEVO.Omen.TurbulencePerformanceModule.Models
{
    public class TurbulencePerformanceConst
    {
        public const string FPSCounterLocationGroupName = "FPSCounterLocation_GroupName";
        public const string ExceptionMessage = "[Turbulence] VCP command exception";
        /// <summary>
        /// {0} is the VCP code and {1} the returned status; the Get form adds the current and
        /// maximum values read.
        /// </summary>
        public const string VCPSetMessage = "[Turbulence] VCP command : {0}, Set result : {1}";
        public const string VCPGetMessage = "[Turbulence] VCP command : {0}, Get result : {1}, current = {2}, max = {3}";

        public const string DeviceDoNotAvailable = "[Turbulence] Display do not connected but still want to r/w information from it";

        /// <summary>
        /// Milliseconds waited between consecutive VCP reads or writes in the control model.
        /// </summary>
        public const int DelayTime = 30;
    }
}
