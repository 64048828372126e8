namespace IXVEVO.Omen.Core.Mqtt.Background.Enums
{
    /// <summary>
    /// Tells which control raised a background visibility change.
    /// </summary>
    public enum BgVisibilityChangedControls
    {
        /// <summary>
        /// Default event when don't know (or just need to process)
        /// </summary>
        Default,
        /// <summary>
        /// Event for boost notification
        /// </summary>
        BoostNotification,
        None,
        LaunchCenter,
    }
}
