/*
 * Carries an RGB index and an event name for a colour-input event.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class ColorInputEventData
    {
        public int RGBIndex;
        public string EventName;
    }
}
