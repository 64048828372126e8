/*
 * Keeps one process-wide AccountInfo in a static property and reads a display name and email from
 * it; when unset, the name is a single space and the email is null.
 */
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.Omen.Features.Services.Login.Management.Utilities
{
    public sealed class AccountInfoCache
    {
        public static AccountInfo AccountData
        {
            get;
            set;
        }

        public static string GetName()
        {
            return AccountData?.FirstName + " " + AccountData?.LastName;
        }

        public static string GetEmail()
        {
            return AccountData?.UserName;
        }
    }
}
