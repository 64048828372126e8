using IXVEVO.Omen.Core.Logger;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Cannot be created. Log of the fan speed control; forwards to OMENTrace.Log like OMENEventSource.
    /// </summary>
    public sealed class FanSpeedEventSource
    {
        FanSpeedEventSource()
        {

        }

        public static OMENTrace Log
        {
            get
            {
                return OMENTrace.Log;
            }
        }

        public static void Debug(string message)
        {
            Log.Debug("[FanSpeed] " + message);
        }
    }
}
