/*
 * String constants shared by the light sync module: the region names its views are hosted in, the
 * view name that static mode navigates to, and the storage key for the group count.
 */
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;

namespace IXVEVO.Omen.LightSyncModule.Const
{
    public class ControlName
    {
        public const string StaticModeControlName = "StaticModeControl";
    }

    public class Regions
    {
        public const string Feature = "FeatureRegion";

        public const string Group = "LightSyncGroupRegion";
        public const string Mode = "LightSyncModeRegion";
        public const string ModeContent = "LightSyncModeContentRegion";
    }

    internal class StorageKey
    {
        public const string NumOfGroup = "NumOfGroup";
    }
}
