namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.Enums
{
    /// <summary>
    /// The mode number callers pass to GetAppList: Balanced puts every rule at medium priority,
    /// Auto raises the foreground and listed processes, Custom restores the user's saved rules.
    /// </summary>
    internal enum RealtekNetworkingMode
    {
        Balanced = 0,
        Auto = 1,
        Custom = 2
    }
}
