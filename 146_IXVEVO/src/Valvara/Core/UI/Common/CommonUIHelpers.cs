/*
 * Provides one shared helper for navigation, visual-tree searches, popup tracking, external app
 * launches and a settings download. Navigation commands take a string: an absolute URI is opened
 * through the shell. Any other string is treated as a view name. It is either published as an
 * InitializeModuleAndNavigateEvent for the feature or mini-feature region, or sent straight to the
 * region manager. The full-screen and region-swap paths use the region manager directly. Feature
 * navigation also records the module name and its analytics screen path in static properties that
 * other code can read. The remaining static helpers stand alone and need no instance.
 */
using CommonServiceLocator;
using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Internal;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.NavigationParameters;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Threading;

namespace IXVEVO.Omen.Core.UI.Common
{
   public class CommonUIHelpers
   {
      #region Private Constant Members

      /// <summary>
      /// Matched as a substring of the app ID in StartExternalAppAsync, so any app ID containing
      /// this text is launched through the protocol string below.
      /// </summary>
      private const string LIGHTSTUDIO_ID = "VALVARALightStudio";
      private const string LIGHTSTUDIO_LAUNCH_STRING = @"omenlightstudio:";
      private const string SPECTATE_ID = "VALVARASpectate";
      private const string SPECTATE_LAUNCH_STRING = @"spectate://?source={0}";

      #endregion

      #region Private Members

      private readonly IEventAggregator _eventAggregator;
      /// <summary>
      /// Created on the first read of Instance and reused after that.
      /// </summary>
      private static CommonUIHelpers _instance;
      private readonly IRegionManager _regionManager;
      /// <summary>
      /// Each command field is filled the first time its property is read, so every binding gets
      /// the same command object.
      /// </summary>
      private DelegateCommand<string> _navigateToCommand;
      private DelegateCommand<string> _miniShellNavigateToCommand;
      private DelegateCommand<string> _navigateToFullScreenCommand;
      private DelegateCommand<string> _expandMenuCommand;

      /// <summary>
      /// Set by feature navigation to the module name it is about to navigate to, even when the
      /// navigation event is then suppressed.
      /// </summary>
      public static string _lastNavigatedData;

