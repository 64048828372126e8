namespace IXVEVO.Omen.Core.Common.IntelSDK.Models
{
    /// <summary>
    /// WMI Return Data
    /// </summary>
    public struct WMIReturnData
    {
        /// <summary>
        /// Return Code
        /// </summary>
        public int ReturnCode;
        /// <summary>
        /// Return Data
        /// </summary>
        public byte[] ReturnData;
    }
}
