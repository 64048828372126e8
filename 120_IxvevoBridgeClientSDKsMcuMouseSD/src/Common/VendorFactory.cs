/*
 * Chooses the vendor helper for a device. A static table maps product ID to vendor ID.
 * GetMouseHelper returns a new MelrodexMouseHelper when the pid and vid pair matches an entry, and
 * null otherwise, so callers must check for null.
 */
using Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Melrodex;
using System.Collections.Generic;
using System.Linq;

namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common
{
    public static class VendorFactory
    {
        /// <summary>
        /// Keyed by product ID, so each product ID can pair with only one vendor ID.
        /// </summary>
        private static Dictionary<int, int> melrodexTable;
        static VendorFactory()
        {
            melrodexTable = new Dictionary<int, int>();
            melrodexTable.Add(MouseSupportConsts.AccessaryMelrodex_Pid, MouseSupportConsts.AccessaryMelrodex_Vid);
        }
        public static IMouseSDKHelper GetMouseHelper(int pid, int vid, string compareStr)
        {
            if (melrodexTable.Select(m => m).Where(k => k.Key == pid && k.Value == vid).ToList().Count > 0)
            {
                return new MelrodexMouseHelper();
            }
            
            return null;
        }
    }
}
