/*
 * This model ties a display product to the base lighting model and overrides nothing, so every
 * call uses the inherited behavior.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models
{
    public class TurbulenceLightingControlModel : AccessoryMonitorLightingControlModel
    {
        public TurbulenceLightingControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }
    }
}
