/*
 * Hosts the lighting page: it builds the Static, Animation and Off mode menu and swaps the
 * matching view into "TuringLightingRegion". It also rolls the model's unapplied preview back to
 * the stored settings whenever the page is left or the main window closes. The model's LedPreview
 * sub-model holds what is being previewed and UserStore holds what was applied. The menu's checked
 * item follows UserStore, while navigation follows LedPreview. Window state changes are forwarded
 * to other listeners as TuringLightingEvent messages.
 */
namespace IXVEVO.Omen.TuringLightingModule.ViewModels
{
    using Core.UI.Common.Models;
    using Enum;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.Model.Device.Models;
    using Models;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Mvvm;
    using Prism.Regions;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Xaml;
    using Core.UI.Common.ViewModels;
    using Core.Common.Structs;
    using IXVEVO.Omen.TuringLightingModule.Event;
    using Core.Analytics;
    using System.ComponentModel;

    /// <summary>
    /// Class TuringLightingControlViewModel.
    /// Implements the <see cref="Prism.Mvvm.BindableBase" />
    /// Implements the <see cref="Prism.Regions.INavigationAware" />
    /// </summary>
    /// <seealso cref="Prism.Mvvm.BindableBase" />
    /// <seealso cref="Prism.Regions.INavigationAware" />
    public class TuringLightingControlViewModel : BindableBase, IViewModelBase, INavigationAware, IOmenWindowEventAware
    {
        private IRegionManager _regionManager = null;
        /// <summary>
        /// Static, so each construction replaces the model that every instance of this class reads.
        /// </summary>
        private static ITuringLightingControlModel _model;
        // Top navigation
        private IMenuItem _moduleHeader = new MenuItem() { MenuName = Properties.Resources.Text_Lighting };

        /// <summary>
        /// The mode menu is built here, so the model must already hold a UserStore lighting mode
        /// for the initial checked item to be chosen.
        /// </summary>
        public TuringLightingControlViewModel(ITuringLightingControlModel lightingModel, IRegionManager regionManager)
        {
            _model = lightingModel;
            this._regionManager = regionManager;

            ModeMenuCollection = GetModeMenuCollection();
            // Routes a main-window close through the same rollback used when navigating away, so
            // preview changes are not kept.
            Application.Current.MainWindow.Closing += MainWindow_Closing;
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            OnLeaveTuringLighting();
        }

        public string BackgroundImage
        {
            get { return "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png"; }
        }


        /// <summary>
        /// Top menu item and command
        /// </summary>
        public IMenuItem ModuleHeader
        {
            get
            {
                return _moduleHeader;
            }
            set
            {
                SetProperty(ref _moduleHeader, value);
            }
        }
        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }

        /// <summary>
        /// The mode menu label
        /// </summary>
        public string ModeMenuLabel
        {
            get { return Properties.Resources.Text_Mode; }
            set { }
        }

        /// <summary>
        /// The mode items
        /// </summary>
        private ObservableCollection<IMenuItem> _modeMenuCollection;
        public ObservableCollection<IMenuItem> ModeMenuCollection { get => _modeMenuCollection; set => SetProperty(ref _modeMenuCollection, value); }

