/*
 * Lazily creates one shared LogoutUtilitiesLogic on the first read of Instance and returns that
 * same object afterwards; the private constructor prevents creating the holder itself.
 */
using IXVEVO.Omen.Core.Utilities;

namespace  IXVEVO.Omen.Core.Common.Utilities
{
    public class LogoutUtilitiesHolder
    {
        private static ILogoutUtilities _instance;

        private LogoutUtilitiesHolder()
        {

        }

        public static ILogoutUtilities Instance {

            get
            {
                if (_instance == null)
                {
                    _instance = new LogoutUtilitiesLogic();
                }
                return _instance;
            }
        }
    }
}
