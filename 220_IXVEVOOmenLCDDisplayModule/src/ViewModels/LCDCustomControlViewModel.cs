/*
 * Runs the custom LCD effect editor. The user picks a mode (Image, GIF, Video, System or Clock),
 * uploads or checks sources, crops them in a dialog, watches a timed preview and applies. State
 * lives in two places that are kept in step by hand: the bound collections here and the lists on
 * LCDEffectUtility.CurrentLCDEffectModeItem, matched by setting id. Most handlers end in the same
 * order: UpdateApplyButtonEnabled, DisposeTimer, UpdatePreviewItem, then a timer that fits the
 * mode. OnNavigatedTo loads the saved item and builds every collection, and ApplyButtonClicked
 * renders 480 by 480 output files, saves settings, sends the command and navigates back.
 */
using Accord.Video.FFMPEG;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.LCDDisplay.Enums;
using IXVEVO.Omen.Core.Common.LCDDisplay.Structs;
using IXVEVO.Omen.Core.Common.LCDDisplay.Utilities;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.LCDDisplayModule.Enums;
using IXVEVO.Omen.LCDDisplayModule.Events;
using IXVEVO.Omen.LCDDisplayModule.Models;
using IXVEVO.Omen.LCDDisplayModule.Properties;
using IXVEVO.Omen.LCDDisplayModule.Structure;
using IXVEVO.Omen.LCDDisplayModule.Utilities;
using Microsoft.WindowsAPICodePack.Shell;
using Newtonsoft.Json;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Application = System.Windows.Application;
using Brushes = System.Windows.Media.Brushes;
using Image = System.Windows.Controls.Image;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;
using Point = System.Windows.Point;
using Resources = IXVEVO.Omen.LCDDisplayModule.Properties.Resources;
using Size = System.Windows.Size;
using Task = System.Threading.Tasks.Task;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.LCDDisplayModule.ViewModels
{
    /// <summary>
    /// Because IsNavigationTarget returns true, one instance is reused across navigations. Its
    /// collections and preview timer therefore persist between visits. The shared
    /// LCDEffectUtility.IsEditing flag decides in OnNavigatedTo whether to reload from disk or only
    /// restart the preview.
    /// </summary>
    public class LCDCustomControlViewModel : BindableBase, INavigationAware, Core.UI.Common.ViewModels.IOmenWindowEventAware, IActiveAware
    {
        /// <summary>
        /// _dialogService opens the cropping dialog. _regionManager navigates back to the
        /// configured-mode view after apply, after a cancel and after a failure caught in
        /// ApplyButtonClicked.
        /// </summary>
        protected IDialogService _dialogService;
        protected IRegionManager _regionManager;

        /// <summary>
        /// Item drawn in the preview pane. UpdatePreviewItem replaces it with a new object, while
        /// the timer callbacks only change its SourcePath and Configured_* properties in place, so
        /// each tick updates the existing bound item rather than swapping it.
        /// </summary>
        private LCDConfiguredItem _previewMenuItem;
        public LCDConfiguredItem PreviewMenuItem
        {
            get => _previewMenuItem;
            set => SetProperty(ref _previewMenuItem, value);
        }

        /// <summary>
        /// Source buttons for the current Image, GIF or Video mode. GetLCDEffectsButton always puts
        /// the upload button at index 0, so a count of 2 means exactly one uploaded source. Several
        /// handlers use that count to decide whether a source's sub-menu stays visible.
        /// </summary>
        private ObservableCollection<IMenuItem> _lcdEffectsButtonCollection;
        public ObservableCollection<IMenuItem> LCDEffectsButtonCollection
        {
            get => _lcdEffectsButtonCollection;
            set => SetProperty(ref _lcdEffectsButtonCollection, value);
        }

        /// <summary>
        /// Bound slide strip. For Image it mirrors SlideShowList in the order slides were checked,
        /// and for GIF and Video it holds at most the one checked source. UpdateApplyButtonEnabled
        /// enables apply in those modes only when it is non-empty.
        /// </summary>
        private ObservableCollection<LCDConfiguredItem> _lcdEffectsSlideShowCollection;
        public ObservableCollection<LCDConfiguredItem> LCDEffectsSlideShowCollection
        {
            get => _lcdEffectsSlideShowCollection;
            set => SetProperty(ref _lcdEffectsSlideShowCollection, value);
        }

        /// <summary>
        /// Every selectable system monitor mode, rebuilt by GetLCDSystemModeCollection. That method
        /// writes each item's position as a string into MenuDescription so checked items can be
        /// sorted back into menu order.
        /// </summary>
        private ObservableCollection<IMenuItem> _lcdSystemModeCollection;
        public ObservableCollection<IMenuItem> LCDSystemModeCollection
        {
            get => _lcdSystemModeCollection;
            set => SetProperty(ref _lcdSystemModeCollection, value);
        }

        /// <summary>
        /// Checked subset of LCDSystemModeCollection, holding the same item objects and kept in
        /// menu order. Its count gates both the system monitor timer and the apply button in System
        /// mode.
        /// </summary>
        private ObservableCollection<IMenuItem> _lcdSystemModeCheckedCollection;
        public ObservableCollection<IMenuItem> LCDSystemModeCheckedCollection
        {
            get => _lcdSystemModeCheckedCollection;
            set => SetProperty(ref _lcdSystemModeCheckedCollection, value);
        }

        /// <summary>
        /// Radio items for the system monitor theme; GetLCDSystemThemeCollection pre-checks the one
        /// matching the saved theme.
        /// </summary>
        private ObservableCollection<IMenuItem> _lcdSystemThemeButtonCollection;
        public ObservableCollection<IMenuItem> LCDSystemThemeButtonCollection
        {
            get => _lcdSystemThemeButtonCollection;
            set => SetProperty(ref _lcdSystemThemeButtonCollection, value);
        }

        /// <summary>
        /// Radio items for the clock face; GetLCDClockThemeCollection pre-checks the one matching
        /// the saved clock theme.
        /// </summary>
        private ObservableCollection<IMenuItem> _lcdClockThemeButtonCollection;
        public ObservableCollection<IMenuItem> LCDClockThemeButtonCollection
        {
            get => _lcdClockThemeButtonCollection;
            set => SetProperty(ref _lcdClockThemeButtonCollection, value);
        }

        /// <summary>
        /// Slide show interval in seconds, kept as text for the bound box. The setter clamps into 1
        /// to 30: null, empty, 0 or negatives become "1", and 45 becomes "30". Non-numeric text
        /// such as "abc" makes Convert.ToInt32 throw, and the catch maps it to "1". A value in
        /// range is stored exactly as typed, so "007" stays "007" and still converts to 7 when the
        /// timer is built.
        /// </summary>
        private string _durationSec = "1";
        public string DurationSec
        {
            get => _durationSec;
            set
            {
                try
                {
                    if (string.IsNullOrEmpty(value) || Convert.ToInt32(value) <= 1)
                    {
                        value = "1";
                    }
                    else
                    if (Convert.ToInt32(value) > 30)
                    {
                        value = "30";
                    }
                }
                catch
                {
                    value = "1";
                }
                SetProperty(ref _durationSec, value);
            }
        }

        /// <summary>
        /// Interval between system monitor modes in the preview, clamped exactly like DurationSec.
        /// Callers multiply it by 1000 to get the timer interval in milliseconds, so "4" gives
        /// 4000.
        /// </summary>
        private string _systemMonitorDurationSec = "1";
        public string SystemMonitorDurationSec
        {
            get => _systemMonitorDurationSec;
            set
            {
                try
                {
                    if (string.IsNullOrEmpty(value) || Convert.ToInt32(value) <= 1)
                    {
                        value = "1";
                    }
                    else
                    if (Convert.ToInt32(value) > 30)
                    {
                        value = "30";
                    }
                }
                catch
                {
                    value = "1";
                }
                SetProperty(ref _systemMonitorDurationSec, value);
            }
        }

        /// <summary>
        /// Written only by UpdateApplyButtonEnabled, and it stays true until that method first runs
        /// for a mode that needs content.
        /// </summary>
        private bool _applyButtonEnabled = true;

        public bool ApplyButtonEnabled
        {
            get => _applyButtonEnabled;
            set => SetProperty(ref _applyButtonEnabled, value);
        }

        /// <summary>
        /// Mode selector. Every builder and handler switches on its MenuSelectedItem.MenuData,
        /// which holds the mode name as a string, so it must exist before any of them run.
        /// </summary>
        private ComboBoxMenuItem _lcdEffectModeComboBox;
        public ComboBoxMenuItem LCDEffectModeComboBox
        {
            get => _lcdEffectModeComboBox;
            set => SetProperty(ref _lcdEffectModeComboBox, value);
        }

        /// <summary>
        /// Each command is created on first read and cached in its field, so bindings and the menu
        /// items built below share one instance per command.
        /// </summary>
        private DelegateCommand<object> _uploadButtonClickedCommand;
        public DelegateCommand<object> UploadButtonClickedCommand =>
            _uploadButtonClickedCommand ?? (_uploadButtonClickedCommand = new DelegateCommand<object>(UploadButtonClicked));

        private DelegateCommand<object> _removeButtonClickedCommand;
        public DelegateCommand<object> RemoveButtonClickedCommand =>
            _removeButtonClickedCommand ?? (_removeButtonClickedCommand = new DelegateCommand<object>(RemoveButtonClicked));

        private DelegateCommand<object> _sourceClickedCommand;
        public DelegateCommand<object> SourceClickedCommand =>
            _sourceClickedCommand ?? (_sourceClickedCommand = new DelegateCommand<object>(SourceClicked));

        private DelegateCommand<object> _applyButtonClickedCommand;
        public DelegateCommand<object> ApplyButtonClickedCommand =>
            _applyButtonClickedCommand ?? (_applyButtonClickedCommand = new DelegateCommand<object>(ApplyButtonClicked));

        private DelegateCommand<object> _scrollLeftClickedCommand;
        public DelegateCommand<object> ScrollLeftClickedCommand =>
            _scrollLeftClickedCommand ?? (_scrollLeftClickedCommand = new DelegateCommand<object>(ScrollLeftClicked));

        private DelegateCommand<object> _scrollRightClickedCommand;
        public DelegateCommand<object> ScrollRightClickedCommand =>
            _scrollRightClickedCommand ?? (_scrollRightClickedCommand = new DelegateCommand<object>(ScrollRightClicked));

        private DelegateCommand<object> _slideShowRemoveButtonClickedCommand;
        public DelegateCommand<object> SlideShowRemoveButtonClickedCommand =>
            _slideShowRemoveButtonClickedCommand ?? (_slideShowRemoveButtonClickedCommand = new DelegateCommand<object>(SlideShowRemoveButtonClicked));

        private DelegateCommand<object> _slideShowCroppingButtonClickedCommand;
        public DelegateCommand<object> SlideShowCroppingButtonClickedCommand =>
            _slideShowCroppingButtonClickedCommand ?? (_slideShowCroppingButtonClickedCommand = new DelegateCommand<object>(SlideShowCroppingButtonClicked));

        private DelegateCommand<ComboBoxMenuItem> _lcdEffectModeComboBoxSelectedChangeCommand;
        public DelegateCommand<ComboBoxMenuItem> LCDEffectModeComboBoxSelectedChangeCommand =>
            _lcdEffectModeComboBoxSelectedChangeCommand ?? (_lcdEffectModeComboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(LCDEffectModeComboBoxChange));

        /// <summary>
        /// The Enter key and lost focus both route to TextboxEnterKey, so the text is clamped and
        /// stored whichever way editing ends.
        /// </summary>
        private DelegateCommand<object> _durationSecTextboxEnterKeyCommand;
        public DelegateCommand<object> DurationSecTextboxEnterKeyCommand =>
            _durationSecTextboxEnterKeyCommand ?? (_durationSecTextboxEnterKeyCommand = new DelegateCommand<object>(TextboxEnterKey));

        private DelegateCommand<object> _durationSecTextboxLostFocusCommand;
        public DelegateCommand<object> DurationSecTextboxLostFocusCommand =>
            _durationSecTextboxLostFocusCommand ?? (_durationSecTextboxLostFocusCommand = new DelegateCommand<object>(TextboxEnterKey));

        /// <summary>
        /// As with the slide duration, Enter and lost focus both run SystemMonitorTextboxEnterKey.
        /// </summary>
        private DelegateCommand<object> _systemMonitorDurationSecTextboxEnterKeyCommand;
        public DelegateCommand<object> SystemMonitorDurationSecTextboxEnterKeyCommand =>
            _systemMonitorDurationSecTextboxEnterKeyCommand ?? (_systemMonitorDurationSecTextboxEnterKeyCommand = new DelegateCommand<object>(SystemMonitorTextboxEnterKey));

        private DelegateCommand<object> _systemMonitorDurationSecTextboxLostFocusCommand;
        public DelegateCommand<object> SystemMonitorDurationSecTextboxLostFocusCommand =>
            _systemMonitorDurationSecTextboxLostFocusCommand ?? (_systemMonitorDurationSecTextboxLostFocusCommand = new DelegateCommand<object>(SystemMonitorTextboxEnterKey));

        private DelegateCommand<object> _systemModeCheckedCommand;
        public DelegateCommand<object> SystemModeCheckedCommand =>
            _systemModeCheckedCommand ?? (_systemModeCheckedCommand = new DelegateCommand<object>(SystemModeChecked));

        private DelegateCommand<object> _systemThemeButtonCheckedCommand;
        public DelegateCommand<object> SystemThemeButtonCheckedCommand =>
            _systemThemeButtonCheckedCommand ?? (_systemThemeButtonCheckedCommand = new DelegateCommand<object>(SystemThemeButtonChecked));

        private DelegateCommand<object> _clockThemeButtonCheckedCommand;
        public DelegateCommand<object> ClockThemeButtonCheckedCommand =>
            _clockThemeButtonCheckedCommand ?? (_clockThemeButtonCheckedCommand = new DelegateCommand<object>(ClockThemeButtonChecked));

        /// <summary>
        /// Single preview timer shared by the slide show, system monitor and clock previews. Each
        /// Create*Timer disposes the current instance and assigns a new one, so at most one cycle
        /// runs. Elapsed fires on a pool thread, which is why the tick handlers write through
        /// Application.Current.Dispatcher.
        /// </summary>
        private System.Timers.Timer PreviewTimer { get; set; } = new System.Timers.Timer();

        /// <summary>
        /// Rendered system monitor image for the current theme and mode, refreshed by
        /// UpdatePreviewItem and on each system monitor tick.
        /// </summary>
        private ImageSource _systemMonitorSource;
        public ImageSource SystemMonitorSource
        {
            get => _systemMonitorSource;
            set => SetProperty(ref _systemMonitorSource, value);
        }

        /// <summary>
        /// Clock face image for the current clock theme, fetched again on every one-second clock
        /// tick.
        /// </summary>
        private ImageSource _clockSource;
        public ImageSource ClockSource
        {
            get => _clockSource;
            set => SetProperty(ref _clockSource, value);
        }

        /// <summary>
        /// Tooltip whose text is two resource strings joined by a newline.
        /// </summary>
        private TooltipControlViewModel _tooltipSelectedImages;
        public TooltipControlViewModel TooltipSelectedImages
        {
            get => _tooltipSelectedImages;
            set => SetProperty(ref _tooltipSelectedImages, value);
        }

        /// <summary>
        /// Warning dialog opened when an uploaded video is longer than 120 seconds; the constructor
        /// builds it once through InitConfirmDialogVM.
        /// </summary>
        private ConfirmDialogControlViewModel _confirmDialogVM;
        public ConfirmDialogControlViewModel ConfirmDialogVM
        {
            get => _confirmDialogVM;
            set => SetProperty(ref _confirmDialogVM, value);
        }

        /// <summary>
        /// The OK button and the close button only hide the warning dialog.
        /// </summary>
        private DelegateCommand<object> _confirmDialogButtonClickCommand;
        public DelegateCommand<object> ConfirmDialogButtonClickCommand =>
            _confirmDialogButtonClickCommand ?? (_confirmDialogButtonClickCommand = new DelegateCommand<object>(ConfirmDialogButtonClick));

        private DelegateCommand<object> _closeWarningButtonClickCommand;
        public DelegateCommand<object> CloseWarningButtonClickCommand =>
            _closeWarningButtonClickCommand ?? (_closeWarningButtonClickCommand = new DelegateCommand<object>(CloseWarningButtonClick));

        /// <summary>
        /// Only stores the services and builds the objects needed before navigation. The
        /// collections, themes and selected mode are filled later by OnNavigatedTo from the saved
        /// effect.
        /// </summary>
        public LCDCustomControlViewModel(ILCDDisplayControlModel model,
            IRegionManager regionManager,
            IDialogService dialogService)
        {
            #region Define Dependency Property
            _dialogService = dialogService;
            _regionManager = regionManager;
            #endregion

            #region Define Model Binding
            // Built first because the later lines and every handler read its selected item.
            // Building it also creates the selection-changed command it binds to.
            LCDEffectModeComboBox = GetLCDEffectModeComboBox();
            PreviewMenuItem = new LCDConfiguredItem();
            TooltipSelectedImages = new TooltipControlViewModel(Resources.Text_SelectedImages_Tooltip1 + "\n" + Resources.Text_SelectedImages_Tooltip2, PopMsgType.General);
            ConfirmDialogVM = InitConfirmDialogVM();
            #endregion
        }

        /// <summary>
        /// Builds the source buttons for the selected mode from the matching list on
        /// CurrentLCDEffectModeItem. The upload button goes in first, then one button per setting
        /// whose file still exists, named by its setting id so later clicks can find the setting
        /// again. Settings whose file is gone are skipped but stay in the list. System, Clock and
        /// any other mode get only the upload button.
        /// </summary>
        public ObservableCollection<IMenuItem> GetLCDEffectsButton()
        {
            #region Define Model Binding
            var lcdEffectsButtonCollection = new ObservableCollection<IMenuItem>();
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel GetLCDEffectsButton");
                // The upload button carries only the upload command and a visible upload state,
                // with no name or data. Every other button gets its setting id as MenuName.
                var UploadMenuItem = new LCDSourceMenuItem() { MenuObjCommand = UploadButtonClickedCommand, UploadButtonEnabled = Visibility.Visible };
                lcdEffectsButtonCollection.Add(UploadMenuItem);

                // Each case maps the setting's IsChecked onto its button. A checked source shows
                // as checked with its sub-menu collapsed, and an unchecked one keeps the sub-menu
                // visible.
                switch (LCDEffectModeComboBox.MenuSelectedItem.MenuData)
                {
                    case nameof(LCDEffectMode.Image):
                        {
                            foreach (var configuredItem in LCDEffectUtility.CurrentLCDEffectModeItem.ImageList)
                            {
                                if (File.Exists(configuredItem.SourcePath))
                                {
                                    var lcdSourceMenuItem = new LCDSourceMenuItem()
                                    {
                                        MenuName = configuredItem.LCDEffectItemSettingId,
                                        MenuImage = configuredItem.SourcePath,
                                        MenuData = LCDEffectMode.Image.ToString(),
                                        MenuDescription = LCDEffectMode.Image.ToString(),
                                        MenuObjDelCommand = RemoveButtonClickedCommand,
                                        MenuObjCommand = SourceClickedCommand,
                                        IsSubMenuEnabled = configuredItem.IsChecked ? Visibility.Collapsed : Visibility.Visible,
                                        MenuChecked = configuredItem.IsChecked
                                    };
                                    lcdEffectsButtonCollection.Add(lcdSourceMenuItem);
                                }
                            }
                            break;
                        }
                    case nameof(LCDEffectMode.GIF):
                        {
                            foreach (var configuredItem in LCDEffectUtility.CurrentLCDEffectModeItem.GIFList)
                            {
                                if (File.Exists(configuredItem.SourcePath))
                                {
                                    var lcdSourceMenuItem = new LCDSourceMenuItem()
                                    {
                                        MenuName = configuredItem.LCDEffectItemSettingId,
                                        MenuImage = configuredItem.SourcePath,
                                        MenuData = LCDEffectMode.GIF.ToString(),
                                        MenuDescription = LCDEffectMode.GIF.ToString(),
                                        MenuObjDelCommand = RemoveButtonClickedCommand,
                                        MenuObjCommand = SourceClickedCommand,
                                        IsSubMenuEnabled = configuredItem.IsChecked ? Visibility.Collapsed : Visibility.Visible,
                                        MenuChecked = configuredItem.IsChecked
                                    };
                                    lcdEffectsButtonCollection.Add(lcdSourceMenuItem);
                                }
                            }
                            break;
                        }
                    case nameof(LCDEffectMode.Video):
                        {
                            foreach (var configuredItem in LCDEffectUtility.CurrentLCDEffectModeItem.VideoList)
                            {
                                if (File.Exists(configuredItem.SourcePath))
                                {
                                    var lcdSourceMenuItem = new LCDSourceMenuItem()
                                    {
                                        MenuName = configuredItem.LCDEffectItemSettingId,
                                        MenuImage = configuredItem.SourcePath,
                                        MenuData = LCDEffectMode.Video.ToString(),
                                        MenuDescription = LCDEffectMode.Video.ToString(),
                                        MenuObjDelCommand = RemoveButtonClickedCommand,
                                        MenuObjCommand = SourceClickedCommand,
                                        IsSubMenuEnabled = configuredItem.IsChecked ? Visibility.Collapsed : Visibility.Visible,
                                        MenuChecked = configuredItem.IsChecked
                                    };
                                    lcdEffectsButtonCollection.Add(lcdSourceMenuItem);
                                }
                            }
                            break;
                        }
                }
                // Upload button plus one source: that lone source's sub-menu is collapsed whether
                // or not it is checked. With two or more sources the per-item rule above stands.
                if (lcdEffectsButtonCollection.Count == 2)
                {
                    lcdEffectsButtonCollection[1].IsSubMenuEnabled = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // Any failure here is logged, and the buttons built so far are returned.
                OMENEventSource.Log.Error("LCDCustomControlViewModel GetLCDEffectsButton ex: " + ex.ToString());
            }
            return lcdEffectsButtonCollection;
            #endregion
        }

        /// <summary>
        /// Builds the slide strip from CurrentLCDEffectModeItem. Image takes every SlideShowList
        /// entry whose file exists, in list order. GIF and Video take only the first checked entry
        /// with an existing file, because the inner break stops the loop. Each entry is wrapped
        /// with the 0.375 factor used for every LCDConfiguredItem here and given the crop and
        /// remove commands. Other modes return an empty collection.
        /// </summary>
        public ObservableCollection<LCDConfiguredItem> GetLCDEffectsSlideShowCollection()
        {
            #region Define Model Binding
            var lcdEffectsSlideShowCollection = new ObservableCollection<LCDConfiguredItem>();
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel GetLCDEffectsSlideShowCollection");
                LCDConfiguredItem lcdConfiguredItem = new LCDConfiguredItem();
                switch (LCDEffectModeComboBox.MenuSelectedItem.MenuData)
                {
                    case nameof(LCDEffectMode.Image):
                        {
                            foreach (var configuredItem in LCDEffectUtility.CurrentLCDEffectModeItem.SlideShowList)
                            {
                                if (File.Exists(configuredItem.SourcePath))
                                {
                                    lcdConfiguredItem = new LCDConfiguredItem(configuredItem, 0.375)
                                    {
                                        LCDEffectItemSettingId = configuredItem.LCDEffectItemSettingId,
                                        LCDEffectMode = LCDEffectMode.Image.ToString(),
                                        MenuEditCommand = SlideShowCroppingButtonClickedCommand,
                                        MenuDelCommand = SlideShowRemoveButtonClickedCommand
                                    };
                                    lcdEffectsSlideShowCollection.Add(lcdConfiguredItem);
                                }
                            }
                            break;
                        }
                    case nameof(LCDEffectMode.GIF):
                        {
                            foreach (var configuredItem in LCDEffectUtility.CurrentLCDEffectModeItem.GIFList)
                            {
                                if (File.Exists(configuredItem.SourcePath) && configuredItem.IsChecked)
                                {
                                    lcdConfiguredItem = new LCDConfiguredItem(configuredItem, 0.375)
                                    {
                                        LCDEffectItemSettingId = configuredItem.LCDEffectItemSettingId,
                                        LCDEffectMode = LCDEffectMode.GIF.ToString(),
                                        MenuEditCommand = SlideShowCroppingButtonClickedCommand,
                                        MenuDelCommand = SlideShowRemoveButtonClickedCommand
                                    };
                                    lcdEffectsSlideShowCollection.Add(lcdConfiguredItem);
                                    break;
                                }
                            }
                            break;
                        }
                    case nameof(LCDEffectMode.Video):
                        {
                            foreach (var configuredItem in LCDEffectUtility.CurrentLCDEffectModeItem.VideoList)
                            {
                                if (File.Exists(configuredItem.SourcePath) && configuredItem.IsChecked)
                                {
                                    lcdConfiguredItem = new LCDConfiguredItem(configuredItem, 0.375)
                                    {
                                        LCDEffectItemSettingId = configuredItem.LCDEffectItemSettingId,
                                        LCDEffectMode = LCDEffectMode.Video.ToString(),
                                        MenuEditCommand = SlideShowCroppingButtonClickedCommand,
                                        MenuDelCommand = SlideShowRemoveButtonClickedCommand
                                    };
                                    lcdEffectsSlideShowCollection.Add(lcdConfiguredItem);
                                    break;
                                }
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel GetLCDEffectsSlideShowCollection ex: " + ex.ToString());
            }
            return lcdEffectsSlideShowCollection;
            #endregion
        }

        /// <summary>
        /// Lists the monitor modes in a fixed order: CPU, GPU, memory, one entry per fan whose type
        /// is not Unsupported, then storage. All start unchecked and share
        /// SystemModeCheckedCommand. MenuData is the value saved in SystemMonitorMode and matched
        /// against it later, so it must stay stable between runs.
        /// </summary>
        public ObservableCollection<IMenuItem> GetLCDSystemMode()
        {
            #region Define Model Binding
            var lcdSystemModeCollection = new ObservableCollection<IMenuItem>();
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel GetLCDSystemMode");
                {
                    var menuItem = new MenuItem()
                    {
                        MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cpu,
                        MenuData = LCDSystemMonitorMode.CPU.ToString(),
                        MenuImage = "/IXVEVO.Omen.LCDDisplayModule;component/Assets/icon_core.png",
                        MenuObjCommand = SystemModeCheckedCommand,
                        MenuChecked = false
                    };
                    lcdSystemModeCollection.Add(menuItem);
                }
                {
                    var menuItem = new MenuItem()
                    {
                        MenuName = "GPU",
                        MenuData = LCDSystemMonitorMode.GPU.ToString(),
                        MenuImage = "/IXVEVO.Omen.LCDDisplayModule;component/Assets/icon_core.png",
                        MenuObjCommand = SystemModeCheckedCommand,
                        MenuChecked = false
                    };
                    lcdSystemModeCollection.Add(menuItem);
                }
                {
                    var menuItem = new MenuItem()
                    {
                        MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Memory,
                        MenuData = LCDSystemMonitorMode.Ram.ToString(),
                        MenuImage = "/IXVEVO.Omen.LCDDisplayModule;component/Assets/icon_memory.png",
                        MenuObjCommand = SystemModeCheckedCommand,
                        MenuChecked = false
                    };
                    lcdSystemModeCollection.Add(menuItem);
                }
                // A fan's MenuData is "Fan_" plus its index in DTFanCollection, not its position
                // among supported fans. If fan 0 is Unsupported and fan 1 is supported, the only
                // fan entry is "Fan_1". Unsupported fans add nothing.
                for (int i = 0; i < LCDEffectUtility.DTFanCollection.Count(); i++)
                {
                    if (LCDEffectUtility.DTFanCollection[i].FanType != Core.Common.PowerControl.Enum.FanType.Unsupported)
                    {
                        var menuItem = new MenuItem()
                        {
                            MenuName = LCDEffectUtility.DTFanCollection[i].FanName,
                            MenuData = LCDSystemMonitorMode.Fan.ToString() + "_" + i.ToString(),
                            MenuImage = "/IXVEVO.Omen.LCDDisplayModule;component/Assets/icon_fan.png",
                            MenuObjCommand = SystemModeCheckedCommand,
                            MenuChecked = false
                        };
                        lcdSystemModeCollection.Add(menuItem);
                    }
                };
                {
                    var menuItem = new MenuItem()
                    {
                        MenuName = Properties.Resources.Text_Storage,
                        MenuData = LCDSystemMonitorMode.Storage.ToString(),
                        MenuImage = "/IXVEVO.Omen.LCDDisplayModule;component/Assets/icon_storage.png",
                        MenuObjCommand = SystemModeCheckedCommand,
                        MenuChecked = false
                    };
                    lcdSystemModeCollection.Add(menuItem);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel GetLCDSystemMode ex: " + ex.ToString());
            }
            return lcdSystemModeCollection;
            #endregion
        }

        /// <summary>
        /// Rebuilds LCDSystemModeCollection as a side effect, then returns the checked subset. Each
        /// item's MenuDescription gets its position ("0", "1" and so on), which SystemModeChecked
        /// uses to keep checked items in menu order. Only in System mode are the saved
        /// SystemMonitorMode strings looked up, checked and added, in saved order, as the same
        /// objects held in LCDSystemModeCollection. In any other mode the result is empty.
        /// </summary>
        public ObservableCollection<IMenuItem> GetLCDSystemModeCollection()
        {
            #region Define Model Binding
            var lcdSystemModeCollection = new ObservableCollection<IMenuItem>();
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel GetLCDSystemModeCollection");
                LCDSystemModeCollection = GetLCDSystemMode();
                for (int i = 0; i < LCDSystemModeCollection.Count(); i++)
                {
                    LCDSystemModeCollection[i].MenuDescription = i.ToString();
                }
                IMenuItem menuItem = new MenuItem();
                switch (LCDEffectModeComboBox.MenuSelectedItem.MenuData)
                {
                    case nameof(LCDEffectMode.System):
                        {
                            foreach (var item in LCDEffectUtility.CurrentLCDEffectModeItem.SystemMonitorMode)
                            {
                                menuItem = new MenuItem();
                                // A saved mode with no matching MenuData, such as a fan index not
                                // present in the current list, yields null here. The exception on
                                // the next line is caught below, and only the items added before
                                // it are returned.
                                menuItem = LCDSystemModeCollection.FirstOrDefault(x => x.MenuData == item);
                                menuItem.MenuChecked = true;
                                lcdSystemModeCollection.Add(menuItem);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel GetLCDSystemModeCollection ex: " + ex.ToString());
            }
            return lcdSystemModeCollection;
            #endregion
        }

        /// <summary>
        /// Lists the four system monitor themes with their background previews, all tagged with the
        /// same "SystemTheme" string in MenuDescription, then checks the one equal to the saved
        /// SystemMonitorTheme. If the saved theme matches none, item is null, the exception is
        /// logged, and the list comes back with nothing checked.
        /// </summary>
        public ObservableCollection<IMenuItem> GetLCDSystemThemeCollection()
        {
            #region Define Model Binding
            var lcdSystemThemeCollection = new ObservableCollection<IMenuItem>();
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel GetLCDSystemThemeCollection");
                var group = "SystemTheme";
                {
                    var menuItem = new MenuItem()
                    {
                        MenuName = Properties.Resources.Text_Classic,
                        MenuData = LCDSystemMonitorTheme.Classic.ToString(),
                        MenuDescription = group,
                        MenuImage = "/IXVEVO.Omen.LCDDisplayModule;component/Assets/ClassicBg.png",
                        MenuObjCommand = SystemThemeButtonCheckedCommand,
                        MenuChecked = false
                    };
                    lcdSystemThemeCollection.Add(menuItem);
                }
                {
                    var menuItem = new MenuItem()
                    {
                        MenuName = Properties.Resources.Text_GradientScale,
                        MenuData = LCDSystemMonitorTheme.GradientScale.ToString(),
                        MenuDescription = group,
                        MenuImage = "/IXVEVO.Omen.LCDDisplayModule;component/Assets/GradientScaleBg.png",
                        MenuObjCommand = SystemThemeButtonCheckedCommand,
                        MenuChecked = false
                    };
                    lcdSystemThemeCollection.Add(menuItem);
                }
                {
                    var menuItem = new MenuItem()
                    {
                        MenuName = Properties.Resources.Text_BloodTank,
                        MenuData = LCDSystemMonitorTheme.BloodTank.ToString(),
                        MenuDescription = group,
                        MenuImage = "/IXVEVO.Omen.LCDDisplayModule;component/Assets/BloodTankBg.png",
                        MenuObjCommand = SystemThemeButtonCheckedCommand,
                        MenuChecked = false
                    };
                    lcdSystemThemeCollection.Add(menuItem);
                }
                {
                    var menuItem = new MenuItem()
                    {
                        MenuName = Properties.Resources.Text_BlurLight,
                        MenuData = LCDSystemMonitorTheme.BlurLight.ToString(),
                        MenuDescription = group,
                        MenuImage = "/IXVEVO.Omen.LCDDisplayModule;component/Assets/BlurLightBg.png",
                        MenuObjCommand = SystemThemeButtonCheckedCommand,
                        MenuChecked = false
                    };
                    lcdSystemThemeCollection.Add(menuItem);
                }
                var item = lcdSystemThemeCollection.FirstOrDefault(x => x.MenuData == LCDEffectUtility.CurrentLCDEffectModeItem.SystemMonitorTheme);
                item.MenuChecked = true;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel GetLCDSystemThemeCollection ex: " + ex.ToString());
            }
            return lcdSystemThemeCollection;
            #endregion
        }

        /// <summary>
        /// Same pattern for the five clock faces, tagged "ClockTheme" and keyed by LCDClockTheme
        /// names. The saved ClockTheme selects the checked item, and an unmatched value leaves none
        /// checked after the logged exception.
        /// </summary>
        public ObservableCollection<IMenuItem> GetLCDClockThemeCollection()
        {
            #region Define Model Binding
            var lcdClockThemeCollection = new ObservableCollection<IMenuItem>();
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel GetLCDClockThemeCollection");
                var group = "ClockTheme";
                {
                    var menuItem = new MenuItem()
                    {
                        MenuName = Properties.Resources.Text_OMENDigital,
                        MenuData = LCDClockTheme.ClockA.ToString(),
                        MenuDescription = group,
                        MenuImage = "/IXVEVO.Omen.LCDDisplayModule;component/Assets/ClockA.png",
                        MenuObjCommand = ClockThemeButtonCheckedCommand,
                        MenuChecked = false
                    };
                    lcdClockThemeCollection.Add(menuItem);
                }
                {
                    var menuItem = new MenuItem()
                    {
                        MenuName = Properties.Resources.Text_ClassicDigital,
                        MenuData = LCDClockTheme.ClockB.ToString(),
                        MenuDescription = group,
                        MenuImage = "/IXVEVO.Omen.LCDDisplayModule;component/Assets/ClockB.png",
                        MenuObjCommand = ClockThemeButtonCheckedCommand,
                        MenuChecked = false
                    };
                    lcdClockThemeCollection.Add(menuItem);
                }
                {
                    var menuItem = new MenuItem()
                    {
                        MenuName = Properties.Resources.Text_ClassicAnalog,
                        MenuData = LCDClockTheme.ClockC.ToString(),
                        MenuDescription = group,
                        MenuImage = "/IXVEVO.Omen.LCDDisplayModule;component/Assets/ClockC.png",
                        MenuObjCommand = ClockThemeButtonCheckedCommand,
                        MenuChecked = false
                    };
                    lcdClockThemeCollection.Add(menuItem);
                }
                {
                    var menuItem = new MenuItem()
                    {
                        MenuName = Properties.Resources.Text_BlurLightAnalog,
                        MenuData = LCDClockTheme.ClockD.ToString(),
                        MenuDescription = group,
                        MenuImage = "/IXVEVO.Omen.LCDDisplayModule;component/Assets/ClockD.png",
                        MenuObjCommand = ClockThemeButtonCheckedCommand,
                        MenuChecked = false
                    };
                    lcdClockThemeCollection.Add(menuItem);
                }
                {
                    var menuItem = new MenuItem()
                    {
                        MenuName = Properties.Resources.Text_SimpleAnalog,
                        MenuData = LCDClockTheme.ClockE.ToString(),
                        MenuDescription = group,
                        MenuImage = "/IXVEVO.Omen.LCDDisplayModule;component/Assets/ClockE.png",
                        MenuObjCommand = ClockThemeButtonCheckedCommand,
                        MenuChecked = false
                    };
                    lcdClockThemeCollection.Add(menuItem);
                }
                var item = lcdClockThemeCollection.FirstOrDefault(x => x.MenuData == LCDEffectUtility.CurrentLCDEffectModeItem.ClockTheme);
                item.MenuChecked = true;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel GetLCDClockThemeCollection ex: " + ex.ToString());
            }
            return lcdClockThemeCollection;
            #endregion
        }

        /// <summary>
        /// Wraps the mode list from LCDEffectUtility in the styled combo box model, starting at
        /// index 0 with MenuVisibility false. LCDEffectModeComboBoxChange returns early while
        /// MenuVisibility is false, so selection changes rebuild nothing until it is set true.
        /// OnNavigatedTo later sets MenuSelectedIndex from the numeric LCDEffectMode value, which
        /// relies on this list's order matching the enum.
        /// </summary>
        public ComboBoxMenuItem GetLCDEffectModeComboBox()
        {
            #region Define Model Binding
            ObservableCollection<IMenuItem> LCDEffectModeCollection = new ObservableCollection<IMenuItem>();
            LCDEffectModeCollection = LCDEffectUtility.GetLCDEffectModeCollection(false);
            var lcdComboBoxMenuItem = new ComboBoxMenuItem
            {
                MenuStyle = Application.Current.Resources["ComboBoxStyle4"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle4"] as Style,
                MenuSelectionChangedCommand = LCDEffectModeComboBoxSelectedChangeCommand,
                MenuVisibility = false,
                MenuItemsSource = LCDEffectModeCollection,
                AutomationPropertyName = "LCDEffectModeComboBox",
                MenuSelectedIndex = 0
            };
            return lcdComboBoxMenuItem;
            #endregion
        }

        /// <summary>
        /// Adds one source for the selected mode. The chosen file is copied into the mode's source
        /// folder under a new GUID name, its size is read from the copy, and a matching button and
        /// LCDEffectItemSetting are added, both unchecked and sharing that GUID. Cancelling the
        /// file dialog changes nothing. System and Clock modes do nothing beyond the final
        /// visibility pass.
        /// </summary>
        private void UploadButtonClicked(object obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel UploadButtonClicked");
                switch (LCDEffectModeComboBox.MenuSelectedItem.MenuData)
                {
                    case nameof(LCDEffectMode.Image):
                        {
                            var openFileDialog = new OpenFileDialog();
                            // Multiselect is off, so FileNames holds one name, and the break at
                            // the end of the loop body ends the loop after that file.
                            openFileDialog.Multiselect = false;
                            openFileDialog.Filter = "Image Files|*.jpg;*.jpeg;*.png;...";
                            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                            var showDialog = openFileDialog.ShowDialog();
                            if (showDialog == true)
                            {
                                foreach (string filename in openFileDialog.FileNames)
                                {
                                    var fileInfo = new FileInfo(filename);
                                    var lcdEffectItemSettingId = Guid.NewGuid().ToString();
                                    // The copy keeps the original extension and its case.
                                    // "photo.PNG" becomes "<new id>.PNG" in the folder returned
                                    // for this effect item and Image mode.
                                    var destPath = string.Format("{0}{1}", Path.Combine(LCDDisplayUtility.GetSourceFolder(LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectItemId, LCDEffectMode.Image),
                                        lcdEffectItemSettingId), fileInfo.Extension);
                                    fileInfo.CopyTo(destPath);

                                    BitmapImage bitmapImage = new BitmapImage();
                                    double width = 0;
                                    double height = 0;
                                    using (FileStream stream = new FileStream(destPath, FileMode.Open))
                                    {
                                        bitmapImage.BeginInit();
                                        bitmapImage.StreamSource = stream;
                                        // OnLoad decodes the whole file during EndInit, so the
                                        // stream can close at the end of the using block. Width
                                        // and Height are BitmapImage sizes in device-independent
                                        // units, which follow the file's DPI rather than always
                                        // equalling its pixel count.
                                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                                        bitmapImage.EndInit();
                                        width = bitmapImage.Width;
                                        height = bitmapImage.Height;
                                    }
                                    bitmapImage.Freeze();

                                    var MenuItem = new LCDSourceMenuItem()
                                    {
                                        MenuName = lcdEffectItemSettingId,
                                        MenuImage = destPath,
                                        MenuData = LCDEffectMode.Image.ToString(),
                                        MenuDescription = LCDEffectMode.Image.ToString(),
                                        MenuObjDelCommand = RemoveButtonClickedCommand,
                                        MenuObjCommand = SourceClickedCommand,
                                        IsSubMenuEnabled = Visibility.Visible,
                                        MenuChecked = false
                                    };
                                    LCDEffectsButtonCollection.Add(MenuItem);
                                    // The source starts 240 wide with its aspect ratio kept and is
                                    // centred vertically in 480. For a 1920 by 1080 source: Height
                                    // = 240 * 1080 / 1920 = 135 and Y = (480 - 135) / 2 = 172.5. X
                                    // is not set here.
                                    var lcdEffectItemSetting = new LCDEffectItemSetting(lcdEffectItemSettingId)
                                    {
                                        SourcePath = destPath,
                                        OriginalWidth = width,
                                        OriginalHeight = height,
                                        Width = 240,
                                        Height = 240 * (height / width),
                                        Y = (480 - 240 * (height / width)) / 2
                                    };
                                    LCDEffectUtility.CurrentLCDEffectModeItem.ImageList.Add(lcdEffectItemSetting);
                                    break;
                                }
                            }
                            break;
                        }
                    case nameof(LCDEffectMode.GIF):
                        {
                            var openFileDialog = new OpenFileDialog();
                            openFileDialog.Multiselect = false;
                            openFileDialog.Filter = "Image files (*.gif)|*.gif|All files (*.*)|*.*";
                            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                            var showDialog = openFileDialog.ShowDialog();
                            // Same flow as the image case, with the GIF filter and GIF folder; the
                            // size again comes from a BitmapImage loaded from the copy.
                            if (showDialog == true)
                            {
                                foreach (string filename in openFileDialog.FileNames)
                                {
                                    var fileInfo = new FileInfo(filename);
                                    var lcdEffectItemSettingId = Guid.NewGuid().ToString();
                                    var destPath = string.Format("{0}{1}", Path.Combine(LCDDisplayUtility.GetSourceFolder(LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectItemId, LCDEffectMode.GIF),
                                        lcdEffectItemSettingId), fileInfo.Extension);
                                    fileInfo.CopyTo(destPath);

                                    BitmapImage bitmapImage = new BitmapImage();
                                    double width = 0;
                                    double height = 0;
                                    using (FileStream stream = new FileStream(destPath, FileMode.Open))
                                    {
                                        bitmapImage.BeginInit();
                                        bitmapImage.StreamSource = stream;
                                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                                        bitmapImage.EndInit();
                                        width = bitmapImage.Width;
                                        height = bitmapImage.Height;
                                    }
                                    bitmapImage.Freeze();

                                    var MenuItem = new LCDSourceMenuItem()
                                    {
                                        MenuName = lcdEffectItemSettingId,
                                        MenuImage = destPath,
                                        MenuData = LCDEffectMode.GIF.ToString(),
                                        MenuDescription = LCDEffectMode.GIF.ToString(),
                                        MenuObjDelCommand = RemoveButtonClickedCommand,
                                        MenuObjCommand = SourceClickedCommand,
                                        IsSubMenuEnabled = Visibility.Visible,
                                        MenuChecked = false
                                    };
                                    LCDEffectsButtonCollection.Add(MenuItem);
                                    var lcdEffectItemSetting = new LCDEffectItemSetting(lcdEffectItemSettingId)
                                    {
                                        SourcePath = destPath,
                                        OriginalWidth = width,
                                        OriginalHeight = height,
                                        Width = 240,
                                        Height = 240 * (height / width),
                                        Y = (480 - 240 * (height / width)) / 2
                                    };
                                    LCDEffectUtility.CurrentLCDEffectModeItem.GIFList.Add(lcdEffectItemSetting);
                                    break;
                                }
                            }
                            break;
                        }
                    case nameof(LCDEffectMode.Video):
                        {
                            var openFileDialog = new OpenFileDialog();
                            openFileDialog.Multiselect = false;
                            openFileDialog.Filter = "Video files (*.mp4;*.mov)|*.mp4;*.mov|All files (*.*)|*.*";
                            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                            var showDialog = openFileDialog.ShowDialog();
                            if (showDialog == true)
                            {
                                foreach (string filename in openFileDialog.FileNames)
                                {
                                    var sourcePath = filename;

                                    using (var shellFile = ShellObject.FromParsingName(sourcePath))
                                    {
                                        var prop = shellFile.Properties.System.Media.Duration;
                                        // System.Media.Duration is read by unboxing to ulong. If
                                        // the file has no such value, the cast throws, the catch
                                        // at the end logs it, and nothing is added.
                                        var t = (ulong)prop.ValueAsObject;

                                        // The duration is in 100-nanosecond units, so 120 *
                                        // 10000000 is 120 seconds. A longer video opens the
                                        // warning dialog, and the whole method returns before
                                        // anything is copied or added.
                                        if (t > (120 * 10000000))
                                        {
                                            ConfirmDialogVM.IsShowConfirmDialog = true;
                                            return;
                                        }
                                    }

                                    var fileInfo = new FileInfo(sourcePath);
                                    var lcdEffectItemSettingId = Guid.NewGuid().ToString();
                                    var destPath = string.Format("{0}{1}", Path.Combine(LCDDisplayUtility.GetSourceFolder(LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectItemId, LCDEffectMode.Video),
                                        lcdEffectItemSettingId), fileInfo.Extension);
                                    fileInfo.CopyTo(destPath);

                                    double width = 0;
                                    double height = 0;
                                    // Video size comes from the decoder on the copied file, in
                                    // pixels, and feeds the same 240-wide placement used for
                                    // images.
                                    using (var videoFileReader = new VideoFileReader())
                                    {
                                        videoFileReader.Open(destPath);
                                        width = videoFileReader.Width;
                                        height = videoFileReader.Height;
                                        videoFileReader.Close();
                                    }

                                    var MenuItem = new LCDSourceMenuItem()
                                    {
                                        MenuName = lcdEffectItemSettingId,
                                        MenuImage = destPath,
                                        MenuData = LCDEffectMode.Video.ToString(),
                                        MenuDescription = LCDEffectMode.Video.ToString(),
                                        MenuObjDelCommand = RemoveButtonClickedCommand,
                                        MenuObjCommand = SourceClickedCommand,
                                        IsSubMenuEnabled = Visibility.Visible,
                                        MenuChecked = false
                                    };
                                    LCDEffectsButtonCollection.Add(MenuItem);
                                    var lcdEffectItemSetting = new LCDEffectItemSetting(lcdEffectItemSettingId)
                                    {
                                        SourcePath = destPath,
                                        OriginalWidth = width,
                                        OriginalHeight = height,
                                        Width = 240,
                                        Height = 240 * (height / width),
                                        Y = (480 - 240 * (height / width)) / 2
                                    };
                                    LCDEffectUtility.CurrentLCDEffectModeItem.VideoList.Add(lcdEffectItemSetting);
                                    break;
                                }
                            }
                            break;
                        }
                    default:
                        break;
                }

                // With two or more sources, every button, the upload button included, gets its
                // sub-menu visibility recomputed from its checked state. With only one source the
                // new button keeps its visible sub-menu.
                if (LCDEffectsButtonCollection.Count > 2)
                {
                    foreach (var item in LCDEffectsButtonCollection)
                    {
                        item.IsSubMenuEnabled = item.MenuChecked ? Visibility.Collapsed : Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel UploadButtonClicked ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Removes an uploaded source. The command parameter must be the clicked CheckBox, whose
        /// DataContext is the source button. Its MenuName is the setting id used to remove the
        /// first matching button and every matching setting in the current mode's list.
        /// </summary>
        private void RemoveButtonClicked(object obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel RemoveButtonClicked");
                var clickedItem = obj as CheckBox;
                if (clickedItem == null) { return; }
                var selectedItem = clickedItem.DataContext as LCDSourceMenuItem;
                foreach (var MenuItem in LCDEffectsButtonCollection.ToList())
                {
                    if (MenuItem.MenuName == selectedItem.MenuName)
                    {
                        LCDEffectsButtonCollection.Remove(MenuItem);
                        break;
                    }
                }
                // Upload button plus one source left: that source's sub-menu is collapsed, as in
                // GetLCDEffectsButton.
                if (LCDEffectsButtonCollection.Count == 2)
                {
                    LCDEffectsButtonCollection[1].IsSubMenuEnabled = Visibility.Collapsed;
                }

                switch (LCDEffectModeComboBox.MenuSelectedItem.MenuData)
                {
                    case nameof(LCDEffectMode.Image):
                        {
                            LCDEffectUtility.CurrentLCDEffectModeItem.ImageList.RemoveAll(x => x.LCDEffectItemSettingId == selectedItem.MenuName);
                            break;
                        }
                    case nameof(LCDEffectMode.GIF):
                        {
                            LCDEffectUtility.CurrentLCDEffectModeItem.GIFList.RemoveAll(x => x.LCDEffectItemSettingId == selectedItem.MenuName);
                            break;
                        }
                    case nameof(LCDEffectMode.Video):
                        {
                            LCDEffectUtility.CurrentLCDEffectModeItem.VideoList.RemoveAll(x => x.LCDEffectItemSettingId == selectedItem.MenuName);
                            break;
                        }
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel RemoveButtonClicked ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Toggles a source in or out of the slide strip according to the CheckBox's new IsChecked
        /// value. In Image, GIF and Video mode the setting is looked up by the button's MenuName in
        /// that mode's list. If no entry has that id, nothing changes. After either branch, the
        /// apply state, preview and timer are refreshed.
        /// </summary>
        private void SourceClicked(object obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel SourceClicked");
                var clickedItem = obj as CheckBox;
                if (clickedItem == null) { return; }

                var selectedItem = clickedItem.DataContext as LCDSourceMenuItem;
                var lcdEffectItemSetting = new LCDEffectItemSetting();
                // Outside Image, GIF and Video, the empty setting created above is kept, so the
                // null check below does not stop the method.
                switch (LCDEffectModeComboBox.MenuSelectedItem.MenuData)
                {
                    case nameof(LCDEffectMode.Image):
                        {
                            lcdEffectItemSetting = LCDEffectUtility.CurrentLCDEffectModeItem.ImageList.FirstOrDefault(x => x.LCDEffectItemSettingId == selectedItem.MenuName);
                            break;
                        }
                    case nameof(LCDEffectMode.GIF):
                        {
                            lcdEffectItemSetting = LCDEffectUtility.CurrentLCDEffectModeItem.GIFList.FirstOrDefault(x => x.LCDEffectItemSettingId == selectedItem.MenuName);
                            break;
                        }
                    case nameof(LCDEffectMode.Video):
                        {
                            lcdEffectItemSetting = LCDEffectUtility.CurrentLCDEffectModeItem.VideoList.FirstOrDefault(x => x.LCDEffectItemSettingId == selectedItem.MenuName);
                            break;
                        }
                    default:
                        break;
                }
                if (lcdEffectItemSetting == null)
                    return;
                // Checked: Image appends to both the strip and SlideShowList, so several slides
                // can be checked and they play in click order. GIF and Video allow one choice:
                // every other button and setting is unchecked, and the strip is replaced with just
                // this source.
                if (clickedItem.IsChecked.Value)
                {
                    lcdEffectItemSetting.IsChecked = true;
                    selectedItem.IsSubMenuEnabled = Visibility.Collapsed;
                    switch (LCDEffectModeComboBox.MenuSelectedItem.MenuData)
                    {
                        case nameof(LCDEffectMode.Image):
                            {
                                var LCDConfiguredItem = new LCDConfiguredItem(lcdEffectItemSetting, 0.375)
                                {
                                    LCDEffectItemSettingId = lcdEffectItemSetting.LCDEffectItemSettingId,
                                    LCDEffectMode = LCDEffectMode.Image.ToString(),
                                    MenuEditCommand = SlideShowCroppingButtonClickedCommand,
                                    MenuDelCommand = SlideShowRemoveButtonClickedCommand,
                                };
                                LCDEffectsSlideShowCollection.Add(LCDConfiguredItem);
                                {
                                    // The same setting object held in ImageList is added, so edits
                                    // to it during this session show in both lists until they are
                                    // saved and reloaded as separate objects.
                                    LCDEffectUtility.CurrentLCDEffectModeItem.SlideShowList.Add(lcdEffectItemSetting);
                                }
                                break;
                            }
                        case nameof(LCDEffectMode.GIF):
                            {
                                // Every other button is unchecked and its sub-menu restored,
                                // leaving this source as the only checked one; the next loop does
                                // the same in the GIF list.
                                foreach (var item in LCDEffectsButtonCollection)
                                {
                                    if (item.MenuName != selectedItem.MenuName)
                                    {
                                        item.MenuChecked = false;
                                        item.IsSubMenuEnabled = Visibility.Visible;
                                    }
                                }
                                foreach (var item in LCDEffectUtility.CurrentLCDEffectModeItem.GIFList)
                                {
                                    if (item.LCDEffectItemSettingId != selectedItem.MenuName)
                                    {
                                        item.IsChecked = false;
                                    }
                                }
                                // Assigning a new collection raises PropertyChanged for the strip,
                                // which then holds only this source.
                                LCDEffectsSlideShowCollection = new ObservableCollection<LCDConfiguredItem>();
                                {
                                    var LCDConfiguredItem = new LCDConfiguredItem(lcdEffectItemSetting, 0.375)
                                    {
                                        LCDEffectItemSettingId = lcdEffectItemSetting.LCDEffectItemSettingId,
                                        LCDEffectMode = LCDEffectMode.GIF.ToString(),
                                        MenuEditCommand = SlideShowCroppingButtonClickedCommand,
                                        MenuDelCommand = SlideShowRemoveButtonClickedCommand
                                    };
                                    LCDEffectsSlideShowCollection.Add(LCDConfiguredItem);
                                }
                                break;
                            }
                        case nameof(LCDEffectMode.Video):
                            {
                                foreach (var item in LCDEffectsButtonCollection)
                                {
                                    if (item.MenuName != selectedItem.MenuName)
                                    {
                                        item.MenuChecked = false;
                                        item.IsSubMenuEnabled = Visibility.Visible;
                                    }
                                }
                                foreach (var item in LCDEffectUtility.CurrentLCDEffectModeItem.VideoList)
                                {
                                    if (item.LCDEffectItemSettingId != selectedItem.MenuName)
                                    {
                                        item.IsChecked = false;
                                    }
                                }
                                LCDEffectsSlideShowCollection = new ObservableCollection<LCDConfiguredItem>();
                                {
                                    var LCDConfiguredItem = new LCDConfiguredItem(lcdEffectItemSetting, 0.375)
                                    {
                                        LCDEffectItemSettingId = lcdEffectItemSetting.LCDEffectItemSettingId,
                                        LCDEffectMode = LCDEffectMode.Video.ToString(),
                                        MenuEditCommand = SlideShowCroppingButtonClickedCommand,
                                        MenuDelCommand = SlideShowRemoveButtonClickedCommand
                                    };
                                    LCDEffectsSlideShowCollection.Add(LCDConfiguredItem);
                                }
                            }
                            break;
                        default:
                            break;
                    }

                }
                else
                {
                    // Unchecked: the sub-menu comes back only when more than one source exists,
                    // and the preview is cleared. Every strip entry and SlideShowList entry with
                    // this id is removed.
                    lcdEffectItemSetting.IsChecked = false;
                    if (LCDEffectsButtonCollection.Count > 2)
                    {
                        selectedItem.IsSubMenuEnabled = Visibility.Visible;
                    }
                    PreviewMenuItem = new LCDConfiguredItem();

                    foreach (var item in LCDEffectsSlideShowCollection.ToList())
                    {
                        if (item.LCDEffectItemSettingId == lcdEffectItemSetting.LCDEffectItemSettingId)
                        {
                            LCDEffectsSlideShowCollection.Remove(item);
                        }
                    }
                    LCDEffectUtility.CurrentLCDEffectModeItem.SlideShowList.RemoveAll(x => x.LCDEffectItemSettingId == lcdEffectItemSetting.LCDEffectItemSettingId);
                }
                // Same refresh order as the other handlers: apply state first, then the old timer
                // is stopped, then UpdatePreviewItem replaces PreviewMenuItem. A new slide show
                // timer starts only for Image with at least one slide; DurationSec "3" gives 3000
                // ms.
                UpdateApplyButtonEnabled();
                DisposeTimer();
                UpdatePreviewItem();
                if (LCDEffectModeComboBox.MenuSelectedItem.MenuData == LCDEffectMode.Image.ToString() &&
                    LCDEffectsSlideShowCollection.Count > 0)
                {
                    CreateSlideShowTimer(Convert.ToInt32(DurationSec) * 1000);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel SourceClicked ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Commits the edit. With the parameter "Apply", it renders the selected sources into
        /// files, saves the effect and global settings, waits, and sends the command for the
        /// selected mode. Any other parameter skips straight to leaving edit mode. When the method
        /// reaches its end, or an exception reaches the catch, the loader shown at the start is
        /// hidden and the region navigates to LCDConfiguredModeControl.
        /// </summary>
        private async void ApplyButtonClicked(object obj)
        {
            try
            {
                // The loader is shown before any work, and the matching Collapsed publish happens
                // at the end and in the catch.
                OmenPubSubEventBase<LoaderVisibilityChangedEvent, Visibility>.Instance.Publish(Visibility.Visible);
                OMENEventSource.Log.Info("LCDCustomControlViewModel ApplyButtonClicked");
                if (obj is string && (string)obj == ApplyButtonType.Apply.ToString())
                {
                    switch (LCDEffectModeComboBox.MenuSelectedItem.MenuData)
                    {
                        case nameof(LCDEffectMode.Image):
                            {
                                // Image renders from SlideShowList, that is the checked slides in
                                // their order, not from ImageList.
                                var lcdEffectItemSettingList = LCDEffectUtility.CurrentLCDEffectModeItem.SlideShowList;
                                if (lcdEffectItemSettingList == null)
                                    return;
                                // One 480 by 480 JPEG per slide, all named with one shared new id
                                // plus the slide's index in SlideShowList. Three slides give
                                // <id>_frame_0.jpg to <id>_frame_2.jpg, and LCDCurrentSourcePath
                                // lists them in slide order.
                                LCDEffectUtility.CurrentLCDEffectModeItem.LCDCurrentSourcePath = new List<string>();
                                var lcdEffectItemSettingId = Guid.NewGuid().ToString();
                                foreach (var lcdEffectItemSetting in lcdEffectItemSettingList)
                                {
                                    // Off-screen tree: a fixed 480 by 480 grid holding a black
                                    // canvas. The source is placed at the saved X and Y in a box
                                    // of the saved Width and Height and stretched to fill it.
                                    Grid currentGrid = new Grid { Width = 480, Height = 480 };
                                    var currentCanvas = new Canvas { Background = Brushes.Black }; ;
                                    var currentContentControl = new ContentControl { Width = lcdEffectItemSetting.Width, Height = lcdEffectItemSetting.Height };
                                    Canvas.SetTop(currentContentControl, lcdEffectItemSetting.Y);
                                    Canvas.SetLeft(currentContentControl, lcdEffectItemSetting.X);
                                    BitmapImage bitmap = new BitmapImage();
                                    using (FileStream stream = new FileStream(lcdEffectItemSetting.SourcePath, FileMode.Open))
                                    {
                                        bitmap.BeginInit();
                                        bitmap.StreamSource = stream;
                                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                                        bitmap.EndInit();
                                    }
                                    var currentImage = new Image { Source = bitmap, Stretch = Stretch.Fill };
                                    bitmap.Freeze();
                                    RotateTransform rotateTransform = new RotateTransform(lcdEffectItemSetting.Angle);
                                    currentContentControl.Content = currentImage;
                                    // Rotation is by Angle degrees around the box's centre, since
                                    // a RenderTransformOrigin of (0.5, 0.5) is relative to the
                                    // element's own size.
                                    currentContentControl.RenderTransformOrigin = new Point(0.5, 0.5);
                                    currentContentControl.RenderTransform = rotateTransform;
                                    currentCanvas.Children.Add(currentContentControl);
                                    currentGrid.Children.Add(currentCanvas);
                                    var currentSize = new Size(480, 480);
                                    // These elements belong to no window, so Measure, Arrange and
                                    // UpdateLayout are what give them a size and position.
                                    // RenderTargetBitmap draws the current layout, and an element
                                    // never laid out has no size to draw.
                                    currentGrid.Measure(currentSize);
                                    currentGrid.Arrange(new Rect(currentSize));
                                    currentGrid.UpdateLayout();
                                    // At 96 DPI one device-independent unit is one pixel, so the
                                    // 480-unit canvas fills the 480 by 480 bitmap exactly.
                                    var rtb = new RenderTargetBitmap(480, 480, 96, 96, PixelFormats.Pbgra32);
                                    rtb.Render(currentCanvas);
                                    // Output goes to the current folder for this effect item and
                                    // mode, not the source folder where uploads were copied.
                                    var endPath = Path.Combine(LCDDisplayUtility.GetCurrentFolder(LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectItemId, LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectMode)
                                        , lcdEffectItemSettingId + "_frame_" + lcdEffectItemSettingList.IndexOf(lcdEffectItemSetting).ToString() + ".jpg");
                                    using (var fileStream = new FileStream(endPath, FileMode.Create))
                                    {
                                        var encoder = new JpegBitmapEncoder();
                                        encoder.QualityLevel = 100;
                                        encoder.Frames.Add(BitmapFrame.Create(rtb));
                                        encoder.Save(fileStream);
                                        fileStream.Close();
                                        // Each path is recorded only after its file is saved, so a
                                        // failure mid-loop leaves the list with just the finished
                                        // frames.
                                        LCDEffectUtility.CurrentLCDEffectModeItem.LCDCurrentSourcePath.Add(endPath);
                                    }
                                }
                                break;
                            }
                        case nameof(LCDEffectMode.GIF):
                            {
                                // Only the first checked GIF is rendered; if none is checked, the
                                // method returns here.
                                var lcdEffectItemSetting = LCDEffectUtility.CurrentLCDEffectModeItem.GIFList.FirstOrDefault(x => x.IsChecked);
                                if (lcdEffectItemSetting == null)
                                    return;
                                Grid currentGrid = new Grid { Width = 480, Height = 480 };
                                var currentCanvas = new Canvas { Background = Brushes.Black }; ;
                                var currentContentControl = new ContentControl { Width = lcdEffectItemSetting.Width, Height = lcdEffectItemSetting.Height };
                                Canvas.SetTop(currentContentControl, lcdEffectItemSetting.Y);
                                Canvas.SetLeft(currentContentControl, lcdEffectItemSetting.X);

                                // Each GIF frame is selected in turn and copied into its own
                                // frozen BitmapImage. gifDelays gets one 32-bit value per frame,
                                // read from the property item's byte array at offset frame * 4.
                                List<int> gifDelays = new List<int>();
                                var gifBitmapImages = new List<BitmapImage>();
                                // System.Drawing loads the GIF so each frame can be selected by
                                // index. The image is disposed at the end of the using, after
                                // every frame has been copied out.
                                using (var gifBitmap = System.Drawing.Image.FromFile(lcdEffectItemSetting.SourcePath))
                                {
                                    var framesDimension = new FrameDimension(gifBitmap.FrameDimensionsList[0]);
                                    var gifFrameCount = gifBitmap.GetFrameCount(framesDimension);
                                    var item = gifBitmap.GetPropertyItem(20736);
                                    for (int frame = 0; frame < gifFrameCount; frame++)
                                    {
                                        gifDelays.Add(BitConverter.ToInt32(item.Value, frame * 4));
                                        gifBitmap.SelectActiveFrame(framesDimension, frame);
                                        // new Bitmap copies the active frame, so each copy stays
                                        // usable after the GIF image is disposed.
                                        gifBitmapImages.Add(BitmapToBitmapImage(new Bitmap(gifBitmap)));
                                    }
                                }

                                // The Image starts empty. RenderAndSaveGIFFramesAsync swaps each
                                // frame into it and renders the canvas, so this ContentControl
                                // must stay the canvas's first child.
                                var currentImage = new Image { Stretch = Stretch.Fill };
                                RotateTransform rotateTransform = new RotateTransform(lcdEffectItemSetting.Angle);
                                currentContentControl.Content = currentImage;
                                currentContentControl.RenderTransformOrigin = new Point(0.5, 0.5);
                                currentContentControl.RenderTransform = rotateTransform;
                                currentCanvas.Children.Add(currentContentControl);
                                currentGrid.Children.Add(currentCanvas);
                                var currentSize = new Size(480, 480);
                                currentGrid.Measure(currentSize);
                                currentGrid.Arrange(new Rect(currentSize));
                                currentGrid.UpdateLayout();

                                await RenderAndSaveGIFFramesAsync(currentCanvas, gifBitmapImages, gifDelays);
                                break;
                            }
                        case nameof(LCDEffectMode.Video):
                            {
                                var lcdEffectItemSetting = LCDEffectUtility.CurrentLCDEffectModeItem.VideoList.FirstOrDefault(x => x.IsChecked);
                                if (lcdEffectItemSetting == null)
                                    return;
                                Grid currentGrid = new Grid { Width = 480, Height = 480 };
                                var currentCanvas = new Canvas { Background = Brushes.Black }; ;
                                var currentContentControl = new ContentControl { Width = lcdEffectItemSetting.Width, Height = lcdEffectItemSetting.Height };
                                Canvas.SetTop(currentContentControl, lcdEffectItemSetting.Y);
                                Canvas.SetLeft(currentContentControl, lcdEffectItemSetting.X);

                                // 24 is only a starting value; the source file's FrameRate
                                // replaces it before rendering.
                                double fps = 24;
                                using (var videoFileReader = new VideoFileReader())
                                {
                                    videoFileReader.Open(lcdEffectItemSetting.SourcePath);
                                    // FrameRate is taken as a double;
                                    // RenderAndSaveVideoFramesAsync truncates it to an integer.
                                    fps = videoFileReader.FrameRate.Value;
                                    videoFileReader.Close();
                                }

                                var currentImage = new Image { Stretch = Stretch.Fill };
                                RotateTransform rotateTransform = new RotateTransform(lcdEffectItemSetting.Angle);
                                currentContentControl.Content = currentImage;
                                currentContentControl.RenderTransformOrigin = new Point(0.5, 0.5);
                                currentContentControl.RenderTransform = rotateTransform;
                                currentCanvas.Children.Add(currentContentControl);
                                currentGrid.Children.Add(currentCanvas);
                                var currentSize = new Size(480, 480);
                                currentGrid.Measure(currentSize);
                                currentGrid.Arrange(new Rect(currentSize));
                                currentGrid.UpdateLayout();

                                // Frame decimation, rendering and writing happen in
                                // RenderAndSaveVideoFramesAsync, which opens the source again
                                // itself.
                                await RenderAndSaveVideoFramesAsync(currentCanvas, fps, lcdEffectItemSetting.SourcePath);
                                break;
                            }
                        // System and Clock render nothing; they send whatever LCDCurrentSourcePath
                        // already holds, together with their mode, theme and duration values.
                        case nameof(LCDEffectMode.System):
                            {
                                break;
                            }
                        case nameof(LCDEffectMode.Clock):
                            {
                                break;
                            }
                        default:
                            break;
                    }

                    // Passes the current item, now holding any paths and fps set by rendering
                    // above, to SaveLCDEffectSettings.
                    LCDEffectUtility.SaveLCDEffectSettings(LCDEffectUtility.CurrentLCDEffectModeItem);
                    // Only one configured effect stays marked as checked. All entries are cleared
                    // first. An existing entry is checked again and has its fields refreshed,
                    // while a new entry is added checked.
                    foreach (var configuredEffectItem in LCDEffectUtility.LCDConfiguredEffectItemList)
                    {
                        configuredEffectItem.IsChecked = false;
                    }
                    var lcdConfiguredEffectItem = LCDEffectUtility.LCDConfiguredEffectItemList.FirstOrDefault(x => x.LCDEffectItemId == LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectItemId);
                    if (lcdConfiguredEffectItem != null)
                    {
                        lcdConfiguredEffectItem.IsChecked = true;
                        lcdConfiguredEffectItem.LCDEffectItemId = LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectItemId;
                        lcdConfiguredEffectItem.LCDEffectMode = LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectMode;
                        // CurrentPath and SystemMonitorMode take the same list objects as the
                        // current item rather than copies. The two durations come from this view
                        // model's text values rather than from the item.
                        lcdConfiguredEffectItem.CurrentPath = LCDEffectUtility.CurrentLCDEffectModeItem.LCDCurrentSourcePath;
                        lcdConfiguredEffectItem.SlideShowDuration = DurationSec;
                        lcdConfiguredEffectItem.LCDEffectFPS = LCDEffectUtility.CurrentLCDEffectModeItem.LCDCurrentFPS;
                        lcdConfiguredEffectItem.SystemMonitorMode = LCDEffectUtility.CurrentLCDEffectModeItem.SystemMonitorMode;
                        lcdConfiguredEffectItem.SystemMonitorTheme = LCDEffectUtility.CurrentLCDEffectModeItem.SystemMonitorTheme;
                        lcdConfiguredEffectItem.SystemMonitorDuration = SystemMonitorDurationSec;
                        lcdConfiguredEffectItem.ClockTheme = LCDEffectUtility.CurrentLCDEffectModeItem.ClockTheme;
                    }
                    else
                    {
                        // A new entry is built from the whole current item by the
                        // LCDConfiguredEffectItem constructor and starts checked.
                        var configuredEffectItem = new LCDConfiguredEffectItem(LCDEffectUtility.CurrentLCDEffectModeItem)
                        {
                            IsChecked = true
                        };
                        LCDEffectUtility.LCDConfiguredEffectItemList.Add(configuredEffectItem);
                    }

                    LCDEffectUtility.SaveLCDGlobalSettings();

                    // The three-second wait here and the one-second wait below are awaited, so the
                    // UI thread keeps running while the loader is shown.
                    await Task.Delay(TimeSpan.FromSeconds(3));

                    // CurrentSourcePath gets the first rendered path, or an empty string when the
                    // list is empty. The full list and both durations are sent as well, and
                    // SourceFolderCleanPath points at this effect's lcdsettings.json.
                    var lcdSendParameter = new LCDSendParameter()
                    {
                        CurrentSourcePath = LCDEffectUtility.CurrentLCDEffectModeItem.LCDCurrentSourcePath.Count > 0 ? LCDEffectUtility.CurrentLCDEffectModeItem.LCDCurrentSourcePath[0] : string.Empty,
                        CurrentSourcePathList = LCDEffectUtility.CurrentLCDEffectModeItem.LCDCurrentSourcePath,
                        SlideShowDuration = DurationSec,
                        CurrentFPS = LCDEffectUtility.CurrentLCDEffectModeItem.LCDCurrentFPS,
                        SourceFolderCleanPath = Path.Combine(LCDDisplayUtility.GetSettingFolder(LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectItemId), "lcdsettings.json"),
                        CurrentSystemMonitorModeList = LCDEffectUtility.CurrentLCDEffectModeItem.SystemMonitorMode,
                        CurrentSystemMonitorTheme = LCDEffectUtility.CurrentLCDEffectModeItem.SystemMonitorTheme,
                        SystemMonitorDuration = SystemMonitorDurationSec,
                        CurrentClockTheme = LCDEffectUtility.CurrentLCDEffectModeItem.ClockTheme
                    };
                    // The mode name string tells ApplyLCDCommandToBg what to send. The applied
                    // effect's id is then recorded as the current mode id in StorageHelper.
                    LCDDisplayUtility.ApplyLCDCommandToBg(LCDEffectModeComboBox.MenuSelectedItem.MenuData, lcdSendParameter);
                    LCDEffectUtility.StorageHelper.LCDCurrentModeId = LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectItemId;

                    await Task.Delay(TimeSpan.FromSeconds(1));
                }
                // Clearing the shared flag makes the next OnNavigatedTo reload from disk instead
                // of only restarting the preview.
                LCDEffectUtility.IsEditing = false;
                OmenPubSubEventBase<LoaderVisibilityChangedEvent, Visibility>.Instance.Publish(Visibility.Collapsed);
                _regionManager?.RequestNavigate("LCDDisplayRegion", "LCDConfiguredModeControl");
            }
            catch (Exception ex)
            {
                // The exit steps are repeated here, so an exception that reaches this catch still
                // ends edit mode, hides the loader and navigates back before it is logged.
                LCDEffectUtility.IsEditing = false;
                OmenPubSubEventBase<LoaderVisibilityChangedEvent, Visibility>.Instance.Publish(Visibility.Collapsed);
                _regionManager?.RequestNavigate("LCDDisplayRegion", "LCDConfiguredModeControl");
                OMENEventSource.Log.Error("LCDCustomControlViewModel ApplyButtonClicked ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// The command parameter must be a Grid with a ScrollViewer among its direct children;
        /// anything else is ignored. LineLeft moves the view one line step left, and
        /// ScrollRightClicked mirrors it with LineRight.
        /// </summary>
        private void ScrollLeftClicked(object obj)
        {
            var snapPointsControl = obj as Grid;
            if (snapPointsControl == null)
                return;
            var scrollViewer = snapPointsControl.Children.OfType<ScrollViewer>().FirstOrDefault();
            if (scrollViewer == null)
                return;
            scrollViewer.LineLeft();
        }

        private void ScrollRightClicked(object obj)
        {
            var snapPointsControl = obj as Grid;
            if (snapPointsControl == null)
                return;
            var scrollViewer = snapPointsControl.Children.OfType<ScrollViewer>().FirstOrDefault();
            if (scrollViewer == null)
                return;
            scrollViewer.LineRight();
        }

        /// <summary>
        /// Removes a slide through its remove button. The parameter must be the ContentControl
        /// whose DataContext is the LCDConfiguredItem. The matching source button and the setting
        /// in the current mode's list are unchecked by id, and the method relies on both existing.
        /// The SlideShowList entry is then removed, the preview cleared and the timer restarted as
        /// in SourceClicked.
        /// </summary>
        private void SlideShowRemoveButtonClicked(object obj)
        {
            var clickedItem = obj as ContentControl;
            if (clickedItem == null) { return; }
            var selectedItem = clickedItem.DataContext as LCDConfiguredItem;
            if (selectedItem == null) { return; }
            LCDEffectsSlideShowCollection.Remove(selectedItem);
            var menuItem = LCDEffectsButtonCollection.FirstOrDefault(x => x.MenuName == selectedItem.LCDEffectItemSettingId);
            menuItem.MenuChecked = false;
            switch (LCDEffectModeComboBox.MenuSelectedItem.MenuData)
            {
                case nameof(LCDEffectMode.Image):
                    {
                        var lcdEffectItemSetting = LCDEffectUtility.CurrentLCDEffectModeItem.ImageList.FirstOrDefault(x => x.LCDEffectItemSettingId == selectedItem.LCDEffectItemSettingId);
                        lcdEffectItemSetting.IsChecked = false;
                        break;
                    }
                case nameof(LCDEffectMode.GIF):
                    {
                        var lcdEffectItemSetting = LCDEffectUtility.CurrentLCDEffectModeItem.GIFList.FirstOrDefault(x => x.LCDEffectItemSettingId == selectedItem.LCDEffectItemSettingId);
                        lcdEffectItemSetting.IsChecked = false;
                        break;
                    }
                case nameof(LCDEffectMode.Video):
                    {
                        var lcdEffectItemSetting = LCDEffectUtility.CurrentLCDEffectModeItem.VideoList.FirstOrDefault(x => x.LCDEffectItemSettingId == selectedItem.LCDEffectItemSettingId);
                        lcdEffectItemSetting.IsChecked = false;
                        break;
                    }
                default:
                    break;
            }
            // The sub-menu comes back only when more than one source button exists besides the
            // upload button, matching SourceClicked.
            if (LCDEffectsButtonCollection.Count > 2)
            {
                var item = LCDEffectsButtonCollection.FirstOrDefault(x => x.MenuName == selectedItem.LCDEffectItemSettingId);
                if (item != null)
                {
                    item.IsSubMenuEnabled = Visibility.Visible;
                }
            }
            LCDEffectUtility.CurrentLCDEffectModeItem.SlideShowList.RemoveAll(x => x.LCDEffectItemSettingId == selectedItem.LCDEffectItemSettingId);
            PreviewMenuItem = new LCDConfiguredItem();
            UpdateApplyButtonEnabled();
            DisposeTimer();
            UpdatePreviewItem();
            if (LCDEffectModeComboBox.MenuSelectedItem.MenuData == LCDEffectMode.Image.ToString() &&
                LCDEffectsSlideShowCollection.Count > 0)
            {
                CreateSlideShowTimer(Convert.ToInt32(DurationSec) * 1000);
            }
        }

        /// <summary>
        /// Opens the cropping dialog for one slide after maximizing the main window. It passes the
        /// setting id, mode and IsDefaultSource, with PowerOn false. On a Yes result, the returned
        /// item replaces the slide, its Configured_* values are copied back into the mode's list,
        /// and the strip and preview are rebuilt from those lists. Any other result changes
        /// nothing.
        /// </summary>
        private void SlideShowCroppingButtonClicked(object obj)
        {
            var clickedItem = obj as ContentControl;
            if (clickedItem == null) { return; }
            var selectedItem = clickedItem.DataContext as LCDConfiguredItem;
            if (selectedItem == null) { return; }
            IDialogParameters parameters = new DialogParameters();
            parameters.Add("ID", selectedItem.LCDEffectItemSettingId);
            parameters.Add("Mode", selectedItem.LCDEffectMode);
            parameters.Add("PowerOn", false);
            parameters.Add("IsDefaultSource", selectedItem.IsDefaultSource);
            Application.Current.MainWindow.WindowState = WindowState.Maximized;
            _dialogService.ShowDialog("LCDCroppingControl", parameters, dialogResult =>
            {
                if (dialogResult.Result == ButtonResult.Yes)
                {
                    // The dialog returns the edited item under the key "CroppingMenuItem", and its
                    // Configured_* values are cast to double for the settings.
                    var resultParameters = dialogResult.Parameters as DialogParameters;
                    var croppingMenuItem = resultParameters["CroppingMenuItem"] as LCDConfiguredItem;
                    // The returned item is matched by id. It must still be in the strip and in the
                    // mode's list, because each index from FindIndex is used directly.
                    int index = LCDEffectsSlideShowCollection.ToList().FindIndex(x => x.LCDEffectItemSettingId == croppingMenuItem.LCDEffectItemSettingId);
                    LCDEffectsSlideShowCollection[index] = croppingMenuItem;
                    switch (croppingMenuItem.LCDEffectMode)
                    {
                        case nameof(LCDEffectMode.Image):
                            {
                                index = LCDEffectUtility.CurrentLCDEffectModeItem.ImageList.FindIndex(x => x.LCDEffectItemSettingId == croppingMenuItem.LCDEffectItemSettingId);
                                LCDEffectUtility.CurrentLCDEffectModeItem.ImageList[index].Width = (double)croppingMenuItem.Configured_Width;
                                LCDEffectUtility.CurrentLCDEffectModeItem.ImageList[index].Height = (double)croppingMenuItem.Configured_Height;
                                LCDEffectUtility.CurrentLCDEffectModeItem.ImageList[index].X = (double)croppingMenuItem.Configured_X;
                                LCDEffectUtility.CurrentLCDEffectModeItem.ImageList[index].Y = (double)croppingMenuItem.Configured_Y;
                                LCDEffectUtility.CurrentLCDEffectModeItem.ImageList[index].Angle = (double)croppingMenuItem.Configured_Angle;

                                // Image also updates SlideShowList. Within one session its entries
                                // are the same objects as in ImageList, but after OnNavigatedTo
                                // deserializes the JSON they are separate objects, so both lists
                                // are written.
                                index = LCDEffectUtility.CurrentLCDEffectModeItem.SlideShowList.FindIndex(x => x.LCDEffectItemSettingId == croppingMenuItem.LCDEffectItemSettingId);
                                LCDEffectUtility.CurrentLCDEffectModeItem.SlideShowList[index].Width = (double)croppingMenuItem.Configured_Width;
                                LCDEffectUtility.CurrentLCDEffectModeItem.SlideShowList[index].Height = (double)croppingMenuItem.Configured_Height;
                                LCDEffectUtility.CurrentLCDEffectModeItem.SlideShowList[index].X = (double)croppingMenuItem.Configured_X;
                                LCDEffectUtility.CurrentLCDEffectModeItem.SlideShowList[index].Y = (double)croppingMenuItem.Configured_Y;
                                LCDEffectUtility.CurrentLCDEffectModeItem.SlideShowList[index].Angle = (double)croppingMenuItem.Configured_Angle;
                                break;
                            }
                        case nameof(LCDEffectMode.GIF):
                            {
                                index = LCDEffectUtility.CurrentLCDEffectModeItem.GIFList.FindIndex(x => x.LCDEffectItemSettingId == croppingMenuItem.LCDEffectItemSettingId);
                                LCDEffectUtility.CurrentLCDEffectModeItem.GIFList[index].Width = (double)croppingMenuItem.Configured_Width;
                                LCDEffectUtility.CurrentLCDEffectModeItem.GIFList[index].Height = (double)croppingMenuItem.Configured_Height;
                                LCDEffectUtility.CurrentLCDEffectModeItem.GIFList[index].X = (double)croppingMenuItem.Configured_X;
                                LCDEffectUtility.CurrentLCDEffectModeItem.GIFList[index].Y = (double)croppingMenuItem.Configured_Y;
                                LCDEffectUtility.CurrentLCDEffectModeItem.GIFList[index].Angle = (double)croppingMenuItem.Configured_Angle;
                                break;
                            }
                        case nameof(LCDEffectMode.Video):
                            {
                                index = LCDEffectUtility.CurrentLCDEffectModeItem.VideoList.FindIndex(x => x.LCDEffectItemSettingId == croppingMenuItem.LCDEffectItemSettingId);
                                LCDEffectUtility.CurrentLCDEffectModeItem.VideoList[index].Width = (double)croppingMenuItem.Configured_Width;
                                LCDEffectUtility.CurrentLCDEffectModeItem.VideoList[index].Height = (double)croppingMenuItem.Configured_Height;
                                LCDEffectUtility.CurrentLCDEffectModeItem.VideoList[index].X = (double)croppingMenuItem.Configured_X;
                                LCDEffectUtility.CurrentLCDEffectModeItem.VideoList[index].Y = (double)croppingMenuItem.Configured_Y;
                                LCDEffectUtility.CurrentLCDEffectModeItem.VideoList[index].Angle = (double)croppingMenuItem.Configured_Angle;
                                break;
                            }
                        default:
                            break;
                    }
                    // Rebuilding from the lists gives the strip fresh items carrying the new
                    // geometry, including a new object for the one just placed at index.
                    LCDEffectsSlideShowCollection = GetLCDEffectsSlideShowCollection();
                    UpdateApplyButtonEnabled();
                    DisposeTimer();
                    UpdatePreviewItem();
                    if (LCDEffectModeComboBox.MenuSelectedItem.MenuData == LCDEffectMode.Image.ToString() &&
                        LCDEffectsSlideShowCollection.Count > 0)
                    {
                        CreateSlideShowTimer(Convert.ToInt32(DurationSec) * 1000);
                    }
                }
            });
        }

        /// <summary>
        /// Handles a mode switch and returns at once while the combo's MenuVisibility is false.
        /// Otherwise it rebuilds the source buttons, strip and checked monitor modes from the
        /// combo's selection, then stores the mode name on CurrentLCDEffectModeItem. The builders
        /// read the combo directly, so they need not wait for that store. The preview cycle started
        /// fits the mode: a slide show for Image with slides, the system monitor for System with
        /// checked modes, a one-second clock for Clock, and none for GIF or Video.
        /// </summary>
        public void LCDEffectModeComboBoxChange(ComboBoxMenuItem obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel LCDEffectModeComboBoxChange");
                if (obj.MenuVisibility == false)
                    return;
                LCDEffectsButtonCollection = GetLCDEffectsButton();
                LCDEffectsSlideShowCollection = GetLCDEffectsSlideShowCollection();
                LCDSystemModeCheckedCollection = GetLCDSystemModeCollection();

                switch (obj.MenuSelectedItem.MenuData)
                {
                    case nameof(LCDEffectMode.Image):
                        {
                            LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectMode = nameof(LCDEffectMode.Image);
                            break;
                        }
                    case nameof(LCDEffectMode.GIF):
                        {
                            LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectMode = nameof(LCDEffectMode.GIF);
                            break;
                        }
                    case nameof(LCDEffectMode.Video):
                        {
                            LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectMode = nameof(LCDEffectMode.Video);
                            break;
                        }
                    case nameof(LCDEffectMode.System):
                        {
                            LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectMode = nameof(LCDEffectMode.System);
                            break;
                        }
                    case nameof(LCDEffectMode.Clock):
                        {
                            LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectMode = nameof(LCDEffectMode.Clock);
                            break;
                        }
                }
                UpdateApplyButtonEnabled();
                DisposeTimer();
                UpdatePreviewItem();
                if (LCDEffectModeComboBox.MenuSelectedItem.MenuData == LCDEffectMode.Image.ToString() &&
                   LCDEffectsSlideShowCollection.Count > 0)
                {
                    CreateSlideShowTimer(Convert.ToInt32(DurationSec) * 1000);
                }
                else if (LCDEffectModeComboBox.MenuSelectedItem.MenuData == LCDEffectMode.System.ToString() &&
                   LCDSystemModeCheckedCollection.Count > 0)
                {
                    CreateSystemMonitorTimer(Convert.ToInt32(SystemMonitorDurationSec) * 1000);
                }
                else if (LCDEffectModeComboBox.MenuSelectedItem.MenuData == LCDEffectMode.Clock.ToString())
                {
                    CreateClockTimer(1000);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel LCDEffectModeComboBoxChange ex: " + ex.ToString());
            }
        }


        /// <summary>
        /// Unchecks every source button and every ImageList setting, touching only the Image list
        /// whatever the current mode. It returns early while MenuVisibility is false.
        /// </summary>
        public void LCDDisplayModeComboBoxChange(ComboBoxMenuItem obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel LCDDisplayModeComboBoxChange");
                if (obj.MenuVisibility == false)
                    return;
                foreach (var MenuItem in LCDEffectsButtonCollection)
                {
                    MenuItem.MenuChecked = false;
                }
                foreach (var configuredItem in LCDEffectUtility.CurrentLCDEffectModeItem.ImageList)
                {
                    configuredItem.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel LCDDisplayModeComboBoxChange ex: " + ex.ToString());
            }
        }

        public void LCDDurationComboBoxChange(ComboBoxMenuItem obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel LCDDurationComboBoxChange");
                if (obj.MenuVisibility == false)
                    return;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel LCDDurationComboBoxChange ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Commits the slide duration text. The parameter must be the TextBox itself, whose Text is
        /// pushed through the clamping setter.
        /// </summary>
        private void TextboxEnterKey(object obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel TextboxEnterKey");
                var clickedItem = obj as TextBox;
                if (clickedItem == null) { return; }
                // Setting the backing field to a value the setter never produces forces
                // SetProperty to see a change and raise PropertyChanged, so the box is told to
                // show the clamped text. Example: with "30" stored and "99" typed, the value
                // clamps to "30" again. Without this reset SetProperty would see no change and
                // raise nothing, and the box would keep "99".
                _durationSec = "-1";
                DurationSec = clickedItem.Text;
                Keyboard.ClearFocus();
                // The item is updated and the slide show timer restarted only when the clamped
                // value differs from the saved one; "5" then gives a 5000 ms interval. Enter and
                // lost focus both land here, so a second run with the same value does nothing
                // further.
                if (LCDEffectUtility.CurrentLCDEffectModeItem.SlideShowDuration != DurationSec)
                {
                    LCDEffectUtility.CurrentLCDEffectModeItem.SlideShowDuration = DurationSec;
                    if (LCDEffectModeComboBox.MenuSelectedItem.MenuData == LCDEffectMode.Image.ToString() &&
                       LCDEffectsSlideShowCollection.Count > 0)
                    {
                        CreateSlideShowTimer(Convert.ToInt32(DurationSec) * 1000);
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel TextboxEnterKey ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Same flow as TextboxEnterKey for the system monitor interval. The value is stored in
        /// SystemMonitorDuration, and the monitor timer restarts only in System mode with at least
        /// one checked mode.
        /// </summary>
        private void SystemMonitorTextboxEnterKey(object obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel SystemMonitorTextboxEnterKey");
                var clickedItem = obj as TextBox;
                if (clickedItem == null) { return; }
                _systemMonitorDurationSec = "-1";
                SystemMonitorDurationSec = clickedItem.Text;
                Keyboard.ClearFocus();
                if (LCDEffectUtility.CurrentLCDEffectModeItem.SystemMonitorDuration != SystemMonitorDurationSec)
                {
                    LCDEffectUtility.CurrentLCDEffectModeItem.SystemMonitorDuration = SystemMonitorDurationSec;
                    if (LCDEffectModeComboBox.MenuSelectedItem.MenuData == LCDEffectMode.System.ToString() &&
                           LCDSystemModeCheckedCollection.Count > 0)
                    {
                        CreateSystemMonitorTimer(Convert.ToInt32(SystemMonitorDurationSec) * 1000);
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel SystemMonitorTextboxEnterKey ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Adds or removes one monitor mode from the checked set when its CheckBox toggles, then
        /// refreshes the apply state and preview. The timer restarts whenever at least one mode
        /// remains checked.
        /// </summary>
        private void SystemModeChecked(object obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel SystemModeChecked");
                var clickedItem = obj as CheckBox;
                if (clickedItem == null) { return; }
                var selectedItem = clickedItem.DataContext as MenuItem;
                if (selectedItem == null) { return; }
                if (clickedItem.IsChecked.Value)
                {
                    LCDSystemModeCheckedCollection.Add(selectedItem);
                    // Re-sorted by the position index stored in MenuDescription, so the order
                    // follows the menu rather than the order of clicks: checking Storage and then
                    // CPU yields CPU, Storage. The saved SystemMonitorMode list is rebuilt in this
                    // order.
                    LCDSystemModeCheckedCollection = new ObservableCollection<IMenuItem>(LCDSystemModeCheckedCollection.OrderBy(x => Convert.ToInt32(x.MenuDescription)));
                    var MenuModeList = new List<string>();
                    foreach (var item in LCDSystemModeCheckedCollection)
                    {
                        MenuModeList.Add(item.MenuData);
                    }
                    LCDEffectUtility.CurrentLCDEffectModeItem.SystemMonitorMode = MenuModeList;
                }
                else
                {
                    // Removal edits the existing collection and removes the first matching string
                    // from the saved list, so the remaining order is kept.
                    LCDSystemModeCheckedCollection.Remove(selectedItem);
                    LCDEffectUtility.CurrentLCDEffectModeItem.SystemMonitorMode.Remove(selectedItem.MenuData);
                }
                UpdateApplyButtonEnabled();
                DisposeTimer();
                UpdatePreviewItem();
                if (LCDSystemModeCheckedCollection.Count > 0)
                {
                    CreateSystemMonitorTimer(Convert.ToInt32(SystemMonitorDurationSec) * 1000);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel SystemModeChecked ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Stores the chosen theme name. With modes checked, one tick runs at once so the new theme
        /// shows immediately; that tick also advances to the next checked mode. The timer then
        /// restarts, so the next change comes a full interval later.
        /// </summary>
        private void SystemThemeButtonChecked(object obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel SystemThemeButtonChecked");
                var clickedItem = obj as RadioButton;
                if (clickedItem == null) { return; }
                var selectedItem = clickedItem.DataContext as MenuItem;
                if (selectedItem == null) { return; }
                LCDEffectUtility.CurrentLCDEffectModeItem.SystemMonitorTheme = selectedItem.MenuData;
                if (LCDSystemModeCheckedCollection.Count > 0)
                {
                    OnSystemMonitorTimedEvent();
                    CreateSystemMonitorTimer(Convert.ToInt32(SystemMonitorDurationSec) * 1000);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel SystemThemeButtonChecked ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Stores the clock theme, redraws the clock at once and restarts the one-second clock
        /// timer.
        /// </summary>
        private void ClockThemeButtonChecked(object obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel ClockThemeButtonChecked");
                var clickedItem = obj as RadioButton;
                if (clickedItem == null) { return; }
                var selectedItem = clickedItem.DataContext as MenuItem;
                if (selectedItem == null) { return; }
                LCDEffectUtility.CurrentLCDEffectModeItem.ClockTheme = selectedItem.MenuData;
                OnClockTimedEvent();
                CreateClockTimer(1000);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel ClockThemeButtonChecked ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Rebuilds PreviewMenuItem for the current mode. Image shows the first slide, and GIF and
        /// Video show the checked source. For System and Clock, a 480 by 480 setting is made whose
        /// SourcePath holds a name, not a file: the first checked mode's MenuData, such as "CPU",
        /// or the clock theme. The matching System or clock image is fetched at the same time. If
        /// nothing applies, the preview stays empty.
        /// </summary>
        private void UpdatePreviewItem()
        {
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel UpdatePreviewItem");
                PreviewMenuItem = new LCDConfiguredItem();
                LCDEffectItemSetting lcdEffectItemSetting = null;
                switch (LCDEffectModeComboBox.MenuSelectedItem.MenuData)
                {
                    case nameof(LCDEffectMode.Image):
                        {
                            lcdEffectItemSetting = LCDEffectUtility.CurrentLCDEffectModeItem.SlideShowList.FirstOrDefault();
                            break;
                        }
                    case nameof(LCDEffectMode.GIF):
                        {
                            lcdEffectItemSetting = LCDEffectUtility.CurrentLCDEffectModeItem.GIFList.FirstOrDefault(x => x.IsChecked);
                            break;
                        }
                    case nameof(LCDEffectMode.Video):
                        {
                            lcdEffectItemSetting = LCDEffectUtility.CurrentLCDEffectModeItem.VideoList.FirstOrDefault(x => x.IsChecked);
                            break;
                        }
                    case nameof(LCDEffectMode.System):
                        {
                            // OnSystemMonitorTimedEvent compares PreviewMenuItem.SourcePath with
                            // MenuData to find the shown mode, and with no match it starts from
                            // the first checked mode.
                            var firstItem = LCDSystemModeCheckedCollection.FirstOrDefault();
                            if (firstItem != null)
                            {
                                lcdEffectItemSetting = new LCDEffectItemSetting();
                                lcdEffectItemSetting.SourcePath = firstItem.MenuData;
                                lcdEffectItemSetting.X = 0;
                                lcdEffectItemSetting.Y = 0;
                                lcdEffectItemSetting.Width = 480;
                                lcdEffectItemSetting.Height = 480;
                                lcdEffectItemSetting.Angle = 0;
                                SystemMonitorSource = LCDEffectUtility.GetSystemMonitorThemeSource(LCDEffectUtility.CurrentLCDEffectModeItem.SystemMonitorTheme, lcdEffectItemSetting.SourcePath);
                            }
                            break;
                        }
                    case nameof(LCDEffectMode.Clock):
                        {
                            lcdEffectItemSetting = new LCDEffectItemSetting();
                            lcdEffectItemSetting.SourcePath = LCDEffectUtility.CurrentLCDEffectModeItem.ClockTheme;
                            lcdEffectItemSetting.X = 0;
                            lcdEffectItemSetting.Y = 0;
                            lcdEffectItemSetting.Width = 480;
                            lcdEffectItemSetting.Height = 480;
                            lcdEffectItemSetting.Angle = 0;
                            ClockSource = LCDEffectUtility.GetClockThemeSource(LCDEffectUtility.CurrentLCDEffectModeItem.ClockTheme);
                            break;
                        }
                    default:
                        break;
                }
                if (lcdEffectItemSetting != null)
                {
                    PreviewMenuItem = new LCDConfiguredItem(lcdEffectItemSetting, 0.375)
                    {
                        LCDEffectItemSettingId = lcdEffectItemSetting.LCDEffectItemSettingId,
                        LCDEffectMode = LCDEffectModeComboBox.MenuSelectedItem.MenuData
                    };
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel UpdatePreviewItem ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Image, GIF and Video need at least one strip entry, System needs at least one checked
        /// mode, and Clock is always ready. Any other mode name leaves the current value unchanged.
        /// </summary>
        private void UpdateApplyButtonEnabled()
        {
            switch (LCDEffectModeComboBox.MenuSelectedItem.MenuData)
            {
                case nameof(LCDEffectMode.Image):
                case nameof(LCDEffectMode.GIF):
                case nameof(LCDEffectMode.Video):
                    {
                        if (LCDEffectsSlideShowCollection.Count() == 0)
                        {
                            ApplyButtonEnabled = false;
                            break;
                        }
                        ApplyButtonEnabled = true;
                        break;
                    }
                case nameof(LCDEffectMode.System):
                    {
                        if (LCDSystemModeCheckedCollection.Count() == 0)
                        {
                            ApplyButtonEnabled = false;
                            break;
                        }
                        ApplyButtonEnabled = true;
                        break;
                    }
                case nameof(LCDEffectMode.Clock):
                    {
                        ApplyButtonEnabled = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Setting Enabled off and then on restarts the current interval from zero.
        /// </summary>
        private void StartTimer()
        {
            PreviewTimer.Enabled = false;
            PreviewTimer.Enabled = true;
        }

        /// <summary>
        /// Stops and disposes the current timer but keeps the reference; each Create*Timer replaces
        /// it with a new instance.
        /// </summary>
        private void DisposeTimer()
        {
            PreviewTimer.Enabled = false;
            PreviewTimer.Dispose();
        }

        /// <summary>
        /// Starts the slide show cycle: every interval milliseconds, OnSlideShowTimedEvent advances
        /// the preview to the next slide. AutoReset keeps it repeating until the timer is disposed.
        /// </summary>
        private void CreateSlideShowTimer(int interval)
        {
            if (PreviewTimer != null)
            {
                DisposeTimer();
            }
            PreviewTimer = new System.Timers.Timer(interval);
            PreviewTimer.Elapsed += (sender, e) => OnSlideShowTimedEvent();
            PreviewTimer.AutoReset = true;
            PreviewTimer.Enabled = true;
        }

        /// <summary>
        /// Finds the shown slide by SourcePath and moves to the next, wrapping to the first. No
        /// match gives -1 + 1 = 0, the first slide. With three slides, index 2 becomes 3, which
        /// exceeds 2, so it wraps to 0. The lookup runs on the timer thread, and the property
        /// writes run on the UI thread through Dispatcher.Invoke.
        /// </summary>
        private void OnSlideShowTimedEvent()
        {
            if (LCDEffectsSlideShowCollection.Count > 0)
            {
                int currentIndex = LCDEffectsSlideShowCollection.ToList().FindIndex(x => x.SourcePath == PreviewMenuItem.SourcePath);
                currentIndex += 1;
                if (currentIndex > (LCDEffectsSlideShowCollection.Count - 1))
                {
                    currentIndex = 0;
                }
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PreviewMenuItem.SourcePath = LCDEffectsSlideShowCollection[currentIndex].SourcePath;
                    PreviewMenuItem.Configured_X = LCDEffectsSlideShowCollection[currentIndex].Configured_X;
                    PreviewMenuItem.Configured_Y = LCDEffectsSlideShowCollection[currentIndex].Configured_Y;
                    PreviewMenuItem.Configured_Width = LCDEffectsSlideShowCollection[currentIndex].Configured_Width;
                    PreviewMenuItem.Configured_Height = LCDEffectsSlideShowCollection[currentIndex].Configured_Height;
                    PreviewMenuItem.Configured_Angle = LCDEffectsSlideShowCollection[currentIndex].Configured_Angle;
                });
            }
        }

        /// <summary>
        /// Same setup as CreateSlideShowTimer, but each tick cycles through the checked monitor
        /// modes.
        /// </summary>
        private void CreateSystemMonitorTimer(int interval)
        {
            if (PreviewTimer != null)
            {
                DisposeTimer();
            }
            PreviewTimer = new System.Timers.Timer(interval);
            PreviewTimer.Elapsed += (sender, e) => OnSystemMonitorTimedEvent();
            PreviewTimer.AutoReset = true;
            PreviewTimer.Enabled = true;
        }

        /// <summary>
        /// Cycles the checked modes the same way as the slide show, matching by MenuData. It then
        /// sets a fixed 180 by 180 box at the origin and fetches the image for the current theme
        /// and mode. Callers create the timer or call this only when at least one mode is checked.
        /// </summary>
        private void OnSystemMonitorTimedEvent()
        {
            int currentIndex = LCDSystemModeCheckedCollection.ToList().FindIndex(x => x.MenuData == PreviewMenuItem.SourcePath);
            currentIndex += 1;
            if (currentIndex > (LCDSystemModeCheckedCollection.Count - 1))
            {
                currentIndex = 0;
            }
            Application.Current.Dispatcher.Invoke(() =>
            {
                PreviewMenuItem.SourcePath = LCDSystemModeCheckedCollection[currentIndex].MenuData;
                PreviewMenuItem.Configured_X = 0;
                PreviewMenuItem.Configured_Y = 0;
                PreviewMenuItem.Configured_Width = 180;
                PreviewMenuItem.Configured_Height = 180;
                PreviewMenuItem.Configured_Angle = 0;
                SystemMonitorSource = LCDEffectUtility.GetSystemMonitorThemeSource(LCDEffectUtility.CurrentLCDEffectModeItem.SystemMonitorTheme, LCDSystemModeCheckedCollection[currentIndex].MenuData);
            });
        }

        /// <summary>
        /// Clock preview timer; every caller passes 1000, which gives a one-second refresh.
        /// </summary>
        private void CreateClockTimer(int interval)
        {
            if (PreviewTimer != null)
            {
                DisposeTimer();
            }
            PreviewTimer = new System.Timers.Timer(interval);
            PreviewTimer.Elapsed += (sender, e) => OnClockTimedEvent();
            PreviewTimer.AutoReset = true;
            PreviewTimer.Enabled = true;
        }

        /// <summary>
        /// On the UI thread, sets the fixed 180 by 180 box and reloads ClockSource for the current
        /// theme. Both the timer and a theme change call it.
        /// </summary>
        private void OnClockTimedEvent()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                PreviewMenuItem.Configured_X = 0;
                PreviewMenuItem.Configured_Y = 0;
                PreviewMenuItem.Configured_Width = 180;
                PreviewMenuItem.Configured_Height = 180;
                PreviewMenuItem.Configured_Angle = 0;
                ClockSource = LCDEffectUtility.GetClockThemeSource(LCDEffectUtility.CurrentLCDEffectModeItem.ClockTheme);
            });
        }

        /// <summary>
        /// Builds the upload-failed warning: a title, a red alert icon, one OK button and two
        /// content lines. The second line uses the bold style and joins three resource strings with
        /// CR LF breaks. Both buttons close the dialog through the commands defined above.
        /// </summary>
        private ConfirmDialogControlViewModel InitConfirmDialogVM()
        {
            var confirmDialogVM = new ConfirmDialogControlViewModel()
            {
                TitleText = Resources.Text_Uploadfailed,
                IconImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_alert_red.png",
                LeftButtonText = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_OK,
                LeftButtonClickCommand = ConfirmDialogButtonClickCommand,
                CloseButtonClickCommand = CloseWarningButtonClickCommand,
                Layout1Button = true
            };
            var confirmDialogContentCollection = new ObservableCollection<MenuItem>();
            var contentItem = new MenuItem()
            {
                MenuData = Resources.Text_UploadfailedContent1,
                MenuStyle = Application.Current.Resources["ConfirmDialogContentTextBlockStyle"] as Style
            };
            confirmDialogContentCollection.Add(contentItem);
            contentItem = new MenuItem()
            {
                MenuData = Resources.Text_UploadfailedContent2 + "\r\n" + Resources.Text_UploadfailedContent3 + "\r\n" + Resources.Text_UploadfailedContent4,
                MenuStyle = Application.Current.Resources["ConfirmDialogContentBoldTextBlockStyle"] as Style
            };
            confirmDialogContentCollection.Add(contentItem);
            confirmDialogVM.ConfirmDialogContentCollection = confirmDialogContentCollection;
            return confirmDialogVM;
        }

        private void ConfirmDialogButtonClick(object obj)
        {
            OMENEventSource.Log.Info($"LCDCustomControlViewModel ConfirmDialogButtonClick");
            ConfirmDialogVM.IsShowConfirmDialog = false;
        }

        private void CloseWarningButtonClick(object obj)
        {
            ConfirmDialogVM.IsShowConfirmDialog = false;
        }

        /// <summary>
        /// Renders each decoded GIF frame through the off-screen canvas and writes the results as a
        /// 480 by 480 MP4 in the current folder. The canvas must have a ContentControl holding an
        /// Image as its first child, as ApplyButtonClicked builds it. The file path becomes the
        /// only entry of LCDCurrentSourcePath, and the computed fps is stored, both before writing.
        /// </summary>
        private async Task RenderAndSaveGIFFramesAsync(UIElement canvas, List<BitmapImage> gifBitmapImages, List<int> gifDelays)
        {
            try
            {
                OMENEventSource.Log.Info($"LCDCustomControlViewModel RenderAndSaveGIFFramesAsync");
                var currentContentControl = ((Canvas)canvas).Children[0] as ContentControl;
                var currentImage = currentContentControl.Content as Image;
                var gifBitmaps = new List<Bitmap>();
                foreach (var item in gifBitmapImages)
                {
                    currentImage.Source = item;
                    // Task.Run moves the blocking Invoke to a pool thread, leaving the UI thread
                    // free to run the queued render. Background priority places that render after
                    // pending higher-priority dispatcher work.
                    var rtb = await Task.Run(() =>
                    {
                        return Application.Current.Dispatcher.Invoke(() =>
                        {
                            return RenderElementAsync(canvas);
                        }, System.Windows.Threading.DispatcherPriority.Background);
                    });
                    // The PNG round trip in GetBitmapFrame yields a decoded frame, which
                    // BitmapFrameToBitmap copies into the GDI bitmap type that VideoFileWriter
                    // takes.
                    var frame = GetBitmapFrame(rtb);
                    gifBitmaps.Add(BitmapFrameToBitmap(frame));
                }
                // GIF frame delays are taken as hundredths of a second, so the average delay
                // becomes a frame rate. For example, an average delay of 5 gives 1000 / (5 * 10) =
                // 20 fps, and an average of 4 gives 25 fps. An average of 0 gives an infinite
                // quotient, Convert.ToInt32 throws, and the catch below logs it and passes it on
                // without writing a file.
                var fps = Convert.ToInt32(1000 / (gifDelays.Average() * 10));
                // The MP4 gets a fresh GUID name in the same current folder used for Image frames.
                var destPath = Path.Combine(LCDDisplayUtility.GetCurrentFolder(LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectItemId,
                LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectMode), Guid.NewGuid().ToString() + ".mp4");

                LCDEffectUtility.CurrentLCDEffectModeItem.LCDCurrentSourcePath = new List<string>() { destPath };
                LCDEffectUtility.CurrentLCDEffectModeItem.LCDCurrentFPS = fps;

                using (var videoFileWriter = new VideoFileWriter())
                {
                    // Frames are written at the size and rate given here, one per GIF frame in
                    // order, using the writer's default codec.
                    videoFileWriter.Open(destPath, 480, 480, fps, VideoCodec.Default);
                    foreach (var item in gifBitmaps)
                    {
                        videoFileWriter.WriteVideoFrame(item);
                    }
                    videoFileWriter.Close();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel RenderAndSaveGIFFramesAsync ex: " + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Re-renders a video through the same canvas setup used for GIFs, at no more than 25 fps.
        /// Frames are decimated by an integer step, the source rate divided by 25 and rounded up,
        /// and are written at the source rate divided by that step. For example, 60 fps gives a
        /// step of 3 and writes every third frame at 20 fps. 30 fps gives a step of 2 and writes
        /// every second frame at 15 fps. A source at 25 fps or below keeps its own rate, truncated to an integer, so
        /// 29.97 becomes 29.
        /// </summary>
        private async Task RenderAndSaveVideoFramesAsync(UIElement canvas, double fps, string sourcePath)
        {
            try
            {
                OMENEventSource.Log.Info($"LCDCustomControlViewModel RenderAndSaveVideoFramesAsync");
                // The canvas must be the one built in ApplyButtonClicked: its first child is a
                // ContentControl holding an Image, into which each decoded frame is swapped.
                var currentContentControl = ((Canvas)canvas).Children[0] as ContentControl;
                var currentImage = currentContentControl.Content as Image;
                // The cast truncates the source rate before any decimation, so 59.94 is treated as
                // 59: the step is (59 + 24) / 25 = 3, and the writer rate is 59 / 3 = 19.
                var originalFps = (int)fps;
                var writerFps = originalFps;
                var frameInterval = 1;
                if (originalFps > 25)
                {
                    // (originalFps + 24) / 25 is integer ceiling division by 25: rates 26 to 50
                    // give a step of 2, and 51 to 75 give 3.
                    frameInterval = (originalFps + 24) / 25;
                    writerFps = originalFps / frameInterval;
                }

                using (var videoFileWriter = new VideoFileWriter())
                {
                    var destFolder = LCDDisplayUtility.GetCurrentFolder(LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectItemId,
                LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectMode);
                    var id = Guid.NewGuid().ToString();
                    var destPath = Path.Combine(destFolder, id + ".mp4");

                    // The path and writer rate are stored on the current item before any frame is
                    // written.
                    LCDEffectUtility.CurrentLCDEffectModeItem.LCDCurrentSourcePath = new List<string>() { destPath };
                    LCDEffectUtility.CurrentLCDEffectModeItem.LCDCurrentFPS = writerFps;

                    videoFileWriter.Open(destPath, 480, 480, writerFps, VideoCodec.Default);

                    using (var videoFileReader = new VideoFileReader())
                    {
                        videoFileReader.Open(sourcePath);
                        for (int frameIndex = 0; frameIndex < videoFileReader.FrameCount; frameIndex++)
                        {
                            // Only frames at multiples of the step are read and rendered, so a
                            // step of 3 renders frames 0, 3, 6 and so on.
                            if (frameIndex % frameInterval == 0)
                            {
                                var frame = videoFileReader.ReadVideoFrame(frameIndex);
                                currentImage.Source = BitmapToBitmapImage(frame);
                                var rtb = await Task.Run(() =>
                                {
                                    return Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        return RenderElementAsync(canvas);
                                    }, System.Windows.Threading.DispatcherPriority.Background);
                                });
                                var currentFrame = GetBitmapFrame(rtb);
                                videoFileWriter.WriteVideoFrame(BitmapFrameToBitmap(currentFrame));
                                // The decoded frame has already been copied into a frozen
                                // BitmapImage through a PNG stream, so it can be freed here.
                                frame.Dispose();
                            }
                        }
                        videoFileReader.Close();
                    }
                    videoFileWriter.Close();
                }
            }
            catch (Exception ex)
            {
                // Unlike the GIF path, this catch does not rethrow, so ApplyButtonClicked goes on
                // to save and send after a failed render.
                OMENEventSource.Log.Error("LCDCustomControlViewModel RenderAndSaveVideoFramesAsync ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Draws the element, using its current layout, into a new 480 by 480 bitmap at 96 DPI, one
        /// pixel per unit.
        /// </summary>
        private RenderTargetBitmap RenderElementAsync(UIElement canvas)
        {
            var rtb = new RenderTargetBitmap(480, 480, 96, 96, PixelFormats.Default);
            rtb.Render(canvas);
            return rtb;
        }

        /// <summary>
        /// Converts a WPF frame to a System.Drawing bitmap of the same pixel size. CopyPixels
        /// writes the source rows as they are, with no format conversion, into a 32-bit
        /// premultiplied ARGB buffer of Height * Stride bytes. At 480 pixels wide the stride is
        /// 1920, so the buffer is 480 * 1920 = 921600 bytes. Int32Rect.Empty selects the whole
        /// source.
        /// </summary>
        private System.Drawing.Bitmap BitmapFrameToBitmap(BitmapFrame bitmapFrame)
        {
            var source = (BitmapSource)bitmapFrame;
            // Create a Bitmap with the same size and pixel format
            var bitmap = new System.Drawing.Bitmap(source.PixelWidth, source.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

            // Lock the bits of the Bitmap to directly set pixel values
            var bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size), ImageLockMode.WriteOnly, bitmap.PixelFormat);

            // Copy the pixels from the BitmapSource to the Bitmap's bits
            source.CopyPixels(Int32Rect.Empty, bitmapData.Scan0, bitmapData.Height * bitmapData.Stride, bitmapData.Stride);
            bitmap.UnlockBits(bitmapData);
            return bitmap;
        }

        /// <summary>
        /// Encodes the rendered bitmap to PNG in memory and decodes it back with OnLoad, so every
        /// pixel is read before the stream is disposed. The returned frame no longer depends on the
        /// RenderTargetBitmap.
        /// </summary>
        private BitmapFrame GetBitmapFrame(RenderTargetBitmap renderTargetBitmap)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
            using (var memoryStream = new MemoryStream())
            {
                encoder.Save(memoryStream);
                memoryStream.Seek(0, SeekOrigin.Begin);
                return BitmapFrame.Create(memoryStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        /// <summary>
        /// Turns a GDI bitmap into a frozen WPF image by saving it as PNG to memory and decoding it
        /// with OnLoad. OnLoad lets the stream be disposed on return, and Freeze lets the image be
        /// used from other threads.
        /// </summary>
        private BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                bitmap.Save(memoryStream, ImageFormat.Png);
                memoryStream.Position = 0;

                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memoryStream;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }

        /// <summary>
        /// Writes a frame as a quality-100 JPEG, replacing any existing file at the path.
        /// </summary>
        private void SaveBitmap(BitmapFrame bitmapFrame, string filePath)
        {
            using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
            {
                var jpgEncoder = new JpegBitmapEncoder
                {
                    QualityLevel = 100,
                    Frames = { bitmapFrame }
                };
                jpgEncoder.Save(fileStream);
            }
        }

        public event EventHandler IsActiveChanged;
        private bool _isActive;
        /// <summary>
        /// Raises IsActiveChanged only when the value actually changes, so setting the same state
        /// again does nothing.
        /// </summary>
        public bool IsActive
        {
            get{ return _isActive; }
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Never asks to keep the window open.
        /// </summary>
        public bool IsBlockWindowClose(Core.Common.Structs.OmenWindowCloseArgs args)
        {
            return false;
        }

        public void WindowStateChange(WindowState state)
        {
        }

        #region INavigationAware
        /// <summary>
        /// Two entry paths depend on the shared IsEditing flag. While an edit is already under way,
        /// only the preview is refreshed and the fitting timer restarted, and all collections are
        /// kept. Otherwise editing starts: if the effect's lcdsettings.json exists, it replaces
        /// CurrentLCDEffectModeItem and supplies the mode and both durations; if not, the existing
        /// current item is kept. Every collection is then rebuilt from that item and the preview
        /// cycle started.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            try
            {
                OMENEventSource.Log.Info("LCDCustomControlViewModel OnNavigatedTo");
                if (LCDEffectUtility.IsEditing)
                {
                    DisposeTimer();
                    UpdatePreviewItem();
                    if (LCDEffectModeComboBox.MenuSelectedItem.MenuData == LCDEffectMode.Image.ToString() &&
                       LCDEffectsSlideShowCollection.Count > 0)
                    {
                        CreateSlideShowTimer(Convert.ToInt32(DurationSec) * 1000);
                    }
                    else if (LCDEffectModeComboBox.MenuSelectedItem.MenuData == LCDEffectMode.System.ToString() &&
                       LCDSystemModeCheckedCollection.Count > 0)
                    {
                        CreateSystemMonitorTimer(Convert.ToInt32(SystemMonitorDurationSec) * 1000);
                    }
                    else if (LCDEffectModeComboBox.MenuSelectedItem.MenuData == LCDEffectMode.Clock.ToString())
                    {
                        CreateClockTimer(1000);
                    }
                }
                else
                {
                    LCDEffectUtility.IsEditing = true;
                    // A non-null parameter set must contain "GUID", the effect id whose setting
                    // folder holds lcdsettings.json. Without parameters, nothing is loaded or
                    // rebuilt beyond setting the flag.
                    if (navigationContext.Parameters != null)
                    {
                        var settingPath = Path.Combine(LCDDisplayUtility.GetSettingFolder(navigationContext.Parameters["GUID"].ToString()), "lcdsettings.json");
                        if (File.Exists(settingPath))
                        {
                            // With TypeNameHandling.None, type names in the JSON do not choose the
                            // object types, and the file is read as a plain LCDEffectItem.
                            LCDEffectUtility.CurrentLCDEffectModeItem = (LCDEffectItem)JsonConvert.DeserializeObject(File.ReadAllText(settingPath), typeof(LCDEffectItem),
                                new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });
                            // The mode name is parsed into LCDEffectMode, and its numeric value is
                            // used as the combo index. A name that is not an enum member throws,
                            // and the exception is logged, leaving the rest of this path undone.
                            LCDEffectModeComboBox.MenuSelectedIndex = (int)(LCDEffectMode)Enum.Parse(typeof(LCDEffectMode), LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectMode);
                            // Both durations pass through the clamping setters, so a saved "0"
                            // loads as "1" and a saved "45" as "30".
                            DurationSec = LCDEffectUtility.CurrentLCDEffectModeItem.SlideShowDuration;
                            SystemMonitorDurationSec = LCDEffectUtility.CurrentLCDEffectModeItem.SystemMonitorDuration;
                        }
                        else
                        {
                            LCDEffectModeComboBox.MenuSelectedIndex = (int)(LCDEffectMode)Enum.Parse(typeof(LCDEffectMode), LCDEffectUtility.CurrentLCDEffectModeItem.LCDEffectMode);
                        }
                        // These builders read LCDEffectModeComboBox.MenuSelectedItem, so they run
                        // after the index is set. Themes come first, then sources, strip and
                        // monitor modes, and UpdateApplyButtonEnabled relies on the last two.
                        LCDSystemThemeButtonCollection = GetLCDSystemThemeCollection();
                        LCDClockThemeButtonCollection = GetLCDClockThemeCollection();
                        LCDEffectsButtonCollection = GetLCDEffectsButton();
                        LCDEffectsSlideShowCollection = GetLCDEffectsSlideShowCollection();
                        LCDSystemModeCheckedCollection = GetLCDSystemModeCollection();
                        UpdateApplyButtonEnabled();
                        DisposeTimer();
                        UpdatePreviewItem();
                        if (LCDEffectModeComboBox.MenuSelectedItem.MenuData == LCDEffectMode.Image.ToString() &&
                           LCDEffectsSlideShowCollection.Count > 0)
                        {
                            CreateSlideShowTimer(Convert.ToInt32(DurationSec) * 1000);
                        }
                        else if (LCDEffectModeComboBox.MenuSelectedItem.MenuData == LCDEffectMode.System.ToString() &&
                           LCDSystemModeCheckedCollection.Count > 0)
                        {
                            CreateSystemMonitorTimer(Convert.ToInt32(SystemMonitorDurationSec) * 1000);
                        }
                        else if (LCDEffectModeComboBox.MenuSelectedItem.MenuData == LCDEffectMode.Clock.ToString())
                        {
                            CreateClockTimer(1000);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDCustomControlViewModel OnNavigatedTo ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance for every navigation to the view, which
        /// is why state survives between visits.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Asks LCDEffectUtility to clean the source folders, passing false, then stops and
        /// disposes the preview timer as the view is left.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            LCDEffectUtility.SourceFolderClean(false);
            DisposeTimer();
        }
        #endregion
    }
}
