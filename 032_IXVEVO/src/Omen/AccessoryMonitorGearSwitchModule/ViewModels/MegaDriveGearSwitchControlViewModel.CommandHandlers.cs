/*
 * Handles the commands of the gear switch control view: viewing-mode picks, swapping the two
 * screen inputs, picture-in-picture size, port locks and switches, feature toggles and tutorial
 * paging. Most handlers send the change to the monitor through _model or GearSwitchModule.Device
 * on a background task. When the device reports success, they store the result in Settings.Default
 * and call SendCustomGAEvent. The ViewingMode value saved by the viewing-mode handlers is what
 * OnPictureInPictureSizeChange later reads to rebuild the screens. The toggle handlers guarded by
 * CheckIsOSDOpen flip the bound UI flag back instead of sending it to the model while that check
 * is true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models;
using IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Properties;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.ViewModels
{
    public partial class MegaDriveGearSwitchControlViewModel : BaseMainViewModel
    {
        #region Methods

        /// <summary>
        /// Builds the four corner picture-in-picture tiles. Each tile carries its mode, its layout
        /// margins and the shared ViewingModeClickCommand, so a click on any tile reaches
        /// OnViewingModeClick with that tile's mode. SetViewingMode searches this collection,
        /// together with the full-screen and picture-by-picture ones, to mark the selected tile.
        /// </summary>
        private ObservableCollection <ViewingModeData> GetPictureInPictureCollection()
        {
            this.LogInfo($"{GetType().Name}, GetPictureInPictureCollection()");
            var pictureInPictureCollection = new ObservableCollection<ViewingModeData>
            {
                new ViewingModeData
                {
                    // Only the first tile has no left outer margin, so the tiles are laid out with
                    // a 16-unit gap between neighbours.
                    Mode = ViewingModeTypes.PIP_PBP_LeftBottom,
                    OuterMargin = new Thickness(
                        0,
                        0,
                        0,
                        0),
                    InnerMargin = new Thickness(50, 6, 0, 0),
                    MouseClickCommand = ViewingModeClickCommand
                },
                new ViewingModeData
                {
                    Mode = ViewingModeTypes.PIP_PBP_RightBottom,
                    OuterMargin = new Thickness(
                        16,
                        0,
                        0,
                        0),
                    InnerMargin = new Thickness(50, 26, 0, 0),
                    MouseClickCommand = ViewingModeClickCommand
                },
                new ViewingModeData
                {
                    Mode = ViewingModeTypes.PIP_PBP_LeftTop,
                    OuterMargin = new Thickness(
                        16,
                        0,
                        0,
                        0),
                    InnerMargin = new Thickness(6, 6, 0, 0),
                    MouseClickCommand = ViewingModeClickCommand
                },
                new ViewingModeData
                {
                    Mode = ViewingModeTypes.PIP_PBP_RightTop,
                    OuterMargin = new Thickness(
                        16,
                        0,
                        0,
                        0),
                    InnerMargin = new Thickness(6, 26, 0, 0),
                    MouseClickCommand = ViewingModeClickCommand
                },
            };

            return pictureInPictureCollection;
        }

        /// <summary>
        /// Returns the inputs to show on the screens for a mode, in screen order. If the model
        /// reports none, the list is filled from the current input instead.
        /// </summary>
        private async Task<List<InputData>> GetInputData(ViewingModeTypes mode)
        {
            this.LogInfo($"{GetType().Name}, GetInputData(), mode:{mode}");

            var inputData = new List<InputData>();

            // The monitor's inputs for its current layout, read through the model.
            inputData.AddRange(await GetInputData());

            // The fallback applies only when the model's list is empty. A non-empty list is used
            // as it is.
            if (inputData.Count < 1)
            {
                InputSourceTypes? sPortNumber = await _model.GetCurrentInput();
                // No current input adds nothing, so the caller gets an empty list and SetInputs
                // leaves the screens unchanged.
                if (sPortNumber != null)
                {
                    RenameInputTypes? rename = await _model.GetRenameInputType(sPortNumber.Value);
                    // A missing rename value falls back to RenameInputTypes.Default. GetScreenData
                    // has no case for that value, so the screen's rename name and icon are not
                    // set.
                    var input = new InputData { InputSource = sPortNumber.Value, RenameInput = rename ?? RenameInputTypes.Default };
                    inputData.Add(input);
                    // The same entry is added twice so that both screens show the single current
                    // input and SetInputs fills two slots.
                    inputData.Add(input);
                }
            }

            // Bottom-left is the only mode whose order is reversed. For example, inputs [HDMI1,
            // DisplayPort] become [DisplayPort, HDMI1], so the first screen shows DisplayPort.
            if (mode == ViewingModeTypes.PIP_PBP_LeftBottom) inputData.Reverse();

            return inputData;
        }

        /// <summary>
        /// Turns one input into display data by filling two separate parts: the rename label and
        /// icon from RenameInput, and the port caption from InputSource. A value with no matching
        /// case leaves that part unset.
        /// </summary>
        private ScreenData GetScreenData(InputData inputData)
        {
            var screenData = new ScreenData();
            screenData.InputData = inputData;
            switch (inputData.RenameInput)
            {
                case RenameInputTypes.Laptop:
                    screenData.RenameInputName = RenameInputTypes.Laptop.ToString();
                    screenData.RenameInputIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/Laptop.png";
                    break;
                // DeskTop1 and DeskTop2 share the DeskTop1 name and the desktop icon. HDMI1 and
                // HDMI2 are paired the same way below.
                case RenameInputTypes.DeskTop1 :
                case RenameInputTypes.DeskTop2:
                    screenData.RenameInputName = RenameInputTypes.DeskTop1.ToString();
                    screenData.RenameInputIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/Desktop.png";
                    break;
                case RenameInputTypes.macOS:
                    screenData.RenameInputName = RenameInputTypes.macOS.ToString();
                    screenData.RenameInputIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/Mac.png";
                    break;
                case RenameInputTypes.Windows:
                    screenData.RenameInputName = RenameInputTypes.Windows.ToString();
                    screenData.RenameInputIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/Windows.png";
                    break;
                case RenameInputTypes.Linux:
                    screenData.RenameInputName = RenameInputTypes.Linux.ToString();
                    screenData.RenameInputIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/Linux.png";
                    break;
                case RenameInputTypes.HDMI1:
                case RenameInputTypes.HDMI2:
                    screenData.RenameInputName = RenameInputTypes.HDMI1.ToString();
                    screenData.RenameInputIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/HDMI.png";
                    break;
                case RenameInputTypes.USB_C1_Video:
                    screenData.RenameInputName = RenameInputTypes.USB_C1_Video.ToString();
                    screenData.RenameInputIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/USB_C1_Video.png";
                    break;
                case RenameInputTypes.DisplayPort:
                    screenData.RenameInputName = RenameInputTypes.DisplayPort.ToString();
                    screenData.RenameInputIcon = "/IXVEVO.Omen.AccessoryMonitorGearSwitchModule;component/Assets/DisplayPort.png";
                    break;
            }
            switch (inputData.InputSource)
            {
                case InputSourceTypes.USBC:
                    // Only the USB-C caption is localized, through the resource text. The other
                    // port captions are fixed strings.
                    screenData.InputSourceName = "USB-C1 " + global::IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Properties.Resources.Text_Video;
                    break;
                case InputSourceTypes.HDMI1:
                    screenData.InputSourceName = "HDMI 1";
                    break;
                case InputSourceTypes.HDMI2:
                    screenData.InputSourceName = "HDMI 2";
                    break;
                case InputSourceTypes.DisplayPort:
                    screenData.InputSourceName = "DisplayPort";
                    break;
            }
            return screenData;
        }

        /// <summary>
        /// Writes entry i into slot i of ScreenDataCollection through the indexer, so the
        /// collection must already hold at least as many slots as there are inputs. Replacing items
        /// this way keeps the collection's size unchanged.
        /// </summary>
        private void SetInputs(List<InputData> inputData)
        {
            for (var i = 0; i < inputData.Count; i++)
            {
                var screenData = GetScreenData(inputData[i]);
                ScreenDataCollection[i] = screenData;
            }
        }

        /// <summary>
        /// Swaps the first two screens in place. This needs at least two entries and is called only
        /// after the device accepts a switch.
        /// </summary>
        private void SwitchInputs()
        {
            var tempScreen1Data = ScreenDataCollection[0];
            ScreenDataCollection[0] = ScreenDataCollection[1];
            ScreenDataCollection[1] = tempScreen1Data;
        }

        /// <summary>
        /// Marks the chosen mode as selected in the UI and updates the input-switch menu and the
        /// enhance slider. For the four corner picture-in-picture modes, it also sends the mode to
        /// the device.
        /// </summary>
        private void SetViewingMode(ViewingModeTypes mode)
        {
            var isEnhanceSliderVisible = mode == ViewingModeTypes.PIP_PBP_LeftBottom ||
                                         mode == ViewingModeTypes.PIP_PBP_RightBottom ||
                                         mode == ViewingModeTypes.PIP_PBP_LeftTop ||
                                         mode == ViewingModeTypes.PIP_PBP_RightTop;

            // SingleOrDefault throws if a mode appears in more than one of the three collections.
            // Each mode must therefore be listed at most once across them. A mode found nowhere
            // leaves the current selection as it is.
            var viewingMode = FullScreenCollection.Concat(PictureByPictureCollection)
                .Concat(PictureInPictureCollection).SingleOrDefault(a => a.Mode == mode);

            if (viewingMode != null)
            {
                // The old selection is cleared first, so at most one tile shows as selected.
                if (CurrentModeData != null)
                {
                    CurrentModeData.IsSelected = false;
                }

                viewingMode.IsSelected = true;
                CurrentModeData = viewingMode;
            }

            // Input switching needs two inputs, so the menu is disabled only in Root (full screen)
            // mode.
            if (mode != ViewingModeTypes.Root)
            {
                SwitchInputButton.MenuEnabled = true;
            }
            else
            {
                SwitchInputButton.MenuEnabled = false;
            }

            EnhanceSliderVisible = isEnhanceSliderVisible;

            if (isEnhanceSliderVisible)
            {
                // The device call runs in the background, so this method returns before the
                // monitor answers. The mode is saved and the event sent only if the device reports
                // success.
                Task.Run(async () =>
                {
                    var success = await GearSwitchModule.Device.SetViewingMode(_model, mode);
                    if (success)
                    {
                        Settings.Default.ViewingMode = (int)mode;
                        Settings.Default.Save();
                        SendCustomGAEvent(mode.ToString());
                    }
                });
            }
        }

        /// <summary>
        /// Handles a tile click. It runs entirely on a background task: it resets device defaults,
        /// adjusts the UI for the mode family, sends the mode, saves it on success and then calls
        /// SetViewingMode. For the four corner modes, SetViewingMode sends the mode to the device
        /// again.
        /// </summary>
        private void OnViewingModeClick(object parameter)
        {
            Task.Run(async () =>
            {
                await GearSwitchModule.Device.SetDefaultValue(_model);
                // The parameter is the boxed ViewingModeTypes from the tile. The casts below throw
                // if any other type is passed.
                switch (parameter)
                {
                    case ViewingModeTypes.Root:
                        this.LogInfo("AccessoryFullscreenQuick");
                        SwitchInputButton.MenuEnabled = false;
                        break;

                    // The three picture-by-picture modes share one branch: they enable the switch
                    // menu but do not show the enhance slider.
                    case ViewingModeTypes.PIP_PBP_Small or ViewingModeTypes.PBP_1_1 or ViewingModeTypes.PIP_PBP_Large:
                        this.LogInfo("AccessoryPbpQuick");
                        SwitchInputButton.MenuEnabled = true;
                        break;

                    case ViewingModeTypes.PIP_PBP_LeftBottom:
                        this.LogInfo("AccessoryPipBottomLeftQuick");
                        EnhanceSliderVisible = true;
                        break;

                    case ViewingModeTypes.PIP_PBP_RightBottom:
                        this.LogInfo("AccessoryPipBottomRightQuick");
                        EnhanceSliderVisible = true;
                        break;

                    case ViewingModeTypes.PIP_PBP_LeftTop:
                        this.LogInfo("AccessoryPipTopLeftQuick");
                        EnhanceSliderVisible = true;
                        break;

                    case ViewingModeTypes.PIP_PBP_RightTop:
                        this.LogInfo("AccessoryPipTopRightQuick");
                        EnhanceSliderVisible = true;
                        break;
                }
                var success = await GearSwitchModule.Device.SetViewingMode(_model, (ViewingModeTypes)parameter);
                if (success)
                {
                    Settings.Default.ViewingMode = (int)parameter;
                    Settings.Default.Save();
                    SendCustomGAEvent(parameter.ToString());
                }
                SetViewingMode((ViewingModeTypes)parameter);

            });
        }

        /// <summary>
        /// Asks the device to swap the rename types now on screen 0 and screen 1. The trailing
        /// GetResult blocks the calling thread until the background task finishes.
        /// </summary>
        private void OnSwitchInputButtonClick(string obj)
        {
            Task.Run(async () =>
            {
                if (ScreenDataCollection.Count() < 1)
                {
                    return;
                }

                ScreenDataCollection.Reverse();
                var isSuccess = await GearSwitchModule.Device.SwitchScreenMode(this._model, ScreenDataCollection[0].InputData.RenameInput, ScreenDataCollection[1].InputData.RenameInput);
                if (isSuccess)
                {
                    // SwitchScreenMode is toggled, not set, so each accepted switch flips the
                    // stored value once. The local screens are swapped only after the device
                    // accepts.
                    Settings.Default.SwitchScreenMode = !Settings.Default.SwitchScreenMode;
                    Settings.Default.Save();
                    SwitchInputs();
                    SendCustomGAEvent(obj);
                }
                else
                {
                    ScreenDataCollection.Reverse();
                }
            }).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Applies a new picture-in-picture size, then rebuilds the screens using the viewing mode
        /// last saved in Settings.Default.
        /// </summary>
        private void OnPictureInPictureSizeChange(object size)
        {
            Task.Run(async () =>
            {
                PictureInPictureSize = (int)size;
                await _model.SetPIPSize(PictureInPictureSize);
                var inputData = await GetInputData((ViewingModeTypes)Settings.Default.ViewingMode);
                SetInputs(inputData);
                // Only the two top-corner modes turn the gear switch on after a resize. The status
                // is stored only if reading it back gives true. A null or false reply leaves the
                // stored status unchanged.
                if ((int)Settings.Default.ViewingMode == (int)ViewingModeTypes.PIP_PBP_LeftTop ||
                    (int)Settings.Default.ViewingMode == (int)ViewingModeTypes.PIP_PBP_RightTop)
                {
                    await _model.SetOGSStatus(true);
                    var isOn = (bool?)await _model.GetOGSStatus() == true;
                    if (isOn)
                    {
                        Settings.Default.GearSwitchEnabledStatus = true;
                        GearSwitchOnOffStatus = true;
                        Settings.Default.Save();
                    }
                }
            });
        }

        /// <summary>
        /// Toggles a port's lock, unless the port is null or is showing a warning. A locked port
        /// always has its hotkey disabled. Unlocking restores the port's hotkey from the global
        /// setting, which matches how OnIsHotkeyEnableCommand skips locked ports.
        /// </summary>
        private void OnLockClickCommand(object obj)
        {
            var portData = (PortData) obj;
            if (portData != null && !portData.IsShowPortWarning)
            {
                portData.IsLocked = !portData.IsLocked;
                if (portData.IsLocked)
                {
                    portData.IsHotKeyEnabled = false;
                }
                else
                {
                    portData.IsHotKeyEnabled = GearSwitchUiData.IsHotKeyEnabled;
                }
                _model.SetLockPort(portData.PortIndex, portData.IsLocked);
            }
        }

        /// <summary>
        /// The binding has already changed IsCheckedPortSwitch when this runs. While CheckIsOSDOpen
        /// is true, the flag is flipped back so the UI shows the old state and nothing is sent.
        /// </summary>
        private void OnPortSwitchCheckedCommand(object obj)
        {
            var portData = (PortData) obj;
            if (CheckIsOSDOpen())
            {
                this.LogInfo($"{GetType().Name}, OSD is opened.");
                if (portData != null)
                {
                    portData.IsCheckedPortSwitch = !portData.IsCheckedPortSwitch;
                }
                return;
            }
            
            if (portData != null) _model.SetPortSwitch(portData.PortIndex, portData.IsCheckedPortSwitch);

        }

        /// <summary>
        /// Uses the same revert rule as the port switch, but it sends only the clicked port's
        /// checked state to the model's mouse port setting. No port index is passed.
        /// </summary>
        private void OnMousePortSwitchCheckedCommand(object obj)
        {
            var portData = (PortData) obj;
            if (CheckIsOSDOpen())
            {
                this.LogInfo($"{GetType().Name}, OSD is opened.");
                if (portData != null)
                {
                    portData.IsCheckedPortSwitch = !portData.IsCheckedPortSwitch;
                }
                return;
            }
            
            if (portData != null) this._model.SetMousePortSwitch(portData.IsCheckedPortSwitch);
        }

        /// <summary>
        /// After the OSD check, turning the switch on queries the connection status and turning it
        /// off shows the information bar. In both cases the on/off request is then sent in the
        /// background.
        /// </summary>
        private void OnGearSwitchCheckedCommand(object obj)
        {
            if (CheckIsOSDOpen())
            {
                this.LogInfo($"{GetType().Name}, OSD is opened.");
                GearSwitchUiData.GearSwitchEnabled = !GearSwitchUiData.GearSwitchEnabled;
                
                return;
            }

            if (GearSwitchUiData.GearSwitchEnabled)
            {
                _model.QueryConnectionStatus();
            }
            else
            {
                GearSwitchOffInforBar.InforBarControlVisibility = Visibility.Visible;
            }

            Task.Run(async () =>
            {
                await UpdeateGearSwitchOnOffStatus();
            });
        }

        private void OnFileTransferCheckedCommand(object obj)
        {
            if (CheckIsOSDOpen())
            {
                this.LogInfo($"{GetType().Name}, OSD is opened.");
                GearSwitchUiData.FileTransferEnabled = !GearSwitchUiData.FileTransferEnabled;

                return;
            }
            
            var isOn = GearSwitchUiData.FileTransferEnabled;
            _model.SetFileTransfer(isOn);
        }

        /// <summary>
        /// Unlike the other toggles, this one has no OSD check, so the value is always passed to
        /// the model.
        /// </summary>
        private void OnMouseMovementCheckedCommand(object obj)
        {
            var isChecked = GearSwitchUiData.MouseMovementEnabled;
            _model.SetMouseMovement(isChecked);
        }

        /// <summary>
        /// Applies the global hotkey setting to every unlocked port and then to the model. Locked
        /// ports keep their hotkey disabled.
        /// </summary>
        private void OnIsHotkeyEnableCommand(object obj)
        {
            var isEnable = GearSwitchUiData.IsHotKeyEnabled;
            foreach (var port in PortDataCollection)
            {
                if (!port.IsLocked)
                {
                    port.IsHotKeyEnabled = isEnable;
                }
            }
            _model.SetHotKey(isEnable);
        }

        private void OnGlobalSwitchCheckedCommand(object obj)
        {
            if (CheckIsOSDOpen())
            {
                this.LogInfo($"{GetType().Name}, OSD is opened.");
                GearSwitchUiData.GlobalSwitchIsHostSide = !GearSwitchUiData.GlobalSwitchIsHostSide;
                
                return;
            }
            
            var isGlobalSwitch = GearSwitchUiData.GlobalSwitchIsHostSide;
            _model.SetGlobalSwitch(isGlobalSwitch);
        }

        /// <summary>
        /// Hides the information bar that OnGearSwitchCheckedCommand shows when the switch is
        /// turned off.
        /// </summary>
        private void OnGearSwitchOffInforBarCloseCommand()
        {
            GearSwitchOffInforBar.InforBarControlVisibility = Visibility.Collapsed;
        }

        private void OnTutorialClickCommand(object obj)
        {
            Task.Run(() =>
            {
                TutorialVisibility = Visibility.Visible;
            });
        }

        private void OnViewTutorialClickCommand(object obj)
        {
            Task.Run(() =>
            {
                TutorialVisibility = Visibility.Visible;
            });
        }

        /// <summary>
        /// Moves the current-page marker to the next page. For example, with 3 pages and page 2
        /// current, nextIndex is (2+1)%3 = 0: the tutorial is hidden and page 0 becomes current
        /// again for next time. If no page is marked current, nothing changes.
        /// </summary>
        private void OnTutorialNextClickCommand(object obj)
        {
            Task.Run(
                () =>
                {
                    for (var i = 0; i < PaginationCollection.Count(); i++)
                    {
                        if (PaginationCollection[i].IsCurrentPage)
                        {
                            PaginationCollection[i].IsCurrentPage = false;

                            var nextIndex = (i + 1) % PaginationCollection.Count();
                            if (nextIndex == 0)
                            {
                                TutorialVisibility = Visibility.Hidden;
                            }

                            PaginationCollection[nextIndex].IsCurrentPage = true;
                            PaginationData = PaginationCollection[nextIndex];
                            return;
                        }
                    }
                });
        }

        /// <summary>
        /// Hides the tutorial and resets paging to the first page. Indexing page 0 needs at least
        /// one page.
        /// </summary>
        private void OnCloseTutorialCommand(object obj)
        {
            Task.Run(() =>
            {
                TutorialVisibility = Visibility.Hidden;

                for (var i = 1; i < PaginationCollection.Count(); i++)
                {
                    PaginationCollection[i].IsCurrentPage = false;
                }
                PaginationCollection[0].IsCurrentPage = true;
                PaginationData = PaginationCollection.FirstOrDefault();
            });
        }

        /// <summary>
        /// Sends the requested gear switch state to the device and confirms it by reading it back.
        /// If no serial number exists, it returns at once without touching the UI lock.
        /// </summary>
        private async Task UpdeateGearSwitchOnOffStatus()
        {
            if (!_model.CheckSerialNumberExist())
            {
                return ;
            }

            // The UI stays disabled from here until the final line, so a second toggle cannot be
            // sent while this request is in progress.
            GearSwitchUiData.IsUiFunctionDisable = true;
            await _model.SetOGSStatus(GearSwitchUiData.GearSwitchEnabled);
            // Success means the status read back equals the requested value. A null reply counts
            // as failure.
            var isOn = (bool?)await _model.GetOGSStatus() == GearSwitchUiData.GearSwitchEnabled;
            if (isOn)
            {
                Settings.Default.GearSwitchEnabledStatus = GearSwitchUiData.GearSwitchEnabled;
                GearSwitchOnOffStatus = GearSwitchUiData.GearSwitchEnabled;
                // When the switch is turned off, every port is shown as unswitched and offline.
                if (!GearSwitchUiData.GearSwitchEnabled)
                {
                    foreach (var port in PortDataCollection)
                    {
                        port.IsCheckedPortSwitch = false;
                        port.IsOnline = false;
                    }
                }
            }
            else
            {
                // If the device rejects the request and the saved status is off, the checkbox is
                // set back off.
                if (!Settings.Default.GearSwitchEnabledStatus)
                {
                    GearSwitchUiData.GearSwitchEnabled = false;
                }
            }
            // The blocking wait keeps the UI disabled for 3 seconds after the device replies, and
            // only then enables it again.
            Task.Delay(TimeSpan.FromMilliseconds(3000)).Wait();
            GearSwitchUiData.IsUiFunctionDisable = false;
        }

        #endregion
    }
}
