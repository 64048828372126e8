/*
 * Event arguments carrying a settable JObject payload to event handlers.
 */
using Newtonsoft.Json.Linq;
using System;


namespace IXVEVO.Omen.Core.Utilities
{
    public class ConfigEventArg : EventArgs
    {
        public JObject EventArg { get; set; }
    }
}
