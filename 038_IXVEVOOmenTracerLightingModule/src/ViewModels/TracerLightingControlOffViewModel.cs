/*
 * View model for turning the chassis lighting off. Its single bottom button is Apply, and it is
 * enabled only when the base class reports that a mode other than the stored one is selected. When
 * this view's mode is selected, it publishes the cached Off zone data through
 * ChassisLightingEvents so that listeners preview it. Apply writes the current wake/sleep state
 * and zone through the model, then re-evaluates the button.
 */
using IXVEVO.Omen.Core.Analytics;
using Prism.Commands;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.TracerLightingModule.Enums;
using IXVEVO.Omen.TracerLightingModule.Models;
using IXVEVO.Omen.TracerLightingModule.Properties;

namespace IXVEVO.Omen.TracerLightingModule.ViewModels
{
    public class TracerLightingControlOffViewModel : TracerLightingBaseControlViewModel
    {
        #region Command
        private DelegateCommand<string> _applyMenuClickCommand;
        /// <summary>
        /// The command is created lazily on first access and then reused, so the button always
        /// holds the same command object.
        /// </summary>
        private DelegateCommand<string> ApplyMenuClickCommand =>
            _applyMenuClickCommand ?? (_applyMenuClickCommand = new DelegateCommand<string>(ApplyMenuClickCommandExcute));
        #endregion

        #region Get Data
        /// <summary>
        /// Reads the Off-mode entry from the base class's cache collection each time rather than
        /// keeping its own copy.
        /// </summary>
        private ZoneData CurrentData => CacheDataCollection.DataCollection[TracerLightIngMode.OFF];
        #endregion

        #region Constructor 
        public TracerLightingControlOffViewModel(IAnalyticsService analyticsService, ITracerLightingControlModel lightingModel)
            : base(analyticsService, lightingModel, MenuMode.Off)
        {

            // Initialize Bottom Button
            CommonButtonCollection = new ObservableCollection<IMenuItem>()
            {
                new MenuItem
                {
                    // This is the only button, and ShowApplyBtn reaches it as index 0, so adding
                    // buttons in front of it would change which one gets enabled.
                    MenuName = Resources.Text_Apply,
                    MenuCommand = ApplyMenuClickCommand,
                    MenuData = KeyboardLightingConsts.CommonButtonActions.Apply.ToString(),
                    MenuStyle = System.Windows.Application.Current.Resources["StyleIntelOCButton"] as System.Windows.Style,
                    MenuVisibility = true
                }
            };
            // Sets the initial enabled state right after the button exists. Calling it before the
            // collection is assigned would fail.
            ShowApplyBtn();
        }
        #endregion

        #region Inner Method 
        private void ShowApplyBtn()
        {
            CommonButtonCollection[0].MenuEnabled = IsSelectDifferentMode();
        }
        #endregion

        #region Outer Method
        private void ApplyMenuClickCommandExcute(string obj)
        {
            // Only the wake/sleep state and zone are passed, and the model supplies the data
            // itself. The button is re-evaluated afterwards, because the selected-versus-stored
            // comparison may now be different.
            CurrentModel.SetZoneData(CurrentWakeSleepMode, CurrentZone);
            ShowApplyBtn();
        }
        #endregion

        #region Override Method
        protected override void OnModeSelected(MenuMode mode)
        {
            base.OnModeSelected(mode);
            // The comparison runs after the base handler, so preview and button refresh happen
            // only when the requested mode matches CurrentMode.
            if (CurrentMode == mode)
            {
                ChassisLightingEvents<ZoneData>.Instance.Publish(CurrentData);
                ShowApplyBtn();
            }
        }
        #endregion
    }
}
