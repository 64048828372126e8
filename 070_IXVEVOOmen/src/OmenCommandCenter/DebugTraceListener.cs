using System.Diagnostics;

namespace IXVEVO.Omen.OmenCommandCenter
{
    /// <summary>
    /// special trace listener for debug version to trap application errors
    /// </summary>
    public class DebugTraceListener : DefaultTraceListener
    {
        public override void Write(string message)
        {
            // Disable to see transaction trace debugging
        }

        /// <summary>
        /// Every WriteLine, including failed Debug.Assert and Trace.Fail output, stops in an
        /// attached debugger; Write stays silent so plain trace text does not break.
        /// </summary>
        public override void WriteLine(string message)
        {
            // debug break on message
            Debugger.Break();
        }
    }

}
