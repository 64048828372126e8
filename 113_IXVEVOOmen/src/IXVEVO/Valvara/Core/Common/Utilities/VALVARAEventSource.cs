using IXVEVO.Omen.Core.Logger;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Cannot be created. Log forwards to VALVARATrace.Log so all callers share one logger.
    /// </summary>
    public sealed class VALVARAEventSource
    {
        VALVARAEventSource()
        {

        }

        public static VALVARATrace Log
        {
            get
            {
                return VALVARATrace.Log;
            }
        }


        
    }
}
