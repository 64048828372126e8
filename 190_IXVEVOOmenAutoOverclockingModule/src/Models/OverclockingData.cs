/*
 * Pairs an Intel OC control ID with the menu item holding its slider value.
 */
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    public struct OverclockingData
    {
        public CONTROL_ID OCControlID;
        public IMenuItem SliderValue;
    }
}
