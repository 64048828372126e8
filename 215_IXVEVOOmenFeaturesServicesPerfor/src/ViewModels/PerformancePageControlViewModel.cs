/*
 * Builds the data behind the performance page: a fixed optimizer tile, plus one tile for each
 * device-reported feature that appears in a per-instance lookup table. PerformanceControlHelper
 * flags decide which sub-items the fan tile gets. LoadedCommand does the building and creates the
 * Omen AI widget, and DeepLinkPerformanceCommand turns a chosen tile into a navigation event.
 * Aggregator and static-event handlers show or hide the notification and its backdrop together,
 * and the left-menu visibility decides the page's top margin. Tiles in the table are created once
 * per view model and reused, so each load must reset any state they carry.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Controls.Factories.Widgets;
using IXVEVO.Omen.Core.UI.Controls.Models.Widgets;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Performance.Module.Models;
using IXVEVO.Omen.Features.Services.Performance.Module.Properties;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DeviceFeature = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums.DeviceFeature;

using static IXVEVO.Omen.Core.Common.Events.OmenPubSubEventBase<IXVEVO.Omen.Core.Common.Events.FeatureInitiatedNavigationEvent, IXVEVO.Omen.Core.Common.Events.FeatureInitiatedNavigationEventArgs>;

namespace IXVEVO.Omen.Features.Services.Performance.Module.ViewModels
{
    public class PerformancePageControlViewModel : BindableBase
    {
        #region Private Members

        /// <summary>
        /// A static value shared by all instances and applied when the left menu is visible.
        /// </summary>
        private static readonly Thickness _performancePageFullMargin = new Thickness(0, -52, 0, 0);
        private IWidget _viewModel;
        private Visibility _omenAINotificationVisibility;
        private Visibility _dialogBackgroundVisibility;
        private Thickness _performancePageMargin;
        /// <summary>
        /// Built when the view model is constructed, so Application.Current must already hold every
        /// named resource; FindResource throws on a missing key. SoftwareUndervolt and
        /// ThermalUndervolting map to separate tile objects with the same content, and the two
        /// Overclocking keys do the same. FanControl is the only entry with a non-null sub-item
        /// collection, and CheckPowerAndThermalsSettings relies on it.
        /// </summary>
        private readonly IDictionary<DeviceFeature, UserControlledTile> _hardwarePerformanceFeatures = new Dictionary<DeviceFeature, UserControlledTile>
        {
            { DeviceFeature.NetworkBooster, new UserControlledTile("HomeControl", "NetworkBoosterControl", (Application.Current.FindResource("PlaceholderTileImage") as ImageSource).ToString(), Visibility.Collapsed,
            Resources.NetworkBoosterTitle, (Application.Current.FindResource("NetworkBoosterIcon") as ImageSource).ToString(), Resources.NetworkBoosterDescription, Visibility.Visible, null) },
            { DeviceFeature.SoftwareUndervolt, new UserControlledTile("HomeControl", "AutoUnderVoltageControl", (Application.Current.FindResource("PlaceholderTileImage") as ImageSource).ToString(), Visibility.Collapsed,
            Resources.UndervoltingTitle, (Application.Current.FindResource("UndervoltingIcon") as ImageSource).ToString(), Resources.UndervoltingDescription, Visibility.Visible, null) },
            { DeviceFeature.ThermalUndervolting, new UserControlledTile("HomeControl", "AutoUnderVoltageControl", (Application.Current.FindResource("PlaceholderTileImage") as ImageSource).ToString(), Visibility.Collapsed,
            Resources.UndervoltingTitle, (Application.Current.FindResource("UndervoltingIcon") as ImageSource).ToString(), Resources.UndervoltingDescription, Visibility.Visible, null) },
            { DeviceFeature.OverclockingControl, new UserControlledTile("HomeControl", "OverclockingControl", (Application.Current.FindResource("PlaceholderTileImage") as ImageSource).ToString(), Visibility.Collapsed,
            Resources.OverclockingTitle, (Application.Current.FindResource("OverclockingIcon") as ImageSource).ToString(), Resources.OverclockingDescription, Visibility.Visible, null) },
            { DeviceFeature.Overclocking, new UserControlledTile("HomeControl", "OverclockingControl", (Application.Current.FindResource("PlaceholderTileImage") as ImageSource).ToString(), Visibility.Collapsed,
            Resources.OverclockingTitle, (Application.Current.FindResource("OverclockingIcon") as ImageSource).ToString(), Resources.OverclockingDescription, Visibility.Visible, null) },
            { DeviceFeature.GpuSwitcher, new UserControlledTile("HomeControl", "GraphicsSwitcherControl", (Application.Current.FindResource("PlaceholderTileImage") as ImageSource).ToString(), Visibility.Collapsed,
            Resources.GraphicsTitle, (Application.Current.FindResource("GraphicsSwitcherIcon") as ImageSource).ToString(), Resources.GraphicsDescription, Visibility.Visible, null) },
            { DeviceFeature.FanControl, new UserControlledTile("HomeControl", "FanControl", (Application.Current.FindResource("PlaceholderTileImage") as ImageSource).ToString(), Visibility.Collapsed,
            Resources.PowerAndThermalsTitle, (Application.Current.FindResource("PowerIcon") as ImageSource).ToString(), Resources.PowerAndThermalsDescription, Visibility.Visible, new Collection<AdditionalInfoItem>()) },
        };
        private ObservableCollection<UserControlledTile> _performanceFeatureTiles = new ObservableCollection<UserControlledTile>();

        #endregion Private Members

        #region Public Members

        /// <summary>
        /// Replaced as a whole on each load; SetProperty raises the change so the view rebinds to
        /// the new collection.
        /// </summary>
        public ObservableCollection<UserControlledTile> PerformanceFeatureTiles { get => _performanceFeatureTiles; set => SetProperty(ref _performanceFeatureTiles, value); }
        public IWidgetFactory WidgetFactory { get; }

        /// <summary>
        /// Set only by LoadedExecute, from the widget factory's result.
        /// </summary>
        public IWidget OmenAiWidgetViewModel
        {
            get => _viewModel;
            private set
            {
                SetProperty(ref _viewModel, value);
            }
        }
        public Visibility OmenAINotificationVisibility
        {
            get => _omenAINotificationVisibility;
            set => SetProperty(ref _omenAINotificationVisibility, value);
        }
        public Visibility DialogBackgroundVisibility
        {
            get => _dialogBackgroundVisibility;
            set => SetProperty(ref _dialogBackgroundVisibility, value);
        }
        public Thickness PerformancePageMargin
        {
            get => _performancePageMargin;
            set => SetProperty(ref _performancePageMargin, value);
        }

        public ICommand LoadedCommand { get; }
        public ICommand DeepLinkPerformanceCommand { get; }

        #endregion Public Members

        #region Constructor

        /// <summary>
        /// Order matters: EventAggregator must be assigned before the subscriptions that use it,
        /// and the margin is set from MainWindowStatics.IsLeftMenuVisible so it is right before the
        /// first menu-visibility event arrives.
        /// </summary>
        public PerformancePageControlViewModel(IWidgetFactory factory, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            WidgetFactory = factory;
            LoadedCommand = new DelegateCommand(LoadedExecute);
            DeepLinkPerformanceCommand = new DelegateCommand<UserControlledTile>(NavigateToPerformanceFeature);

            EventAggregator.Subscribe<OmenAiSettingsEvent>(OnOmenAiSettingsEvent);

            EventAggregator.Subscribe<MenuButtonDefaultVisibilityChange, bool>(OnMenuButtonVisibilityChanged);
            // Hide Omen AI Notification
            OmenAINotificationViewModel.NotificationClose += OnOmenAINotificationViewModelNotificationClose;

            // Set initial Page Margin
            OnMenuButtonVisibilityChanged(MainWindowStatics.IsLeftMenuVisible);

            // Visibility's default value is Visible, so without these two lines the notification
            // and backdrop would start out shown.
            OmenAINotificationVisibility = Visibility.Collapsed;
            DialogBackgroundVisibility = Visibility.Collapsed;
        }
        #endregion Constructor

        #region Private Methods

        /// <summary>
        /// Called from the constructor and from the MenuButtonDefaultVisibilityChange event. For
        /// example, true gives a margin of (0,-52,0,0) and false gives zero on all sides.
        /// </summary>
        private void OnMenuButtonVisibilityChanged(bool menuVisible)
        {
            // keep master veiw aligned with left navigation menu.
            // You have to remove the upper thickness (-52) because the PerformancePage start from the very top
            if (menuVisible)
            {
                PerformancePageMargin = _performancePageFullMargin;
            }
            else
            {
                PerformancePageMargin = new Thickness(0);
            }
        }

        /// <summary>
        /// Populate view model data
        /// </summary>
        private void LoadedExecute()
        {
            // Starts each load with a fresh collection whose first item is always the optimizer
            // tile with its two fixed sub-entries. Any hardware tiles from a previous load are
            // dropped and added again below.
            PerformanceFeatureTiles = new ObservableCollection<UserControlledTile>()
            {
                new UserControlledTile("OptimizerLauncherControl", "OptimizerLauncherControl",
                    (Application.Current.FindResource("PlaceholderTileImage") as ImageSource).ToString(), Visibility.Visible,
                    IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Properties.Resources.Text_Optimizer, (Application.Current.FindResource("OptimizerIcon") as ImageSource).ToString(),
                    string.Empty, Visibility.Collapsed,
                    new Collection<AdditionalInfoItem>()
                    {
                        new AdditionalInfoItem("OptimizerLauncherControl", "GameBoosterControl", Resources.BoosterSubTitle, (Application.Current.FindResource("MenuIconOptimizer") as ImageSource).ToString(), Visibility.Collapsed, Resources.BoosterSubDescription),
                        new AdditionalInfoItem("OptimizerLauncherControl", "SystemCleanerControl", Resources.CleanerSubTitle, (Application.Current.FindResource("OptimizerCleanerIcon") as ImageSource).ToString(), Visibility.Collapsed, Resources.CleanerSubDescription),
                    })
            };

            // Must reset the fan tile's sub-items before it may be re-added to the page.
            CheckPowerAndThermalsSettings();

            // Configure widgets based on features that device supports
            var deviceGuid = DeviceModel.Instance.GetDevice();
            var supportedFeatures = DeviceModel.Instance.GetDeviceFeatures(deviceGuid);
            // Features that have no entry in the table are skipped.
            foreach (var supportedFeature in supportedFeatures)
            {
                if (_hardwarePerformanceFeatures.ContainsKey(supportedFeature))
                {
                    _hardwarePerformanceFeatures.TryGetValue(supportedFeature, out var performanceTile);
                    // Contains compares tile references. A feature repeated in the list adds its
                    // tile only once, but keys that map to separate tile objects each add their
                    // own tile.
                    if (!PerformanceFeatureTiles.Contains(performanceTile))
                    {
                        PerformanceFeatureTiles.Add(performanceTile);
                    }
                }
            }

            // Creates a new widget on every load. Only the view model half of the returned pair is
            // kept.
            var (widgetTabView, widgetViewModel) = WidgetFactory.CreateWidget(CommonUIConsts.OMEN_AI_WIDGET_GUID);
            OmenAiWidgetViewModel = widgetViewModel;
        }

        private void CheckPowerAndThermalsSettings()
        {
            // FanControl is always in the table with a non-null collection, so this lookup and the
            // Clear below never see null.
            _hardwarePerformanceFeatures.TryGetValue(DeviceFeature.FanControl, out var powerSettingMenuButton);
            // The tile object survives across loads. Without clearing, a second load with both
            // flags set would leave four sub-items instead of two.
            powerSettingMenuButton.AdditionalInfoStack.Clear();
            if (PerformanceControlHelper.IsUnleashedModeSupport)
            {
                powerSettingMenuButton.AdditionalInfoStack.Add
                    (new AdditionalInfoItem("HomeControl", "FanControl", Resources.UnleashedSubTitle,
                    (Application.Current.FindResource("PowerUnleashedIcon") as ImageSource).ToString(),
                    Visibility.Visible, Resources.UnleashedSubDescription));
            }
            // Checked on its own, so the fan tile can have zero, one or two sub-items, with
            // Unleashed always listed first.
            if (PerformanceControlHelper.IsCleanCreekSupport)
            {
                powerSettingMenuButton.AdditionalInfoStack.Add
                    (new AdditionalInfoItem("HomeControl", "FanControl", Resources.FanCleanerSubTitle,
                    (Application.Current.FindResource("PowerFanCleanerIcon") as ImageSource).ToString(),
                    Visibility.Visible, Resources.FanCleanerSubDescription));
            }
        }

        /// <summary>
        /// Navigate to the selected performance feature
        /// </summary>
        /// <param name="userControlledTile">selected tile</param>
        private void NavigateToPerformanceFeature(UserControlledTile userControlledTile)
        {
            // Publishes through the static event instance imported by the using static directive;
            // the tile's menu names become the navigation target.
            Instance.Publish(new FeatureInitiatedNavigationEventArgs(userControlledTile.TopMenuControl, userControlledTile.SubMenuControl));
        }

        private IEventAggregator EventAggregator { get; }

        /// <summary>
        /// Shows the notification and its backdrop together, so both stay in step.
        /// </summary>
        private void OnOmenAiSettingsEvent()
        {
            var visibility = Visibility.Visible;
            OmenAINotificationVisibility = Visibility.Visible;
            DialogBackgroundVisibility = visibility;
        }

        // Omen AI notification close event
        private void OnOmenAINotificationViewModelNotificationClose(object sender, EventArgs e)
        {
            // The reverse of OnOmenAiSettingsEvent: it collapses both the notification and the
            // backdrop.
            var visibility = Visibility.Collapsed;
            OmenAINotificationVisibility = Visibility.Collapsed;
            DialogBackgroundVisibility = visibility;
        }

        #endregion Private Methods
    }
}
