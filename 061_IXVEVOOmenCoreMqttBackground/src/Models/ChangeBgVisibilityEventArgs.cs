namespace IXVEVO.Omen.Core.Mqtt.Background.Models
{
    using Enums;

    /// <summary>
    /// Event argument for background visibility change
    /// </summary>
    public class ChangeBgVisibilityEventArgs
    {
        /// <summary>
        /// Immutable after construction; both values are fixed by the constructor.
        /// </summary>
        public bool IsVisible { get; }

        public BgVisibilityChangedControls Control { get; }

        /// <summary>
        /// Initalize event argument
        /// </summary>
        /// <param name="isVisible"></param>
        /// <param name="control"></param>
        public ChangeBgVisibilityEventArgs(bool isVisible, BgVisibilityChangedControls control = BgVisibilityChangedControls.Default)
        {
            IsVisible = isVisible;
            Control = control;
        }
    }
}
