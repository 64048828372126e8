/*
 * Handles the Static chassis lighting mode. It builds the visible zone and a StaticColorBrush
 * whose green or violet gradient depends on the color read at construction. It sends
 * SetLighting(0, null) when Static becomes current or when default data arrives while Static is
 * current. The shared Restore, Discard and Apply buttons act only while Static is current: Restore
 * resets the current mode, type and speed to ChassisLightingHelper.DefaultSetting and writes them,
 * Discard only calls InitialLightingSettings, and Apply writes the current mode.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Lumiere2LightingModule.Enums;
using IXVEVO.Omen.Lumiere2LightingModule.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Lumiere2LightingModule.ViewModels
{
    public class ChassisStaticColorControlViewModel : ChassisBaseControlViewModel
    {
        private SolidColorBrush[] colorInfo;
        private Brush _staticColorBrush;

        public Brush StaticColorBrush
        {
            get => _staticColorBrush;
            set => SetProperty(ref _staticColorBrush, value);
        }

        public ChassisStaticColorControlViewModel(ILumiere2LightingControlModel lightingModel)
            : base(lightingModel, ChassisLightingMode.Static)
        {
            ZoneButtonCollection = GetZoneButtonCollection();
            LightingBackgroundImageCollection = GetLightingBackgroundImageCollection();
            // Uses the _lightingColor captured by the base constructor, so the brush matches the
            // green/violet choice made when this view model was built.
            StaticColorBrush = CreateLinearGradientBrush();

            ChassisLightingEvents<ChassisLightingMode>.Instance.Subscribe(ModeChange);
            ChassisLightingEvents<KeyboardLightingConsts.CommonButtonActions>.Instance.Subscribe(CommonButtonClick);
        }

        #region Class Specific Functions

        protected override void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            base.RefreshLastSetting(obj);
        }

        protected override void ModeChange(ChassisLightingMode obj)
        {
            base.ModeChange(obj);
            var chassisCurrentLightingMode = Lumiere2LightingControlViewModel.CurrentChassisMode;
            // The event payload is not consulted; the static CurrentChassisMode chooses between
            // sending the command and the else branch.
            if (chassisCurrentLightingMode == _lightingMode)
            {
                SendSetColorCMD();
                return;
            }
            else
            {
                RefreshColor(colorInfo);
            }
        }

        protected override void SendSetColorCMD()
        {
            _lightingModel.SetLighting(0, null);
        }

        private void CommonButtonClick(KeyboardLightingConsts.CommonButtonActions action)
        {
            var chassisCurrentLightingMode = Lumiere2LightingControlViewModel.CurrentChassisMode;
            // Every mode's view model receives the same button event, so this check keeps the
            // action from being handled by an inactive mode.
            if (chassisCurrentLightingMode == _lightingMode)
            {
                switch (action)
                {
                    case KeyboardLightingConsts.CommonButtonActions.Restore:
                        // The in-memory current values are set before the writes. If the default
                        // mode is not Static, Restore therefore moves CurrentChassisMode away from
                        // this view model.
                        Lumiere2LightingControlViewModel.CurrentChassisMode = ChassisLightingHelper.DefaultSetting.Mode;
                        Lumiere2LightingControlViewModel.CurrentAnimationType = ChassisLightingHelper.DefaultSetting.AnimationType;
                        Lumiere2LightingControlViewModel.CurrentAnimationSpeed = ChassisLightingHelper.DefaultSetting.AnimationSpeed;
                        ChassisLightingHelper.WriteModeReg(ChassisLightingHelper.DefaultSetting.Mode);
                        ChassisLightingHelper.WriteAnimationTypeReg(ChassisLightingHelper.DefaultSetting.AnimationType);
                        ChassisLightingHelper.WriteSpeedReg(ChassisLightingHelper.DefaultSetting.AnimationSpeed);
                        ChassisLightingHelper.InitialLightingSettings();//ResetDefault后获取默认设置再调用自己的接口读注册表更新状态
                        break;
                    case KeyboardLightingConsts.CommonButtonActions.Discard:
                        // Discard writes nothing itself; it only calls InitialLightingSettings.
                        ChassisLightingHelper.InitialLightingSettings();
                        break;
                    case KeyboardLightingConsts.CommonButtonActions.Apply:
                        // Apply writes only the mode; the animation type and speed are written
                        // only by Restore.
                        ChassisLightingHelper.WriteModeReg(Lumiere2LightingControlViewModel.CurrentChassisMode);
                        break;
                }
            }
        }
        #endregion

    }
}
