/*
 * Drives the static-color lighting view. It keeps a selected brush in step with the model's
 * LedPreview sub-model and compares that brush against UserStore for Discard and Apply, and
 * against Default for Reset. It talks to the shared BasicAdvColorPickerControl only through
 * pub/sub events. It subscribes when the view is entered and unsubscribes when it is left. It
 * answers the picker's initialization requests, takes color changes from the picker into the
 * preview, and pushes the current color back after each navigation or button action. Every path
 * that changes the preview ends by recomputing which buttons are enabled.
 */
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Views;
using IXVEVO.Omen.TuringLightingModule.Enum;
using IXVEVO.Omen.TuringLightingModule.Models;
using IXVEVO.Omen.TuringLightingModule.Properties;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.TuringLightingModule.ViewModels
{
    using Prism.Regions;
    using System.Xaml;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.UI.Common;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Class TuringLightingStaticControlViewModel.
    /// </summary>
    public class TuringLightingStaticControlViewModel : BindableBase, INavigationAware
    {
        private DelegateCommand<string> _commonButtonsClickCommand;

        /// <summary>
        /// Created on first use and shared by the Discard, Apply and Reset buttons, which are told
        /// apart by their MenuData string.
        /// </summary>
        private DelegateCommand<string> CommonButtonsClickCommand => _commonButtonsClickCommand ?? (_commonButtonsClickCommand = new DelegateCommand<string>(CommonButtonsClickCommandExcute));
        private ITuringLightingControlModel _model;
        private IRegionManager _regionManager;

        /// <summary>
        /// The common button collection
        /// </summary>
        private ObservableCollection<IMenuItem> _commonButtonCollection;
        public ObservableCollection<IMenuItem> CommonButtonCollection { get => _commonButtonCollection; set => SetProperty(ref _commonButtonCollection, value); }

        /// <summary>
        /// The reset button
        /// </summary>
        private IMenuItem _resetButton;
        public IMenuItem ResetButton { get => _resetButton; set => SetProperty(ref _resetButton, value); }




        /// <summary>
        /// The color currently shown and previewed; it is the value sent to the picker and passed
        /// to ApplyInStaticMode.
        /// </summary>
        private SolidColorBrush _selectedColorBrush;
        public SolidColorBrush SelectedColorBrush { get => _selectedColorBrush; set => SetProperty(ref _selectedColorBrush, value); }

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

        public string RtxImage
        {
            get
            {
                // Picks the white card image when DeviceModel reports a white RTX card, otherwise
                // the default card image.
                if (DeviceModel.IsWhiteRTXCard)
                {
                    return "/IXVEVO.Omen.TuringLightingModule;component/Assets/img_geforcertx_white.png";
                }
                return "/IXVEVO.Omen.TuringLightingModule;component/Assets/img_geforce rtx4080_4090.png";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TuringLightingStaticControlViewModel" /> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public TuringLightingStaticControlViewModel(ITuringLightingControlModel model, IRegionManager regionManager)
        {
            _model = model;
            _regionManager = regionManager;
            // Seeds the selection from the current preview; OnNavigatedTo later overwrites it with
            // the stored color.
            SelectedColorBrush = _model.SubModel[SubModelEnum.LedPreview].StaticColorBrush;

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
                    MenuEnabled = false
                }
            };
            // Reset is kept apart from CommonButtonCollection, so the index-based updates for
            // Discard and Apply never reach it.
            ResetButton = new MenuItem
            {
                MenuName = Resources.Text_ResetToDefault,
                MenuCommand = CommonButtonsClickCommand,
                MenuData = KeyboardLightingConsts.CommonButtonActions.Reset.ToString(),
                MenuStyle = style,
                MenuVisibility = true,
                MenuEnabled = false
            };

            // All three buttons start disabled and are enabled here only if the model already
            // shows differences.
            UpdateCommonButtonsEnableStatus();
        }

        /// <summary>
        /// Called when [navigated to].
        /// </summary>
        /// <param name="navigationContext">The context.</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Receive the initializing notification from BasicAdvColorPicker control to initialize its own setting.
            OmenPubSubEventBase<CommonColorPickerEvents<string>, string>.Instance.Subscribe(InitializeColorPicker);
            // Receive the color value changed notification from BasicAdvColorPicker control to update the preview.
            OmenPubSubEventBase<CommonColorPickerEvents<SolidColorBrush>, SolidColorBrush>.Instance.Subscribe(ReceivedColorChanged);

            // A chained assignment that runs right to left: LedPreview takes the UserStore brush,
            // and SelectedColorBrush receives that same brush.
            SelectedColorBrush =
            _model.SubModel[SubModelEnum.LedPreview].StaticColorBrush =
                _model.SubModel[SubModelEnum.UserStore].StaticColorBrush;

            // Marking the preview as Static lets the mode comparison for Discard and Apply see a
            // pending change when the stored mode differs.
            _model.SubModel[SubModelEnum.LedPreview].LightingMode =
                TuringLightingModeEnum.Static;

            // Registers the picker view only when the region holds none, so repeated visits do not
            // add duplicate picker views.
            if (!_regionManager.Regions["TuringBasicAdvColorPickerRegion"].Views.OfType<BasicAdvColorPickerControl>().Any())
            {
                _regionManager.RegisterViewWithRegion("TuringBasicAdvColorPickerRegion", typeof(BasicAdvColorPickerControl));
            }
            // The picker is brought in after the subscriptions above, so its initialization
            // request can be answered by InitializeColorPicker.
            _regionManager.RequestNavigate("TuringBasicAdvColorPickerRegion", "BasicAdvColorPickerControl");

            // Pushes the stored color to the picker, which may already be showing a color from an
            // earlier visit.
            SyncColorPicker(SelectedColorBrush);
            UpdateCommonButtonsEnableStatus();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Removes the handlers added in OnNavigatedTo, so a view that is not active stops
            // reacting to picker events.
            OmenPubSubEventBase<CommonColorPickerEvents<string>, string>.Instance.Unsubscribe(InitializeColorPicker);
            OmenPubSubEventBase<CommonColorPickerEvents<SolidColorBrush>, SolidColorBrush>.Instance.Unsubscribe(ReceivedColorChanged);

            // Clears the picker region and restores only the preview brush; the preview mode is
            // left for the parent view to restore.
            _regionManager.RequestNavigate("TuringBasicAdvColorPickerRegion", string.Empty);

            // Discard preview value
            _model.SubModel[SubModelEnum.LedPreview].StaticColorBrush =
            _model.SubModel[SubModelEnum.UserStore].StaticColorBrush;
        }

        /// <summary>
        /// React the message from colorPicker and apply the preview color value to the region provider.
        /// </summary>
        /// <param name="colorBrush">The color.</param>
        private void ReceivedColorChanged(SolidColorBrush colorBrush)
        {
            // Both the preview model and SelectedColorBrush receive the same picked brush.
            _model.SubModel[SubModelEnum.LedPreview].StaticColorBrush = 
                SelectedColorBrush = colorBrush;
            UpdateCommonButtonsEnableStatus();
        }

        /// <summary>
        /// This function is called to execute the common button click command.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void CommonButtonsClickCommandExcute(string obj)
        {
            if (obj == KeyboardLightingConsts.CommonButtonActions.Discard.ToString())
            {
                // The model returns the brush to show after discarding; the picker is synced with
                // it below.
                SelectedColorBrush = _model.DiscardInStaticMode();
            }
            else if (obj == KeyboardLightingConsts.CommonButtonActions.Apply.ToString())
            {
                // Commits the shown color; the recomputed button state below is based on whatever
                // the model stores after this call.
                _model.ApplyInStaticMode(SelectedColorBrush);
            }
            else if (obj == KeyboardLightingConsts.CommonButtonActions.Reset.ToString())
            {
                // The model supplies the default brush, which becomes the new preview selection.
                SelectedColorBrush = _model.ResetInStaticMode();
            }

            // Runs for every action string, including unknown ones, so the picker always matches
            // SelectedColorBrush afterwards.
            SyncColorPicker(SelectedColorBrush);
            UpdateCommonButtonsEnableStatus();
        }

        /// <summary>
        /// Sync the BasicAdvColorPicker control by sending a message to its update function and update its color value.
        /// </summary>
        /// <param name="brush">The brush.</param>
        private void SyncColorPicker(SolidColorBrush brush)
        {
            // "ColorTransfer" marks a plain color update, as distinct from the
            // "initColorPickerData" setup message.
            var colorPickerData = new CommonColorPickerData();
            colorPickerData.Message = "ColorTransfer";
            colorPickerData.Color = brush;
            OmenPubSubEventBase<CommonColorPickerEvents<CommonColorPickerData>, CommonColorPickerData>.Instance.
                Publish(colorPickerData);
        }

        /// <summary>
        /// This function is called to update the common buttons enable status.
        /// </summary>
        private void UpdateCommonButtonsEnableStatus()
        {
            //Reset
            if (_model.SubModel[SubModelEnum.Default].StaticColorBrush.ToString() == _model.SubModel[SubModelEnum.LedPreview].StaticColorBrush.ToString())
            {
                // SolidColorBrush.ToString returns the color text such as "#FFFF0000", so two
                // different brush objects with the same color count as equal here.
                ResetButton.MenuEnabled = false;
            }
            else
            {
                ResetButton.MenuEnabled = true;
            }

            //Discard
            if (_model.SubModel[SubModelEnum.UserStore].StaticColorBrush.ToString() ==
                _model.SubModel[SubModelEnum.LedPreview].StaticColorBrush.ToString() &&
                _model.SubModel[SubModelEnum.LedPreview].LightingMode ==
                _model.SubModel[SubModelEnum.UserStore].LightingMode)
            {
                // Casting the action enum to an index assumes its values match the build order of
                // CommonButtonCollection, with Discard first and Apply second.
                CommonButtonCollection[(int)KeyboardLightingConsts.CommonButtonActions.Discard].MenuEnabled = false;
            }
            else
            {
                // Discard is enabled on any difference in color text or in mode. The following
                // Apply line instead compares the brush objects with !=, which is reference
                // inequality for SolidColorBrush, or any mode difference.
                CommonButtonCollection[(int)KeyboardLightingConsts.CommonButtonActions.Discard].MenuEnabled = true;
            }

            //Apply
            CommonButtonCollection[(int)KeyboardLightingConsts.CommonButtonActions.Apply].MenuEnabled = _model.SubModel[SubModelEnum.LedPreview].StaticColorBrush != _model.SubModel[SubModelEnum.UserStore].StaticColorBrush ||
                _model.SubModel[SubModelEnum.LedPreview].LightingMode != _model.SubModel[SubModelEnum.UserStore].LightingMode;
        }

        /// <summary>
        /// Initializes the basicAdvColorPicker control.
        /// </summary>
        private void InitializeColorPicker(string message)
        {
            // The reply carries the current selection plus the labels, slider images and border
            // size the picker needs to set itself up.
            var colorPickerData = new CommonColorPickerData();
            colorPickerData.Message = "initColorPickerData";
            colorPickerData.Color = SelectedColorBrush;
            colorPickerData.ColorPickerBasicColorLabel = Resources.Text_Color;
            colorPickerData.HueSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            colorPickerData.BrightSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
            // Border size passed to the picker for its layout.
            colorPickerData.BorderWidth = 48;
            colorPickerData.BorderHeight = 21;
            colorPickerData.LabelHue = Resources.Text_Hue;
            colorPickerData.LabelBright = Core.UI.Common.Properties.Resources.Text_Intensity;
            colorPickerData.LabelBasic = Resources.Text_Basic;
            colorPickerData.LabelAdvanced = Resources.Text_Advanced;

            OmenPubSubEventBase<CommonColorPickerEvents<CommonColorPickerData>, CommonColorPickerData>.Instance.
                Publish(colorPickerData);
        }
    }
}
