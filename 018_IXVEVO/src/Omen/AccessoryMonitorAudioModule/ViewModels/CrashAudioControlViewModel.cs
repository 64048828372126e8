/*
 * Crash audio view model that stores a CrashAudioControlModel for the inherited _displayProduct in
 * the base _model field.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.ViewModels
{
    public class CrashAudioControlViewModel : BaseMainViewModel
    {
        public CrashAudioControlViewModel()
        {
            // The base class initializes first, so _displayProduct already holds its value here.
            _model = new Models.CrashAudioControlModel(_displayProduct);
        }
    }
}
