using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.ViewModels
{
    /// <summary>  
    /// Represents the ViewModel for the Mega Drive Gear Switch control.  
    /// </summary>  
    public partial class MegaDriveGearSwitchControlViewModel : BaseMainViewModel
    {
        private async Task OnPictureInPictureSizeChange(object size)
        {
            if (CheckIsOSDOpen())
            {
                this.LogInfo($"{GetType().Name}, OSD is opened.");
                return;
            }
            var nsize = Convert.ToInt32(size);
            // Values outside 0 to 7 are ignored, leaving the tooltip and PIP size unchanged.
            // Convert.ToInt32 rounds fractional slider values to the nearest even, so 2.5 becomes
            // 2.
            if(nsize >= 0 && nsize <= 7)
            {
                SliderToolTip = $"{nsize}";
                await _model.SetPIPSize(nsize);
            }
        }

        private async Task OnViewingModeClick(object parameter)
        {
            if (CheckIsOSDOpen())
            {
                this.LogInfo($"{GetType().Name}, OSD is opened.");
                return;
            }
            LoadingStyleChange(true);
            // Parameter must be a boxed ViewingModeTypes, or this cast throws after loading
            // started.
            var mode = (ViewingModeTypes)parameter;

            SetViewingMode(mode);
            await _model.SetViewingMode(mode);
            this.LogInfo($"{GetType().Name}, OnViewingModeClick(), _model.SetViewingMode(), mode = {mode}");
            // Keeps the loading style shown at least 200 ms after the model call returns.
            await Task.Delay(200);
            LoadingStyleChange(false);
        }
    }
}
