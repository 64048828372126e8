namespace IXVEVO.Omen.Core.UI.Common.Consts
{
    /// <summary>
    /// Defines automation id constants.
    /// </summary>
    public class AutomationIdConsts
    {
        /// <summary>
        /// Lighting animation dropdown list.
        /// </summary>
        public const string LightingAnimationDropdownlist = "LightingAnimationDropdownlist";

        /// <summary>
        /// Defines the LightingZonesDropdownlist automation item
        /// </summary>
        public const string LightingZonesDropdownlist = "LightingZonesDropdownlist";

        /// <summary>
        /// Defines the LightingZonesConnectionsTip automation item
        /// </summary>
        public const string LightingZonesConnectionsTip = "LightingZonesConnectionsTip";

        /// <summary>
        /// Defines the LightingZonesConnections automation item
        /// </summary>
        public const string LightingZonesConnections = "LightingZonesConnections";
    }
}
