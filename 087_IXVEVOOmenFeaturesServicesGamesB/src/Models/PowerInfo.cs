/*
 * Reports the power source as one of three fixed strings.
 */
using Newtonsoft.Json;
using System;
using System.Windows.Forms;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    public class PowerInfo
    {
        private static readonly string AC_POWER = "ac power";
        private static readonly string DC_POWER = "dc power";
        private static readonly string UNKNOWN_POWER = "unknown";

        [JsonProperty("source")]
        public string Source { get; private set; }

        /// <summary>
        /// Keeps the given source string unchanged.
        /// </summary>
        [JsonConstructor]
        public PowerInfo(string source)
        {
            Source = source;
        }

        /// <summary>
        /// Reads SystemInformation.PowerStatus once, when the object is built. Offline maps to "dc
        /// power", Online to "ac power", and any other status to "unknown".
        /// </summary>
        public PowerInfo()
        {
            switch (SystemInformation.PowerStatus.PowerLineStatus)
            {
                case PowerLineStatus.Offline:
                    Source = DC_POWER;
                    break;

                case PowerLineStatus.Online:
                    Source = AC_POWER;
                    break;

                default:
                    Source = UNKNOWN_POWER;
                    break;
            }
        }
    }
}
