namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    /// <summary>
    /// Pharah is 0. Moving a member changes the value of every member after it.
    /// </summary>
    public enum OMENHeadsets
    {
        Pharah, Mindframe, MindframePrime, NativeAPO, Sombra, Viper, Foghorn
    }
}