      /// <summary>
      /// Maps a component name to the analytics screen path that feature navigation copies into
      /// CallingModuleName. Path.Combine joins the module and view names with the platform
      /// directory separator. Several components share one path, such as the four
      /// performance-control entries. A duplicate key would make the dictionary initializer throw,
      /// so the constructor would fail. Keys must match the module name that navigation produces
      /// for the lookup to succeed.
      /// </summary>
      public readonly ReadOnlyDictionary<string, string> _modulesAnalyticsScreenView = new ReadOnlyDictionary<string, string>(new Dictionary<string, string>
      {            
         { OMENUIComponents.AccessoryHeadsetAudioLabControl.ToString(),         Path.Combine(GaConstants.AccessoryHeadsetAudioLabModuleName, GaConstants.AccessoryHeadsetAudioLabModuleNameView) },
         { OMENUIComponents.AccessoryHeadsetCoolingControl.ToString(),          GaConstants.AccessoryHeadsetCoolingModuleNameView },
         { OMENUIComponents.AccessoryHeadsetLightingControl.ToString(),         Path.Combine(GaConstants.AccessoryHeadsetLightingModuleName, GaConstants.AccessoryHeadsetLightingModuleNameView) },
         { OMENUIComponents.AccessoryHeadsetZazuAudioLabControl.ToString(),     Path.Combine(GaConstants.AccessoryHeadsetAudioLabZazuModuleName, GaConstants.AccessoryHeadsetAudioLabZazuModuleNameView) },
         { OMENUIComponents.AccessoryHeadsetZazuLightingControl.ToString(),     Path.Combine(GaConstants.AccessoryHeadsetLightingZazuModuleName, GaConstants.AccessoryHeadsetLightingZazuModuleNameView) },
         { OMENUIComponents.PharahPowerControl.ToString(),                      Path.Combine(GaConstants.AccessoryHeadsetPharahModuleName, GaConstants.AccessoryHeadsetPowerPharahScreenName) },
         { OMENUIComponents.AccessoryHeadsetPharahAudioLabControl.ToString(),   Path.Combine(GaConstants.AccessoryHeadsetPharahModuleName, GaConstants.AccessoryHeadsetAudioLabPharahScreenName) },
         { OMENUIComponents.AccessoryHeadsetPharahLightingControl.ToString(),   Path.Combine(GaConstants.AccessoryHeadsetPharahModuleName, GaConstants.AccessoryHeadsetLightingPharahScreenName) },
         { OMENUIComponents.AccessoryHeadsetPharahSettingsControl.ToString(),   Path.Combine(GaConstants.AccessoryHeadsetPharahModuleName, GaConstants.AccessoryHeadsetSettingsPharahScreenName) },
         { OMENUIComponents.AccessoryKeyboardLightingControl.ToString(),        GaConstants.AccessoryKeyboardLightingModuleNameView },
         { OMENUIComponents.Woody2LightingControl.ToString(),                   GaConstants.AccessoryWoody2LightingModuleNameView },
         { OMENUIComponents.AccessoryKeyboardMacrosControl.ToString(),          GaConstants.AccessoryKeyboardMacrosModuleNameView },
         { OMENUIComponents.AccessoryMouseLightingControl.ToString(),           Path.Combine(GaConstants.AccessoryMouseModuleName, GaConstants.AccessoryMouseLightingModuleNameView) },
         { OMENUIComponents.AccessoryMouseLightingV2Control.ToString(),         Path.Combine(GaConstants.AccessoryMouseLightingV2ModuleName, GaConstants.AccessoryMouseLightingV2ModuleNameView) },
         { OMENUIComponents.AccessoryMouseMacroControl.ToString(),              GaConstants.AccessoryMouseMacroModuleNameView },
         { OMENUIComponents.AccessoryMouseMacroV2Control.ToString(),            Path.Combine(GaConstants.AccessoryMouseMacroV2ModuleName, GaConstants.AccessoryMouseMacroV2ModuleNameView) },
         { OMENUIComponents.AccessoryMousePadLightingControl.ToString(),        GaConstants.AccessoryMousePadLightingModuleNameView },
         { OMENUIComponents.McCreePowerControl.ToString(),                      Path.Combine(GaConstants.McCreePowerModuleName, GaConstants.McCreePowerModuleNameView) },
         { OMENUIComponents.AccessoryMouseSettingControl.ToString(),            GaConstants.AccessoryMouseSettingModuleNameView },
         { OMENUIComponents.AccessoryMouseSettingV2Control.ToString(),          GaConstants.AccessoryMouseV2SettingModuleName },
         { OMENUIComponents.Daffy2LightingControl.ToString(),                   Path.Combine(GaConstants.AccessoryMouseDaffy2ModuleName, GaConstants.AccessoryMouseDaffy2LightingScreenName) },
         { OMENUIComponents.Daffy2MacroControl.ToString(),                      Path.Combine(GaConstants.AccessoryMouseDaffy2ModuleName, GaConstants.AccessoryMouseDaffy2MacrosScreenName) },
         { OMENUIComponents.Daffy2SettingControl.ToString(),                    Path.Combine(GaConstants.AccessoryMouseDaffy2ModuleName, GaConstants.AccessoryMouseDaffy2SettingsScreenName) },
         { OMENUIComponents.DragonLightingControl.ToString(),                   GaConstants.LightingDragonModule },
         { OMENUIComponents.Drake2LightingControl.ToString(),                   Path.Combine(GaConstants.AccessoryMouseDrake2ModuleName, GaConstants.AccessoryMouseDrake2LightingScreenName)},
         { OMENUIComponents.Drake2MacroControl.ToString(),                      Path.Combine(GaConstants.AccessoryMouseDrake2ModuleName, GaConstants.AccessoryMouseDrake2MacrosScreenName)},
         { OMENUIComponents.Drake2SettingControl.ToString(),                    Path.Combine(GaConstants.AccessoryMouseDrake2ModuleName, GaConstants.AccessoryMouseDrake2SettingsScreenName)},
         { OMENUIComponents.EwokDisplayControl.ToString(),                      GaConstants.AccessoryMonitorEwokDisplayModuleName},
         { OMENUIComponents.EwokLightingControl.ToString(),                     GaConstants.AccessoryMonitorEwokLightingModuleName},
         { OMENUIComponents.EwokPictureControl.ToString(),                      GaConstants.AccessoryMonitorEwokPictureModuleName},
         { OMENUIComponents.PerformanceControl.ToString(),                      GaConstants.PerformanceControlModuleNameView },
         { OMENUIComponents.PerformanceControlV2.ToString(),		            GaConstants.PerformanceControlModuleNameView },
         { OMENUIComponents.PerformanceControlV2CustomFanCurve.ToString(),      GaConstants.PerformanceControlModuleNameView },
         { OMENUIComponents.PerformanceControlV2Unleashed.ToString(),           GaConstants.PerformanceControlModuleNameView},
         { OMENUIComponents.FourZoneControl.ToString(),                         GaConstants.FourZoneModuleNameView },
         { OMENUIComponents.GameLauncherControl.ToString(),                     GaConstants.MyGamesModule },
         { OMENUIComponents.ImageGalleryControl.ToString(),                     "Gallery.Gallery" },
         { OMENUIComponents.ImageGalleryControlV2.ToString(),                   "Gallery.Gallery" },
         { OMENUIComponents.HomeControl.ToString(),                             GaConstants.HomeModuleName },
         { OMENUIComponents.JawaDisplayControl.ToString(),                      GaConstants.AccessoryMonitorJawaPictureModuleName },
         { OMENUIComponents.JawaLightingControl.ToString(),                     Path.Combine(GaConstants.AccessoryMonitorJawaLightingModuleName, GaConstants.AccessoryMonitorLightingModuleNameView) },
         { OMENUIComponents.JawaPictureControl.ToString(),                      Path.Combine(GaConstants.AccessoryMonitorJawaPictureModuleName, GaConstants.AccessoryMonitorPictureModuleNameView) },
         { OMENUIComponents.KeyboardControl.ToString(),                         GaConstants.KeyboardModuleNameView },
         { OMENUIComponents.LightingControl.ToString(),                         GaConstants.LightingModuleNameView },
         { OMENUIComponents.Lumiere2LightingControl.ToString(),                 GaConstants.Lumiere2LightingModuleNameView },
         { OMENUIComponents.MacrosControl.ToString(),                           GaConstants.MacrosModuleNameView },
         { OMENUIComponents.MemoryLightingControl.ToString(),                   "" },
         { OMENUIComponents.NetworkBoosterControl.ToString(),                   GaConstants.NetworkBoosterModuleNameView },
         { OMENUIComponents.OverclockingAMDControl.ToString(),                  GaConstants.OverclockingAMDModuleNameView },
         { OMENUIComponents.OverclockingControl.ToString(),                     GaConstants.OverclockingModuleNameView },
         { OMENUIComponents.AutoUnderVoltageControl.ToString(),                 @"/Undervolting" },
         { OMENUIComponents.GraphicsSwitcherControl.ToString(),                 GaConstants.GraphicsSwitcherModuleName },
         { OMENUIComponents.LCDDisplayControl.ToString(),                       GaConstants.LCDDisplayModuleName },
         { OMENUIComponents.PerseusLightingControl.ToString(),                  GaConstants.PerseusLightingModuleNameView },
         { OMENUIComponents.TracerLightingControl.ToString(),                   GaConstants.TracerLightingModuleNameView },
         { OMENUIComponents.TyphonLightingControlV2.ToString(),                 GaConstants.TyphonLightingModuleNameView },
         { OMENUIComponents.WinstonPowerControl.ToString(),                     Path.Combine(GaConstants.AccessoryKeyboardWinstonModuleName, GaConstants.AccessoryKeyboardWinstonPowerScreenName) },
         { OMENUIComponents.WinstonLightingControl.ToString(),                  Path.Combine(GaConstants.AccessoryKeyboardWinstonModuleName, GaConstants.AccessoryKeyboardWinstonLightingScreenName) },
         { OMENUIComponents.WinstonMacroControl.ToString(),                     Path.Combine(GaConstants.AccessoryKeyboardWinstonModuleName, GaConstants.AccessoryKeyboardWinstonMacrosScreenName) },
         { OMENUIComponents.WinstonSettingControl.ToString(),                   Path.Combine(GaConstants.AccessoryKeyboardWinstonModuleName, GaConstants.AccessoryKeyboardWinstonSettingsScreenName) },
         { OMENUIComponents.JolteonPowerControl.ToString(),                     Path.Combine(GaConstants.AccessoryMouseJolteonModuleName, GaConstants.AccessoryMouseJolteonPowerScreenName) },
         { OMENUIComponents.JolteonLightingControl.ToString(),                  Path.Combine(GaConstants.AccessoryMouseJolteonModuleName, GaConstants.AccessoryMouseJolteonLightingScreenName) },            
         { OMENUIComponents.JolteonMacroControl.ToString(),                     Path.Combine(GaConstants.AccessoryMouseJolteonModuleName, GaConstants.AccessoryMouseJolteonMacrosScreenName) },
         { OMENUIComponents.JolteonSettingControl.ToString(),                   Path.Combine(GaConstants.AccessoryMouseJolteonModuleName, GaConstants.AccessoryMouseJolteonSettingsScreenName) },
         { OMENUIComponents.Woody2MacroControl.ToString(),                      Path.Combine(GaConstants.AccessoryKeyboardWoody2ModuleName, GaConstants.AccessoryKeyboardWoody2MacrosScreenName)},
         { OMENUIComponents.LaunchView.ToString(),                              GaConstants.HomeModuleNameView },
         { OMENUIComponents.AwarenessControl.ToString(),                        GaConstants.MyGamesGameTimeModuleNameView },
         { OMENUIComponents.OptimizerLauncherControl.ToString(),                GaConstants.OptimizerQuickSetupModuleNameView },
         { OMENUIComponents.GameBoosterControl.ToString(),                      GaConstants.OptimizerBoosterModuleNameView },
         { OMENUIComponents.SystemCleanerControl.ToString(),                    GaConstants.OptimizerCleanerModuleNameView },
         { OMENUIComponents.ImageUploadControl.ToString(),                      GaConstants.GalleryMyUploadModuleNameView },
         { OMENUIComponents.MyPageView.ToString(),                              GaConstants.GalleryMyPageModuleNameView },
         { "WeGameView",                                                        "WeGameView" },
         { OMENUIComponents.GameStoreControl.ToString(),                        "GameStoreControl" },
         { "DealsView",                                                         GaConstants.DealsModule },
         { OMENUIComponents.MarketPlaceView.ToString(),                         GaConstants.MarketPlaceModule }
      });

