/*
 * Shows the saved LCD display presets as a list of buttons and handles applying, editing, deleting
 * and creating them. Each navigation rebuilds LCDConfiguredModeButtonCollection from
 * LCDConfiguredEffectItemList. It adds one item per System or Clock preset, one per Image, GIF or
 * Video preset whose source files exist, and a trailing "create new" item. Apply stores the chosen
 * id and sends the preset's parameters to the background process. Delete removes the preset, saves
 * the global settings, rebuilds the list and sends a Delete command for the preset's folder.
 * Preview animation runs on System.Timers timers, which are created disabled during the rebuild
 * and started afterwards. Their callbacks write to the collection through the UI dispatcher, so
 * the timers must be disposed before each rebuild and started after it.
 */
using IXVEVO.Omen.Core.Common.LCDDisplay.Enums;
using IXVEVO.Omen.Core.Common.LCDDisplay.Structs;
using IXVEVO.Omen.Core.Common.LCDDisplay.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.LCDDisplayModule.Models;
using IXVEVO.Omen.LCDDisplayModule.Structure;
using IXVEVO.Omen.LCDDisplayModule.Utilities;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.LCDDisplayModule.ViewModels
{
    using IXVEVO.Omen.Core.Common.Utilities;
    using static IXVEVO.Omen.LCDDisplayModule.Utilities.LCDEffectUtility;

    /// <summary>
    /// Prism view model for the configured-presets page. INavigationAware drives the rebuild,
    /// IActiveAware ties the profile-change subscription to whether the view is active, and
    /// IOmenWindowEventAware is implemented with no effect.
    /// </summary>
    public class LCDConfiguredModeControlViewModel : BindableBase, INavigationAware, IOmenWindowEventAware, IActiveAware
    {
        /// <summary>
        /// Used only by Edit and Create New for navigation. Those calls use ?. so a null region
        /// manager silently skips navigation.
        /// </summary>
        protected IRegionManager _regionManager;
        /// <summary>
        /// One timer per animated preview, owned by this view model. Each timer's handler captures
        /// an item from the collection built at the same moment, so the list is emptied by
        /// DisposeTimer before every rebuild.
        /// </summary>
        private List<Timer> ConfiguredPreviewTimers { get; set; } = new List<Timer>();

        private ObservableCollection<LCDConfiguredItem> _lcdConfiguredModeButtonCollection;
        /// <summary>
        /// Replaced as a whole on each rebuild. SetProperty raises the change notification so the
        /// bound list re-renders. The timer handlers look items up in whatever collection is
        /// current at tick time.
        /// </summary>
        public ObservableCollection<LCDConfiguredItem> LCDConfiguredModeButtonCollection
        {
            get => _lcdConfiguredModeButtonCollection;
            set => SetProperty(ref _lcdConfiguredModeButtonCollection, value);
        }

        private DelegateCommand<object> _applyButtonClickedCommand;
        /// <summary>
        /// Commands are created lazily once and the same instances are handed to every item. A
        /// single handler therefore serves all buttons and finds its item through the sender's
        /// DataContext.
        /// </summary>
        public DelegateCommand<object> ApplyButtonClickedCommand => _applyButtonClickedCommand ?? (_applyButtonClickedCommand = new DelegateCommand<object>(ApplyButtonClicked));

        private DelegateCommand<object> _editButtonClickedCommand;
        public DelegateCommand<object> EditButtonClickedCommand => _editButtonClickedCommand ?? (_editButtonClickedCommand = new DelegateCommand<object>(EditButtonClicked));

        private DelegateCommand<object> _delButtonClickedCommand;
        public DelegateCommand<object> DelButtonClickedCommand => _delButtonClickedCommand ?? (_delButtonClickedCommand = new DelegateCommand<object>(DelButtonClicked));

        private DelegateCommand<object> _createNewButtonClickedCommand;
        public DelegateCommand<object> CreateNewButtonClickedCommand => _createNewButtonClickedCommand ?? (_createNewButtonClickedCommand = new DelegateCommand<object>(CreateNewButtonClicked));



        #region ctor
        /// <summary>
        /// Only the region manager is kept. The IsActiveChanged handler subscribes to or
        /// unsubscribes from profile changes whenever Prism toggles IsActive.
        /// </summary>
        public LCDConfiguredModeControlViewModel(ILCDDisplayControlModel model, IRegionManager regionManager)
        {
            _regionManager = regionManager;

            IsActiveChanged += new EventHandler(OnActiveChanged);
        }
        #endregion

        /// <summary>
        /// Builds a new collection from the shared preset list, creating a disabled preview timer
        /// for each System, Clock and Image item it adds. It may also write
        /// StorageHelper.LCDCurrentModeId. Any exception is logged and the items gathered so far
        /// are returned, possibly without the trailing create item.
        /// </summary>
        public ObservableCollection<LCDConfiguredItem> GetLCDConfiguredModeButton()
        {
            var configedCollection = new ObservableCollection<LCDConfiguredItem>();

            try
            {
                OMENEventSource.Log.Info("LCDConfiguredModeControlViewModel GetLCDConfiguredModeButton");
                foreach (var structs in LCDConfiguredEffectItemList)
                {
                    // Full settings are loaded per preset id. The mode string stored in them
                    // selects the branch below.
                    var settings = LoadLCDEffectSettings(structs.LCDEffectItemId);
                    var lcdSetting = new LCDEffectItemSetting();
                    string menuName = string.Empty;

                    // System and Clock presets have no source file, so their preview frame covers
                    // the whole device at origin with no rotation.
                    if (settings.LCDEffectMode == LCDEffectMode.System.ToString())
                    {
                        CurrentLCDEffectModeItem.SystemMonitorMode.FirstOrDefault();
                        menuName = Properties.Resources.Text_System_Mode;
                        lcdSetting = new LCDEffectItemSetting()
                        {
                            X = ((double)0),
                            Y = ((double)0),
                            Width = LCDDisplayUtility.DeviceWidth,
                            Height = LCDDisplayUtility.DeviceHeight,
                            Angle = ((double)0),
                        };

                        // The item counts as checked when its id equals the stored current mode
                        // id. The preview source is computed from the theme and the first monitor
                        // mode, so an empty SystemMonitorMode throws here and ends the build
                        // through the catch.
                        configedCollection.Add(new LCDConfiguredItem(lcdSetting, LCDDisplayUtility.ConfiguredPreviewMagnificationRatio)
                        {
                            LCDEffectItemSettingId = settings.LCDEffectItemId,
                            MenuName = menuName,
                            LCDEffectMode = settings.LCDEffectMode,
                            MenuApplyCommand = ApplyButtonClickedCommand,
                            MenuEditCommand = EditButtonClickedCommand,
                            MenuDelCommand = DelButtonClickedCommand,
                            MenuChecked = StorageHelper.LCDCurrentModeId == structs.LCDEffectItemId,
                            SystemMonitorModeList = settings.SystemMonitorMode,
                            SystemMonitorTheme = settings.SystemMonitorTheme,
                            SystemMonitorSource = GetSystemMonitorThemeSource(settings.SystemMonitorTheme, settings.SystemMonitorMode[0]),
                        });
                        if (settings.LCDEffectMode == LCDEffectMode.System.ToString())
                        {
                            // Duration is in seconds and the timer takes milliseconds, e.g. "5"
                            // becomes 5000. LastOrDefault is the item just added.
                            CreateSystemMonitorTimer(Convert.ToInt32(settings.SystemMonitorDuration) * 1000, configedCollection.LastOrDefault());
                        }
                    }
                    else if(settings.LCDEffectMode == LCDEffectMode.Clock.ToString())
                    {
                        menuName = Properties.Resources.Text_Clock_Mode;
                        lcdSetting = new LCDEffectItemSetting()
                        {
                            X = ((double)0),
                            Y = ((double)0),
                            Width = LCDDisplayUtility.DeviceWidth,
                            Height = LCDDisplayUtility.DeviceHeight,
                            Angle = ((double)0),
                        };

                        configedCollection.Add(new LCDConfiguredItem(lcdSetting, LCDDisplayUtility.ConfiguredPreviewMagnificationRatio)
                        {
                            LCDEffectItemSettingId = settings.LCDEffectItemId,
                            MenuName = menuName,
                            LCDEffectMode = settings.LCDEffectMode,
                            MenuApplyCommand = ApplyButtonClickedCommand,
                            MenuEditCommand = EditButtonClickedCommand,
                            MenuDelCommand = DelButtonClickedCommand,
                            MenuChecked = StorageHelper.LCDCurrentModeId == structs.LCDEffectItemId,
                            ClockTheme = settings.ClockTheme,
                            ClockSource = GetClockThemeSource(settings.ClockTheme),
                        });
                        if (settings.LCDEffectMode == LCDEffectMode.Clock.ToString())
                        {
                            // The clock preview refreshes once per second regardless of any stored
                            // duration.
                            CreateClockTimer(1 * 1000, configedCollection.LastOrDefault());
                        }
                    }
                    else
                    {
                        // Image, GIF and Video presets are file-based. They are listed only if
                        // their files are still on disk.
                        var menuEffectItem = new LCDEffectItemSetting();
                        List<LCDConfiguredItem> subitems = new List<LCDConfiguredItem>();
                        if (settings.LCDEffectMode == LCDEffectMode.Image.ToString())
                        {
                            // The first slide serves as the menu preview. If SlideShowList is
                            // empty this is null and the preset is skipped below.
                            menuEffectItem = settings.SlideShowList.FirstOrDefault();
                            menuName = Properties.Resources.Text_Image_Mode;

                            foreach (var src in settings.SlideShowList)
                            {
                                var btnItem = new LCDConfiguredItem(src, LCDDisplayUtility.ConfiguredPreviewMagnificationRatio)
                                {
                                    LCDEffectItemSettingId = settings.LCDEffectItemId,
                                    MenuName = menuName,
                                    LCDEffectMode = settings.LCDEffectMode,
                                };
                                subitems.Add(btnItem);
                            }
                        }
                        else if (settings.LCDEffectMode == LCDEffectMode.GIF.ToString())
                        {
                            // GIF and Video show the entry marked IsChecked. With none checked,
                            // menuEffectItem is null and the preset is not listed.
                            menuEffectItem = settings.GIFList.FirstOrDefault(x => x.IsChecked);
                            menuName = Properties.Resources.Text_GIF_Mode;
                        }
                        else if (settings.LCDEffectMode == LCDEffectMode.Video.ToString())
                        {
                            menuEffectItem = settings.VideoList.FirstOrDefault(x => x.IsChecked);
                            menuName = Properties.Resources.Text_Video_Mode;
                        }

                        // Every path in LCDCurrentSourcePath must exist. One missing file hides
                        // the preset from the page, but it stays in LCDConfiguredEffectItemList.
                        // An empty path list counts as all present.
                        var allSourceExists = true;
                        foreach (var src in settings.LCDCurrentSourcePath)
                        {
                            if (!File.Exists(src))
                            {
                                allSourceExists = false;
                                break;
                            }
                        }

                        // The preview item's own SourcePath must also exist, in addition to the
                        // path list above.
                        if (allSourceExists && menuEffectItem != null && File.Exists(menuEffectItem.SourcePath))

                        {
                            // SlideShowItemList is what the slide show timer cycles through. For
                            // GIF and Video it is assigned but only Image gets a timer.
                            configedCollection.Add(new LCDConfiguredItem(menuEffectItem, LCDDisplayUtility.ConfiguredPreviewMagnificationRatio)
                            {
                                LCDEffectItemSettingId = settings.LCDEffectItemId,
                                MenuName = menuName,
                                LCDEffectMode = settings.LCDEffectMode,
                                MenuApplyCommand = ApplyButtonClickedCommand,
                                MenuEditCommand = EditButtonClickedCommand,
                                MenuDelCommand = DelButtonClickedCommand,
                                MenuChecked = StorageHelper.LCDCurrentModeId == structs.LCDEffectItemId,
                                SlideShowItemList = settings.SlideShowList,
                            });

                            if (settings.LCDEffectMode == LCDEffectMode.Image.ToString())
                            {
                                // Seconds to milliseconds, as for the system monitor timer. Each
                                // tick advances the preview by one slide.
                                CreateSlideShowTimer(Convert.ToInt32(settings.SlideShowDuration) * 1000, configedCollection.LastOrDefault());
                            }
                        }
                    }
                }

                // The trailing "create new" entry reuses the apply slot for
                // CreateNewButtonClickedCommand and shows the upload button. It carries no preset
                // id or timer.
                var lastMenuItem = new LCDConfiguredItem();

                lastMenuItem = new LCDConfiguredItem()
                {
                    MenuApplyCommand = CreateNewButtonClickedCommand,
                    UploadButtonEnabled = Visibility.Visible,
                };
                configedCollection.Add(lastMenuItem);

                // Falls back to checking the first item when no item matched the stored id, for
                // example after the current preset's files went missing. The stored id is only
                // filled in when it is null, so a stale non-null id is left as is. Because the
                // create item was just added, Count is at least 1 here.
                if (configedCollection.FirstOrDefault(x => x.MenuChecked) == null && configedCollection.Count > 0)
                {
                    configedCollection[0].MenuChecked = true;

                    if (StorageHelper.LCDCurrentModeId == null)
                    {
                        StorageHelper.LCDCurrentModeId = configedCollection[0].LCDEffectItemSettingId;
                    }
                }

                // The checked (current) item cannot be deleted, so its delete button is collapsed
                // while every other item's is shown.
                foreach (var item in configedCollection)
                {
                    if (item.MenuChecked)
                    {
                        item.DelButtonEnabled = Visibility.Collapsed;
                    }
                    else
                    {
                        item.DelButtonEnabled = Visibility.Visible;
                    }
                }

                if (configedCollection.Count == 2) //只有 trans + 直接上傳按鈕時就要隱藏刪除按鈕
                {
                    configedCollection[0].DelButtonEnabled = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDConfiguredModeControlViewModel GetLCDConfiguredModeButton ex: " + ex.ToString());
            }

            return configedCollection;
        }

        /// <summary>
        /// The command parameter must be the RadioButton whose DataContext is the item. Any other
        /// object makes the DataContext access throw, and the exception is only logged. Clicking
        /// the already-checked item returns early, so nothing is resent to the background process.
        /// </summary>
        private void ApplyButtonClicked(object obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDConfiguredModeControlViewModel ApplyButtonClicked");
                RadioButton button = obj as RadioButton;
                LCDConfiguredItem selectedItem = button.DataContext as LCDConfiguredItem;
                if (selectedItem != null)
                {
                    if (selectedItem.MenuChecked)
                    {
                        return;
                    }

                    //設定畫面
                    foreach (var item in LCDConfiguredModeButtonCollection)
                    {
                        item.MenuChecked = false;
                    }
                    // All items are unchecked first, then the first item with the selected id is
                    // checked. This keeps exactly one item checked even if the RadioButton group
                    // did not update it.
                    var menuPreset = LCDConfiguredModeButtonCollection.FirstOrDefault(x => x.LCDEffectItemSettingId == selectedItem.LCDEffectItemSettingId);
                    menuPreset.MenuChecked = true;
                    // The current id is stored before the command is sent. A later rebuild checks
                    // the same item even if sending fails.
                    StorageHelper.LCDCurrentModeId = selectedItem.LCDEffectItemSettingId;
                    // Delete visibility is recomputed with the same rule used in the build, so the
                    // new current item loses its delete button and the old one regains it.
                    foreach (var item in LCDConfiguredModeButtonCollection)
                    {
                        if (item.MenuChecked)
                        {
                            item.DelButtonEnabled = Visibility.Collapsed;
                        }
                        else
                        {
                            item.DelButtonEnabled = Visibility.Visible;
                        }
                    }

                    //送command到背景程序
                    var preset = LCDConfiguredEffectItemList.FirstOrDefault(x => x.LCDEffectItemId == selectedItem.LCDEffectItemSettingId);
                    // Parameters come from the stored preset in the shared list rather than the UI
                    // item. If the preset was removed in the meantime, nothing is sent but the UI
                    // selection and stored id have already changed.
                    if (preset != null)
                    {
                        // CurrentSourcePath is the first path, or an empty string when the preset
                        // has none. SourceFolderCleanPath points at lcdsettings.json inside the
                        // preset's settings folder.
                        LCDSendParameter param = new LCDSendParameter()
                        {
                            CurrentSourcePath = preset.CurrentPath.Count > 0 ? preset.CurrentPath[0] : string.Empty,
                            CurrentSourcePathList = preset.CurrentPath,
                            SlideShowDuration = preset.SlideShowDuration,
                            CurrentFPS = preset.LCDEffectFPS,
                            SourceFolderCleanPath = Path.Combine(LCDDisplayUtility.GetSettingFolder(preset.LCDEffectItemId), "lcdsettings.json"),
                            CurrentSystemMonitorModeList = preset.SystemMonitorMode,
                            CurrentSystemMonitorTheme = preset.SystemMonitorTheme,
                            SystemMonitorDuration = preset.SystemMonitorDuration,
                            CurrentClockTheme = preset.ClockTheme,
                        };

                        // The preset's mode string tells the background process which fields of
                        // param to use.
                        LCDDisplayUtility.ApplyLCDCommandToBg(preset.LCDEffectMode, param);
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDConfiguredModeControlViewModel ApplyButtonClicked ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Passes the preset id as "GUID" and its mode as "Mode" to the custom editor view in
        /// LCDDisplayRegion, which loads the preset from them. Like Apply, it expects a RadioButton
        /// as the parameter.
        /// </summary>
        private void EditButtonClicked(object obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDConfiguredModeControlViewModel EditButtonClicked");
                RadioButton button = obj as RadioButton;
                LCDConfiguredItem selectedItem = button.DataContext as LCDConfiguredItem;
                if (selectedItem != null)
                {
                    NavigationParameters navigationParameters = new NavigationParameters();
                    var settingItemGUID = selectedItem.LCDEffectItemSettingId;
                    var mode = selectedItem.LCDEffectMode;
                    navigationParameters.Add("GUID", settingItemGUID);
                    navigationParameters.Add("Mode", mode);
                    _regionManager?.RequestNavigate("LCDDisplayRegion", "LCDCustomControl", navigationParameters);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDConfiguredModeControlViewModel EditButtonClicked ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Order matters: remove and save first, dispose the old timers, rebuild the list, re-apply
        /// a new current preset if needed, ask the background process to delete files, then start
        /// the new timers. An exception anywhere is logged and skips the remaining steps, including
        /// restarting the timers.
        /// </summary>
        private void DelButtonClicked(object obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDConfiguredModeControlViewModel DelButtonClicked");
                RadioButton button = obj as RadioButton;
                LCDConfiguredItem selectedItem = button.DataContext as LCDConfiguredItem;
                if (selectedItem != null)
                {
                    // Iterates over a copy because removing from the list while enumerating it
                    // directly would throw. Every entry with the selected id is removed,
                    // duplicates included.
                    foreach (var item in LCDConfiguredEffectItemList.ToList())
                    {
                        if (item.LCDEffectItemId == selectedItem.LCDEffectItemSettingId)
                        {
                            LCDConfiguredEffectItemList.Remove(item);
                        }
                    }

                    //save mode list to file
                    LCDEffectUtility.SaveLCDGlobalSettings();
                    // Old timers capture items of the collection about to be replaced, so they are
                    // stopped and discarded before the rebuild creates new ones.
                    DisposeTimer();

                    //更新UI
                    LCDConfiguredModeButtonCollection = GetLCDConfiguredModeButton();

                    //切換選擇顯示其他心得背景
                    LCDSendParameter param = new LCDSendParameter();
                    // selectedItem still belongs to the old collection, so MenuChecked tells
                    // whether the deleted preset was current. In that case the first rebuilt item
                    // becomes current and is applied. If no presets remain, index 0 is the create
                    // item, no preset matches, and nothing is sent.
                    if (selectedItem.MenuChecked)
                    {
                        LCDConfiguredModeButtonCollection[0].MenuChecked = true;
                        LCDEffectUtility.StorageHelper.LCDCurrentModeId = LCDConfiguredModeButtonCollection[0].LCDEffectItemSettingId;

                        var preset = LCDConfiguredEffectItemList.FirstOrDefault(x => x.LCDEffectItemId == LCDConfiguredModeButtonCollection[0].LCDEffectItemSettingId);
                        if (preset != null)
                        {
                            param = new LCDSendParameter()
                            {
                                CurrentSourcePath = preset.CurrentPath.Count > 0 ? preset.CurrentPath[0] : string.Empty,
                                CurrentSourcePathList = preset.CurrentPath,
                                SlideShowDuration = preset.SlideShowDuration,
                                CurrentFPS = preset.LCDEffectFPS,
                                SourceFolderCleanPath = Path.Combine(LCDDisplayUtility.GetSettingFolder(preset.LCDEffectItemId), "lcdsettings.json"),
                                CurrentSystemMonitorModeList = preset.SystemMonitorMode,
                                CurrentSystemMonitorTheme = preset.SystemMonitorTheme,
                                SystemMonitorDuration = preset.SystemMonitorDuration,
                                CurrentClockTheme = preset.ClockTheme,
                            };

                            LCDDisplayUtility.ApplyLCDCommandToBg(preset.LCDEffectMode, param);
                        }
                    }
                    //砍掉檔案
                    var deleteFolderPath = LCDDisplayUtility.GetSettingFolder(selectedItem.LCDEffectItemSettingId);
                    param = new LCDSendParameter()
                    {
                        CurrentSourcePath = deleteFolderPath,
                    };
                    LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.Delete, param);
                    // Starts the disabled timers created by the rebuild above.
                    StartTimer();
                }

            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDConfiguredModeControlViewModel DelButtonClicked ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one expects a plain Button. It navigates to the
        /// mode-selection view with PowerOn set to false, but only if the button has an item as its
        /// DataContext.
        /// </summary>
        private void CreateNewButtonClicked(object obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDConfiguredModeControlViewModel CreateNewButtonClicked");
                Button button = obj as Button;
                LCDConfiguredItem selectedItem = button.DataContext as LCDConfiguredItem;
                NavigationParameters navigationParameters = new NavigationParameters();
                navigationParameters.Add("PowerOn", false);
                if (selectedItem != null)
                {
                    _regionManager?.RequestNavigate("LCDDisplayRegion", "LCDSelectModeControl", navigationParameters);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDConfiguredModeControlViewModel CreateNewButtonClicked ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Timers are created disabled. Setting Enabled to false then true restarts each interval
        /// from zero, so all previews begin a full interval after this call.
        /// </summary>
        private void StartTimer()
        {
            foreach (var t in ConfiguredPreviewTimers)
            {
                t.Enabled = false;
                t.Enabled = true;
            }
        }

        /// <summary>
        /// Stops each timer before disposing it and then empties the list, so StartTimer never
        /// touches a disposed timer.
        /// </summary>
        private void DisposeTimer()
        {
            foreach (var t in ConfiguredPreviewTimers)
            {
                t.Enabled = false;
                t.Dispose();
            }
            ConfiguredPreviewTimers.Clear();
        }

        /// <summary>
        /// A null item, which LastOrDefault returns only for an empty collection, creates no timer.
        /// AutoReset makes the timer fire repeatedly once StartTimer enables it.
        /// </summary>
        private void CreateSlideShowTimer(int interval, LCDConfiguredItem item)
        {
            if (item == null)
            {
                return;
            }

            Timer aTimer = new Timer(interval);
            aTimer.Elapsed += (sender, e) => OnSlideShowTimedEvent(item);
            aTimer.AutoReset = true;
            aTimer.Enabled = false;

            ConfiguredPreviewTimers.Add(aTimer);
        }

        /// <summary>
        /// Runs on a thread-pool thread. It finds the item's current position in the live
        /// collection by id and locates the displayed slide by matching SourcePath. It then moves
        /// to the next slide and wraps around: with 3 slides, index 2 becomes 3, which exceeds 2
        /// and resets to 0. An unmatched SourcePath gives -1, which advances to slide 0.
        /// </summary>
        private void OnSlideShowTimedEvent(LCDConfiguredItem item)
        {
            var ModeIndex = LCDConfiguredModeButtonCollection.ToList().FindIndex(x => x.LCDEffectItemSettingId == item.LCDEffectItemSettingId);
            var slideIndex = item.SlideShowItemList.FindIndex(x => x.SourcePath == LCDConfiguredModeButtonCollection[ModeIndex].SourcePath);
            slideIndex++;
            if (slideIndex > item.SlideShowItemList.Count - 1)
            {
                slideIndex = 0;
            }

            // Property changes on a bound item must happen on the UI thread. Invoke blocks the
            // timer thread until the update is done.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                LCDConfiguredModeButtonCollection[ModeIndex].SourcePath = item.SlideShowItemList[slideIndex].SourcePath;
                // Slide geometry is scaled by ConfiguredPreviewMagnificationRatio to fit the
                // preview, while the angle is copied unscaled. For example, with a ratio of 0.5 a
                // slide at X 100 and width 480 is drawn at 50 and 240.
                LCDConfiguredModeButtonCollection[ModeIndex].Configured_X = item.SlideShowItemList[slideIndex].X * LCDDisplayUtility.ConfiguredPreviewMagnificationRatio;
                LCDConfiguredModeButtonCollection[ModeIndex].Configured_Y = item.SlideShowItemList[slideIndex].Y * LCDDisplayUtility.ConfiguredPreviewMagnificationRatio;
                LCDConfiguredModeButtonCollection[ModeIndex].Configured_Width = item.SlideShowItemList[slideIndex].Width * LCDDisplayUtility.ConfiguredPreviewMagnificationRatio;
                LCDConfiguredModeButtonCollection[ModeIndex].Configured_Height = item.SlideShowItemList[slideIndex].Height * LCDDisplayUtility.ConfiguredPreviewMagnificationRatio;
                LCDConfiguredModeButtonCollection[ModeIndex].Configured_Angle = item.SlideShowItemList[slideIndex].Angle;
            }));
        }

        /// <summary>
        /// Same setup as the slide show timer, but each tick steps through the system monitor modes
        /// instead of slides.
        /// </summary>
        private void CreateSystemMonitorTimer(int interval, LCDConfiguredItem item)
        {
            if (item == null)
            {
                return;
            }

            Timer aTimer = new Timer(interval);
            aTimer.Elapsed += (sender, e) => OnSystemMonitorTimedEvent(item);
            aTimer.AutoReset = true;
            aTimer.Enabled = false;

            ConfiguredPreviewTimers.Add(aTimer);
        }

        /// <summary>
        /// SourcePath is reused to hold the name of the monitor mode on display. The next mode is
        /// found by exact match in SystemMonitorModeList and wraps at the end. If no match is
        /// found, the cycle restarts at the first mode.
        /// </summary>
        private void OnSystemMonitorTimedEvent(LCDConfiguredItem item)
        {
            var ModeIndex = LCDConfiguredModeButtonCollection.ToList().FindIndex(x => x.LCDEffectItemSettingId == item.LCDEffectItemSettingId);
            var slideIndex = item.SystemMonitorModeList.FindIndex(x => x == LCDConfiguredModeButtonCollection[ModeIndex].SourcePath);
            slideIndex++;
            if (slideIndex > item.SystemMonitorModeList.Count - 1)
            {
                slideIndex = 0;
            }

            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                LCDConfiguredModeButtonCollection[ModeIndex].SourcePath = item.SystemMonitorModeList[slideIndex];
                LCDConfiguredModeButtonCollection[ModeIndex].Configured_X = 0;
                LCDConfiguredModeButtonCollection[ModeIndex].Configured_Y = 0;
                // The frame is reset to the full device size scaled for the preview, matching the
                // geometry set in the build.
                LCDConfiguredModeButtonCollection[ModeIndex].Configured_Width = LCDDisplayUtility.DeviceWidth * LCDDisplayUtility.ConfiguredPreviewMagnificationRatio;
                LCDConfiguredModeButtonCollection[ModeIndex].Configured_Height = LCDDisplayUtility.DeviceHeight * LCDDisplayUtility.ConfiguredPreviewMagnificationRatio;
                LCDConfiguredModeButtonCollection[ModeIndex].Configured_Angle = 0;                                
                // The preview source is recomputed for the new mode with the same theme, as in the
                // initial build.
                LCDConfiguredModeButtonCollection[ModeIndex].SystemMonitorSource = GetSystemMonitorThemeSource(item.SystemMonitorTheme, item.SystemMonitorModeList[slideIndex]);
            }));
        }

        private void CreateClockTimer(int interval, LCDConfiguredItem item)
        {
            if (item == null)
            {
                return;
            }

            Timer aTimer = new Timer(interval);
            aTimer.Elapsed += (sender, e) => OnClockTimedEvent(item);
            aTimer.AutoReset = true;
            aTimer.Enabled = false;

            ConfiguredPreviewTimers.Add(aTimer);
        }

        /// <summary>
        /// Each tick resets the frame to the full scaled device area and fetches ClockSource again
        /// from GetClockThemeSource with the item's theme.
        /// </summary>
        private void OnClockTimedEvent(LCDConfiguredItem item)
        {
            var ModeIndex = LCDConfiguredModeButtonCollection.ToList().FindIndex(x => x.LCDEffectItemSettingId == item.LCDEffectItemSettingId);

            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                LCDConfiguredModeButtonCollection[ModeIndex].Configured_X = 0;
                LCDConfiguredModeButtonCollection[ModeIndex].Configured_Y = 0;
                LCDConfiguredModeButtonCollection[ModeIndex].Configured_Width = LCDDisplayUtility.DeviceWidth * LCDDisplayUtility.ConfiguredPreviewMagnificationRatio;
                LCDConfiguredModeButtonCollection[ModeIndex].Configured_Height = LCDDisplayUtility.DeviceHeight * LCDDisplayUtility.ConfiguredPreviewMagnificationRatio;
                LCDConfiguredModeButtonCollection[ModeIndex].Configured_Angle = 0;
                LCDConfiguredModeButtonCollection[ModeIndex].ClockSource = GetClockThemeSource(item.ClockTheme);
            }));
        }

        /// <summary>
        /// IsActive only raises IsActiveChanged on an actual change, so subscribe and unsubscribe
        /// alternate. The view model is never subscribed twice through this path.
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
        /// May be raised off the UI thread, so the refresh is queued asynchronously on the
        /// dispatcher. Both navigation handlers ignore their context, so passing null disposes the
        /// timers, rebuilds the list and restarts the timers.
        /// </summary>
        protected void OnProfileChanged()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.OnNavigatedFrom(null);
                this.OnNavigatedTo(null);
            }));
        }

        #region IActiveAware members

        private bool _isActive;
        /// <summary>
        /// Set by Prism as the view becomes active or inactive. Equal values are ignored so the
        /// event fires only on real transitions.
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive == value) { return; }
                _isActive = value;
                IsActiveChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler IsActiveChanged;

        #endregion

        #region IOmenWindowEventAware
        /// <summary>
        /// Never blocks the window from closing.
        /// </summary>
        public bool IsBlockWindowClose(Core.Common.Structs.OmenWindowCloseArgs args)
        {
            return false;
        }

        /// <summary>
        /// The switch has only a default case, so no window state changes the page.
        /// </summary>
        public void WindowStateChange(System.Windows.WindowState state)
        {
            switch (state)
            {
                default:
                    break;
            }
        }
        #endregion

        #region INavigationAware members
        /// <summary>
        /// 當被導航至此時
        /// </summary>
        /// <param name="navigationContext">導航上下文</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Old timers are removed first so no handler from the previous collection keeps
            // running. The rebuild creates new disabled timers, which are then started.
            DisposeTimer();
            LCDConfiguredModeButtonCollection = GetLCDConfiguredModeButton();
            StartTimer();            
        }

        /// <summary>
        /// 這個頁面是否為需要此被導航至此時的目標
        /// </summary>
        /// <param name="navigationContext">導航上下文</param>
        /// <returns>是：重用現有的實例 false：建立一個新的對應實例</returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this instance and OnNavigatedTo rebuilds its list on
            // every visit.
            return true;
        }

        /// <summary>
        /// 當從此頁面離開時
        /// </summary>
        /// <param name="navigationContext">導航上下文</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Stops and discards the preview timers so nothing ticks while the page is not shown.
            // The list itself is kept until the next rebuild.
            DisposeTimer();
        }
        #endregion
    }
}
