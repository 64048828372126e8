using Newtonsoft.Json.Linq;
using System;

namespace IXVEVO.Omen.Application.Background.App
{
    /// <summary>
    /// Hands a freshly loaded remote config to whoever listens for it.
    /// </summary>
    internal class CustomEventHandler
    {
        internal static event EventHandler<JObject> ConfigLoaded;

        internal void RaiseEvent(JObject config)
        {
            ConfigLoaded?.Invoke(this, config);
        }
    }
}
