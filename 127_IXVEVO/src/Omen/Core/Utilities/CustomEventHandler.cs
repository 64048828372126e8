using Newtonsoft.Json.Linq;
using System;

namespace IXVEVO.Omen.Core.Utilities
{
    /// <summary>
    /// Hands a freshly loaded remote config to whoever listens for it: the config source raises it,
    /// and listeners (such as background plug-ins) read the JSON from the ConfigEventArg they get.
    /// </summary>
    public class CustomEventHandler
    {
        public static event EventHandler EventHandler;

        public void RaiseEvent(JObject config)
        {
            EventHandler?.Invoke(this, new ConfigEventArg { EventArg = config });
        }
    }
}
