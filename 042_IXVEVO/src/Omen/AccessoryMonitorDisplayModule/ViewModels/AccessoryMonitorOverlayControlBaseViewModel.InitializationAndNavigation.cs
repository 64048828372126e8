/*
 * Builds and refreshes the monitor overlay settings page. ComponentInitialization loads the
 * overlay model for the current display product and reads the initial parameters. It then creates
 * the color pickers, crosshair styles, preview and tooltips, adding the timer, message and
 * dynamic-color parts only when the model reports support for them. OnNavigatedTo stops if the
 * model has no serial number; otherwise it runs DoRetryNavigatedTo and then sends a view-tracking
 * event. DoRetryNavigatedTo loads the applied overlay configuration into the page between
 * loading-state toggles. _model is assigned in ComponentInitialization and read by both navigation
 * methods.
 */
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Models;
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Properties;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorOverlayControlBaseViewModel : AccessoryMonitorBaseViewModel, Prism.Regions.INavigationAware
    {
        public virtual void ComponentInitialization()
        {
            // The support checks below read _model, so it is assigned before anything else.
            _model = AccessoryMonitorDisplayHelper.GetOverlayControlModel(_displayProduct);
            GetInitialParameter(_displayProduct);
            // Each color collection gets its own key and click handler, so crosshair, FPS and
            // timer colors are handled separately.
            CrosshairColorButtonCollection = GetColorButtonCollection("CrosshairColor", ColorButtonClick);
            FPSCounterColorButtonCollection = GetColorButtonCollection("FPSColor", FPSColorChanged);
            if (_model.GameTimerSupport)
            {
                GameTimerTooltipVM = new TooltipControlViewModel(Resources.Text_GameTimerDescription, PopMsgType.General);
                TimerColorButtonCollection = GetColorButtonCollection("GameTimerColor", TimerColorChanged);
                TimerComboBox = GetTimerComboBox();
                MessageComboBox = GetMessageComboBox();
            }
            // The preview gets _isCrosshairCanMove and _crosshairDimension as they stand after
            // GetInitialParameter, plus callbacks for FPS-area clicks and crosshair moves.
            MonitorOverlayPreviewVM = new MonitorOverlayPreviewControlViewModel(FPSAreaClick, _isCrosshairCanMove, _crosshairDimension, CrosshairPositionChanged);
            CrosshairStyleButtonCollection = GetCrosshairStyleButtonCollection();
            FPSCounterTooltipVM = new TooltipControlViewModel(Resources.Text_FPSCounterTooltip, PopMsgType.General);
            CrosshairOverlayTooltipVM = new TooltipControlViewModel(Resources.Text_CrosshairOverlayTooltip, PopMsgType.General);
            if (_model.DynamicCrosshairSupport)
            {
                DynamicColorTooltipVM = new TooltipControlViewModel(Resources.Text_DynamicColorDescription, PopMsgType.General);
            }
        }

        /// <summary>
        /// As async void, any exception thrown after the await cannot be caught by the navigation
        /// caller.
        /// </summary>
        public override async void OnNavigatedTo(Prism.Regions.NavigationContext navigationContext)
        {
            this.LogInfo($"----------[OVERLAY] OnNavigatedTo----------");
            // Without a serial number, neither the configuration load nor the tracking event
            // happens.
            if (!_model.CheckSerialNumberExist())
            {
                this.LogInfo($"{_displayProduct} {_deviceIndex} SerialNumber is empty.");
                return;
            }
            await DoRetryNavigatedTo();
            SendTrackViewEvent(GaConstants.AccessoryMonitorOverlayModuleNameView);
        }

        public override async Task DoRetryNavigatedTo()
        {
            this.LogInfo($"----------[OVERLAY] DoRetryNavigatedTo----------");
            // This check returns before the loading state is switched on, so an open OSD leaves no
            // loading indicator behind.
            if (CheckIsOSDOpen(null, OSDOpenWarningType.SNormal))
            {
                return;
            }
            LoadingStyleChange(true);
            if (_model.NeedCheckFWUpdateAvailable)
            {
                // The dialog flag is only overwritten when the model asks for a firmware check;
                // otherwise it keeps its previous value.
                FWUpdateConfirmDialogVM.IsShowConfirmDialog = _model.CheckFWUpdateAvailable();
            }
            // The fetched configuration is kept in _appliedDataInfo as the currently applied state
            // and then pushed into the controls.
            _appliedDataInfo = _model.GetOverlayConfiguration();
            RefreshSetting(_appliedDataInfo);
            ShowCommonButton();
            LoadingStyleChange(false);
            // The base navigation handler is called with a null context, after the settings are
            // already shown.
            base.OnNavigatedTo(null);
            // No real asynchronous work is done here, so the returned task completes
            // synchronously.
            await Task.CompletedTask;
        }
        protected virtual IMenuItem GetTimerComboBox()
        {
            ComboBoxMenuItem comboBoxMenuItem = new ComboBoxMenuItem
            {
                MenuStyle = Application.Current != null ? AccessoryMonitorDisplayHelper.ResourceDictionary["DisplayComboBoxStyle"] as Style : null,
                MenuItemContainerStyle = Application.Current != null ? Application.Current.Resources["ComboBoxItemStyle1"] as Style : null,
                MenuSelectionChangedCommand = TimerSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                {
                    new MenuItem
                    {
                        // MenuData holds the enum name as a string, e.g. "Countdown", and that
                        // string is passed to the selection command rather than the list position.
                        MenuName = Resources.Text_Countdown,
                        MenuData = TimerType.Countdown.ToString()
                    },
                    new MenuItem()
                    {
                        MenuName =Resources.Text_Speedrun,
                        MenuData = TimerType.Speedrun.ToString()
                    },
                }
            };
            // The width is computed after the items exist, because it depends on their text.
            comboBoxMenuItem.MenuWidth = CountingMaxLengthOfCombo(comboBoxMenuItem);
            return comboBoxMenuItem;
        }

        protected virtual IMenuItem GetMessageComboBox()
        {
            ComboBoxMenuItem comboBoxMenuItem = new ComboBoxMenuItem
            {
                MenuStyle = Application.Current != null ? AccessoryMonitorDisplayHelper.ResourceDictionary["DisplayComboBoxStyle"] as Style : null,
                MenuItemContainerStyle = Application.Current != null ? (Application.Current != null ? Application.Current.Resources["ComboBoxItemStyle1"] as Style : null) : null,
                MenuSelectionChangedCommand = MessageSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                {
                    new MenuItem
                    {
                        // The message codes are listed as "0", "1", "4", "3", so list order and
                        // code differ; selection handling must use MenuData, not the index.
                        MenuName = Resources.Text_YourGamingTimerHasExpired,
                        MenuData = "0"
                    },
                    new MenuItem()
                    {
                        MenuName =Resources.Text_PleaseStopPlayingTheGame,
                        MenuData = "1"
                    },
                    new MenuItem()
                    {
                        MenuName =Resources.Text_PleaseTakeABreak,
                        MenuData = "4"
                    },
                    new MenuItem()
                    {
                        MenuName =Resources.Text_PleaseShutdownTheComputer,
                        MenuData = "3"
                    },
                }
            };
            // As with the timer box, the width is measured only once all four messages have been
            // added.
            comboBoxMenuItem.MenuWidth = CountingMaxLengthOfCombo(comboBoxMenuItem);
            return comboBoxMenuItem;
        }
    }
}
