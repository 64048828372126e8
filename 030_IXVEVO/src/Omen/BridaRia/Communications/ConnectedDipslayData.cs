using System;

namespace IXVEVO.Omen.BridaRia.Communications
{
    /// <summary>
    /// A local monitor handle together with its connection info.
    /// </summary>
    public class ConnectedDipslayData
    {
        public IntPtr DisplayHandle { get; set; }
        public ConnectionInfo ConnectionInfoData { get; set; }

        /// <summary>Copy with its own ConnectionInfo, so later changes to one do not reach the other.</summary>
        public ConnectedDipslayData Clone()
        {
            return new ConnectedDipslayData
            {
                DisplayHandle = DisplayHandle,
                ConnectionInfoData = ConnectionInfoData?.Clone()
            };
        }
    }
}
