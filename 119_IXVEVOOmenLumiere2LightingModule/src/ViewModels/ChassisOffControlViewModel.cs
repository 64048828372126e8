/*
 * Handles the Off chassis lighting mode. It shows the zone with its button hidden and in the off
 * style. When Off becomes the current mode, or default data arrives while Off is current, it sends
 * SetLighting(255, null). On Apply while Off is current, it stores the mode through
 * ChassisLightingHelper.WriteModeReg.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Lumiere2LightingModule.Enums;
using IXVEVO.Omen.Lumiere2LightingModule.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Windows;

namespace IXVEVO.Omen.Lumiere2LightingModule.ViewModels
{
    public class ChassisOffControlViewModel : ChassisBaseControlViewModel
    {
        public ChassisOffControlViewModel(ILumiere2LightingControlModel lightingModel)
            : base(lightingModel, ChassisLightingMode.Off)
        {
            ZoneButtonCollection = GetOffZoneButtonCollection();
            LightingBackgroundImageCollection = GetLightingBackgroundImageCollection();

            ChassisLightingEvents<ChassisLightingMode>.Instance.Subscribe(ModeChange);
            ChassisLightingEvents<KeyboardLightingConsts.CommonButtonActions>.Instance.Subscribe(CommonButtonClick);
        }

        #region Class Specific Functions

        /// <summary>
        /// The payload is ignored; the shared CurrentChassisMode decides whether this instance
        /// sends its command.
        /// </summary>
        protected override void ModeChange(ChassisLightingMode obj)
        {
            var chassisCurrentLightingMode = Lumiere2LightingControlViewModel.CurrentChassisMode;
            if (chassisCurrentLightingMode == _lightingMode)
            {
                SendSetColorCMD();
                return;
            }
        }

        protected override void SendSetColorCMD()
        {
            _lightingModel.SetLighting(255, null);
        }

        /// <summary>
        /// Restore and Discard are ignored here. Only Apply, and only while Off is the current
        /// mode, writes the mode.
        /// </summary>
        private void CommonButtonClick(KeyboardLightingConsts.CommonButtonActions action)
        {
            var chassisCurrentLightingMode = Lumiere2LightingControlViewModel.CurrentChassisMode;
            if (chassisCurrentLightingMode == _lightingMode && action == KeyboardLightingConsts.CommonButtonActions.Apply)
            {
                ChassisLightingHelper.WriteModeReg(Lumiere2LightingControlViewModel.CurrentChassisMode);
            }
        }
        #endregion
    }
}
