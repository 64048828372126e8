/*
 * Backs the Off panel of the memory lighting page, which offers only Apply and Discard. Navigation
 * enables both buttons only when the model's mode is not already Off. Apply disables them, tells
 * the model to turn lighting off and publishes a profile save. Discard publishes the Off mode
 * event, and MemoryLightingControlViewModel then navigates by the stored mode.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.MemoryLightingModule.Events;
using IXVEVO.Omen.MemoryLightingModule.Models;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.MemoryLightingModule.ViewModels
{
    public class OffModeControlViewModel : BindableBase, INavigationAware
    {
        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    _commonButtonDataContext = new CommonActionButtonViewModel(CommonButtonClick, false);
                    // Created lazily on first access with Reset hidden; a Restore action falls
                    // through and does nothing.
                    _commonButtonDataContext.ResetButton.MenuVisibility = false;
                }

                return _commonButtonDataContext;
            }
        }

        private CommonActionButtonViewModel _commonButtonDataContext;

        private IMemoryLightingModel _model;
        public OffModeControlViewModel(IMemoryLightingModel model)
        {
            _model = model;            
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var mode = _model.GetLightingMode();
            // Buttons start enabled only when another mode is stored.
            bool offenable = mode == LightingMode.Off ? false : true;
            CommonButtonDataContext.ApplyButton.MenuEnabled = offenable;
            CommonButtonDataContext.DiscardButton.MenuEnabled = offenable;            
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }


        private async Task CommonButtonClick(object param)
        {
            // If param is not a valid action name, TryParse leaves action at the enum's zero
            // value.
            Enum.TryParse(param as string, out KeyboardLightingConsts.CommonButtonActions action);

            switch (action)
            {
                case KeyboardLightingConsts.CommonButtonActions.Discard:
                    OmenPubSubEventBase<FuryMemoryLightingEvents, LightingMode>.Instance.Publish(LightingMode.Off);
                    break;
                case KeyboardLightingConsts.CommonButtonActions.Apply:
                    // Buttons are disabled before the model call, then ProfileSettingsSavedEvent
                    // is published with no payload.
                    CommonButtonDataContext.ApplyButton.MenuEnabled = false;
                    CommonButtonDataContext.DiscardButton.MenuEnabled = false;
                    _model.SetOffData();

                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    break;
                case KeyboardLightingConsts.CommonButtonActions.Restore:
                default:
                    break;
            }

            await Task.CompletedTask;
        }
    }
}
