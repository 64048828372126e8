/*
 * Holds account values as a string-to-string map, which the constructor starts as an empty
 * dictionary.
 */
using System.Collections.Generic;

namespace IXVEVO.UnifiedLogin.Storage
{
    public class AccountSharedData
    {
        public Dictionary<string, string> Account { get; set; }

        public AccountSharedData()
        {
            this.Account = new Dictionary<string, string>();
        }
    }
}
