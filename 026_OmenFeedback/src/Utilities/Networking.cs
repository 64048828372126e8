/*
 * Asks wininet whether Windows reports an Internet connection; the connection-type flags are
 * discarded, and the reserved argument must be zero.
 */
using System.Runtime.InteropServices;

namespace OmenFeedback.Utilities
{
    public sealed class Networking
    {
        [DllImport("wininet.dll")]
        static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

        public static bool IsConnectedToInternet()
        {
            int desc;
            return InternetGetConnectedState(out desc, 0);
        }
    }
}
