/*
 * Hosts the memory lighting page. A three-item mode menu (Static, Animation, Off) navigates
 * FuryMemoryLightingRegion to the matching child panel, and a brightness level is read from and
 * written to the lighting model. Navigation shows a warning page when the model reports no memory
 * lighting support, loads brightness without saving it back, and then selects the panel for the
 * model's current mode. The same mode selection runs when a child panel publishes the mode event
 * from Discard. While the view is active it subscribes to profile changes and reloads everything
 * on the UI dispatcher when one arrives.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.MemoryLightingModule.Events;
using IXVEVO.Omen.MemoryLightingModule.Models;
using IXVEVO.Omen.MemoryLightingModule.Properties;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;

namespace IXVEVO.Omen.MemoryLightingModule.ViewModels
{
    public class MemoryLightingControlViewModel : BindableBase, IViewModelBase, INavigationAware, IActiveAware
    {
        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }
        public IMenuItem ModuleHeader
        {
            get
            {
                // A new header item is built on every read, and assignments are ignored.
                return new MenuItem()
                {
                    MenuName = Core.UI.Common.Properties.Resources.Text_Lighting,
                };
            }
            set
            {
            }
        }
        public string BackgroundImage { get => "/IXVEVO.Omen.Core.UI.Common;component/Assets/valvara-control-bgd-dark.png"; }
        public string ModeMenuLabel
        {
            get
            {
                return Core.UI.Common.Properties.Resources.Text_Mode;
            }
            set { }
        }
        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get
            {
                // Built once on first read. Each item stores its mode's name as MenuData, which
                // LightingModeMenuClick parses back into a LightingMode and uses to find the item
                // to check. All three share one group name and a style looked up from the
                // application resources.
                if (_modeMenuCollection == null)
                {
                    _modeMenuCollection = new ObservableCollection<IMenuItem>
                    {
                        new MenuItem()
                        {
                            MenuName = Core.UI.Common.Properties.Resources.Text_Static,
                            MenuCommand = ModeMenuClickCommand,
                            MenuData = LightingMode.Static.ToString(),
                            MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuGroupName = "FuryMemoryLightingMode",
                        },
                        new MenuItem()
                        {
                            MenuName = Core.UI.Common.Properties.Resources.Text_Animation,
                            MenuCommand = ModeMenuClickCommand,
                            MenuData = LightingMode.Animation.ToString(),
                            MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuGroupName = "FuryMemoryLightingMode",
                        },
                        new MenuItem()
                        {
                            MenuName = Core.UI.Common.Properties.Resources.Text_Off,
                            MenuCommand = ModeMenuClickCommand,
                            MenuData = LightingMode.Off.ToString(),
                            MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                            MenuGroupName = "FuryMemoryLightingMode",
                        }
                    };
                }
                return _modeMenuCollection;
            }
            set { }
        }
        DelegateCommand<string> ModeMenuClickCommand
        {
            get
            {
                // Created on first use and then reused; the collection getter reads this property,
                // so the command always exists before the menu items are built.
                return _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(LightingModeMenuClick));
            }
        }
        public LEDBrightnessLevel BrightnessLevel
        {
            get => _brightnessLevel;
            set
            {
                SetProperty(ref _brightnessLevel, value);
                // Skipped while OnNavigatedTo loads the stored level, so loading neither writes
                // the level back to the model nor publishes a profile save; user changes do both.
                if (!isOnNavigationUpdating)
                {
                    _model.SetLEDBrightness(BrightnessLevel);
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                }
            }
        }
        public bool BrightnessChangeEnable
        {
            get => _brightnessChangeEnable;
            set
            {
                SetProperty(ref _brightnessChangeEnable, value);
            }
        }
        public bool WarningPageVisible
        {
            get => _warningPageVisible;
            set => SetProperty(ref _warningPageVisible, value);
        }

        /// <summary>
        /// Virtual, and read from the device model singleton on every access.
        /// </summary>
        public virtual DeviceEnums.DeviceType CurrentDevice => DeviceModel.Instance.GetDevice();
        public bool IsOrisa => CurrentDevice == DeviceEnums.DeviceType.Scylla ||
               CurrentDevice == DeviceEnums.DeviceType.Shaga ||
               CurrentDevice == DeviceEnums.DeviceType.Gaia ||
               CurrentDevice == DeviceEnums.DeviceType.Gaia_Top;
        private LEDBrightnessLevel _brightnessLevel = LEDBrightnessLevel.Brightness_100;

        private ObservableCollection<IMenuItem> _modeMenuCollection;
        private DelegateCommand<string> _modeMenuClickCommand;
        private bool _brightnessChangeEnable;
        private bool _warningPageVisible;
        private IMemoryLightingModel _model;
        private readonly IRegionManager _regionManager;
        /// <summary>
        /// True only around the brightness assignment in OnNavigatedTo.
        /// </summary>
        private bool isOnNavigationUpdating = false;
        public MemoryLightingControlViewModel(IMemoryLightingModel model, IRegionManager regionManager)
        {
            _model = model;
            _regionManager = regionManager;
            // Child panels publish this event from their Discard buttons.
            OmenPubSubEventBase<FuryMemoryLightingEvents, LightingMode>.Instance.Subscribe(ModeChange);
            // Profile-change subscription follows IsActive through this handler.
            IsActiveChanged += OnActiveChanged;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (_model.IsSupportMemoryLighting)
            {
                WarningPageVisible = false;
            }
            else
            {
                WarningPageVisible = true;
            }

            // The guard wraps only the brightness assignment and is cleared before ModeChange, so
            // later user changes save normally.
            isOnNavigationUpdating = true;
            BrightnessLevel = _model.GetLEDBrightness();
            isOnNavigationUpdating = false;
            ModeChange(_model.GetLightingMode());
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        private void OnProfileChanged()
        {
            // BeginInvoke queues the reload on the application dispatcher without waiting;
            // OnNavigatedTo never reads the null context.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { this.OnNavigatedTo(null); }));
        }

        private void ModeChange(LightingMode obj)
        {
            // Ignores the published value and navigates by the model's current mode, so Discard in
            // any panel returns to whichever mode is stored.
            LightingModeMenuClick(_model.GetLightingMode().ToString());
        }

        private void LightingModeMenuClick(string obj)
        {
            // Enum.Parse throws if obj is not a LightingMode name; the menu items and ModeChange
            // pass names produced by ToString().
            LightingMode mode = (LightingMode)Enum.Parse(typeof(LightingMode), obj);
            foreach (MenuItem item in ModeMenuCollection)
            {
                // Checks the item for the new mode if it is not already checked; no item is
                // unchecked here.
                if (item.MenuData == mode.ToString() && !item.MenuChecked)
                {
                    item.MenuChecked = true;
                }
            }
            string region = string.Empty;
            // Off disables brightness changes, while Static and Animation enable them. Example:
            // clicking the Off item parses "Off", checks that item, disables brightness and
            // navigates to OffModeControl.
            switch (mode)
            {
                case LightingMode.Animation:
                    region = "AnimationModeControl";
                    BrightnessChangeEnable = true;
                    break;
                case LightingMode.Static:
                    region = "StaticModeControl";
                    BrightnessChangeEnable = true;
                    break;
                case LightingMode.Off:
                    region = "OffModeControl";
                    BrightnessChangeEnable = false;
                    break;
                default:
                    break;
            }
            _regionManager.RequestNavigate("FuryMemoryLightingRegion", region);
        }
        public void WarningLinkClick()
        {
            // UseShellExecute lets the shell open the URL with its default handler instead of
            // treating it as a program path.
            Process.Start(new ProcessStartInfo("https://support.vendor.example/drivers") { UseShellExecute = true });
        }

        #region IActiveAware
        private bool _isActive;

        public event EventHandler IsActiveChanged;

        public bool IsActive
        {
            get => _isActive;
            set
            {
                // The event fires only on a real change, so each activation subscribes once and
                // each deactivation unsubscribes once.
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private void OnActiveChanged(object sender, EventArgs e)
        {
            if (this.IsActive)
            {
                ProfileManager.Instance.SubscribeProfileChanged(this.OnProfileChanged);
            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(this.OnProfileChanged);
            }
        }
        #endregion IActiveAware
    }
}
