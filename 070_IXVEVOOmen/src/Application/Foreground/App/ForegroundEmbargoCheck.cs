using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Application.Foreground.App
{
    internal sealed class ForegroundEmbargoCheck : ForegroundValueCache, IEmbargoCheck
    {
        public ForegroundEmbargoCheck()
        : base("GetEmbargoCheckEvent")
        {
            OnResponseNewValue = ResponseNewValue;
        }

        /// <summary>
        /// An empty reply is cached as "True" for an hour, so an unknown status counts as embargoed
        /// until the next request.
        /// </summary>
        private void ResponseNewValue(string newCacheValue)
        {
            this.LogInfo("Got GetEmbargoCheckEvent");
            if (string.IsNullOrEmpty(newCacheValue))
            {
                SetNewCacheValue(bool.TrueString, TimeSpan.FromHours(1));
            }
            else
            {
                SetNewCacheValue(newCacheValue, TimeSpan.FromDays(1));
            }
        }

        public async Task<bool> GetIsEmbargoAsync()
        {
            bool toReturn = true;
            string result = await GetValue().ConfigureAwait(false);
            // An empty result short-circuits before TryParse, so toReturn stays true.
            if (string.IsNullOrEmpty(result) || bool.TryParse(result, out toReturn) == false)
            {
                this.LogError("Could not determine Embargo check in BackgroundPolicyAccess. Defaulting to true");
            }

            return toReturn;
        }
    }
}
