/*
 * Maps a ServerStack value to the endpoint for the client-info API and to two fixed per-stack
 * strings. Each lookup switches over Development, Staging and Production, and Production shares
 * its branch with default, so any other enum value resolves to the production entries.
 */
namespace IXVEVO.Omen.OmenCommandCenterBackground.ActivityTracker.CloudService
{
    using System.Net.Http;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.OmenCommandCenterBackground.ActivityTracker.Models;
    using Newtonsoft.Json;

    internal static class ApiConfig
    {
        private const string DEV_URL = @"https://sandbox.tracker.example/api/clientinfo";
        private const string STAGE_URL= @"https://staging.tracker.example/api/clientinfo";
        private const string PROD_URL = @"https://www.tracker.example/api/clientinfo";


        /// <summary>
        /// Returns one of the three endpoint constants; an unrecognised stack falls to the
        /// production URL rather than throwing.
        /// </summary>
        public static string GetBaseUrl(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Development:
                    return DEV_URL;
                case ServerStack.Staging:
                    return STAGE_URL;
                case ServerStack.Production:
                default:
                    return PROD_URL;
            }
        }

        /// <summary>
        /// Same selection rule as GetBaseUrl: one fixed string per stack, and the production entry
        /// for anything else.
        /// </summary>
        public static string LookupA(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Development:
                    return "361-1-9731768fae2fecfe91a5f474d070d58df11789a23d152919bdd2991a9ecc1faa92d45d6d";
                case ServerStack.Staging:
                    return "1d1-1-92240f8b95214c30f709a1f5e0d0e12054b61f14a6cc90403273199d6110c8c8836da1b0";
                case ServerStack.Production:
                default:
                    return "801-1-576b06f9111ec8bc271d0815a5fd1f5653a67317e75e470305976875e779e6103c802c4a";
            }
        }

        /// <summary>
        /// Second per-stack string table, internal rather than public, with the same production
        /// fallback.
        /// </summary>
        internal static string LookupC(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Development:
                    return "b01-3-d6488bf02b4f3f2060bed418c33eb72c1eb0ef394601c83b89c268e96d77453847e207b8";
                case ServerStack.Staging:
                    return "1a1-3-408f020b635e5ab755a86f5217959bc3f7a7afa2aa954dea28e48c54e13acc0cdddb92bc";
                case ServerStack.Production:
                default:
                    return "011-3-b14ccc6da134a76ae8e9491fb555d5266cc491e5978dc6931b5c5622a172308b922478f1";
            }
        }
    }
}
