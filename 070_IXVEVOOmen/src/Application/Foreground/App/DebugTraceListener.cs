/*
 * Trace listener that discards Write calls and calls Debugger.Break on every WriteLine.
 */
using System.Diagnostics;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Application.Foreground.App
{
    public class DebugTraceListener : DefaultTraceListener
    {
        public override void Write(string message)
        {
        }

        public override void WriteLine(string message)
        {
            Debugger.Break();
        }
    }
}
