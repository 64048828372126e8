/*
 * Overlay view model that runs the base configuration update and then sets the preview
 * description. The description is a select-location prompt while the FPS counter is visible, and
 * empty otherwise.
 */
using IXVEVO.Omen.Core.UI.Common;
using Prism.Mvvm;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public class NookOverlayControlViewModel : AccessoryMonitorOverlayControlBaseViewModel
    {
        public override string PreviewDescription 
        {
            get => _previewDescription;
            set => SetProperty(ref _previewDescription, value);
        }

        protected override void UpdateOverlayConfiguration()
        {
            // The base update runs first, so whatever it puts in PreviewDescription is overwritten
            // below.
            base.UpdateOverlayConfiguration();

            if (MonitorOverlayPreviewVM.FPSCounterLocationControl.FPSCounterVisible)
            {
                PreviewDescription = Properties.Resources.Text_SelectLocation;
            }
            else
            {
                PreviewDescription = string.Empty;
            }
        }
    }
}
