/*
 * Backs the LCD display page: it holds the mode menu, brightness slider, on/off toggle and
 * rotation combo box, and passes user changes to a background process. Each user change is first
 * written to LCDEffectUtility.StorageHelper and then sent with
 * LCDDisplayUtility.SendLCDCommandToBg, carrying only the one changed value. On navigation the
 * page checks SDK support, starts the performance monitor pipe and helper, and copies the stored
 * on/off, brightness and rotation into the bound properties. While the view is active it also
 * reapplies these values after profile changes. A loader event drives the spinner, and window
 * close tears down the pipe and tells the background process to close.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.LCDDisplay.Enums;
using IXVEVO.Omen.Core.Common.LCDDisplay.Structs;
using IXVEVO.Omen.Core.Common.LCDDisplay.Utilities;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.LCDDisplayModule.Enums;
using IXVEVO.Omen.LCDDisplayModule.Events;
using IXVEVO.Omen.LCDDisplayModule.Models;
using IXVEVO.Omen.LCDDisplayModule.Utilities;
using Newtonsoft.Json;
using Prism;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace IXVEVO.Omen.LCDDisplayModule.ViewModels
{
    public class LCDDisplayControlViewModel : BindableBase, INavigationAware, IOmenWindowEventAware, IActiveAware
    {
        #region Fields
        private ILCDDisplayControlModel _model;

        /// <summary>
        /// Used to swap views in "LCDDisplayRegion" for the mode menu, and in "FeatureRegion" when
        /// the SDK check fails.
        /// </summary>
        protected IRegionManager _regionManager;
        protected IEventAggregator _eventAggregator;

        private ObservableCollection<MenuItem> _modeMenuCollection;
        private string _brightSliderImage;
        private SolidColorBrush _brightThumbColor;
        private int _brightValue;
        /// <summary>
        /// Starts true, but OnNavigatedTo and OnProfileChanged overwrite it from
        /// StorageHelper.LCDOnOff. While it is false, brightness changes are still stored but not
        /// sent.
        /// </summary>
        private bool _isCheckedLCDToggleButton = true;
        /// <summary>
        /// Stays Collapsed until a LoaderVisibilityChangedEvent arrives through
        /// UpdateLoaderVisibility.
        /// </summary>
        private Visibility _loaderVisibility = Visibility.Collapsed;
        private DelegateCommand _lcdToggleButtonCheckedCommand;
        private ComboBoxMenuItem _lcdRotationComboBox;
        private DelegateCommand<ComboBoxMenuItem> _lcdRotationComboBoxSelectedChangeCommand;
        /// <summary>
        /// Replaced in the constructor by the contents of profilelcdsettings.json.
        /// </summary>
        private LCDProfileSetting LCDProfileSetting { get; set; } = new LCDProfileSetting(); 

        /// <summary>
        /// True from drag start to drag completion. While it is set, value-change ticks only
        /// recolor the thumb, so only the final value is stored and sent.
        /// </summary>
        private bool BrightSliderDragStarted { get; set; }
        #endregion
        #region Propertys
        public ObservableCollection<MenuItem> ModeMenuCollection
        {
            get => _modeMenuCollection;
            set => SetProperty(ref _modeMenuCollection, value);
        }

        public string BrightSliderImage
        {
            get => _brightSliderImage;
            set => SetProperty(ref _brightSliderImage, value);
        }

        public SolidColorBrush BrightThumbColor
        {
            get => _brightThumbColor;
            set => SetProperty(ref _brightThumbColor, value);
        }

        /// <summary>
        /// Bound to slider events; the handlers below use these three commands together to tell
        /// live preview apart from committed changes.
        /// </summary>
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> BrightSlider_ValueChanged { get; set; }
        public DelegateCommand<DragStartedEventArgs> BrightSlider_DragStarted { get; set; }
        public DelegateCommand<DragCompletedEventArgs> BrightSlider_DragCompleted { get; set; }

        /// <summary>
        /// Treated as a percentage: value * 255 / 100 gives the gray level of the thumb brush.
        /// OnBrightSliderDragCompleted reads this property rather than the event args, so it relies
        /// on the binding having updated it first.
        /// </summary>
        public int BrightValue
        {
            get => _brightValue;
            set => SetProperty(ref _brightValue, value);
        }

        /// <summary>
        /// LCDToggleButtonChecked reads this property, so the command relies on it already holding
        /// the new toggle state when it runs.
        /// </summary>
        public bool IsCheckedLCDToggleButton
        {
            get => _isCheckedLCDToggleButton;
            set => SetProperty(ref _isCheckedLCDToggleButton, value);
        }

        public Visibility LoaderVisibility
        {
            get => _loaderVisibility;
            set => SetProperty(ref _loaderVisibility, value);
        }

        /// <summary>
        /// Created on first access and then reused for every later access.
        /// </summary>
        public DelegateCommand LCDToggleButtonCheckedCommand
        {
            get { return _lcdToggleButtonCheckedCommand ?? (_lcdToggleButtonCheckedCommand = new DelegateCommand(LCDToggleButtonChecked)); }
        }

        /// <summary>
        /// Built once in the constructor; OnNavigatedTo and OnProfileChanged later change only its
        /// MenuSelectedIndex.
        /// </summary>
        public ComboBoxMenuItem LCDRotationComboBox
        {
            get { return _lcdRotationComboBox; }
            set { SetProperty(ref _lcdRotationComboBox, value); }
        }

        public DelegateCommand<ComboBoxMenuItem> LCDRotationComboBoxSelectedChangeCommand
        {
            // GetLCDRotationComboBox reads this getter during construction, which is what creates
            // the command and wires it to the combo box.
            get { return _lcdRotationComboBoxSelectedChangeCommand ?? (_lcdRotationComboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(LCDRotationComboBoxChange)); }
        }
        #endregion
        public LCDDisplayControlViewModel(ILCDDisplayControlModel model, IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            _model = model;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            // Hooked up before anything else so every later IsActive change subscribes to or
            // unsubscribes from profile changes.
            IsActiveChanged += OnActiveChanged;

            // Pack URI pointing to the gradient image in this module's assembly.
            BrightSliderImage = @"/IXVEVO.Omen.LCDDisplayModule;component/Assets/gradient.png";

            ModeMenuCollection = GetModeMenuCollection();

            LCDEffectUtility.LCDEffectInit();
            BrightSlider_ValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnBrightSliderValueChanged);
            BrightSlider_DragStarted = new DelegateCommand<DragStartedEventArgs>(OnBrightSliderDragStarted);
            BrightSlider_DragCompleted = new DelegateCommand<DragCompletedEventArgs>(OnBrightSliderDragCompleted);
            // Must run after the property getters are usable, because the combo box takes
            // LCDRotationComboBoxSelectedChangeCommand from its getter.
            LCDRotationComboBox = GetLCDRotationComboBox();
            // Routes loader visibility broadcasts to UpdateLoaderVisibility.
            EventSubscribeHelper.Subscribe(OmenPubSubEventBase<LoaderVisibilityChangedEvent, Visibility>.Instance, UpdateLoaderVisibility);
            // Reads the JSON from the shared folder with no try block, so a missing or malformed
            // file throws out of the constructor. TypeNameHandling.None means no type names
            // embedded in the JSON are used to choose the types created.
            LCDProfileSetting = (LCDProfileSetting)JsonConvert.DeserializeObject(File.ReadAllText(Path.Combine(LCDDisplayUtility.GetShareFolder(), "profilelcdsettings.json")), typeof(LCDProfileSetting), new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None
            });
        }

        /// <summary>
        /// Initialize the mode list.
        /// </summary>
        private ObservableCollection<MenuItem> GetModeMenuCollection()
        {
            // The three entries share one group name, and their order matters: OnNavigatedTo
            // treats index 0 as LCD display and index 1 as power-on.
            ObservableCollection<MenuItem> modeMenuCollection = new ObservableCollection<MenuItem>();
            var menuGroupName = "LCDDisplayUIMode";

            // LCD display is the only entry that starts checked, so the first navigation opens
            // this mode.
            var modeMenuItem = new MenuItem()
            {
                MenuName = Properties.Resources.Text_LCDDisplay,
                MenuGroupName = menuGroupName,
                MenuData = LCDDisplayMenuMode.LCDDisplay.ToString(),
                MenuAutomationId = LCDDisplayMenuMode.LCDDisplay.ToString(),
                MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuCommand = new DelegateCommand<string>(LCDDisplayModeClick),
                MenuChecked = true
            };
            modeMenuCollection.Add(modeMenuItem);

            // Index 1, checked by OnNavigatedTo as the power-on mode.
            modeMenuItem = new MenuItem()
            {
                MenuName = Properties.Resources.Text_PowerOnEffect,
                MenuGroupName = menuGroupName,
                MenuData = LCDDisplayMenuMode.PowerOn.ToString(),
                MenuAutomationId = LCDDisplayMenuMode.PowerOn.ToString(),
                MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuCommand = new DelegateCommand<string>(LCDDisplayModeClick)
            };
            modeMenuCollection.Add(modeMenuItem);

            // Index 2. OnNavigatedTo has no branch for it, so returning to the page while Settings
            // is checked performs no sub-navigation.
            modeMenuItem = new MenuItem()
            {
                MenuName = Properties.Resources.Text_Settings,
                MenuGroupName = menuGroupName,
                MenuData = LCDDisplayMenuMode.Settings.ToString(),
                MenuAutomationId = LCDDisplayMenuMode.Settings.ToString(),
                MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuCommand = new DelegateCommand<string>(LCDDisplayModeClick)
            };
            modeMenuCollection.Add(modeMenuItem);

            return modeMenuCollection;
        }

        /// <summary>
        /// Items are added in the order 0, 90, 180, 270, so the selected index equals degrees / 90.
        /// OnNavigatedTo and OnProfileChanged rely on that mapping.
        /// </summary>
        public ComboBoxMenuItem GetLCDRotationComboBox()
        {
            var childItems = new ObservableCollection<IMenuItem>();

            childItems.Add(new MenuItem() { MenuName = @"0", MenuData = RotationType.Rotation_0.ToString() });
            childItems.Add(new MenuItem() { MenuName = @"90", MenuData = RotationType.Rotation_90.ToString() });
            childItems.Add(new MenuItem() { MenuName = @"180", MenuData = RotationType.Rotation_180.ToString() });
            childItems.Add(new MenuItem() { MenuName = @"270", MenuData = RotationType.Rotation_270.ToString() });

            // MenuVisibility starts false. LCDRotationComboBoxChange returns early while it is
            // false, so selections send nothing until something sets it to true.
            return new ComboBoxMenuItem()
            {
                MenuStyle = Application.Current.Resources["ComboBoxStyle4"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle4"] as Style,
                MenuSelectionChangedCommand = LCDRotationComboBoxSelectedChangeCommand,
                MenuVisibility = false,
                MenuItemsSource = childItems,
                AutomationPropertyName = nameof(LCDRotationComboBox),
                MenuSelectedIndex = 0
            };
        }

        /// <summary>
        /// Maps the selected item's MenuData back to degrees, stores the value, and sends an Angle
        /// command. If no case matches, the previously stored rotation is resent unchanged. A null
        /// argument or selected item throws and is caught and logged below.
        /// </summary>
        public void LCDRotationComboBoxChange(ComboBoxMenuItem obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDDisplayControlViewModel LCDRotationComboBoxChange");
                if (!obj.MenuVisibility)
                {
                    return;
                }

                if (obj.MenuSelectedItem.MenuData == RotationType.Rotation_0.ToString())
                {
                    LCDEffectUtility.StorageHelper.LCDRotation = 0;
                }
                else if (obj.MenuSelectedItem.MenuData == RotationType.Rotation_90.ToString())
                {
                    LCDEffectUtility.StorageHelper.LCDRotation = 90;
                }
                else if (obj.MenuSelectedItem.MenuData == RotationType.Rotation_180.ToString())
                {
                    LCDEffectUtility.StorageHelper.LCDRotation = 180;
                }
                else if (obj.MenuSelectedItem.MenuData == RotationType.Rotation_270.ToString())
                {
                    LCDEffectUtility.StorageHelper.LCDRotation = 270;
                }

                // The parameter carries only the rotation; the Angle command reads just that
                // field.
                LCDSendParameter lCDSendParameter = new LCDSendParameter
                {
                    LCDCurrentRotation = LCDEffectUtility.StorageHelper.LCDRotation
                };
                LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.Angle, lCDSendParameter); 
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDDisplayControlViewModel LCDRotationComboBoxChange ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// commandParameter is the MenuData string of a mode item. Enum.Parse throws on an unknown
        /// name, which the catch below logs.
        /// </summary>
        protected void LCDDisplayModeClick(string commandParameter)
        {
            try
            {
                OMENEventSource.Log.Info("LCDDisplayControlViewModel LCDDisplayModeClick");
                LCDDisplayMenuMode selectedMode = (LCDDisplayMenuMode)Enum.Parse(typeof(LCDDisplayMenuMode), commandParameter);
                // The editing flags choose between the saved-mode view and the custom editor, so a
                // user returns to an unfinished edit.
                if (selectedMode == LCDDisplayMenuMode.LCDDisplay)
                {
                    if (!Utilities.LCDEffectUtility.IsEditing)
                    {
                        _regionManager?.RequestNavigate(@"LCDDisplayRegion", @"LCDConfiguredModeControl");
                    }
                    else
                    {
                        _regionManager?.RequestNavigate(@"LCDDisplayRegion", @"LCDCustomControl");
                    }
                }
                else if (selectedMode == LCDDisplayMenuMode.PowerOn)
                {
                    if (!Utilities.LCDEffectUtility.PowerOnIsEditing)
                    {
                        _regionManager?.RequestNavigate(@"LCDDisplayRegion", @"LCDPowerOnControl");
                    }
                    else
                    {
                        _regionManager?.RequestNavigate(@"LCDDisplayRegion", @"LCDPowerOnCustomControl");
                    }
                }
                else
                {
                    _regionManager?.RequestNavigate(@"LCDDisplayRegion", @"LCDSettingsControl");
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDDisplayControlViewModel LCDDisplayModeClick ex: " + ex.ToString());
            }
        }

        private void OnBrightSliderValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            // The slider's double is truncated to int before both storing and coloring it. For
            // example, 50 gives 50 * 255 / 100 = 127.5, which Math.Round rounds to the even 128,
            // producing a mid-gray thumb.
            int currentBright = (int)obj.NewValue;
            double bright = Math.Round(currentBright * 255.0 / 100);
            BrightThumbColor = new SolidColorBrush(Color.FromArgb(255, (byte)bright, (byte)bright, (byte)bright));

            // Keyboard or click changes arrive with no drag in progress, so they are committed
            // immediately.
            if (!BrightSliderDragStarted)
            {
                Utilities.LCDEffectUtility.StorageHelper.LCDBrightness = currentBright;
                // The brightness is stored even when the LCD is off; only sending it is skipped.
                if (IsCheckedLCDToggleButton)
                {
                    LCDSendParameter lCDSendParameter = new LCDSendParameter
                    {
                        LCDCurrentBrightness = Utilities.LCDEffectUtility.StorageHelper.LCDBrightness
                    };
                    LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.Brightness, lCDSendParameter);
                }
            }
        }
        private void OnBrightSliderDragStarted(DragStartedEventArgs obj)
        {
            BrightSliderDragStarted = true;
        }
        /// <summary>
        /// Ends the drag and commits BrightValue, following the same store-then-send-if-on path as
        /// a non-drag change.
        /// </summary>
        private void OnBrightSliderDragCompleted(DragCompletedEventArgs obj)
        {
            BrightSliderDragStarted = false;
            Utilities.LCDEffectUtility.StorageHelper.LCDBrightness = BrightValue;

            if (IsCheckedLCDToggleButton)
            {
                LCDSendParameter lCDSendParameter = new LCDSendParameter
                {
                    LCDCurrentBrightness = Utilities.LCDEffectUtility.StorageHelper.LCDBrightness
                };
                LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.Brightness, lCDSendParameter);
            }
        }

        /// <summary>
        /// Stores and sends the on/off state regardless of its value, unlike brightness, which is
        /// only sent while the LCD is on.
        /// </summary>
        private void LCDToggleButtonChecked()
        {
            Utilities.LCDEffectUtility.StorageHelper.LCDOnOff = IsCheckedLCDToggleButton;
            LCDSendParameter lCDSendParameter = new LCDSendParameter
            {
                LCDCurrentOnOff = Utilities.LCDEffectUtility.StorageHelper.LCDOnOff
            };
            LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.OnOff, lCDSendParameter);
        }
        /// <summary>
        /// Handler for LoaderVisibilityChangedEvent; the setter raises PropertyChanged for the
        /// loader binding.
        /// </summary>
        private void UpdateLoaderVisibility(Visibility visibility)
        {
            LoaderVisibility = visibility;
        }

        #region Profile Manager Event
        /// <summary>
        /// Profile notifications are received only while the view is active, so an inactive page
        /// does not update its controls.
        /// </summary>
        private void OnActiveChanged(object sender, EventArgs e)
        {
            if (IsActive)
            {
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
            }
        }

        /// <summary>
        /// BeginInvoke queues the refresh on the UI dispatcher and returns at once. The bound
        /// properties are therefore set on the UI thread, after the profile has loaded its values
        /// into StorageHelper.
        /// </summary>
        protected void OnProfileChanged()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsCheckedLCDToggleButton = LCDEffectUtility.StorageHelper.LCDOnOff;
                BrightValue = LCDEffectUtility.StorageHelper.LCDBrightness;

                // Same percentage-to-gray conversion as the slider handler. For example, 100 gives
                // 255, which is white.
                double bright = Math.Round(BrightValue * 255.0 / 100);
                BrightThumbColor = new SolidColorBrush(Color.FromArgb(255, (byte)bright, (byte)bright, (byte)bright));

                // A rotation other than 0, 90, 180 or 270 leaves the current selection as it is.
                if (LCDEffectUtility.StorageHelper.LCDRotation == 0)
                {
                    LCDRotationComboBox.MenuSelectedIndex = 0;
                }
                else if (LCDEffectUtility.StorageHelper.LCDRotation == 90)
                {
                    LCDRotationComboBox.MenuSelectedIndex = 1;
                }
                else if (LCDEffectUtility.StorageHelper.LCDRotation == 180)
                {
                    LCDRotationComboBox.MenuSelectedIndex = 2;
                }
                else if (LCDEffectUtility.StorageHelper.LCDRotation == 270)
                {
                    LCDRotationComboBox.MenuSelectedIndex = 3;
                }
            }));
        }
        #endregion

        #region IActiveAware
        private bool _isActive;
        /// <summary>
        /// The event fires only on an actual change, so setting the same value twice does not
        /// subscribe twice.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        public event EventHandler IsActiveChanged;
        #endregion

        #region IOmenWindowEventAware
        /// <summary>
        /// Cleans up in order (pipe, temporary source folder, then the CloseApp command to the
        /// background process) and returns false, so this view never blocks the window from
        /// closing.
        /// </summary>
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            LCDEffectUtility.ClosePerformanceMonitorPipe();
            LCDEffectUtility.SourceFolderClean(false);
            LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.CloseApp);

            return false;
        }
        /// <summary>
        /// No reaction to window state changes.
        /// </summary>
        public void WindowStateChange(WindowState state)
        {
        }
        #endregion
        #region INavigationAware
        /// <summary>
        /// On unsupported SDK versions, the page hands the feature region to the check view and
        /// returns before the pipe or helper is started. Otherwise it starts them, restores the
        /// stored state and opens the sub-view for the checked mode.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (!LCDEffectUtility.IsLCDDisplaySDKSupportVersion())
            {
                // Queued on the dispatcher so that this navigation does not start while the
                // current navigation is still being handled.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    _regionManager.RequestNavigate(@"FeatureRegion", @"LCDSDKCheckControl");
                }));
                return;
            }
            LCDEffectUtility.InitialPerformanceMonitorPipe();
            LCDDisplayUtility.LaunchLCDDisplayHelper();

            // Restores the stored on/off, brightness and rotation so the controls match what the
            // device was last sent.
            IsCheckedLCDToggleButton = LCDEffectUtility.StorageHelper.LCDOnOff;
            BrightValue = LCDEffectUtility.StorageHelper.LCDBrightness;

            double bright = Math.Round(BrightValue * 255.0 / 100);
            BrightThumbColor = new SolidColorBrush(Color.FromArgb(255, (byte)bright, (byte)bright, (byte)bright));

            if (LCDEffectUtility.StorageHelper.LCDRotation == 0)
            {
                LCDRotationComboBox.MenuSelectedIndex = 0;
            }
            else if (LCDEffectUtility.StorageHelper.LCDRotation == 90)
            {
                LCDRotationComboBox.MenuSelectedIndex = 1;
            }
            else if (LCDEffectUtility.StorageHelper.LCDRotation == 180)
            {
                LCDRotationComboBox.MenuSelectedIndex = 2;
            }
            else if (LCDEffectUtility.StorageHelper.LCDRotation == 270)
            {
                LCDRotationComboBox.MenuSelectedIndex = 3;
            }

            // Picks the sub-view from the menu's checked state; when Settings is checked, no
            // branch matches and the region is left as it was.
            if (ModeMenuCollection[0].MenuChecked)
            {
                if (!Utilities.LCDEffectUtility.IsEditing)
                {
                    _regionManager?.RequestNavigate(@"LCDDisplayRegion", @"LCDConfiguredModeControl");
                }
                else
                {
                    _regionManager?.RequestNavigate(@"LCDDisplayRegion", @"LCDCustomControl");
                }
            }
            else if (ModeMenuCollection[1].MenuChecked)
            {
                if (!Utilities.LCDEffectUtility.PowerOnIsEditing)
                {
                    _regionManager?.RequestNavigate(@"LCDDisplayRegion", @"LCDPowerOnControl");
                }
                else
                {
                    _regionManager?.RequestNavigate(@"LCDDisplayRegion", @"LCDPowerOnCustomControl");
                }
            }
        }

        /// <summary>
        /// Always true, so Prism reuses this instance instead of creating a new view model on each
        /// navigation.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }
        /// <summary>
        /// Closes the pipe that OnNavigatedTo opened; IsBlockWindowClose also closes it when the
        /// window shuts.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            LCDEffectUtility.ClosePerformanceMonitorPipe();
        }
        #endregion
    }
}