      #endregion

      /// <summary>
      /// Private so that instances are only created through Instance.
      /// </summary>
      private CommonUIHelpers()
         
      {
         // Resolved through the service locator at construction, so the container must be
         // configured before Instance is first read.
         _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
         _eventAggregator = Mediator.EventAggregator;
      }

      #region Public Methods

      public static CommonUIHelpers Instance
      {
         // Builds the helper on first access. Every later read returns that same object.
         get { return _instance ?? (_instance = new CommonUIHelpers()); }
      }


      public DelegateCommand<string> NavigateToCommand
      {
         // Created once with no can-execute predicate, so the command is always enabled.
         get { return _navigateToCommand ?? (_navigateToCommand = new DelegateCommand<string>(ExecuteNavigateToCommand)); }
      }

      public DelegateCommand<string> MiniShellNavigateToCommand
      {
         get { return _miniShellNavigateToCommand ?? (_miniShellNavigateToCommand = new DelegateCommand<string>(ExecuteMiniShellNavigateToCommand)); }
      }

      /// <summary>
      /// Updated only when the navigated module has an entry in the analytics map, so for an
      /// unmapped module it keeps the previous value.
      /// </summary>
      public static string CallingModuleName { get; set; } = string.Empty;

      /// <summary>
      /// Written by feature navigation for every name that passes the empty check and is not an
      /// absolute URI.
      /// </summary>
      public static string LastModuleName { get; set; } = string.Empty;

