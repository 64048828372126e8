/*
 * Monitor audio model for Spike; it adds nothing and passes the product straight to the base.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Models
{
    public class SpikeAudioControlModel : AccessoryMonitorAudioControlModel
    {
        public SpikeAudioControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }
    }
}
