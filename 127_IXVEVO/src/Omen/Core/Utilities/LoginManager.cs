using System.Collections.Generic;
using System.Security;

namespace IXVEVO.Omen.Core.Utilities
{
    public class LoginManager
    {
        /// <summary>
        /// B Shares
        /// </summary>
        /// <returns>B-Share</returns>
        public static string GamesLookupA(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev:
                    return "<DEV_B_SHARE>";
                case ServerStack.Staging:
                    return "<STAGING_B_SHARE>";
                default:
                    return "<PROD_B_SHARE>";
            }
        }

        /// <summary>
        /// Helper method to decrypt. Combines all parameters to form the literal string.
        /// </summary>
        /// <param name="serverStack">ServerStack</param>
        /// <param name="aShare">string</param>
        /// <returns>The decrypted string</returns>
        public static SecureString GetLoginSecret(ServerStack serverStack, string aShare)
        {
            // The order A share, B share, caller's share is passed to CryptUtil as given; changing
            // it changes the secret that is built.
            return CryptUtil.GetSecret(new List<string> { Constants.LoginSecA(serverStack), Constants.LoginSecB(serverStack), aShare });
        }
    }
}