      /// <summary>
      /// Returns the text before the first underscore, after dropping empty pieces. For example,
      /// "LightingControl_Zone1" gives "LightingControl", and "_Macros" gives "Macros". A null or
      /// empty input, or one made only of underscores, gives an empty string.
      /// </summary>
      public static string GetModuleNameFromData(string data)
      {
         if (!string.IsNullOrEmpty(data))
         {
            var moduleName = data.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            if (moduleName.Length > 0)
            {
               return moduleName[0]; 
            }
         }
         return string.Empty;
      }

      #endregion

      #region Private Methods

      /// <summary>
      /// Handles feature-region navigation. The parsed module name is checked before the URI test,
      /// so a string whose parsed module name is empty is ignored even if it is a URI.
      /// </summary>
      private void ExecuteNavigateToCommand(string data)
      {
         var navigationInfo = new FeatureNavigationData(data);
         if(string.IsNullOrEmpty(navigationInfo.ModuleName))
         {
            return;
         }
         if (Uri.IsWellFormedUriString(data, UriKind.Absolute))
         {
            Process.Start(new ProcessStartInfo(data) { UseShellExecute = true });
            return;
         }

         // The region lookup can return null. In that case only the image-upload and marketplace
         // cases below still navigate.
         var featureRegion = _regionManager.GetFeatureRegion();
         // Normally navigates only when the requested module is not already active in the feature
         // region. Image upload and the marketplace are always renavigated so that their
         // parameters are applied again. The image-upload test compares the whole raw string, not
         // the parsed module name.
         if((featureRegion is not null && !featureRegion.HasActiveView(navigationInfo.ModuleName)) || data.Equals(OMENUIComponents.ImageUploadControl.ToString()) || navigationInfo.ModuleName == OMENUIComponents.MarketPlaceView.ToString())
         {
            _lastNavigatedData = navigationInfo.ModuleName;
            var navigationParams = navigationInfo.GetNavigationParameters();
            if (navigationInfo.ModuleName == OMENUIComponents.MarketPlaceView.ToString())
            {
               var navigationHepler = new MarketPlaceNavigationHelper();
               // The marketplace helper receives the raw string as well, so that it can add
               // parameters taken from it to those built from the parsed data.
               navigationParams = navigationHepler.SetNavigationParameters(navigationParams, data);
            }
            // A NoNavigate marker in the parameter data suppresses the event. The recorded module
            // name above is still updated.
            if (!navigationInfo.NavigationParameterData.Contains(CommonUIConsts.NoNavigate))
            {
               // Publishes the request instead of navigating directly. The handler for this event
               // is expected to load the module and navigate the feature region.
               _eventAggregator.GetEvent<InitializeModuleAndNavigateEvent>()
                  .Publish(new InitializeModuleAndNavigateEventData
                  {
                     View = navigationInfo.ModuleName,
                     Region = CommonRegionConsts.FeatureRegion,
                     NavigationParams = navigationParams
                  });
            }
         }  

         // Runs whether or not navigation happened, so analytics follow every request, including
         // ones for an already active view.
         if (_modulesAnalyticsScreenView.TryGetValue(navigationInfo.ModuleName, out var value))
         {
            CallingModuleName = value;
         }

         LastModuleName = navigationInfo.ModuleName;
      }

