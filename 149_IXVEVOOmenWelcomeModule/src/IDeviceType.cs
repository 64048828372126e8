namespace IXVEVO.Omen.WelcomeModule
{
    /// <summary>
    /// The device type.
    /// </summary>
    public interface IDeviceType
    {
        /// <summary>
        /// Gets a value indicating whether this device is omen.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is omen; otherwise, <c>false</c>.
        /// </value>
        bool IsOmen { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is pavilion gaming.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is pavilion gaming; otherwise, <c>false</c>.
        /// </value>
        bool IsPavilionGaming { get; }
    }
}
