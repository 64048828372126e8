namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Event argument of navigating to a feature by clicking on the hub
    /// </summary>
    public sealed class FeatureInitiatedNavigationEventArgs
    {
        public FeatureInitiatedNavigationEventArgs(string feature, string submenuData = "")
        {
            Feature = feature;
            // A null submenu argument is stored as an empty string, so subscribers never receive
            // null here.
            SubmenuData = submenuData ?? string.Empty;
        }

        public string Feature { get; }

        public string SubmenuData { get; }
    }
}