      /// <summary>
      /// Unlike feature navigation, this uses the raw string as the view name, skips the
      /// already-active check and always sends empty navigation parameters.
      /// </summary>
      private void ExecuteMiniShellNavigateToCommand(string data)
      {
         if (string.IsNullOrEmpty(data))
         {
            return;
         }
         if (Uri.IsWellFormedUriString(data, UriKind.Absolute))
         {
            Process.Start(new ProcessStartInfo(data) { UseShellExecute = true });
            return;
         }

         Mediator.EventAggregator.GetEvent<InitializeModuleAndNavigateEvent>()
                        .Publish(new InitializeModuleAndNavigateEventData
                        {
                           View = data,
                           Region = CommonRegionConsts.MiniFeatureRegion,
                           NavigationParams = NavigationParametersFactory.CreateEmptyNavigationParameters()
                        });
      }

      /// <summary>
      /// Check if the current active module is going to block the module navigation.
      /// If the current active module want to block the module navigation, need to implement IFeatureModuleAware in the module viewModel.
      /// </summary>
      /// <param name="regionName">The target region name</param>
      /// <param name="navigationCommand">Navigation command, pass that to the module if navigation got blocked, that can let the   module continue the module navigation. eg. Save confirm popup</param>
      /// <param name="navigationTargetName">The navigation target name that the user did</param>
      public bool IsBlockModuleNavigate(string regionName, DelegateCommand<string>navigationCommand, string navigationTargetName)
      {
         // Only the first active view is consulted. The view must be a FrameworkElement whose
         // DataContext implements IFeatureModuleAware, or navigation is never blocked.
         var currentModule = _regionManager.Regions[regionName].ActiveViews.FirstOrDefault();
         if((currentModule is System.Windows.FrameworkElement frameworkElement && frameworkElement.DataContext is IFeatureModuleAware))
         {
            //Check if the current module will block the module navigation, if so, also pass the navigation command, in case the module want to continue the module navigate if it was blocked. Currently, the module navigation display save confirmation popup will be the case
            var blockModuleNavigationResult = ((IFeatureModuleAware)((System.Windows.FrameworkElement)currentModule).DataContext).IsBlockModuleNavigate(new BlockModuleNavigationParameter(navigationCommand, currentModule.ToString(), navigationTargetName));
            if (blockModuleNavigationResult)
            {
               // Block this module navigate, details process please go to the module viewModel implementation
               this.LogInfo($"Block module navigation: region name = {regionName}, Who's blocking: {currentModule}");
            }
            return blockModuleNavigationResult;

         }
         return false;
      }

