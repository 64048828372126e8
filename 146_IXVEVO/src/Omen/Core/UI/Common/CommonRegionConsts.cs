namespace IXVEVO.Omen.Core.UI.Common
{
    /// <summary>
    /// common region names for UIS
    /// </summary>
    public static class CommonRegionConsts
    {
        /// <summary>
        /// TitleRegion is the region where the title banner is displayed
        /// </summary>
        public static readonly string TitleRegion = "TitleRegion";

        /// <summary>
        /// The menu region for the Title button, you can skip navigation and always PopulateRegion to have the same MenuView
        /// </summary>
        public static readonly string MenuRegion = "MenuRegion";

        /// <summary>
        /// The feature region where the child view is placed
        /// </summary>
        public static readonly string FeatureRegion = "FeatureRegion";

        /// <summary>
        /// The whole OMEN applications regeion.   FeatureApp module places FeatureAppView in this region, and thing added to this region will cover the whole OMENFrameworkView
        /// </summary>
        public static readonly string EntireRegion = "EntireRegion";

        /// <summary>
        /// The menu region for mini win, menu view name is MinMenuView
        /// </summary>
        public static readonly string MiniMenuRegion = "MiniMenuRegion";

        /// <summary>
        /// This is the feature region of the mini window, the counterpart to FeatureRegion. The
        /// string values are the names the regions are registered under, so they must match the
        /// names used in the shell.
        /// </summary>
        public static readonly string MiniFeatureRegion = "MiniFeatureRegion";
    }
}
