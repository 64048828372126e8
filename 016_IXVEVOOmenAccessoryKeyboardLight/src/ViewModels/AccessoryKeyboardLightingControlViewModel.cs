namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.ViewModels
{
    using IXVEVO.Omen.AccessoryKeyboardLightingModule.Enums;
    using IXVEVO.Omen.AccessoryKeyboardLightingModule.Models;
    using IXVEVO.Omen.AccessoryKeyboardLightingModule.Properties;
    using IXVEVO.Omen.AccessoryKeyboardLightingModule.Views;
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Structs;
    using IXVEVO.Omen.Core.Model.Device.Models;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using IXVEVO.Omen.Core.UI.Common.ViewModels;
    using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
    using Prism;
    using Prism.Commands;
    using Prism.Mvvm;
    using Prism.Regions;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Resources;
    using System.Windows;
    using Consts = IXVEVO.Omen.Core.UI.Common.Consts;
    using Constants = IXVEVO.Omen.AccessoryKeyboardLightingModule.Models.AccessoryKeyboardLightingConsts;

    public class AccessoryKeyboardLightingControlViewModel : BindableBase, IViewModelBase, INavigationAware, IOmenWindowEventAware, IActiveAware
    {
        #region Private Service

        private readonly IAnalyticsService _analyticsService;

        #endregion Private Service

        #region Private Member

        /// <summary>
        /// The lighting model
        /// </summary>
        private IAccessoryKeyboardLightingControlModel _lightingModel;

        /// <summary>
        /// backing field of LightingSettingControl
        /// </summary>
        private UIElement _lightingSettingControl;

        /// <summary>
        /// The module header
        /// </summary>
        private IMenuItem moduleHeader;

        /// <summary>
        /// backing field of top nav menu collection
        /// </summary>
        private ObservableCollection<IMenuItem> _topNavMenuCollection;

        /// <summary>
        /// backing field of lighting - mode label in the location nav bar
        /// </summary>
        private string _modeMenuLabel;

        /// <summary>
        /// backing field of lighting mode list that is indexed in the location nav bar
        /// </summary>
        private ObservableCollection<IMenuItem> _modeMenuCollection;

        /// <summary>
        /// backing field of the sub-menu mode description
        /// </summary>
        private string _modeDescription;

        /// <summary>
        /// Backing field of background image
        /// </summary>
        private String _backgroundImage;

        /// <summary>
        /// Backing field of mode description list
        /// </summary>
        private List<string> modeDescriptionList;

        private UIElement kbOffModeLightingControl;

        private UIElement kbStaticModeLightingControl;

        private UIElement kbAnimationModeLightingControl;

        /// <summary>
        /// is the view active?
        /// </summary>
        private bool _isActive;

        /// <summary>
        /// Backing field for LightStudioDataContext
        /// </summary>
        private OmenLightStudioDataContext _lightStudioDataContext;

        /// <summary>
        /// Backing field of the mode menu click command
        /// </summary>
        private DelegateCommand<string> _modeMenuClickCommand;
        #endregion Private Member

        #region Public Member

        protected const int HpaDefaultEventValue = 1;

        #region KB Mode HPA Mapping
        private Dictionary<Constants.KeyboardMode, string> kbModeToAction = new()
        {
            {Constants.KeyboardMode.Animation, "AnimationModeClicked"},

            {Constants.KeyboardMode.Off, "OffModeClicked"},

            {Constants.KeyboardMode.Static, "StaticClicked"}
        };

        #endregion
        #region Accessory KB LED Mode

        private Dictionary<Constants.KeyboardMode, string> kbModeTolightMode = new()
        {
            {Constants.KeyboardMode.Animation, "Animation"},

            {Constants.KeyboardMode.Off, "Off"},

            {Constants.KeyboardMode.Static, "Static"}
        };

        #endregion


        #endregion Public Member

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the AccessoryKeyboardLightingControlViewModel class
        /// </summary>
        /// <param name="lightingModel">The keyboard lighting model</param>
        public AccessoryKeyboardLightingControlViewModel(IAccessoryKeyboardLightingControlModel lightingModel, IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;

            _lightingModel = lightingModel;

            this.BackgroundImage = this.GetBackgroundImage;

            this.ModuleHeader = this.GetModuleHeader();

            this.ModeMenuLabel = this.GetModeMenuLabel();

            // keyboard lighting mode menu items
            this.ModeMenuCollection = this.GetModeMenuCollection();

            // keyboard lighting mode description text
            modeDescriptionList = this.GetModeDescriptionList();

            // keyboard animation mode control

            kbAnimationModeLightingControl = this.GetKBAnimationModeLightingControl();

            // keyboard static mode control
            kbStaticModeLightingControl = this.GetKBStaticModeLightingControl();

            // keyboard off mode control
            kbOffModeLightingControl = this.GetKBOffModeLightingControl();

            // keyboard lighting mode change event handling
            AccessoryKeyboardLightingEvents<Constants.KeyboardMode>.Instance.Subscribe(this.ModeChange);

            // set window hook
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(this.DeviceChangeEventHandler);

            // Keyboard data is initialized once here; later reloads call ResetKeyboardData
            // instead.
            _lightingModel.InitializeKeyboardData();
            // Hooked last, after all panels and the menu exist, because activation triggers
            // reloads that use them.
            IsActiveChanged += OnActiveChanged;
            LightStudioDataContext = new("Woodstock", BasicLightingCallback);
        }
        private void OnProfileChanged()
        {
            // Profile changes can be raised off the UI thread, so the reload is queued on the
            // dispatcher instead of running inline.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ReloadKeyboardLightingUI();
            }));
        }
        #endregion Constructor

        #region Command implementation
        /// <summary>
        /// Gets or sets the Lighting setting control.
        /// </summary>
        /// <value>
        /// The Lighting setting control.
        /// </value>
        public UIElement LightingSettingControl
        {
            get
            {
                return this._lightingSettingControl;
            }

            set
            {
                this.SetProperty(ref _lightingSettingControl, value);
            }
        }

        /// <summary>
        /// Gets or sets the module header.
        /// </summary>
        /// <value>
        /// The module header.
        /// </value>
        public IMenuItem ModuleHeader
        {
            get
            {
                return this.moduleHeader;
            }

            set
            {
                this.SetProperty(ref moduleHeader, value);
            }
        }
        /// <summary>
        /// top nav menu collection Property
        /// </summary>
        public ObservableCollection<IMenuItem> TopNavMenuCollection
        {
            get
            {
                return this._topNavMenuCollection;
            }

            set
            {
                this.SetProperty(ref _topNavMenuCollection, value);
            }
        }

        /// <summary>
        /// lighting - mode label in the location nav bar
        /// </summary>
        public string ModeMenuLabel
        {
            get
            {
                return this._modeMenuLabel;
            }

            set
            {
                this.SetProperty(ref _modeMenuLabel, value);
            }
        }

        /// <summary>
        /// lighting mode list that is indexed in the location nav bar
        /// </summary>
        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get
            {
                return this._modeMenuCollection;
            }

            set
            {
                this.SetProperty(ref _modeMenuCollection, value);
            }
        }

        /// <summary>
        /// lighting mode description
        /// </summary>
        public string ModeDescription
        {
            get
            {
                return this._modeDescription;
            }

            set
            {
                this.SetProperty(ref _modeDescription, value);
            }
        }

        /// <summary>
        /// Gets or sets the background image.
        /// </summary>
        /// <value>
        /// The background image.
        /// </value>
        public String BackgroundImage
        {
            get
            {
                return _backgroundImage;
            }
            set
            {
                this.SetProperty(ref _backgroundImage, value);
            }
        }
        /// <summary>
        /// Gets or sets the LightStudioDataContext
        /// </summary>
        public OmenLightStudioDataContext LightStudioDataContext
        {
            get
            {
                return this._lightStudioDataContext;
            }

            set
            {
                this.SetProperty(ref _lightStudioDataContext, value);
            }
        }
        #endregion Command implementation

        #region Method

        /// <summary>
        /// Gets the background image.
        /// </summary>
        private String GetBackgroundImage
        {
            get
            {
                return @"/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
            }
        }

        /// <summary>
        /// Gets the module header.
        /// </summary>
        /// <returns>Module header</returns>
        private IMenuItem GetModuleHeader()
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Lighting
            };
        }

        /// <summary>
        /// get lighting - mode label in the location nav bar
        /// </summary>
        /// <returns>mode label in the location nav bar</returns>
        private string GetModeMenuLabel()
        {
            return Resources.Text_Mode;
        }

        /// <summary>
        /// get lighting mode list that is indexed in the location nav bar
        /// </summary>
        /// <returns>mode list</returns>
        private ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                new MenuItem()
                {
                    MenuName = Resources.Text_Static,
                    MenuCommand = this.ModeMenuClickCommand,
                    MenuData = Constants.KeyboardMode.Static.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuGroupName= "AccessoryKBMode"
                },
                new MenuItem()
                {
                    MenuName = Resources.Text_Animation,
                    MenuCommand = this.ModeMenuClickCommand,
                    MenuData = Constants.KeyboardMode.Animation.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuGroupName= "AccessoryKBMode"
                },
                new MenuItem()
                {
                    MenuName = Resources.Text_Off,
                    MenuCommand = this.ModeMenuClickCommand,
                    MenuData = Constants.KeyboardMode.Off.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuGroupName= "AccessoryKBMode"
                }
            };
        }

        /// <summary>
        /// get lighting mode list description
        /// </summary>
        /// <returns>lighting mode list description</returns>
        private List<string> GetModeDescriptionList()
        {
            return new List<string>()
            {
                Resources.Text_AniTXT,
                Resources.Text_StaTXT,
                Resources.Text_OffDesc
            };
        }

        private UIElement GetKBAnimationModeLightingControl()
        {
            return new KBAnimationModeControl();
        }

        private UIElement GetKBStaticModeLightingControl()
        {
            return new KBStaticModeControl();
        }

        private UIElement GetKBOffModeLightingControl()
        {
            return new KBOffModeControl();
        }

        /// <summary>
        /// Gets the mode menu click command.
        /// </summary>
        private DelegateCommand<string> ModeMenuClickCommand => this._modeMenuClickCommand ?? (this._modeMenuClickCommand = new DelegateCommand<string>(this.KBModeMenuClick));

        /// <summary>
        /// switch to corresponding view space by kb mode
        /// </summary>
        /// <param name="kbMode">kb mode</param>
        private void ModeChange(Constants.KeyboardMode kbMode)
        {
            // update all checked state of mode menus
            foreach (IMenuItem item in this.ModeMenuCollection)
            {
                // MenuData holds the enum name as text, so this matches only because the menu
                // items were built with KeyboardMode.ToString().
                if (item.MenuData == kbMode.ToString())
                {
                    item.MenuChecked = true;

                    // Only the matching item is set to checked; the items share the group name
                    // "AccessoryKBMode", so the view is relied on to uncheck the others.
                    break;
                }
            }

            // update UI appearance by kb mode
            switch (kbMode)
            {
                case Constants.KeyboardMode.Animation:
                    this.LightingSettingControl = kbAnimationModeLightingControl;
                    break;

                case Constants.KeyboardMode.Static:
                    this.LightingSettingControl = kbStaticModeLightingControl;
                    break;

                case Constants.KeyboardMode.Off:
                    this.LightingSettingControl = kbOffModeLightingControl;
                    break;
            }

            // update mode description text
            this.ModeDescription = modeDescriptionList[(int)kbMode];
        }


        /// <summary>
        /// mode menu click event handling
        /// </summary>
        /// <param name="obj">parameter</param>
        private void KBModeMenuClick(string obj)
        {
            // Enum.Parse throws for text that is not a KeyboardMode name, so every caller must
            // pass an enum name exactly as ToString produces it.
            Constants.KeyboardMode kbMode = (Constants.KeyboardMode)Enum.Parse(typeof(Constants.KeyboardMode), obj);
            // check for duplicate modes and no operation was performed
            if (KBLightingHelper.PreviousEditMode == kbMode)
            {
                return;
            }

            // publish modes event
            AccessoryKeyboardLightingEvents<Constants.KeyboardMode>.Instance.Publish(kbMode);
            // The previous mode is recorded only after publishing, so a handler that reads
            // PreviousEditMode during the publish still sees the old mode.
            KBLightingHelper.PreviousEditMode = kbMode;
        }

        private void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            // Device change notifications come from the window hook, so the UI work is moved onto
            // the dispatcher thread before bound properties are touched.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // This only reacts to removal: when the keyboard is unplugged the settings panel
                // is cleared, but nothing here restores it when the keyboard returns.
                if (!DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Keyboard))
                {
                    if (this.LightingSettingControl != null)
                    {
                        this.LightingSettingControl = null;
                    }
                }
            }));
        }

        /// <summary>
        /// set of profile notification object
        /// </summary>
        private void OnActiveChanged(object sender, EventArgs e)
        {
            // The view model listens to profile changes only while its view is active, so a
            // profile switch made on another page does not reload this one.
            if (IsActive)
            {
                ProfileManager.Instance.SubscribeProfileChanged(this.OnProfileChanged);

            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(this.OnProfileChanged);
            }
        }

        private void BasicLightingCallback()
        {
            // Same as for profile changes: the light studio callback reloads the UI through the
            // dispatcher so bound properties change on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ReloadKeyboardLightingUI();
            }));
        }

        #endregion Method

        /// <summary>
        /// is the view active?
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    // The event fires only when the value really changes, so a repeated assignment
                    // never subscribes to the profile manager twice.
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// event for is the view active change
        /// </summary>
        public event EventHandler IsActiveChanged;

        /// <summary>
        /// is target navigation
        /// </summary>
        /// <param name="navigationContext">navigation context</param>
        /// <returns>is target navigation result</returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so the region reuses this one instance on every navigation instead of
            // creating a new one.
            return true;
        }

        /// <summary>
        /// on navigated from
        /// </summary>
        /// <param name="navigationContext">navigation context</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Leaving the page publishes Deactivate so listeners can stop work; arriving publishes
            // Activate again through the reload.
            AccessoryKeyboardLightingEvents<ModuleStatus>.Instance.Publish(ModuleStatus.Deactivate);
        }

        /// <summary>
        /// on navigated to
        /// </summary>
        /// <param name="navigationContext">navigation context</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.ReloadKeyboardLightingUI();

            // The reload runs before the visibility update, so the light studio context updates
            // against the mode that was just loaded.
            LightStudioDataContext.UpdateVisibility();

            //GA
            var navigationTrackID = Guid.NewGuid().ToString();
            this._analyticsService.TrackView(navigationTrackID, "Lighting");

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={navigationTrackID}, ViewData=Lighting");
        }

        /// <summary>
        /// reload the keyboardlighting ui
        /// </summary>
        private void ReloadKeyboardLightingUI()
        {
            // show tutorial window first
            if (!_lightingModel.IsTutorialFinish)
            {
                AccessoryKeyboardLightingEvents<Constants.TutorialStatus>.Instance.Publish(Constants.TutorialStatus.ShowUI);
            }

            // reset the accessory keyboard settings
            _lightingModel.ResetKeyboardData();

            // The stored mode is published directly, so the panel and description are refreshed
            // even when PreviousEditMode already equals it.
            Constants.KeyboardMode storedMode = (Constants.KeyboardMode)Enum.Parse(typeof(Constants.KeyboardMode), _lightingModel.GetKeyboardMode().ToString());
            AccessoryKeyboardLightingEvents<Constants.KeyboardMode>.Instance.Publish(storedMode);
            KBLightingHelper.PreviousEditMode = storedMode;

            // navigate to keyboard lighting view
            AccessoryKeyboardLightingEvents<ModuleStatus>.Instance.Publish(ModuleStatus.Activate);
        }

        /// <summary>
        /// determine whether block the window close
        /// </summary>
        /// <param name="args">window close argument</param>
        /// <returns>whether block the window close</returns>
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            // Always returns false, so this page never holds the window open.
            return false;
        }

        /// <summary>
        /// detect window state
        /// </summary>
        /// <param name="state">window state</param>
        public void WindowStateChange(WindowState state)
        {
            // Any state other than Minimized, including Maximized, counts as visible and publishes
            // Activate.
            switch (state)
            {
                case WindowState.Minimized: // minimize

                    AccessoryKeyboardLightingEvents<ModuleStatus>.Instance.Publish(ModuleStatus.Deactivate);

                    break;

                default: // normal

                    AccessoryKeyboardLightingEvents<ModuleStatus>.Instance.Publish(ModuleStatus.Activate);

                    break;
            }
        }

        private void HPA_Mode_Clicked(Constants.KeyboardMode mode)
        {

            // The indexer throws KeyNotFoundException for a mode missing from the action map, so
            // every KeyboardMode value needs an entry there.
            var action = kbModeToAction[mode];
            const string label = "N/A";
            var trackID = Guid.NewGuid().ToString();

            // Sets custom dimension 19 to the module name under the same track id as the event
            // that follows.
            this._analyticsService.SetCustomDimension(trackID, 19, Consts.AccessoryGA.GaConstants.AccessoryKeyboardLightingModuleName, false);
            // The event value here is a literal 1.
            this._analyticsService.TrackEvent(trackID, Consts.AccessoryGA.GaConstants.CategoryKeyboard, action, label, 1, false);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={Consts.AccessoryGA.GaConstants.CategoryKeyboard}, Action={action}");

        }
    }
    public class AccKBSelectedZoneMenuItem : SelectedZoneMenuItem
    {
        public HPA_DelegateFunction HPA_Rename;

        public override string MenuName
        {
            get => base.MenuName;
            // The base name is assigned before the callback runs, so a rename handler reads the
            // new name.
            set
            {
                base.MenuName = value;
                // Only the checked zone reports a rename; renaming an unchecked zone stays silent.
                if (this.MenuChecked)
                {
                    HPA_Rename?.Invoke(this);
                }
            }
        }
    }
}