      /// <summary>
      /// The absolute-URI and empty-string checks match the navigation commands. A relative string
      /// becomes the view URI for RequestNavigate.
      /// </summary>
      public void DeactiveViewForRegionsAndNavigateTheViewInTargetRegion(string deactiveRegion, string targetRegion, string data)
      {
         if (string.IsNullOrEmpty(data))
         {
            return;
         }
         if (Uri.IsWellFormedUriString(data, UriKind.Absolute))
         {
            Process.Start(new ProcessStartInfo(data) { UseShellExecute = true });
            return;
         }

         var currentViewInDeactiveRegion = _regionManager.Regions[deactiveRegion].ActiveViews.FirstOrDefault();
         var currentViewInTargetRegion = _regionManager.Regions[targetRegion].ActiveViews.FirstOrDefault();
         // This branch runs only when the same view object is first active in both regions. The
         // view is then moved back into the target region instead of being navigated again.
         if (currentViewInDeactiveRegion != null && currentViewInDeactiveRegion == currentViewInTargetRegion)
         {

            _regionManager.Regions[deactiveRegion].Deactivate(currentViewInDeactiveRegion);
            // Deactivating in the target region before reactivating means that Activate changes
            // the view's state. It is not a call on a view that is already active.
            _regionManager.Regions[targetRegion].Deactivate(currentViewInDeactiveRegion);
            _regionManager.Regions[targetRegion].Activate(currentViewInDeactiveRegion);

         }
         else
         {
            // Used whenever the two regions do not share their first active view, including when
            // the deactivate region has no active view at all.
            _regionManager.RequestNavigate(targetRegion, new Uri(data, UriKind.Relative));
         }
      }

      public DelegateCommand<string> NavigateToFullScreenCommand
      {
         get { return _navigateToFullScreenCommand ?? (_navigateToFullScreenCommand = new DelegateCommand<string>(ExecuteNavigateToFullScreenCommand)); }
      }

      /// <summary>
      /// Navigates the whole-window region directly through the region manager. Unlike feature
      /// navigation, it does not publish an event.
      /// </summary>
      private void ExecuteNavigateToFullScreenCommand(string data)
      {
         if (string.IsNullOrEmpty(data))
         {
            return;
         }
         if (Uri.IsWellFormedUriString(data, UriKind.Absolute))
         {
            Process.Start(new ProcessStartInfo(data) { UseShellExecute = true });
            return;
         }

         _regionManager.RequestNavigate(CommonRegionConsts.EntireRegion, new Uri(data, UriKind.Relative));
      }

      public DelegateCommand<string> ExpandMenuCommand
      {
         get { return _expandMenuCommand ?? (_expandMenuCommand = new DelegateCommand<string>(ExecuteExpandMenuCommand)); }
      }

      /// <summary>
      /// Only adds an empty-string guard, then runs the same path as NavigateToCommand, including
      /// the analytics updates.
      /// </summary>
      private void ExecuteExpandMenuCommand(string data)
      {
         if (string.IsNullOrEmpty(data))
         {
            return;
         }

         ExecuteNavigateToCommand(data);
      }

      #endregion

      #region Public static methods

