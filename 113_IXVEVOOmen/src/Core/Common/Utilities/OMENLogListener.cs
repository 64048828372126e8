/*
 * Declares three separate log listeners with the same behaviour. Each one closes
 * SingletonLogListener over its own type, so each gets its own static instance and its own event
 * listener.
 */
using System.Diagnostics.Tracing;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Formatters;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public class OMENLogListener : SingletonLogListener<OMENLogListener>
    {
        /// <summary>
        /// A public parameterless constructor is required because the base class's new() constraint
        /// creates the instance.
        /// </summary>
        public OMENLogListener()
            : base()
        {
        }
    }

    public class Pl1ClipLogListener : SingletonLogListener<Pl1ClipLogListener>
    {
        public Pl1ClipLogListener()
            : base()
        {
        }
    }

    public class FanSpeedLogListener : SingletonLogListener<FanSpeedLogListener>
    {
        public FanSpeedLogListener()
            : base()
        {
        }
    }
}
