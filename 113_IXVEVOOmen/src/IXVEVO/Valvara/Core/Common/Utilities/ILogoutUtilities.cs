using System;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public interface ILogoutUtilities
    {
        event EventHandler UserLoggedOutEvent;

        void LogoutActions(IOCCCommonStore store);
    }
}
