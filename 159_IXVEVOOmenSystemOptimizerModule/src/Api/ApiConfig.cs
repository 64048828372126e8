/*
 * Maps a ServerStack value to an analytics endpoint URL and to two lookup identifiers, A and C,
 * for that stack. The three methods switch on the same enum and share one rule: Dev and Staging
 * get their own values, while Production and any other value fall through to the production entry.
 * Nothing is cached or validated, and each call returns a constant string.
 */
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.SystemOptimizerModule.Api
{
    static class ApiConfig
    {
        private const string DEV_URL = "https://sandbox.boostservice.example/api/analytics/boosted";
        private const string STAGE_URL = "https://staging.boostservice.example/api/analytics/boosted";
        private const string PROD_URL = "https://www.boostservice.example/api/analytics/boosted";

        /// <summary>
        /// Example: ServerStack.Staging returns the staging URL, and a value outside the three
        /// named cases lands in default and returns the production URL.
        /// </summary>
        public static string GetBaseUrl(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev:
                    return DEV_URL;
                case ServerStack.Staging:
                    return STAGE_URL;
                case ServerStack.Production:
                default:
                    return PROD_URL;
            }
        }

        /// <summary>
        /// Uses the same fallback as GetBaseUrl, so a stack outside Dev and Staging pairs the
        /// production URL with the production identifier.
        /// </summary>
        public static string BoostedGamesLookupA(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev:
                    var devLookupUid = "<DEV_LOOKUP_A_KEY>";
                    return devLookupUid; 
                case ServerStack.Staging:
                    var stageLookupUid = "<STAGE_LOOKUP_A_KEY>";
                    return stageLookupUid;
                case ServerStack.Production:
                default:
                    var prodLookupUid = "<PROD_LOOKUP_A_KEY>";
                    return prodLookupUid;
            }
        }

        /// <summary>
        /// Same shape as the A lookup, returning the C identifier for the stack.
        /// </summary>
        public static string BoostedGamesLookupC(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev:
                    var devLookupUid = "<DEV_LOOKUP_C_KEY>";
                    return devLookupUid;
                case ServerStack.Staging:
                    var stageLookupUid = "<STAGE_LOOKUP_C_KEY>";
                    return stageLookupUid;
                case ServerStack.Production:
                default:
                    var prodLookupUid = "<PROD_LOOKUP_C_KEY>";
                    return prodLookupUid;
            }
        }
    }
}
