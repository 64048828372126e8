/*
 * Caches the do-not-collect list from the "AI_DATA_COLLECTION" config value in a lazily created
 * singleton. CanCollect reports whether a field key is missing from that list.
 * RefreshAiConfigDoNotCollectList reads the config again. Both entry points take the same lock, so
 * a refresh never overlaps a check. A missing config entry or a read failure leaves an empty list,
 * and then every field is collected.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Logger;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    internal sealed class GamePerfDataHelper
    {
        /// <summary>
        /// The instance is created on the first call to either static method, always under _lock.
        /// </summary>
        private static GamePerfDataHelper _instance = null;
        private static readonly object _lock = new object();

        // reference to stored doNotCollect list in Omen Ai config
        private IReadOnlyCollection<string> _doNotCollect;

        private GamePerfDataHelper()
        {
            FetchAiConfigDoNotCollectList();
        }

        public static void RefreshAiConfigDoNotCollectList()
        {
            lock (_lock)
            {
                // On the very first call, the constructor already fetches the list, and the next
                // line fetches it a second time.
                _instance ??= new GamePerfDataHelper();
                _instance.FetchAiConfigDoNotCollectList();
            }
        }

        private void FetchAiConfigDoNotCollectList()
        {
            try
            {
                // When the config value is absent, the list is an empty array rather than null.
                _doNotCollect = ConfigAccess.RetrieveConfigValue("AI_DATA_COLLECTION", out JToken aiConfigRaw)
                    ? aiConfigRaw.ToObject<AiConfig>().DoNotCollect
                    : Array.Empty<string>();

                OMENEventSource.Log.Info("Retrieved DO_NOT_COLLECT list from config");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(e, "Failed to read Omen AI config");
                // empty list as default
                _doNotCollect = Array.Empty<string>();
            }
        }

        public static bool CanCollect(string dataProperty)
        {
            lock (_lock)
            {
                _instance ??= new GamePerfDataHelper();
                // Enumerable.Contains uses exact string equality, so "Display.Model" does not
                // block "display.model".
                return !_instance._doNotCollect.Contains(dataProperty);
            }
        }
    }
}
