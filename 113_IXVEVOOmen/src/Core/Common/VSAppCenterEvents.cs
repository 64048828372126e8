namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// Event names passed to VSAppCenterLogger.SendEvent.
    /// </summary>
    public static class VSAppCenterEvents
    {
        public const string UIActivityEvent = "UIActivityEvent";
    }
}
