using IXVEVO.Valvara.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Valvara.Core.UI.Common.ViewModels.Lighting;

namespace IXVEVO.Valvara.Core.UI.Common.Models
{
    /// <summary>
    /// Records which RGB input raised an event, and the event's name.
    /// </summary>
    public class ColorInputEventData
    {
        public int RGBIndex;
        public string EventName;
    }
}
