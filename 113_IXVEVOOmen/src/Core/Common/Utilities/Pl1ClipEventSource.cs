/*
 * Exposes the shared Pl1ClipTrace instance through a static Log property. The class cannot be
 * instantiated, and Debug has an empty body, so messages passed to it are not recorded.
 */
using System.Diagnostics;
using System.Diagnostics.Tracing;
using Microsoft.Extensions.ObjectPool;
using System.Windows.Controls.Primitives;
using IXVEVO.Omen.Core.Logger;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public class Pl1ClipEventSource
    {
        public static IXVEVO.Omen.Core.Logger.Pl1ClipTrace Log => IXVEVO.Omen.Core.Logger.Pl1ClipTrace.Log;

        private Pl1ClipEventSource()
        {

        }

        public static void Debug(string message)
        {
        }

    }
}
