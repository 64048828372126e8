/*
 * View model for the main light sync view, supplying the header title, the background image and
 * the shared action buttons. Button clicks go through CommonButtonClick, which either publishes a
 * static lighting event or changes groups in the shared model. While the view is the navigation
 * target, it listens for changes to attached light sync devices and asks the model to rebuild its
 * add-device list.
 */
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.Model.Device.Models.LightSync;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.LightSyncModule.Models;
using IXVEVO.Omen.LightSyncModule.Properties;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.LightSyncModule.ViewModels
{
    public class LightSyncControlViewModel : BindableBase, Core.UI.Common.ViewModels.IViewModelBase, INavigationAware
    {

        #region Private Fields

        private CommonActionButtonViewModel _commonButtonDataContext;
        private ILightSyncControlModel _model;

        #endregion

        #region Public Properties

        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }

        public ObservableCollection<IMenuItem> ModeMenuCollection { get; set; }

        public string ModeMenuLabel { get; set; }

        /// <summary>
        /// Each read builds a fresh MenuItem holding the localized title, and assignments are
        /// ignored.
        /// </summary>
        public IMenuItem ModuleHeader
        {
            get
            {
                var _menuItem = new Core.UI.Common.Models.MenuItem();
                _menuItem.MenuName = IXVEVO.Omen.LightSyncModule.Properties.Resources.Text_Title;

                return _menuItem;
            }

            set { }
        }

        public string BackgroundImage
        {
            get
            {
                return "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
            }
        }


        #endregion


        #region Common button

        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                // Created lazily on first read and then reused, with its reset button enabled.
                if (_commonButtonDataContext == null)
                {
                    _commonButtonDataContext = new CommonActionButtonViewModel(CommonButtonClick, false);
                    _commonButtonDataContext.ResetButton.MenuEnabled = true;
                }

                return _commonButtonDataContext;
            }
        }

        private async Task CommonButtonClick(object param)
        {
            var buttonAction = CommonButtonActions.Apply;
            // The parameter is expected to be an action name string, parsed into
            // CommonButtonActions.
            System.Enum.TryParse(param as string, out buttonAction);

            switch (buttonAction)
            {
                case CommonButtonActions.Apply:
                    // Apply publishes a Static lighting event that carries the action value as its
                    // data.
                    LightSyncHelper.Publish(new LightingEventData
                    {
                        Mode = LightingMode.Static,
                        Data = buttonAction
                    });
                    break;
                // Restore appends a new group through the model. Discard removes group index 2,
                // which RemoveGroup ignores when fewer than three groups exist.
                case CommonButtonActions.Restore:
                    _model.CreateGroup();
                    break;
                case CommonButtonActions.Discard:
                    _model.RemoveGroup(2);
                    break;
            }
            // No asynchronous work is done here; awaiting a completed task only satisfies the
            // async signature.
            await Task.CompletedTask;
        }

        #endregion



        #region Constructor

        public LightSyncControlViewModel(ILightSyncControlModel model)
        {
            _model = model;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Subscribed on arrival and removed in OnNavigatedFrom, so the shared helper stops
            // calling this instance once the view is left.
            LightSyncHelper.LightSyncAttachedDevicesChanged += OnLightSyncAttachedDevicesChanged;
        }

        private void OnLightSyncAttachedDevicesChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The rebuilt list is held inside the model; nothing is passed back to the view here.
            _model.GetDeviceListOfAddDevice();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets navigation reuse this instance instead of creating a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            LightSyncHelper.LightSyncAttachedDevicesChanged -= OnLightSyncAttachedDevicesChanged;
        }


        #endregion
    }
}
