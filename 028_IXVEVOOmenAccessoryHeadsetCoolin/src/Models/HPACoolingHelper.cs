/*
 * Collects the analytics names used when cooling interactions are reported: category, screen,
 * label, action codes, level names and a module name for each of the two headset models.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;

namespace IXVEVO.Omen.AccessoryHeadsetCoolingModule.Models
{
    public class HPACoolingHelper
    {
        /// <summary>
        /// The explicit values fix the numeric code of each action.
        /// </summary>
        public enum HPACoolingActions
        {
            OnModeClicked = 0,
            OffModeClicked = 1,
            ApplyClicked = 2,
            DiscardClicked = 3,
            ResetClicked = 4
        }

        public enum HPACoolingMode
        {
            hight,
            medium,
            low        
        }

        public const string HPACoolingModulename = "D&A_MINDFRAME";
        public const string HPACoolingModulenameZazu = "D&A_MINDFRAMEPRIME";
        public const string HPACoolingCategory = "Headset";
        public const string HPAScreenName = "Cooling";
        public const string HPALabel = "N/A";
        public const int HPACustomDimension19 = 19;
    }
}
