/*
 * Controls a memory integrity warning panel. CheckDeviceSecurity shows the panel when
 * UtilitySingleton reports IsVBSEnable and IntelOCUtility reports no OS/BIOS microcode. The close
 * command hides the panel and writes a log line. The first time an instance becomes visible, it
 * sends one analytics view event.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.IntelSDK;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Logger;
using Prism.Commands;
using Prism.Mvvm;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class PerformanceControlMSFTMemoryIntegrityVM : BindableBase
    {
        private bool _hasFiredGA = false;
        private bool _isVisible;
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (value != _isVisible)
                {
                    // Only a change from hidden to shown can send the event, and only once per
                    // instance. Later hide and show cycles send nothing. The tracking task is not
                    // awaited, so the setter does not wait for it.
                    if (value && !_hasFiredGA)
                    {
                        _hasFiredGA = true;

                        // GA: Check device security page has been viewed
                        CoreUiCommonAnalytics.TrackCheckDeviceSecurityView().ConfigureAwait(continueOnCapturedContext: false);
                    }
                }
                SetProperty(ref _isVisible, value);
            }
        }

        public DelegateCommand<object> CloseButtonClickCommand { get; set; }

        public PerformanceControlMSFTMemoryIntegrityVM()
        {
            // False matches the field's default, so this neither counts as a change nor sends
            // analytics.
            IsVisible = false;
            CloseButtonClickCommand = new DelegateCommand<object>(OnCloseButtonClick);
        }

        public bool CheckDeviceSecurity()
        {
            // Both values are read fresh on each call, so a later call can hide a panel that an
            // earlier call showed.
            IsVisible = UtilitySingleton.Instance.IsVBSEnable && !IntelOCUtility.Instance.HasOsBiosMicrocode();
            return IsVisible;
        }

        private void OnCloseButtonClick(object obj)
        {
            IsVisible = false;

            OMENEventSource.Log.Info("Memory Integrity warning dismissed.");
        }
    }
}