      /// <summary>
      /// Callers can multiply by the result directly, because every failure path yields the neutral
      /// factor 1.
      /// </summary>
      public static double GetWindowScale()
      {
         try
         {
            var window = System.Windows.Application.Current.MainWindow;
            // Only OmenDpiAwareWindow supplies a scale. A missing MainWindow, any other window
            // type or an exception gives 1, meaning no scaling.
            if (window is OmenDpiAwareWindow)
            {
               return (window as OmenDpiAwareWindow).WindowScale;
            }
         }
         catch (Exception e)
         {
            "GetWindowScale".LogException(e, "Exception thrown while getting scale");
         }
         return 1;
      }

      #endregion

      #region Helper methods used to find parents and children in Visual Trees

      /// <summary>
      /// Walks the visual tree depth-first and lazily. Each match is yielded before its own
      /// descendants, and children are visited in index order. The root itself is never tested, and
      /// a null root yields nothing.
      /// </summary>
      public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
      {
         if (depObj != null)
         {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
               DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
               if (child != null && child is T)
               {
                  yield return (T)child;
               }

               // Recurses into every child whether or not it matched, so matches nested inside
               // matches are also returned.
               foreach (T childOfChild in FindVisualChildren<T>(child))
               {
                  yield return childOfChild;
               }
            }
         }
      }

      public static childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
      {
         // Because the enumeration is lazy, the search stops at the first match in depth-first
         // order. It returns null when nothing matches.
         return FindVisualChildren<childItem>(obj).FirstOrDefault();
      }

      /// <summary>
      /// Climbs the logical tree starting at the child's parent, so the child itself is never
      /// returned. A parent must be a FrameworkElement, have exactly this Name and be of type T.
      /// The first such ancestor is returned; if the tree runs out, the result is null.
      /// </summary>
      public static T FindLogicalParent<T>(DependencyObject child, string parentName) where T : DependencyObject
      {
         if (child == null)
         {
            return null;
         }
         T foundParent = null;
         //get parent item
         DependencyObject parentObject = child;
         do
         {
            // Once the top of the tree is reached this returns null, which ends the loop on the
            // while check.
            parentObject = LogicalTreeHelper.GetParent(parentObject);
            if (parentObject is FrameworkElement && ((FrameworkElement)parentObject).Name.Equals(parentName) && parentObject is T)
            {
               foundParent = parentObject as T;
               break;
            }
         } while (parentObject != null);

         return foundParent;
      }

      #endregion

      #region Popup Move Code

      /// <summary>
      /// Keeps an open popup attached to its parent when the parent's window moves or resizes. Each
      /// call adds a new pair of handlers to the window. Nothing is attached if the parent is not
      /// yet in a window.
      /// </summary>
      public static void PopupMove(Popup popup, FrameworkElement parent)
      {
         var win = Window.GetWindow(parent);
         if (win != null)
         {
            win.LocationChanged += (sender2, args) =>
            {
               var hOffset = popup.HorizontalOffset;
               // Changing the offset and setting it straight back makes the popup recalculate its
               // screen position without visibly shifting it.
               popup.HorizontalOffset = hOffset + 1;
               popup.HorizontalOffset = hOffset;
            };
            win.SizeChanged += (sender3, e2) =>
            {
               var hOffset = popup.HorizontalOffset;
               popup.HorizontalOffset = hOffset + 1;
               popup.HorizontalOffset = hOffset;
            };
         }
      }

      #endregion

      #region External app launches

      /// <summary>
      /// Gives both launchers one signature, so StartExternalAppAsync can choose one and invoke it
      /// the same way.
      /// </summary>
      private delegate bool ExternalAppLauncher(string command);

      /// <summary>
      /// Launches an executable using the system
      /// </summary>
      /// <param name="command"></param>
      /// <returns>Indication if process already exited</returns>
      static private bool ProcessLauncher(string command)
      {
         // With shell execute, Process.Start can return null when the command is handed to an
         // existing process instead of starting a new one. That case is reported as false.
         var process = Process.Start(new ProcessStartInfo(command) { UseShellExecute = true });
         // True only when a new process was started and had not exited at the moment of this
         // check.
         return process != null && !process.HasExited;

      }

