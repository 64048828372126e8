/*
 * Backs the broadcast module's driver-check page. Each arrival at the page does one of two things.
 * When the platform is supported, the NVIDIA driver is not, and the graphics switcher supports UMA
 * mode, it shows a one-button dialog about the unavailable NVIDIA GPU. Otherwise it runs the
 * broadcast driver sanity check into SanityCheckVM. The dialog's button publishes aggregator
 * events that move the user to the graphics switcher control. IsNavigationTarget also starts a
 * background task that copies and launches an install-monitor helper when the helper is not in
 * Program Files.
 */
using static IXVEVO.Omen.Core.Common.Events.Mediator;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.OmenBroadcastModule.Models;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.OmenBroadcastModule.ViewModels
{
    /// <summary>
    /// OmenBroadcastModule VirtualDriverCheckControlViewModel
    /// </summary>
    public class VirtualDriverCheckControlViewModel : BindableBase, INavigationAware, IActiveAware, IOmenWindowEventAware
    {
        private readonly IOmenBroadcastModel _model;

        /// <summary>
        /// Kept so that a fresh SanityCheckOmenBroadcastViewModel can be built with it when a reset
        /// of the check view model is requested.
        /// </summary>
        protected IRegionManager _regionManager;

        /// <summary>
        /// SanityCheckVM
        /// </summary>
        public SanityCheckOmenBroadcastViewModel SanityCheckVM
        {
            get { return _sanityCheckVM; }
            set { SetProperty(ref _sanityCheckVM, value); }
        }
        private SanityCheckOmenBroadcastViewModel _sanityCheckVM;

        /// <summary>
        /// ConfirmDialogVM
        /// </summary>
        public ConfirmDialogControlViewModel ConfirmDialogVM { get; set; }

        private DelegateCommand<object> _confirmDialogButtonClickCommand;
        /// <summary>
        /// ConfirmDialogButtonClickCommand
        /// </summary>
        public DelegateCommand<object> ConfirmDialogButtonClickCommand => _confirmDialogButtonClickCommand ?? (_confirmDialogButtonClickCommand = new DelegateCommand<object>(ConfirmDialogButtonClick));

        /// <summary>
        /// Constructor
        /// </summary>
        public VirtualDriverCheckControlViewModel(IOmenBroadcastModel model, IRegionManager regionManager)
        {
            _model = model;
            
            _regionManager = regionManager;

            SanityCheckVM = new SanityCheckOmenBroadcastViewModel(_regionManager);
            // The dialog view model is built once. OnNavigatedTo only toggles IsShowConfirmDialog
            // on this same instance.
            ConfirmDialogVM = InitConfirmDialogVM();
        }

        /// <summary>
        /// InitConfirmDialogVM
        /// </summary>
        private ConfirmDialogControlViewModel InitConfirmDialogVM()
        {
            // Only the left button gets text and a command, and its command runs
            // ConfirmDialogButtonClick. That method acts only when the dialog passes the Left
            // button type's name.
            var confirmDialogVM = new ConfirmDialogControlViewModel()
            {
                TitleText = Properties.Resources.Text_NvidiaGPUUnavailable,

                ConfirmDialogWidth = 420,

                ButtonPadding = new Thickness(8, 0, 8, 0),

                IconImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_alert_red.png",

                LeftButtonText = Properties.Resources.Text_OpenGraphicsSwitcher,

                LeftButtonClickCommand = ConfirmDialogButtonClickCommand,

                IsShowCloseButton = false,

                Layout1Button = true
            };

            // The two body paragraphs are added in display order and share one application style.
            // If that resource key is missing, the as-cast leaves MenuStyle null instead of
            // throwing.
            var contents = new ObservableCollection<MenuItem>();

            var footer = new MenuItem
            {
                MenuData = Properties.Resources.Text_NVGPUUnavailableContent1,
                MenuStyle = Application.Current.Resources["ConfirmDialogContentTextBlockStyle"] as Style
            };
            contents.Add(footer);

            footer = new MenuItem
            {
                MenuData = Properties.Resources.Text_NVGPUUnavailableContent2,
                MenuStyle = Application.Current.Resources["ConfirmDialogContentTextBlockStyle"] as Style
            };
            contents.Add(footer);

            confirmDialogVM.ConfirmDialogContentCollection = contents;

            return confirmDialogVM;
        }

        /// <summary>
        /// ConfirmDialogButtonClick
        /// </summary>
        /// <param name="obj"></param>
        private void ConfirmDialogButtonClick(object obj)
        {
            // A parameter that is not a string becomes null here, fails the comparison below and
            // does nothing.
            var confirmDialogButtonType = obj as string;

            OMENEventSource.Log.Info("VirtualDriverCheckControlViewModel ConfirmDialogButtonClick");

            if (confirmDialogButtonType == ConfirmDialogButtonType.Left.ToString())
            {
                // Both events carry the same target name. The second-level feature navigation is
                // published first, then the top-level menu expansion.
                EventAggregator.GetEvent<SecondLevelFeatureNavigatedEvent>().Publish("GraphicsSwitcherControl");
                EventAggregator.GetEvent<ExpandTopLevelMenuEvent>().Publish("GraphicsSwitcherControl");
            }
        }

        private bool _isActive;

        /// <summary>
        /// Indicates whether the object is active, deprecated, user Prism.Regions.IRegionMemberLifetime instead.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set 
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this,EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Notifies that the IsActive property has changed
        /// </summary>
        public event EventHandler IsActiveChanged;

        /// <summary>
        /// Is navigation target
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // The task is not awaited, so this method returns true immediately on every navigation
            // query. Any exception inside the task is not observed here.
            Task.Run(() =>
            {
                OMENEventSource.Log.Info("InstallOmenInstallMonitor (VirtualDriverCheckControlViewModel)");
                IAppInstallUtilities appInstallUtilities = OmenInstallMonitorAppInstallUtilities.Create();

                // The copy and launch happen only when the helper is not already in Program Files.
                // The check repeats on each navigation query.
                if (appInstallUtilities.IsHelperInProgramFiles() == false)
                {
                    appInstallUtilities.CopyFilesFromUWPToTempWin32();
                    appInstallUtilities.LaunchHelper(false);
                }
            });
            return true;

        }

        /// <summary>
        /// OnNavigatedFrom
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// OnNavigatedTo
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The sub menu is hidden on every arrival at this page, whichever branch follows.
            EventAggregator.GetEvent<SubMenuVisibilityChangeEvent>().Publish(Visibility.Hidden);

            // All three conditions must hold for the dialog to show. For example, a supported
            // platform with a supported NVIDIA driver skips the dialog and runs the sanity check
            // instead.
            if (OmenBroadcastUtility.IsPlatformSupport(DeviceModel.ThisSystemID)
                && !OmenBroadcastUtility.IsNvidiaDriverSupport()
                && GraphicsSwitcherHelper.SupportedUMAmode)
            {
                ConfirmDialogVM.IsShowConfirmDialog = true;
            }
            else
            {
                ConfirmDialogVM.IsShowConfirmDialog = false;

                // The shared reset flag is cleared as it is acted on, so one reset request
                // replaces SanityCheckVM once. SetProperty then notifies bindings of the new
                // instance.
                if (OmenBroadcastUtility.ResetSanityCheckVM)
                {
                    OmenBroadcastUtility.ResetSanityCheckVM = false;
                    SanityCheckVM = new SanityCheckOmenBroadcastViewModel(_regionManager);
                }
                // The check runs on every arrival where the dialog is hidden, reusing the existing
                // SanityCheckVM unless a reset was requested.
                SanityCheckUtilities.RunOmenBroadcastDriverCheck(SanityCheckVM);
            }
        }

        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            // Never blocks the window from closing. The OnNavigatedFrom call it makes does nothing
            // here.
            OnNavigatedFrom(null);
            return false;
        }

        public void WindowStateChange(WindowState state)
        {
            switch (state)
            {
                case WindowState.Normal :
                    break;
                case WindowState.Minimized:
                    break;
                case WindowState.Maximized:
                    break;
                default:
                    break;
            }
        }
    }
}
