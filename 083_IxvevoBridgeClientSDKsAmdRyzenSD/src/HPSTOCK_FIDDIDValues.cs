namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK
{
    /// <summary>
    /// Plain holder of stock FID and DID arrays; no length pairing enforced.
    /// </summary>
    public class HPSTOCK_FIDDIDValues
    {
        public uint[] uFID; //stock FID value container
        public uint[] uDID; //stock DID value container
    }
}
