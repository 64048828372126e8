using IXVEVO.Omen.Logger;
using IXVEVO.Omen.Core.Model.DataStructure;

namespace IXVEVO.Omen.Core.Utilities
{
    public class LoginUtilities
    {
        #region Login Secret

        /// <summary>
        /// Returns the secret.
        /// </summary>
        /// <returns>The login secret string requested</returns>
        public static string LoginSecC()
        {
            var store = new OCCCommonStore();
            var currentStack = store.CurrentStack;
            return "<PROD_C_SHARE>";
        }
        #endregion
    }
}
