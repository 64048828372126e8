/*
 * Backs the static-color panel, where a horizontal color picker shows the stored static color and
 * Apply, Discard and Reset write or abandon color changes. applyData holds the model's static
 * settings; it is loaded on each navigation, edited and sent back through SetStaticData. Any color
 * change in the picker enables Apply and Discard. Applying or restoring disables them again and
 * publishes a profile save.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.MemoryLightingModule.Models;
using System;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using System.Windows.Controls;
using IXVEVO.Omen.MemoryLightingModule.Events;
using IXVEVO.Omen.Core.Common.Events;
using System.Windows.Media;

namespace IXVEVO.Omen.MemoryLightingModule.ViewModels
{
    public class StaticModeControlViewModel : BindableBase, INavigationAware
    {
        public StaticColorPickerViewModel ColorPickerVM
        {
            get => _colorPickerVM;
            set => SetProperty(ref _colorPickerVM, value);
        }
        private StaticColorPickerViewModel _colorPickerVM;

        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    _commonButtonDataContext = new CommonActionButtonViewModel(CommonButtonClick, false);
                    // Created lazily, so OnNavigatedTo and the color handler can use it on first
                    // call; clicks are routed to CommonButtonClick.
                    _commonButtonDataContext.ResetButton.MenuEnabled = true;
                }

                return _commonButtonDataContext;
            }
        }

        private CommonActionButtonViewModel _commonButtonDataContext;

        private const string GroupNamePrefix = "FuryLightingStatic";
        private IMemoryLightingModel _model;
        /// <summary>
        /// Static settings read from the model on navigation; only Color is changed here before
        /// they are written back.
        /// </summary>
        private Core.Model.DataStructure.Modules.FuryMemoryLighting.Structs.StaticModeData applyData;

        public StaticModeControlViewModel(IMemoryLightingModel model)
        {
            _model = model;
            ColorPickerVM = new StaticColorPickerViewModel(GroupNamePrefix, Orientation.Horizontal)
            {
                BasicBorderHeight = 30
            };

            ColorPickerVM.ColorChangedEvent += ColorPickerVM_ColorChangedEvent;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            applyData = _model.GetStaticData();
            ColorPickerVM.UpdateColorPickerValue(applyData.Color);

            var mode = _model.GetLightingMode();
            // Buttons start enabled only when the stored mode is not Static.
            bool staticEnable = mode == LightingMode.Static ? false : true;
            CommonButtonDataContext.ApplyButton.MenuEnabled = staticEnable;
            CommonButtonDataContext.DiscardButton.MenuEnabled = staticEnable;
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        private void ColorPickerVM_ColorChangedEvent(SolidColorBrush brush)
        {
            // Any picker change enables both buttons with no comparison against the stored color,
            // so picking the original color again still leaves them enabled.
            CommonButtonDataContext.ApplyButton.MenuEnabled = true;
            CommonButtonDataContext.DiscardButton.MenuEnabled = true;
        }

        private async Task CommonButtonClick(object param)
        {
            // If param is not a valid action name, TryParse leaves action at the enum's zero
            // value.
            Enum.TryParse(param as string, out KeyboardLightingConsts.CommonButtonActions action);

            switch (action)
            {
                case KeyboardLightingConsts.CommonButtonActions.Restore:
                    // Restore copies DefaultColor into the data, shows it in the picker and saves
                    // at once, without a separate Apply.
                    applyData.Color = applyData.DefaultColor;
                    ColorPickerVM.UpdateColorPickerValue(applyData.Color);

                    CommonButtonDataContext.ApplyButton.MenuEnabled = false;
                    CommonButtonDataContext.DiscardButton.MenuEnabled = false;
                    _model.SetStaticData(applyData);
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    break;
                case KeyboardLightingConsts.CommonButtonActions.Discard:
                    // Discard publishes the Static mode event; MemoryLightingControlViewModel then
                    // navigates by the model's stored mode.
                    OmenPubSubEventBase<FuryMemoryLightingEvents, LightingMode>.Instance.Publish(LightingMode.Static);
                    break;
                case KeyboardLightingConsts.CommonButtonActions.Apply:
                    // Apply takes the picker's SelectedColor, not the brush from the last change
                    // event.
                    applyData.Color = ColorPickerVM.SelectedColor;
                    CommonButtonDataContext.ApplyButton.MenuEnabled = false;
                    CommonButtonDataContext.DiscardButton.MenuEnabled = false;
                    _model.SetStaticData(applyData);
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    break;
                default:
                    break;
            }

            await Task.CompletedTask;
        }
    }
}
