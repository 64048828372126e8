using IXVEVO.Omen.Core.Logger;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Cannot be created. Log forwards to OMENTrace.Log so all callers share one logger.
    /// </summary>
    public sealed class OMENEventSource
    {
        OMENEventSource()
        {

        }

        public static OMENTrace Log
        {
            get
            {
                return OMENTrace.Log;
            }
        }


        
    }
}
