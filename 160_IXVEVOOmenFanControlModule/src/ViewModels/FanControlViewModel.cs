/*
 * Drives the fan control page, which has three grouped mode buttons, a reset button that returns
 * to Normal, and a system info monitor. The checked state of the mode buttons mirrors the mode
 * stored by the model. A click turns the button's MenuData back into a FanMode, hands it to the
 * model and sends an analytics event. Navigation, profile changes and accessibility preference
 * changes each reread the stored mode and re-check the buttons. Monitoring runs from navigation to
 * the page until leaving it, and pauses while the window is minimized; profile notifications are
 * subscribed only while the view is active.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FanControl.Enums;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.FanControlModule.Models;
using IXVEVO.Omen.FanControlModule.Views;
using Microsoft.Win32;
using Prism;
using Prism.Commands;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.FanControlModule.ViewModels
{
    public class FanControlViewModel : BindableBase, INavigationAware, Core.UI.Common.ViewModels.IOmenWindowEventAware, IActiveAware
    {
        protected IFanControlModel _model;

        protected IMenuItem _moduleHeader;

        /// <summary>
        /// Touching CommonButtonDataContext here creates it with ResetButtonClick as the reset
        /// action, then hides apply and discard and enables reset.
        /// </summary>
        public FanControlViewModel(IFanControlModel fanControlModel, IAnalyticsService analyticsService)
        {
            _model = fanControlModel;
            _analyticsService = analyticsService;
            ModuleHeader = ModuleHeaderItem;
            FanModeCollection = GetFanModeCollection();
            CommonButtonDataContext.ApplyButton.MenuVisibility = false;
            CommonButtonDataContext.DiscardButton.MenuVisibility = false;
            CommonButtonDataContext.ResetButton.MenuEnabled = true;
            IsActiveChanged += OnActiveChanged;
            // Accessibility preference changes rebuild the buttons, so their styles and icons are
            // looked up again from application resources.
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
            SanityCheckVM = new StartupSanityCheckControlViewModel();
        }

        private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            if (e.Category == UserPreferenceCategory.Accessibility)
            {
                // A new collection replaces the old one so bindings see the change through
                // SetProperty; new items start with Quiet checked, which is why the stored mode is
                // applied right after.
                FanModeCollection = GetFanModeCollection();
                RefreshFanModeButton(_model.GetFanMode());
            }
        }

        public IMenuItem ModuleHeader
        {
            get { return _moduleHeader; }
            set { SetProperty(ref _moduleHeader, value); }
        }
        /// <summary>
        /// Builds a new MenuItem on every read; the constructor reads it once into ModuleHeader.
        /// </summary>
        public IMenuItem ModuleHeaderItem
        {
            get
            {
                return new MenuItem
                {
                    MenuName = Properties.Resources.Text_FanControl,
                    MenuStyle = Application.Current.Resources["SystemMenuButtonStyle"] as Style
                };
            }
        }

        private bool _isActive;
        public bool IsActive
        {
            get
            {
                return _isActive;
            }

            set
            {
                // IsActiveChanged fires only on a real change, so setting the same value twice
                // never subscribes to profile changes twice.
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public string BackgroundImage
        {
            get
            {
                return "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
            }
        }

        protected ObservableCollection<IMenuItem> _fanModeCollection;
        public ObservableCollection<IMenuItem> FanModeCollection
        {
            get { return _fanModeCollection; }
            set { this.SetProperty(ref _fanModeCollection, value); }
        }

        private SystemInfoControlViewModel _systemInfoDataContext;
        public SystemInfoControlViewModel SystemInfoDataContext
        {
            get
            {
                // Created on first read with this view model's type name, so every StartMonitor
                // and StopMonitor call acts on one instance.
                if (_systemInfoDataContext == null)
                {
                    _systemInfoDataContext = new SystemInfoControlViewModel(this.GetType().Name);
                }
                return _systemInfoDataContext;
            }
        }
        protected CommonActionButtonViewModel _commonButtonDataContext;
        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    _commonButtonDataContext = new CommonActionButtonViewModel(ResetButtonClick, false);
                }
                return _commonButtonDataContext;
            }
        }
        private readonly IAnalyticsService _analyticsService;

        public event EventHandler IsActiveChanged;

        public StartupSanityCheckControlViewModel SanityCheckVM { get; set; }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Each arrival reruns the sanity check, reloads the stored mode into the buttons,
            // starts monitoring and tracks a screen view with custom dimension 19 set to the
            // category.
            SanityCheckUtilities.RunSanityCheck(SanityCheckVM, null);
            RefreshFanModeButton(_model.GetFanMode());
            SystemInfoDataContext.StartMonitor();
            var cd = new CustomDimensionsForSingleCall(_analyticsService);
            cd.AddCustomDimensionToSingleCall(new CustomDimension(19, Models.FanControlConst.Category));
            ModuleAnalyticsBase.SetCustomDimensionsAndTrackView(Models.FanControlConst.ScreenName, cd);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this instance on every navigation to the page.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            SystemInfoDataContext.StopMonitor();
        }

        private bool _isMonitorPausedByMinimize;

        /// <summary>
        /// Monitoring pauses while minimized and resumes on restore; Maximized resumes it only
        /// after a minimize.
        /// </summary>
        public void WindowStateChange(WindowState state)
        {
            switch (state)
            {
                case WindowState.Normal:
                    _isMonitorPausedByMinimize = false;
                    SystemInfoDataContext.StartMonitor();
                    break;
                case WindowState.Minimized:
                    _isMonitorPausedByMinimize = true;
                    SystemInfoDataContext.StopMonitor();
                    break;
                case WindowState.Maximized:
                    // Going from Normal to Maximized leaves the flag false, so StartMonitor is not
                    // called a second time.
                    if (_isMonitorPausedByMinimize)
                    {
                        _isMonitorPausedByMinimize = false;
                        SystemInfoDataContext.StartMonitor();
                    }
                    break;
                default:
                    break;
            }
        }

        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            // Closing the window is never blocked by this page.
            return false;
        }

        protected ObservableCollection<IMenuItem> GetFanModeCollection()
        {
            string fanModeGroupName = "fanModeGroup";

            var fanModeList = new ObservableCollection<IMenuItem>
            {
                new PopupMenuItem
                {
                    // MenuData holds the enum name, which FanModeClick parses back and
                    // RefreshFanModeButton compares; all three items share one group name.
                    MenuName = Properties.Resources.Text_Quiet,
                    MenuData = FanMode.Quiet.ToString(),
                    MenuStyle = Application.Current.Resources["FanModeButtonV2Style"] as Style,
                    MenuCommand = new DelegateCommand<string>(FanModeClick),
                    MenuGroupName = fanModeGroupName,
                    MenuImage = ((ImageSource)Application.Current.FindResource("FanControl_Icon_Quiet_Unselected")).ToString(),
                    MenuImagePressed = ((ImageSource)Application.Current.FindResource("FanControl_Icon_Quiet_Selected")).ToString(),
                    MenuChecked = true,
                    MenuAutomationId = "FancontrolQuiet"
                },
                new PopupMenuItem
                {
                    MenuName = Properties.Resources.Text_Normal,
                    MenuData = FanMode.Normal.ToString(),
                    MenuStyle = Application.Current.Resources["FanModeButtonV2Style"] as Style,
                    MenuCommand = new DelegateCommand<string>(FanModeClick),
                    MenuGroupName = fanModeGroupName,
                    MenuImage = ((ImageSource)Application.Current.FindResource("FanControl_Icon_Normal_Unselected")).ToString(),
                    MenuImagePressed = ((ImageSource)Application.Current.FindResource("FanControl_Icon_Normal_Selected")).ToString(),
                    MenuAutomationId = "FancontrolNormal"
                },
                new PopupMenuItem
                {
                    MenuName = Properties.Resources.Text_Turbo,
                    MenuData = FanMode.Turbo.ToString(),
                    MenuStyle = Application.Current.Resources["FanModeButtonV2Style"] as Style,
                    MenuCommand = new DelegateCommand<string>(FanModeClick),
                    MenuGroupName = fanModeGroupName,
                    MenuImage = ((ImageSource)Application.Current.FindResource("FanControl_Icon_Turbo_Unselected")).ToString(),
                    MenuImagePressed = ((ImageSource)Application.Current.FindResource("FanControl_Icon_Turbo_Selected")).ToString(),
                    MenuAutomationId = "FancontrolTurbo"
                }
            };
            return fanModeList;
        }

        protected void FanModeClick(string obj)
        {
            // obj is the clicked item's MenuData, so "Turbo" parses to FanMode.Turbo; SetFanMode
            // is async void, so this continues without waiting for the pipe send or the profile
            // save.
            var mode = (FanMode)Enum.Parse(typeof(FanMode), obj);
            _model.SetFanMode(mode);
            SendGA(false, mode);
        }

        /// <summary>
        /// The label is the lowercase enum name, so Turbo sends "turbo". Reset passes no mode
        /// and therefore sends "normal".
        /// </summary>
        private void SendGA(bool isResetClicked, FanMode mode = FanMode.Normal)
        {
            string actionName = isResetClicked ? Models.FanControlConst.Action_Reset : Models.FanControlConst.Action_Toggle;
            var cd = new CustomDimensionsForSingleCall(_analyticsService);
            cd.AddCustomDimensionToSingleCall(new CustomDimension(19, Models.FanControlConst.Category));
            Core.UI.Common.CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Models.FanControlConst.Category, actionName, mode.ToString().ToLower(), 0, cd);
        }

        protected async Task ResetButtonClick(object obj)
        {
            // The Normal button is checked directly instead of rereading storage, because the
            // model saves only after its pipe send completes and an immediate reread could return
            // the old mode; the await only fills the async Task signature.
            _model.SetFanMode(FanMode.Normal);
            RefreshFanModeButton(FanMode.Normal);
            SendGA(true);
            await Task.CompletedTask;
        }

        protected void RefreshFanModeButton(FanMode mode)
        {
            // Compares each item's MenuData with the enum name: Turbo checks only the Turbo item
            // and unchecks the others, and if nothing matches, every item ends unchecked.
            foreach (var item in FanModeCollection)
            {
                item.MenuChecked = item.MenuData == mode.ToString();
            }
        }

        private void OnActiveChanged(object sender, EventArgs e)
        {
            // Subscribes on becoming active and unsubscribes on becoming inactive, so profile
            // changes refresh the buttons only while the page is active.
            if (IsActive)
            {
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
            }
        }

        protected virtual void OnProfileChanged()
        {
            // Queues the refresh on the UI dispatcher without waiting, so bound MenuChecked values
            // change on the UI thread whatever thread raises the notification.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                RefreshFanModeButton(_model.GetFanMode());
            }));
        }
    }
}
