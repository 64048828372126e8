namespace IXVEVO.Omen.Core.UI.Common.Consts
{
    /// <summary>
    /// Class LightingConstants.
    /// </summary>
    public static class LightingConstants
    {
        /// <summary>
        /// Gets the mode value animation.
        /// </summary>
        /// <value>The mode value animation.</value>
        public static string ModeValueAnimation => "Animation";
    }
}
