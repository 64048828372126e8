/*
 * Extends CirrusDisplayControlViewModel with bindable brightness, contrast and adaptive-sync
 * settings. RefreshSetting copies an incoming DisplayDataInfo into those properties under the
 * _isRefreshing flag, then passes it to the base. When a slider is released, it is identified by
 * the string "Contrast" or "Brightness". Its value is saved to the profile through
 * _appliedDataInfo if it differs from the applied value, and it is sent to the model in either
 * case. Adaptive-sync changes are saved and sent through an awaited model call, with the loading
 * indicator shown meanwhile. All model calls use dynamic dispatch on _model.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using Prism.Commands;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public class RathDisplayControlViewModel : CirrusDisplayControlViewModel
    {
        private int _displayBrightness;
        private int _displayContrast;
        private OnOffSwitch _adaptiveSyncSwitch;
        private DelegateCommand<object> _mouseUpCommand;
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _adaptiveSyncCommand;

        public int DisplayBrightness
        {
            get => _displayBrightness;
            set => SetProperty(ref _displayBrightness, value);
        }

        public int DisplayContrast
        {
            get => _displayContrast;
            set => SetProperty(ref _displayContrast, value);
        }

        public OnOffSwitch AdaptiveSyncSwitch
        {
            get => _adaptiveSyncSwitch;
            set => SetProperty(ref _adaptiveSyncSwitch, value);
        }

        /// <summary>
        /// Created lazily on first access; the command parameter names the slider that was
        /// released.
        /// </summary>
        public DelegateCommand<object> MouseUpCommand => _mouseUpCommand ?? (_mouseUpCommand = new DelegateCommand<object>(MouseUp));

        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> AdaptiveSyncCommand => _adaptiveSyncCommand ?? (_adaptiveSyncCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(async x => await AdaptiveSyncValueChanged(x)));

        protected override void RefreshSetting(DisplayDataInfo dataInfo)
        {
            // Marks the updates below as coming from dataInfo, so AdaptiveSyncValueChanged, if run
            // while the flag is set, skips saving and re-sending.
            _isRefreshing = true;
            AdaptiveSyncSwitch = dataInfo.AdaptiveSyncStatus;
            DisplayBrightness = dataInfo.DisplayBrightness;
            DisplayContrast = dataInfo.DisplayContrast;

            base.RefreshSetting(dataInfo);
        }

        protected async Task SetAdaptiveSyncStatusAsync(OnOffSwitch status)
        {
            LoadingStyleChange(true);
            // The call is dynamically dispatched, so a missing SetAdaptiveSyncStatus on the
            // runtime model type fails only at run time.
            await ((dynamic)_model).SetAdaptiveSyncStatus(status);
            LoadingStyleChange(false);
        }

        private void MouseUp(object obj)
        {
            // Any other parameter text does nothing, and a null parameter throws at ToString. For
            // example, releasing contrast at 50 with 40 applied saves 50 and sends 50.
            switch (obj.ToString())
            {
                case "Contrast":
                    if (DisplayContrast != _appliedDataInfo.DisplayContrast)
                    {
                        _appliedDataInfo.DisplayContrast = DisplayContrast;

                        SaveDataToProfile(true, false);
                    }
                    ((dynamic)_model).SetDisplayContrast(DisplayContrast);
                    break;

                case "Brightness":
                    if (DisplayBrightness != _appliedDataInfo.DisplayBrightness)
                    {
                        _appliedDataInfo.DisplayBrightness = DisplayBrightness;

                        SaveDataToProfile(true, false);
                    }
                    ((dynamic)_model).SetDisplayBrightness(DisplayBrightness);
                    break;
            }
        }

        private async Task AdaptiveSyncValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            // Only user changes reach the profile and the model; during a refresh the value
            // already came from dataInfo.
            if (!_isRefreshing)
            {
                LoadingStyleChange(true);

                _appliedDataInfo.AdaptiveSyncStatus = AdaptiveSyncSwitch;

                SaveDataToProfile(false, false);
                await SetAdaptiveSyncStatusAsync(AdaptiveSyncSwitch);

                LoadingStyleChange(false);
            }

            // This runs on both paths, so after a refresh _appliedDataInfo still matches the
            // switch shown.
            _appliedDataInfo.AdaptiveSyncStatus = AdaptiveSyncSwitch;

            ShowCommonButton();
        }
    }
}
