using System.Collections.Generic;

namespace IXVEVO.UnifiedLogin.Storage
{
    /// <summary>
    /// LoginInfo shared data
    /// </summary>
    public class LoginStatusSharedData
    {
        /// <summary>
        /// Login data info
        /// </summary>
        public Dictionary<string, string> LoginData { get; set; }

        /// <summary>
        /// Initialize member variables
        /// </summary>
        public LoginStatusSharedData()
        {
            // The dictionary is created up front, so a new instance never has a null dictionary.
            LoginData = new Dictionary<string, string>();
        }
    }
}
