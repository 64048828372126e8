/*
 * Maps the selected server stack to the token endpoint and to four lookup values used to build the
 * client credentials. Dev and Staging each get their own values. Every other stack value falls
 * through to the production entries, so a new stack without its own case gets production settings.
 */
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    ///<inheritdoc />
    internal static class OneCloudApiConfig
    {
        private const string DEV_URL = "https://auth-dev.cloud.example/oauth2/v1/token";
        private const string STAGE_URL = "https://auth-stage.cloud.example/oauth2/v1/token";
        private const string PROD_URL = "https://auth.cloud.example/oauth2/v1/token";

        ///<inheritdoc />
        public static string GetBaseUrl(ServerStack serverStack)
        {
            string url;
            switch (serverStack)
            {
                case ServerStack.Dev:
                    url = DEV_URL;
                    break;
                case ServerStack.Staging:
                    url = STAGE_URL;
                    break;
                default:
                    // IsTokenValid compares a token's issuer with this URL's scheme and host, so a
                    // cached token issued for another stack is rejected after a stack change.
                    url = PROD_URL;
                    break;
            }
            return url;
        }

        ///<inheritdoc />
        public static string GetParamLookupA(ServerStack serverStack)
        {
            // OneCloudHelper.GetAuthorizationValue pairs lookups A and C into the client ID and E
            // and H into the secret, so these getters must stay in step across stacks.
            switch (serverStack)
            {
                case ServerStack.Dev: return "<DEV_PARAM_LOOKUP_A>";
                case ServerStack.Staging: return "<STAGE_PARAM_LOOKUP_A>";
                default: return "<PROD_PARAM_LOOKUP_A>";
            }
        }

        ///<inheritdoc />
        public static string GetParamLookupC(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev: return "<DEV_PARAM_LOOKUP_C>";
                case ServerStack.Staging: return "<STAGE_PARAM_LOOKUP_C>";
                default: return "<PROD_PARAM_LOOKUP_C>";
            }
        }

        ///<inheritdoc />
        public static string GetParamLookupE(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev: return "<DEV_PARAM_LOOKUP_E>";
                case ServerStack.Staging: return "<STAGE_PARAM_LOOKUP_E>";
                default: return "<PROD_PARAM_LOOKUP_E>";
            }
        }

        ///<inheritdoc />
        public static string GetParamLookupH(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev: return "<DEV_PARAM_LOOKUP_H>";
                case ServerStack.Staging: return "<STAGE_PARAM_LOOKUP_H>";
                default: return "<PROD_PARAM_LOOKUP_H>";
            }
        }
    }
}
