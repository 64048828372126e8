/*
 * Drake audio view model that stores a DrakeAudioControlModel for the inherited _displayProduct in
 * the base _model field.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.ViewModels
{
    public class DrakeAudioControlViewModel : BaseMainViewModel
    {
        public DrakeAudioControlViewModel()
        {
            // The base class initializes first, so _displayProduct already holds its value here.
            _model = new Models.DrakeAudioControlModel(_displayProduct);
        }
    }
}
