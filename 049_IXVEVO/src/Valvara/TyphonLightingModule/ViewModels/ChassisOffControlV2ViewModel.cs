using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.TyphonLightingModule.Enums;
using IXVEVO.Omen.TyphonLightingModule.Models;
using IXVEVO.Omen.TyphonLightingModule.Properties;
using Prism.Commands;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.TyphonLightingModule.ViewModels
{
    /// <summary>
    /// ViewModel of the lighting off and apply button.
    /// </summary>
    public class ChassisOffControlV2ViewModel : ChassisBaseControlViewModelV2, INavigationAware
    {
        #region Commands

        private DelegateCommand<string> _applyMenuClickCommand;

        private DelegateCommand<string> ApplyMenuClickCommand =>
            _applyMenuClickCommand ?? (_applyMenuClickCommand = new DelegateCommand<string>(ApplyMenuClickCommandExcute));
        #endregion
        /// <summary>
        /// Constructor of ChassisOffControlV2ViewModel.
        /// </summary>
        /// <param name="lightingModel">Typhon Lighting Model.</param>
        public ChassisOffControlV2ViewModel(ITyphonLightingModel lightingModel) : base(lightingModel)
        {

            CommonButtonCollection = new ObservableCollection<IMenuItem>()
            {
                new MenuItem()
                {
                    MenuName = Properties.Resources.Text_Apply,
                    MenuCommand = ApplyMenuClickCommand,
                    MenuData = CommonButtonActions.Apply.ToString(),
                    MenuStyle = Application.Current.Resources["StyleIntelOCButton"] as Style,
                    MenuVisibility = true
                }
            };
        }

        /// <summary>
        /// Turns the lighting off, tells the other views that OFF is now the mode, then refreshes
        /// the Apply state.
        /// </summary>
        private void ApplyMenuClickCommandExcute(string obj)
        {
            SendSetColorCMD();
            ChassisLightingEvents<LightingMode>.Instance.Publish(LightingMode.OFF);
            ShowApplyButton();
        }

        /// <summary>
        /// Apply is disabled while the last mode read from the device is OFF, because applying
        /// would change nothing.
        /// </summary>
        protected void ShowApplyButton()
        {
            bool applyVisibility = _oldMode.Equals(LightingMode.OFF) ? false : true;
            CommonButtonCollection[0].MenuEnabled = applyVisibility;
        }

        protected override void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            // The mode is converted to LightingMode by its name, so the names in both enums must
            // match.
            _oldMode = (LightingMode)Enum.Parse(typeof(LightingMode), obj.Mode.ToString());
            base.RefreshLastSetting(obj);
        }
        protected override void SendSetColorCMD()
        {
            _lightingModel.SetOffMode();
        }

        /// <summary>
        /// Called when the implementer has been navigated to.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            ShowApplyButton();
        }

        /// <summary>
        /// Called to determine if this instance can handle the navigation request.
        /// </summary>
        /// <param name="navigationContext">The navigation context</param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Called when the implementer is being navigated away from.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }
    }
}
