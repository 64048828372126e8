using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.Utilities;
using System;

namespace IXVEVO.Omen.Core.Common.BiosOC
{
    /// <summary>
    /// Whether the BIOS offers CPU overclocking through its WMI interface. Asked once.
    /// </summary>
    public static class BiosOCHelper
    {
        private static readonly Lazy<bool> _isWmiSupport = new Lazy<bool>(() =>
        {
            try
            {
                return HPIntelOCHelperBIOS.Instance.InitializeIntelOC();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("BiosOCHelper.IsWmiSupport: " + ex.Message);
                return false;
            }
        });

        public static bool IsWmiSupport => _isWmiSupport.Value;
    }
}
