/*
 * Sly audio view model: the base setup runs, then a Sly-specific control model is built from the
 * base's display product.
 */
using IXVEVO.Omen.AccessoryMonitorAudioModule.Models;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.ViewModels
{
    public class SlyAudioControlViewModel : BaseMainViewModel
    {
        public SlyAudioControlViewModel():base()
        {
            _model = new SlyAudioControlModel(_displayProduct);
        }
    }
}
