/*
 * Shows the saved power-on LCD effects as a list of buttons and lets the user apply, edit, delete
 * or create one. Each navigation to the view rebuilds the list from the shared
 * LCDEffectUtility.LCDPowerOnEffectItemList, keeping only entries whose files still exist, and
 * always adds a trailing create-new button. Applying marks one entry checked in both the button
 * collection and the shared list, saves, and arms a file watcher on the boot folder's
 * lcdconfig.json. It then sends PowerOnAnimation to the background app, and OnChanged later
 * disarms the watcher and hides the loader. Deleting removes the entry, saves, rebuilds the
 * buttons and sends Delete for the entry's folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Prism;
using Prism.Commands;
using Microsoft.WindowsAPICodePack.Shell;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Events;

using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.LCDDisplay.Enums;
using IXVEVO.Omen.Core.Common.LCDDisplay.Structs;
using IXVEVO.Omen.Core.Common.LCDDisplay.Utilities;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.LCDDisplayModule.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.LCDDisplayModule.Utilities;
using IXVEVO.Omen.LCDDisplayModule.Properties;



using Newtonsoft.Json;

using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.LCDDisplayModule.Models;
using IXVEVO.Omen.LCDDisplayModule.Structure;

namespace IXVEVO.Omen.LCDDisplayModule.ViewModels
{
    /// <summary>
    /// Also reports window-close and activation state to the host, but holds no state of its own
    /// beyond the button list, the commands and the active flag.
    /// </summary>
    public class LCDPowerOnControlViewModel : BindableBase, INavigationAware, IOmenWindowEventAware, IActiveAware
    {
        #region Members
        /// <summary>
        /// Used only for navigation, always through ?., so a null manager makes edit and create do
        /// nothing instead of throwing.
        /// </summary>
        protected IRegionManager _regionManager;
        /// <summary>
        /// Replaced as a whole by OnNavigatedTo and DelButtonClicked rather than edited in place;
        /// ApplyButtonClicked edits the items it holds.
        /// </summary>
        private ObservableCollection<LCDConfiguredItem> _lcdConfiguredModeButtonCollection;




        /// <summary>
        /// Each command is created on first read, so every button built by
        /// GetLCDConfiguredModeButton shares one instance per action.
        /// </summary>
        private DelegateCommand<object> _applyButtonClickedCommand;
        private DelegateCommand<object> _editButtonClickedCommand;
        private DelegateCommand<object> _delButtonClickedCommand;
        private DelegateCommand<object> _createNewButtonClickedCommand;
        #endregion

        #region properties
        public ObservableCollection<LCDConfiguredItem> LCDConfiguredModeButtonCollection
        {
            get { return _lcdConfiguredModeButtonCollection; }
            set { SetProperty(ref _lcdConfiguredModeButtonCollection, value); }
        }



        public DelegateCommand<object> ApplyButtonClickedCommand
        {
            get
            {
                return _applyButtonClickedCommand ?? (_applyButtonClickedCommand = new DelegateCommand<object>(ApplyButtonClicked));
            }
        }
        public DelegateCommand<object> EditButtonClickedCommand
        {
            get
            {
                return _editButtonClickedCommand ?? (_editButtonClickedCommand = new DelegateCommand<object>(EditButtonClicked));
            }
        }
        public DelegateCommand<object> DelButtonClickedCommand
        {
            get
            {
                return _delButtonClickedCommand ?? (_delButtonClickedCommand = new DelegateCommand<object>(DelButtonClicked));
            }
        }
        public DelegateCommand<object> CreateNewButtonClickedCommand
        {
            get
            {
                return _createNewButtonClickedCommand ?? (_createNewButtonClickedCommand = new DelegateCommand<object>(CreateNewButtonClicked));
            }
        }

        #endregion

        #region Constructor
        /// <summary>Initializes a new instance of the LCDPowerOnControlViewModel class.</summary>
        /// <param name="regionManager">The region manager that will be used for navigating.</param>
        public LCDPowerOnControlViewModel(ILCDDisplayControlModel model, IRegionManager regionManager)
        {
            // The model argument is not kept; this view model reads and saves effects only through
            // the static LCDEffectUtility.
            _regionManager = regionManager;
        }
        #endregion
        /// <summary>
        /// Builds a new collection on each call: one button per valid stored effect, in stored
        /// order, then the create-new button last. If anything throws, the error is logged and the
        /// items added so far are returned, which may lack the create-new button.
        /// </summary>
        public ObservableCollection<LCDConfiguredItem> GetLCDConfiguredModeButton()
        {
            ObservableCollection<LCDConfiguredItem> data = new ObservableCollection<LCDConfiguredItem>();

            try
            {
                OMENEventSource.Log.Info("LCDPowerOnControlViewModel GetLCDConfiguredModeButton");
                // With a null list the result holds only the create-new button.
                if (LCDEffectUtility.LCDPowerOnEffectItemList != null)
                {
                    foreach (var lcdPowerOnEffectItem in LCDEffectUtility.LCDPowerOnEffectItemList)
                    {
                        // Loads each item's full saved settings by id to find its mode, its
                        // checked image or GIF, and its source paths.
                        var tempLcdEffectItem = LCDEffectUtility.LoadLCDPowerOnEffectSettings(lcdPowerOnEffectItem.LCDEffectItemId);
                        LCDEffectItemSetting _lcdEffectItemSetting = new LCDEffectItemSetting();
                        // For a mode other than Image or GIF, menuName stays empty and the setting
                        // stays this new instance, not null, so inclusion then depends only on the
                        // path checks below.
                        string menuName = string.Empty;

                        if (tempLcdEffectItem.LCDEffectMode == LCDEffectMode.Image.ToString())
                        {
                            // With no checked entry FirstOrDefault returns null, and the item is
                            // left out of the list below.
                            _lcdEffectItemSetting = tempLcdEffectItem.ImageList.FirstOrDefault(x => x.IsChecked);
                            menuName = Resources.Text_Image_Mode;
                        }
                        else if (tempLcdEffectItem.LCDEffectMode == LCDEffectMode.GIF.ToString())
                        {
                            // Same rule as the image branch: no checked GIF gives null and the
                            // item is skipped.
                            _lcdEffectItemSetting = tempLcdEffectItem.GIFList.FirstOrDefault(x => x.IsChecked);
                            menuName = Resources.Text_GIF_Mode;
                        }
                        //when listbox content are all eligible
                        bool isFilePathSafety = true;

                        // One missing source path drops the whole item; an empty path list passes
                        // this check.
                        foreach (var currentSourcePath in tempLcdEffectItem.LCDCurrentSourcePath)
                        {
                            if (!File.Exists(currentSourcePath))
                            {
                                isFilePathSafety = false;
                                break;
                            }
                        }
                        // An item is listed only if all its source paths exist, it has a checked
                        // setting, and that setting's own file exists.
                        if (isFilePathSafety == true && _lcdEffectItemSetting != null && File.Exists(_lcdEffectItemSetting.SourcePath))
                        {
                            // Each listed button carries the stored id and mode so the command
                            // handlers can find the matching stored item. MenuChecked is copied
                            // from the stored entry, not from the loaded settings.
                            data.Add(new LCDConfiguredItem(_lcdEffectItemSetting, 0.375)
                            {
                                LCDEffectItemSettingId = tempLcdEffectItem.LCDEffectItemId,
                                MenuName = menuName,
                                LCDEffectMode = tempLcdEffectItem.LCDEffectMode,
                                MenuApplyCommand = ApplyButtonClickedCommand,
                                MenuEditCommand = EditButtonClickedCommand,
                                MenuDelCommand = DelButtonClickedCommand,
                                MenuChecked = lcdPowerOnEffectItem.IsChecked
                            });
                        }
                    }
                }
                //addnew
                LCDConfiguredItem newAddItem = new LCDConfiguredItem();
                // The create-new button uses CreateNewButtonClickedCommand as its apply action and
                // is always the last element.
                newAddItem = new LCDConfiguredItem()
                {
                    MenuApplyCommand = CreateNewButtonClickedCommand,
                    UploadButtonEnabled = System.Windows.Visibility.Visible
                };

                data.Add(newAddItem);

                // The checked effect never shows a delete button; ApplyButtonClicked repeats this
                // rule after changing the selection.
                foreach (var btnItem in data)
                {
                    if (btnItem.MenuChecked == true)
                    {
                        //hide delbtn
                        btnItem.DelButtonEnabled = System.Windows.Visibility.Collapsed;

                    }
                    else
                    {
                        //show delbtn
                        btnItem.DelButtonEnabled = System.Windows.Visibility.Visible;

                    }
                }
                // A count of two means exactly one listed effect plus the create-new button. For
                // example, data = [effectA, addNew] hides effectA's delete button even when it is
                // not checked.
                if (data.Count == 2)
                {
                    //hide delbtn
                    data[0].DelButtonEnabled = System.Windows.Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDPowerOnControlViewModel GetLCDConfiguredModeButton ex: " + ex.ToString());
            }
            return data;
        }



        /// <summary>
        /// Makes the clicked effect the power-on animation: updates the check state in the UI and
        /// shared lists, saves, arms the config watcher, then sends the command.
        /// </summary>
        void ApplyButtonClicked(object obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDPowerOnControlViewModel ApplyButtonClicked");
                // The command parameter must be a RadioButton; any other object throws here and
                // the catch hides the loader.
                var selectedLCDButton = ((RadioButton)obj).DataContext;
                if (selectedLCDButton is LCDConfiguredItem lcdConfiguredItem)
                {
                    // Clicking the already-checked effect returns before the loader is shown, so
                    // nothing has to hide it.
                    if (lcdConfiguredItem.MenuChecked)
                    {
                        return;
                    }
                    // The loader shown here is hidden in OnChanged once the watched config file
                    // changes after the send below, or in the catch when a step throws.
                    OmenPubSubEventBase<LoaderVisibilityChangedEvent, Visibility>.Instance.Publish(Visibility.Visible);
                    
                    //Set all item checkbox to false
                    foreach (var item in LCDConfiguredModeButtonCollection)
                    {
                        item.MenuChecked = false;
                    }
                    // If no button has this id, this throws, and the catch logs it and hides the
                    // loader shown above.
                    LCDConfiguredModeButtonCollection.FirstOrDefault(x => x.LCDEffectItemSettingId == lcdConfiguredItem.LCDEffectItemSettingId).MenuChecked = true;
                    // The shared list gets the same single-checked state as the buttons before
                    // SaveLCDPowerOnSettings runs.
                    foreach (var lcdPowerOnEffectItem in LCDEffectUtility.LCDPowerOnEffectItemList)
                    {
                        lcdPowerOnEffectItem.IsChecked = false;
                    }
                    LCDEffectUtility.LCDPowerOnEffectItemList.FirstOrDefault(x => x.LCDEffectItemId == lcdConfiguredItem.LCDEffectItemSettingId).IsChecked = true;
                    // Reapplies the rule that only the checked effect hides its delete button, now
                    // for the new selection.
                    foreach (var btnItem in LCDConfiguredModeButtonCollection)
                    {
                        if (btnItem.MenuChecked == true)
                        {
                            //hide delbtn
                            btnItem.DelButtonEnabled = System.Windows.Visibility.Collapsed;

                        }
                        else
                        {
                            //show delbtn
                            btnItem.DelButtonEnabled = System.Windows.Visibility.Visible;

                        }
                    }

                    LCDEffectUtility.SaveLCDPowerOnSettings();

                    // The lookup at the earlier IsChecked assignment would already have thrown for
                    // a missing id, so this null check only guards the send.
                    var selectedLCDPowerOnEffectItem = LCDEffectUtility.LCDPowerOnEffectItemList.FirstOrDefault(x => x.LCDEffectItemId == lcdConfiguredItem.LCDEffectItemSettingId);
                    if (selectedLCDPowerOnEffectItem != null)
                    {
                        LCDSendParameter customEffectSendParameter = new LCDSendParameter()
                        {
                            CurrentSourcePath = selectedLCDPowerOnEffectItem.CurrentPath.Count > 0 ? selectedLCDPowerOnEffectItem.CurrentPath[0] : string.Empty,
                            CurrentSourcePathList = selectedLCDPowerOnEffectItem.CurrentPath,
                            CurrentFPS = selectedLCDPowerOnEffectItem.LCDEffectFPS,
                            SourceFolderCleanPath = Path.Combine(LCDDisplayUtility.GetPowerOnSettingFolder(selectedLCDPowerOnEffectItem.LCDEffectItemId), "lcdpoweronsettings.json"),
                        };



                        FileSystemEventHandler fseh = new FileSystemEventHandler(OnChanged);
                        // This write happens before the watcher is created and enabled, so only a
                        // later change to lcdconfig.json, after the command is sent, reaches
                        // OnChanged.
                        File.WriteAllText(Path.Combine(LCDDisplayUtility.GetBootFolder(), "lcdconfig.json"), JsonConvert.SerializeObject(-1, new JsonSerializerSettings
                        {
                            TypeNameHandling = TypeNameHandling.All,
                            Formatting = Formatting.Indented
                        }));
                        // The watcher is a shared static field passed by ref, so the helper can
                        // replace it and OnChanged can later disable the same instance.
                        LCDEffectUtility.CreateFileWatcher(ref LCDEffectUtility._watcher_LCD_config, LCDDisplayUtility.GetBootFolder(), "lcdconfig.json", fseh);

                        //start to monitor
                        LCDEffectUtility.UpdateWatcherEnableRaisingEvents(ref LCDEffectUtility._watcher_LCD_config, true);

                        //send data to backend app
                        LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.PowerOnAnimation, customEffectSendParameter);
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDPowerOnControlViewModel ApplyButtonClicked ex: " + ex.ToString());
                OmenPubSubEventBase<LoaderVisibilityChangedEvent, Visibility>.Instance.Publish(Visibility.Collapsed);
            }
        }
        /// <summary>
        /// Opens LCDPowerOnCustomControl for the clicked effect, passing its id as "GUID" and its
        /// mode as "Mode".
        /// </summary>
        void EditButtonClicked(object obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDPowerOnControlViewModel EditButtonClicked");
                var selectedLCDButton = ((RadioButton)obj).DataContext;
                if (selectedLCDButton is LCDConfiguredItem lcdConfiguredItem)
                {
                    NavigationParameters navParameters = new NavigationParameters();
                    string itemSettingGuid = lcdConfiguredItem.LCDEffectItemSettingId;
                    string mode = lcdConfiguredItem.LCDEffectMode;
                    navParameters.Add("GUID", itemSettingGuid);
                    navParameters.Add("Mode", mode);
                    
                    // The target view and the parameter keys must match what the custom control
                    // reads on navigation.
                    _regionManager?.RequestNavigate("LCDDisplayRegion", "LCDPowerOnCustomControl", navParameters);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDPowerOnControlViewModel EditButtonClicked ex: " + ex.ToString());
            }
        }
        /// <summary>
        /// Removes the clicked effect, saves, rebuilds the buttons, and, if the deleted effect was
        /// checked, makes the first one checked and sends it. Last, the deleted effect's folder is
        /// sent to the background app with Delete.
        /// </summary>
        void DelButtonClicked(object obj)
        {
            try {
                OMENEventSource.Log.Info("LCDPowerOnControlViewModel DelButtonClicked");
                var selectedLCDButton = ((RadioButton)obj).DataContext;
                if (selectedLCDButton is LCDConfiguredItem lcdConfiguredItem)
                {

                    //Remove target
                    foreach (var lcdPowerOnEffectItem in LCDEffectUtility.LCDPowerOnEffectItemList.ToList())
                    {
                        if (lcdPowerOnEffectItem.LCDEffectItemId == lcdConfiguredItem.LCDEffectItemSettingId)
                        {
                            LCDEffectUtility.LCDPowerOnEffectItemList.Remove(lcdPowerOnEffectItem);
                        }
                    }
                    LCDEffectUtility.SaveLCDPowerOnSettings();

                    // Rebuilt after saving, so the deleted effect is gone from the new buttons.
                    LCDConfiguredModeButtonCollection = GetLCDConfiguredModeButton();
                    LCDSendParameter customEffectSendParameter = new LCDSendParameter();
                    //the first one turns into the main one
                    if (lcdConfiguredItem.MenuChecked)
                    {
                        // Index 0 is set checked in both the new button collection and the shared
                        // list. The effect to send is then found by the id of the first button.
                        LCDConfiguredModeButtonCollection[0].MenuChecked = true;
                        LCDEffectUtility.LCDPowerOnEffectItemList[0].IsChecked = true;
                        var selectedLCDPowerOnEffectItem = LCDEffectUtility.LCDPowerOnEffectItemList.FirstOrDefault(x => x.LCDEffectItemId == LCDConfiguredModeButtonCollection[0].LCDEffectItemSettingId);
                        if (selectedLCDPowerOnEffectItem != null)
                        {
                            customEffectSendParameter = new LCDSendParameter()
                            {
                                CurrentSourcePath = selectedLCDPowerOnEffectItem.CurrentPath.Count > 0 ? selectedLCDPowerOnEffectItem.CurrentPath[0] : string.Empty,
                                CurrentSourcePathList = selectedLCDPowerOnEffectItem.CurrentPath,
                                CurrentFPS = selectedLCDPowerOnEffectItem.LCDEffectFPS,
                                SourceFolderCleanPath = Path.Combine(LCDDisplayUtility.GetPowerOnSettingFolder(selectedLCDPowerOnEffectItem.LCDEffectItemId), "lcdpoweronsettings.json")
                            };

                            //send data to backend app
                            LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.PowerOnAnimation, customEffectSendParameter);
                        }
                    }


                    //remove LCDEffectItem for backend app
                    var removeCustomEffectSendParameterPath = LCDDisplayUtility.GetPowerOnSettingFolder(lcdConfiguredItem.LCDEffectItemSettingId);
                    // Sent whether or not the deleted effect was checked, with the folder path
                    // from GetPowerOnSettingFolder as the only field.
                    customEffectSendParameter = new LCDSendParameter()
                    {
                        CurrentSourcePath = removeCustomEffectSendParameterPath
                    };
                    LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.Delete, customEffectSendParameter);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDPowerOnControlViewModel DelButtonClicked ex: " + ex.ToString());
            }
        }

        /// <summary>
        /// Opens LCDSelectModeControl with "PowerOn" set to true; it navigates only when the
        /// clicked button's DataContext is an LCDConfiguredItem.
        /// </summary>
        void CreateNewButtonClicked(object obj)
        {
            try
            {
                OMENEventSource.Log.Info("LCDPowerOnControlViewModel CreateNewButtonClicked");
                // Unlike the other handlers, this one expects a plain Button, so any other
                // parameter type throws and is logged.
                var selectedLCDButton = ((System.Windows.Controls.Button)obj).DataContext;
                NavigationParameters navParameters = new NavigationParameters();
                navParameters.Add("PowerOn", true);
                if (selectedLCDButton is LCDConfiguredItem lcdConfiguredItem)
                {
                    _regionManager?.RequestNavigate("LCDDisplayRegion", "LCDSelectModeControl", navParameters);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDPowerOnControlViewModel CreateNewButtonClicked ex: " + ex.ToString());
            }
        }



        /// <summary>
        /// Runs on the watcher's thread. It waits 100 ms, then on the UI dispatcher disables the
        /// shared watcher, so later changes are ignored until the next apply, and hides the loader
        /// shown by ApplyButtonClicked.
        /// </summary>
        private async void OnChanged(Object source, FileSystemEventArgs e)
        {
            await Task.Delay(100);
            Application.Current.Dispatcher.Invoke(() =>
            {
                LCDEffectUtility.UpdateWatcherEnableRaisingEvents(ref LCDEffectUtility._watcher_LCD_config, false);
                OmenPubSubEventBase<LoaderVisibilityChangedEvent, Visibility>.Instance.Publish(Visibility.Collapsed);
            });
        }

        #region IActiveAware
        private bool _isActive;
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // IsActiveChanged is raised only when the value really changes, so repeated sets
                // of the same value are ignored.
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
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            // Window closing is never blocked by this view.
            return false;  
        }

        public void WindowStateChange(System.Windows.WindowState state)
        {
        }
        
        #endregion


        #region INavigationAware
        /// <summary>
        /// Every arrival rebuilds the buttons, so effects created or edited in other views appear
        /// on return.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            LCDConfiguredModeButtonCollection = GetLCDConfiguredModeButton();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so the region reuses this existing instance instead of creating a new
            // one.
            return true;
        }
        public void OnNavigatedFrom(NavigationContext navigationContext) { }
        #endregion
    }
}
