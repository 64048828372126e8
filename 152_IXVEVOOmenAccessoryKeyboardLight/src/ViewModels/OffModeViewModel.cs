/*
 * Subview for the Off lighting mode. It has no editable settings, so the apply, reset, discard,
 * refresh and animation members do nothing. It shows a non-draggable keyboard and, when its effect
 * is applied, sends the off command to the device.
 */
using IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Keyboard;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Mvvm;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.ViewModels
{
    public class OffModeViewModel : BindableBase, IBaseLightingModeViewModel
    {
        private bool _isControlVisible;

        public bool IsControlVisible
        {
            get { return _isControlVisible; }
            set
            {
                if (value != _isControlVisible)
                {
                    SetProperty(ref _isControlVisible, value);
                }
            }
        }

        private KeyboardControlViewModel _keyboardVM = null;
        public KeyboardControlViewModel KeyboardVM
        {
            get
            {
                // Built on first read. It is offset by the model's Off-mode keyboard left and top
                // values, is not draggable, and gets the model's shared keyboard settings.
                if (_keyboardVM == null)
                {
                    _keyboardVM = new KeyboardControlViewModel();
                    _keyboardVM.KeyboardMargin = new System.Windows.Thickness(
                        _model.OffKeyboardLeft, _model.OffKeyboardTop, 0, 0);
                    _keyboardVM.IsDraggable = false;
                    _model.SetKeyboardCommonProperties(_keyboardVM);
                }
                return _keyboardVM;
            }
            set { SetProperty(ref _keyboardVM, value); }
        }

        private IAccessoryKeyboardLightingV3ControlModel _model;
        public OffModeViewModel(IAccessoryKeyboardLightingV3ControlModel model)
        {
            _model = model;
        }

        public void ApplyChanges()
        {
        }

        public void ResetToDefault()
        {
        }

        public void DiscardChanges()
        {
        }

        /// <summary>
        /// Turns the lighting off first, then writes it to flash when the caller asks for that or
        /// the capabilities table says this keyboard type always stores to flash.
        /// </summary>
        public async Task SetAppliedLightingEffect(bool storeToFlash)
        {
            await _model.Hid.SetOffLighting();
            if (storeToFlash ||
                LightingCapabilities.AlwaysStoreToFlash[_model.Type])
            {
                await _model.Hid.StoreLightingEffectDataToFlash();
            }
        }

        public void UpdateUIByCached()
        {
        }

        public void UpdateKeyboardLayout()
        {
            // The first call also creates KeyboardVM through its getter before the layout is
            // applied.
            KeyboardVM.SetKeyboardLayout(_model.KeyboardLayout);
        }

        public void StartAnimation() { }
        public void StopAnimation() { }
    }
}
