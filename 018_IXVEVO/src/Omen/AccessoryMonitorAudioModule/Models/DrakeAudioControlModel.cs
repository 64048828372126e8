/*
 * Monitor audio model for Drake; it keeps all base behaviour except that audio mode is reported as
 * unsupported.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Models
{
    public class DrakeAudioControlModel : AccessoryMonitorAudioControlModel
    {
        /// <summary>
        /// Always false, whatever product value was passed to the constructor.
        /// </summary>
        public override bool SupportAudioMode
        {
            get
            {
                // Drake does not support mode change
                return false;
            }
        }

        public DrakeAudioControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }
    }
}
