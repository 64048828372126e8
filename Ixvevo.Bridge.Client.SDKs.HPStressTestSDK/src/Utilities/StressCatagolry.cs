namespace Ixvevo.Bridge.Client.SDKs.HPStressTestSDK.Utilities
{
    /// <summary>
    /// Which caller the stress run is made for.
    /// </summary>
    public enum StressCatagolry
    {
        HPAPP,
        OverClock
    }
}
