/*
 * Drives the Off-mode lighting view. Opening it switches the model's preview mode to Off. The
 * Apply button is enabled only while that preview mode differs from the stored mode. Clicking
 * Apply asks the model to commit Off mode and then recomputes the button state. The Discard button
 * is created disabled, and the click handler acts on Apply alone.
 */
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.TuringLightingModule.Enum;
using IXVEVO.Omen.TuringLightingModule.Models;
using IXVEVO.Omen.TuringLightingModule.Properties;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.TuringLightingModule.ViewModels
{
    using Prism.Regions;
    using System.Xaml;

    /// <summary>
    /// Class TuringLightingOffControlViewModel.
    /// </summary>

    public class TuringLightingOffControlViewModel : BindableBase, INavigationAware
    {
        private DelegateCommand<string> _commonButtonsClickCommand;
        private ITuringLightingControlModel _model;

        // Common buttons : discard, apply.
        private ObservableCollection<IMenuItem> _commonButtonCollection;
        public ObservableCollection<IMenuItem> CommonButtonCollection { get => _commonButtonCollection; set => SetProperty(ref _commonButtonCollection, value); }

        /// <summary>
        /// Gets the common buttons click command.
        /// </summary>
        /// <value>The common buttons click command.</value>
        private DelegateCommand<string> CommonButtonsClickCommand => _commonButtonsClickCommand ?? (_commonButtonsClickCommand = new DelegateCommand<string>(CommonButtonsClickCommandExcute));

        public Visibility TuringVisibility
        {
            get
            {
                Visibility visibility = Visibility.Visible;
                // Re-evaluated on every read: no optional device shows the element, the A6 to A9
                // devices collapse it, and any other value keeps the default Visible.
                switch (DeviceModel.OmenOptionalDevice.Value)
                {
                    case OmenOptionalDeviceEnum.None:
                        visibility = Visibility.Visible;
                        break;
                    case OmenOptionalDeviceEnum.A6:
                    case OmenOptionalDeviceEnum.A7:
                    case OmenOptionalDeviceEnum.A8:
                    case OmenOptionalDeviceEnum.A9:
                        visibility = Visibility.Collapsed;
                        break;
                    default:
                        break;
                }
                return visibility;
            }
        }

        /// <summary>
        /// Picks the white card image when DeviceModel reports a white RTX card, otherwise the
        /// default card image.
        /// </summary>
        public string RtxImage
        {
            get
            {
                if (DeviceModel.IsWhiteRTXCard)
                {
                    return "/IXVEVO.Omen.TuringLightingModule;component/Assets/img_geforcertx_white.png";
                }
                return "/IXVEVO.Omen.TuringLightingModule;component/Assets/img_geforce rtx4080_4090.png";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TuringLightingOffControlViewModel" /> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public TuringLightingOffControlViewModel(ITuringLightingControlModel model)
        {
            _model = model;

            // The as-cast yields null if the resource is missing or is not a Style, leaving the
            // buttons unstyled instead of throwing.
            var style = Application.Current.Resources["StyleIntelOCButtonV2"] as Style;
            CommonButtonCollection = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName =Resources.Text_DiscardChanges,
                    MenuCommand= CommonButtonsClickCommand,
                    MenuData =KeyboardLightingConsts.CommonButtonActions.Discard.ToString(),
                    MenuStyle = style,
                    MenuVisibility = true,
                    MenuEnabled = false
                },
                new MenuItem
                {
                    MenuName =Resources.Text_Apply,
                    MenuCommand= CommonButtonsClickCommand,
                    MenuData=KeyboardLightingConsts.CommonButtonActions.Apply.ToString(),
                    MenuStyle = style,
                    MenuVisibility =true,
                    MenuEnabled = true
                }
            };
            // The buttons are built Discard first and Apply second, and
            // UpdateCommonButtonsEnableStatus relies on Apply sitting at index 1.
            UpdateCommonButtonsEnableStatus();
        }

        /// <summary>
        /// Called when [navigated to].
        /// </summary>
        /// <param name="navigationContext">The context.</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Entering this view sets the preview to Off; the stored mode changes only on Apply.
            _model.SubModel[SubModelEnum.LedPreview].LightingMode = TuringLightingModeEnum.Off;

            UpdateCommonButtonsEnableStatus();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        /// <summary>
        /// This function is called to execute the common button click command.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void CommonButtonsClickCommandExcute(string obj)
        {
            // Any action string other than Apply, including Discard, falls through with no effect.
            if (obj == KeyboardLightingConsts.CommonButtonActions.Apply.ToString())
            {
                _model.ApplyInOffMode();
                UpdateCommonButtonsEnableStatus();
            }
        }

        /// <summary>
        /// This function is called to update the common buttons enable status.
        /// </summary>
        private void UpdateCommonButtonsEnableStatus()
        {
            // Example: if the stored mode is Static and the preview is Off after navigation, Apply
            // is enabled; once the model reports equal modes, it is disabled.
            if (_model.SubModel[SubModelEnum.LedPreview].LightingMode !=
                _model.SubModel[SubModelEnum.UserStore].LightingMode)
            {
                CommonButtonCollection[1].MenuEnabled = true;
            }
            else
            {
                CommonButtonCollection[1].MenuEnabled = false;
            }
        }
    }
}