        private DelegateCommand<string> _modeMenuClickCommand;
        /// <summary>
        /// Created on first use and then reused, so all three mode items share one command
        /// instance.
        /// </summary>
        private DelegateCommand<string> ModeMenuClickCommand => _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(ModeMenuClick));

        /// <summary>
        /// Called when [navigated to].
        /// When navigated into this lighting module
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            //when come back to lighting tab, need init the tab check status first, the left navigation bar should show the user stored status
            UpdateModeCheckedStatus(ModeMenuCollection);

            // Looks up the view name for the preview mode in _turingLightingModeDic; a mode that
            // is not one of its three keys throws KeyNotFoundException.
            _regionManager.RequestNavigate("TuringLightingRegion", _turingLightingModeDic[_model.SubModel[SubModelEnum.LedPreview].LightingMode]);

            // Send screen view
            try
            {
                // A new GUID per visit starts a separate analytics session for this page view.
                var sessionGuid = Guid.NewGuid().ToString();
                var pageName = "RtxLighting";
                AnalyticsLocator.AnalyticsService.SetCustomDimension(sessionGuid, 19, pageName, false);
                AnalyticsLocator.AnalyticsService.TrackView(sessionGuid, "/Lighting");
            }
            catch (Exception e)
            {
                // Analytics failures are logged and swallowed so they cannot stop the navigation
                // that has already been requested.
                OMENEventSource.Log.Error($"{nameof(TuringLightingControlViewModel)} OnNavigatedTo, ex: {e.Message}");
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            OnLeaveTuringLighting();
        }

        /// <summary>
        /// when leave this page, need restore the departur module's operationView
        /// </summary>
        private void OnLeaveTuringLighting()
        {
            // Navigating both regions to an empty name removes the current mode view and the color
            // picker from the screen.
            _regionManager.RequestNavigate("TuringBasicAdvColorPickerRegion", string.Empty);
            _regionManager.RequestNavigate("TuringLightingRegion", string.Empty);

            // Discard preview in current mode
            _model.SubModel[SubModelEnum.LedPreview].StaticColorBrush =
                _model.SubModel[SubModelEnum.UserStore].StaticColorBrush;
            // Brush, animation data and mode are all copied from UserStore, so anything previewed
            // but not applied is discarded in one step.
            _model.SubModel[SubModelEnum.LedPreview].SetAnimationData(_model.SubModel[SubModelEnum.UserStore].GetAnimationData());
            _model.SubModel[SubModelEnum.LedPreview].LightingMode =
                _model.SubModel[SubModelEnum.UserStore].LightingMode;
        }

        /// <summary>
        /// This function is called when the user clicks on the mode menu buttons and sets the lighting mode based on the obj parameter.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void ModeMenuClick(string obj)
        {
            // MenuData holds the enum name written by GetModeMenuCollection, e.g. "Animation",
            // which parses back to TuringLightingModeEnum.Animation; a string that is not an enum
            // name makes Enum.Parse throw ArgumentException.
            _model.SubModel[SubModelEnum.LedPreview].LightingMode = (TuringLightingModeEnum)Enum.Parse(typeof(TuringLightingModeEnum), obj);
            // The preview mode is set before navigating, so the new view's OnNavigatedTo already
            // sees the chosen mode.
            _regionManager.RequestNavigate("TuringLightingRegion", _turingLightingModeDic[_model.SubModel[SubModelEnum.LedPreview].LightingMode]);
        }

        /// <summary>
        /// This function is called to get the mode menu under left mode navigation panel  collection.
        /// </summary>
        /// <returns>
        /// The user group:static、animation、off.
        /// </returns>
        private ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            // All three items share one group name, one style from application resources and one
            // command; only MenuName and MenuData differ.
            var modeMenuCollection = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = Properties.Resources.Text_StaticCapital,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = TuringLightingModeEnum.Static.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuGroupName = "TuringNaviMode"
                },
                new MenuItem
                {
                    MenuName = Properties.Resources.Text_AnimationCapital,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = TuringLightingModeEnum.Animation.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuGroupName = "TuringNaviMode"
                },
                new MenuItem
                {
                    MenuName =Properties.Resources.Text_OffCapital,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = TuringLightingModeEnum.Off.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuGroupName = "TuringNaviMode"
                }
            };

            // Checks the item matching the stored mode before the collection is returned and
            // bound.
            UpdateModeCheckedStatus(modeMenuCollection);

            return modeMenuCollection;
        }

        private void UpdateModeCheckedStatus(ObservableCollection<IMenuItem> menuItems)
        {
            foreach (var modeMenu in menuItems)
            {
                // Matches by the enum's string name; e.g. a UserStore mode of Off checks only the
                // third item. Items are only ever set to checked here, never unchecked.
                if (modeMenu.MenuData == _model.SubModel[SubModelEnum.UserStore].LightingMode.ToString())
                {
                    modeMenu.MenuChecked = true;
                }
            }
        }

        /// <summary>
        /// been override to discard user's operation when user clicks X button directly on main UI.
        /// </summary>
        /// <param name="args">The arguments.</param>
        /// <returns>true is Blocked user authority, false is Not blocked</returns>
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            // Discards both the animation and static previews through the model, then aligns the
            // preview mode with the stored one.
            _model.DiscardInAnimationMode();
            _model.DiscardInStaticMode();
            _model.SubModel[SubModelEnum.LedPreview].LightingMode = _model.SubModel[SubModelEnum.UserStore].LightingMode;
            // false lets the window close go ahead.
            return false;
        }


        public void WindowStateChange(WindowState state)
        {
            // Only Normal and Minimized are published; Maximized and any other state are ignored.
            switch (state)
            {
                case WindowState.Normal:
                    OmenPubSubEventBase<TuringLightingEvent<WindowState>, WindowState>.Instance.Publish(WindowState.Normal);
                    break;
                case WindowState.Minimized:
                    OmenPubSubEventBase<TuringLightingEvent<WindowState>, WindowState>.Instance.Publish(WindowState.Minimized);
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Maps each lighting mode to the view name passed to RequestNavigate for
        /// "TuringLightingRegion".
        /// </summary>
        private static readonly Dictionary<TuringLightingModeEnum, string> _turingLightingModeDic = new Dictionary<TuringLightingModeEnum, string>
        {
            {TuringLightingModeEnum.Static, "TuringLightingStaticControl"},
            {TuringLightingModeEnum.Animation, "TuringLightingAnimationControl"},
            {TuringLightingModeEnum.Off, "TuringLightingOffControl"}
        };
    }
}
