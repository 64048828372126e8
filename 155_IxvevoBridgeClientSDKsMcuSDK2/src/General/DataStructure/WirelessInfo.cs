/*
 * Holds a wireless pairing status and whether the link is currently connected.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure
{
    public class WirelessInfo
    {
        public WirelessPairingStatus PairingStatus;
        public bool IsConnected;
    }
}
