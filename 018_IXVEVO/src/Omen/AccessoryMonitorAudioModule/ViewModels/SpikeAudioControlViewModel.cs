/*
 * Spike audio view model: the base setup runs, then a Spike-specific control model is built from
 * the base's display product.
 */
using IXVEVO.Omen.AccessoryMonitorAudioModule.Models;


namespace IXVEVO.Omen.AccessoryMonitorAudioModule.ViewModels
{
    public class SpikeAudioControlViewModel : BaseMainViewModel
    {
        public SpikeAudioControlViewModel():base()
        {
            _model = new SpikeAudioControlModel(_displayProduct);
        }
    }
}
