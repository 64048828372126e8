/*
 * Monitor audio model for Sly; it adds nothing and passes the product straight to the base.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Models
{
    public class SlyAudioControlModel : AccessoryMonitorAudioControlModel
    {
        public SlyAudioControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }
    }
}