      /// <summary>
      /// Launches app using PowerShell
      /// </summary>
      /// <param name="command"></param>
      /// <returns>Indication of error</returns>
      static private bool PowerShellLauncher(string command)
      {
         // The PowerShell instance is disposed when the method returns, after errors have been
         // checked.
         using var powerShell = PowerShell.Create();
         // Starts the app through its application user model ID under the shell's AppsFolder, so
         // the command must be in the "package_publisher!app" form built by the caller.
         powerShell.AddCommand("Start-Process").AddParameter("FilePath", "shell:AppsFolder\\" + command);
         powerShell.Invoke();
         if (powerShell.HadErrors)
         {
            // The error stream is formatted with {0}, so the message holds that collection's
            // string form, not the individual error records.
            string errormessage = string.Format("Error {0} launching {1}", powerShell.Streams.Error, command);
            OMENEventSource.Log.Error(errormessage);
         }
         return !powerShell.HadErrors;
      }

      /// <summary>
      /// Chooses a launch method from the app ID. Light Studio and Spectate IDs are opened as
      /// protocol URIs through the shell. Any other app is started by PowerShell using its user
      /// model ID. For example, a packageName of "Pkg", a publisherId of "abc123" and an appID of
      /// "App" give "Pkg_abc123!App".
      /// </summary>
      public static Task<bool> StartExternalAppAsync(string packageName, string publisherId, string appID,
         string sourceArg)
      {
         var command = string.Empty;
         try
         {
            ExternalAppLauncher launcher;
            // A null app ID throws here. The catch below then logs the error and returns false.
            if (appID.Contains(LIGHTSTUDIO_ID))
            {
               command = LIGHTSTUDIO_LAUNCH_STRING;
               launcher = ProcessLauncher;
            }
            else if(appID.Contains(SPECTATE_ID))
            {
               command = string.Format(SPECTATE_LAUNCH_STRING, sourceArg);
               launcher = ProcessLauncher;
            }
            else
            {
               command = packageName + "_" + publisherId + "!" + appID;
               launcher = PowerShellLauncher;
            }

            var taskCompletionSource = new TaskCompletionSource<bool>();
            // Dispatcher.Invoke is synchronous and runs the launcher on the UI thread, so the
            // returned task has already completed. An exception from the launcher is passed back
            // to this thread and handled by the catch below.
            Application.Current.Dispatcher.Invoke(() =>
            {
               // set task completion to result of launcher
               taskCompletionSource.TrySetResult(launcher(command));
            }, DispatcherPriority.Normal);

            return taskCompletionSource.Task;
         }
         catch (Exception ex)
         {
            // The command is logged as well, but it is still empty if the failure happened before
            // a launcher was chosen.
            OMENEventSource.Log.Error("Failed To launch package:" + packageName + " command:" + command +
                                      " exception:" + ex.Message);
            return Task.FromResult(false);
         }
      }
        #endregion
        #region Beamlight
        /// <summary>
        /// Downloads a file to the request's path and decrypts it into a setting. If no file exists
        /// after the download, a freshly constructed setting is returned instead.
        /// </summary>
        public static async Task<SoftpaqDownloadSetting> HttpClientHelperDownload(DownloadRequestBuilder downloadRequest)
        {
          
            SoftpaqDownloadSetting tempSetting = new SoftpaqDownloadSetting();

            // Deleting any old file first means the check after the download only sees a file
            // written by this download, not a leftover from an earlier one.
            if (File.Exists(downloadRequest.FilePath))
            {
                File.Delete(downloadRequest.FilePath);
            }

            using (var theClient = new HttpClientHelper(
                        downloadRequest.RequestUri,
                        downloadRequest.FilePath,
                        false))
            {
                theClient.ProgressChanged += (totalFileSize, totalBytesDownloaded, progressPercentage) =>
                {
                    // Progress is only written to the console; callers get no progress reports.
                    Console.WriteLine($"{progressPercentage}% ({totalBytesDownloaded}/{totalFileSize})");
                };

                await theClient.StartDownload();
            }
            // Runs after the helper is disposed, so the file is read only once the download client
            // has been released.
            if (File.Exists(downloadRequest.FilePath))
            {
                tempSetting = SoftpaqDownloadSetting.Decrypt(downloadRequest.FilePath);
            }

            return tempSetting;
        }


        #endregion
   }
}
