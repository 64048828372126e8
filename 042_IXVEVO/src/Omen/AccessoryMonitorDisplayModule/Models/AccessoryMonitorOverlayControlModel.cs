/*
 * Reads and writes a monitor's on-screen overlay settings: the FPS counter, the crosshair and its
 * position, the game timer, and the dynamic crosshair. Most settings go out through
 * SetVCPValueAsync as a single value on feature 0xF4, built as a command base plus an index or
 * enum value. Readings use the same feature: a query code is written first, then 0xF4 is read
 * back. SetDisplayConfiguration and ResetMonitorConfiguration chain the per-setting setters in a
 * fixed order, and GetOverlayConfiguration reads settings from profile storage or from the
 * monitor. Virtual flags let derived models turn timer and dynamic-crosshair steps on or off.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class AccessoryMonitorOverlayControlModel : AccessoryMonitorBaseModel, IAccessoryMonitorOverlayControlModel
    {
        /// <summary>
        /// Pause passed to TaskDelay between write groups in SetDisplayConfiguration. Nothing in
        /// this class assigns it, so it keeps its default unless a derived class sets it.
        /// </summary>
        protected int _delayTime;
        /// <summary>
        /// Re-evaluated on every access by calling the helper with the product.
        /// GetOverlayConfiguration clones it before changing any fields.
        /// </summary>
        public virtual OverlayDataInfo DefaultSettingData => AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(_displayProduct);
        /// <summary>
        /// Get-only with no initializer, so it has no value here unless overridden.
        /// SetDynamicCrosshair appends the current session id to it to form the pipe name.
        /// </summary>
        public virtual string DCMPipeStr { get; }
        /// <summary>
        /// Read only by ResetMonitorConfiguration, which disables the dynamic crosshair first when
        /// this is true.
        /// </summary>
        public virtual bool DynamicCrosshairSupport => true;

        /// <summary>
        /// Gates the timer writes in SetDisplayConfiguration and ResetMonitorConfiguration, and the
        /// timer reads in GetOverlayConfiguration.
        /// </summary>
        public virtual bool GameTimerSupport => true;

        public virtual bool GameTimerConflictWithFPS => false;

        /// <summary>
        /// When true, the reset writes each default FPS counter value separately. Otherwise the
        /// reset sends the single code 3 on 0xF4.
        /// </summary>
        public virtual bool ManuallyResetDefault => false;

        public AccessoryMonitorOverlayControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }

        #region Interface Function Section

        /// <summary>
        /// Both overlays are switched off before their colour, style, position and location change.
        /// Each is switched on again only when dataInfo says On, so an Off in dataInfo leaves it
        /// off.
        /// </summary>
        public virtual async Task SetDisplayConfiguration(OverlayDataInfo dataInfo, IntPtr? handle = null)
        {
            await SetFPSCounterStatus(OnOffSwitch.Off, handle);
            await SetCrosshairStatus(OnOffSwitch.Off, handle);
            // Waits once after both overlays are off and again after the appearance writes, before
            // any overlay is turned back on.
            await TaskDelay(_delayTime);
            await SetCrosshairColor(dataInfo.CrosshairColor, handle);
            await SetCrosshairStyle(dataInfo.CrosshairStyleTable, handle);
            await SetCrosshairPosition(dataInfo.Position_X, dataInfo.Position_Y, handle);
            await SetFPSCounterLocation(dataInfo.FpsCounterLocation, handle);
            await SetFPSCounterColor(dataInfo.FrameRateCounterColor, handle);
            await TaskDelay(_delayTime);

            // Timer settings are written while the FPS counter and crosshair are still off.
            if (GameTimerSupport)
            {
                await SetTimerConfiguration(dataInfo, handle);
                await TaskDelay(_delayTime);
            }

            // Each turn-on step has its own delay in front of it, so enabling both overlays waits
            // twice.
            if (dataInfo.FpsCounterStatus == OnOffSwitch.On)
            {
                await TaskDelay(_delayTime);
                await SetFPSCounterStatus(OnOffSwitch.On, handle);
            }
            if (dataInfo.CrosshairOverlayStatus == OnOffSwitch.On)
            {
                await TaskDelay(_delayTime);
                await SetCrosshairStatus(OnOffSwitch.On, handle);
            }

            // Set DCM last
            SetDynamicCrosshair(false, handle);
            // The dynamic crosshair is enabled only when the crosshair itself is on, 300 ms after
            // the disable. SetDynamicCrosshair returns void, so neither call is awaited.
            if (dataInfo.DynamicCrosshairEnable && dataInfo.CrosshairOverlayStatus == OnOffSwitch.On)
            {
                await TaskDelay(300);
                SetDynamicCrosshair(true, handle);
            }

        }

        /// <summary>
        /// No call here passes a handle. The reset ends by saving DefaultSettingData to the
        /// "Overlay"/"DisplayInfo" profile entry, so a later GetOverlayConfiguration with profile
        /// support returns the defaults.
        /// </summary>
        public virtual async Task ResetMonitorConfiguration()
        {
            // reset OSD
            if (ManuallyResetDefault)
            {
                await SetFPSCounterStatus(DefaultSettingData.FpsCounterStatus);
                await SetFPSCounterLocation(DefaultSettingData.FpsCounterLocation);
                await SetFPSCounterColor(DefaultSettingData.FrameRateCounterColor);
            }
            else
            {
                uint code = 3;
                await SetVCPValueAsync(0xF4, code);
            }

            if (DynamicCrosshairSupport)
            {
                SetDynamicCrosshair(false);
                await TaskDelay(300);
            }

            // As in SetDisplayConfiguration, the crosshair is turned off before its colour, style
            // and position change. It is turned back on only if the default status is On.
            await SetCrosshairStatus(OnOffSwitch.Off);
            await SetCrosshairColor(DefaultSettingData.CrosshairColor);
            await SetCrosshairStyle(DefaultSettingData.CrosshairStyleTable);
            await SetCrosshairPosition(DefaultSettingData.Position_X, DefaultSettingData.Position_Y);
            if (DefaultSettingData.CrosshairOverlayStatus == OnOffSwitch.On)
            {
                await SetCrosshairStatus(OnOffSwitch.On);
            }

            if (GameTimerSupport)
            {
                await SetTimerConfiguration(DefaultSettingData);
            }
            SaveProfileData("Overlay", "DisplayInfo", DefaultSettingData, true);
        }

        /// <summary>
        /// Provide the monitor overlay current configuration, only get value when it be supported.
        /// </summary>
        public virtual OverlayDataInfo GetOverlayConfiguration(string rootName = "", IntPtr? handle = null)
        {
            OverlayDataInfo overlayInfo = null;

            // 讀取 Profile 設定
            if (ProfileSupport)
            {
                // An empty or null rootName falls back to the product's profile root name.
                var rootNameString = string.IsNullOrEmpty(rootName) ? GetProfileRootName(_displayProduct) : rootName;
                overlayInfo = MonitorStorageHelper.GetProfileValue<OverlayDataInfo>("Overlay", "DisplayInfo", rootNameString);

                // With no stored profile value, the result starts as a copy of the defaults, so
                // the caller never gets null on this branch.
                if (overlayInfo == null)
                {
                    overlayInfo = DefaultSettingData.Clone() as OverlayDataInfo;
                }

                if (GameTimerSupport)
                {
                    // Timer fields are taken from the global registry value, not the per-profile
                    // value, when one exists. The other fields keep their profile values.
                    var globalData = MonitorStorageHelper.GetGlobalValueFromREG<OverlayDataInfo>("Overlay", "DisplayInfo", rootNameString);
                    if (globalData != null)
                    {
                        overlayInfo.TimerStatus = globalData.TimerStatus;
                        overlayInfo.TimerType = globalData.TimerType;
                        overlayInfo.TimerColor = globalData.TimerColor;
                        overlayInfo.TimerMessageIndex = globalData.TimerMessageIndex;
                        overlayInfo.TimerMinute = globalData.TimerMinute;
                    }
                }
            }
            // 讀不到 Profile Value
            else
            {
                // Without profile support, the monitor is queried, and each field is overwritten
                // only when its read returns a value. A failed read therefore leaves the default
                // in place.
                overlayInfo = DefaultSettingData.Clone() as OverlayDataInfo;

                #region Overlay - Crosshair
                // The handle is resolved once, so every read below targets the same display.
                if (!handle.HasValue)
                {
                    handle = GetConnectedDisplay();
                }

                var tempValue = MonitorVCPConfiguration.GetCrosshairStatus(handle);
                if (tempValue.HasValue)
                {
                    overlayInfo.CrosshairOverlayStatus = tempValue.Value;
                }

                var tempDict = MonitorVCPConfiguration.GetCrosshairStyle(overlayInfo.CrosshairStyleTable, handle);
                if (tempDict != null)
                {
                    overlayInfo.CrosshairStyleTable = tempDict;
                }

                // The colour read returns a pair. Item2 sets DynamicCrosshairEnable even when
                // Item1, the colour, is null.
                var tempResult = MonitorVCPConfiguration.GetCrosshairColor(_displayProduct, AccessoryMonitorDefaultConfigHelper.CrosshairColorList(_displayProduct), handle);
                if (tempResult != null)
                {
                    overlayInfo.DynamicCrosshairEnable = tempResult.Item2;
                    if (tempResult.Item1 != null)
                    {
                        overlayInfo.CrosshairColor = tempResult.Item1.Value;
                    }
                }
                #endregion
                #region Overlay - Crosshair Position
                // Position is read only for products the helper reports as supporting crosshair
                // movement; otherwise the default X and Y stay.
                if (AccessoryMonitorDefaultConfigHelper.CrosshairMoveSupportCheck(_displayProduct))
                {
                    var tempPosX = MonitorVCPConfiguration.GetCrosshairPositionX(handle);
                    if (tempPosX.HasValue)
                    {
                        overlayInfo.Position_X = tempPosX.Value;
                    }
                    var tempPosY = MonitorVCPConfiguration.GetCrosshairPositionY(handle);
                    if (tempPosY != null)
                    {
                        overlayInfo.Position_Y = tempPosY.Value;
                    }
                }
                #endregion
                #region Overlay - FPS Counter
                tempValue = MonitorVCPConfiguration.GetFPSCounterStatus(_displayProduct, handle);
                if (tempValue.HasValue)
                {
                    overlayInfo.FpsCounterStatus = tempValue.Value;
                }

                var tempColor = MonitorVCPConfiguration.GetFPSCounterColor(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(_displayProduct), handle);
                if (tempColor != null)
                {
                    overlayInfo.FrameRateCounterColor = tempColor.Value;
                }

                var tempLocation = MonitorVCPConfiguration.GetFPSCounterLocation(handle);
                if (tempLocation.HasValue)
                {
                    overlayInfo.FpsCounterLocation = tempLocation.Value;
                }
                #endregion
                #region Overlay - Game Timer
                if (GameTimerSupport)
                {
                    // The timer type is not read for Perseus2, so TimerStatus and TimerType keep
                    // their defaults there. A read of TimerType.OFF sets the status to Off and
                    // keeps the default type.
                    if (_displayProduct != DisplayProductEnum.Perseus2)
                    {
                        var tempTimerType = MonitorVCPConfiguration.GetTimerType(handle);
                        if (tempTimerType.HasValue)
                        {
                            if (tempTimerType.Value == TimerType.OFF)
                            {
                                overlayInfo.TimerStatus = OnOffSwitch.Off;
                            }
                            else
                            {
                                overlayInfo.TimerStatus = OnOffSwitch.On;
                                overlayInfo.TimerType = tempTimerType.Value;
                            }
                        }
                    }

                    tempColor = MonitorVCPConfiguration.GetTimerColor(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(_displayProduct), handle);
                    if (tempColor != null)
                    {
                        overlayInfo.TimerColor = tempColor.Value;
                    }

                    var tempLongValue = MonitorVCPConfiguration.GetTimerMessage(handle);
                    if (tempLongValue.HasValue)
                    {
                        overlayInfo.TimerMessageIndex = tempLongValue.Value;
                    }

                    var tempIntValue = MonitorVCPConfiguration.GetTimerMinute(handle);
                    if (tempIntValue != null)
                    {
                        overlayInfo.TimerMinute = tempIntValue.Value;
                    }
                }
                #endregion
            }

            return overlayInfo;
        }

        /// <summary>
        /// Each of these helpers reads one value synchronously and then waits 50 ms before
        /// returning it. This spaces out consecutive reads to the monitor.
        /// </summary>
        async Task<TimerType?> GetMonitorTimerType(IntPtr? handle = null)
        {
            var result= MonitorVCPConfiguration.GetTimerType(handle);
            await TaskDelay(50);
            return result;
        }

        async Task<Color?> GetMonitorTimerColor(IntPtr? handle = null)
        {
            var result = MonitorVCPConfiguration.GetTimerColor(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(_displayProduct), handle);
            await TaskDelay(50);
            return result;
        }

        async Task<uint?> GetMonitorTimerMessage(IntPtr? handle = null)
        {
            var result = MonitorVCPConfiguration.GetTimerMessage(handle);
            await TaskDelay(50);
            return result;
        }

        async Task<int?> GetMonitorTimerMinute(IntPtr? handle = null)
        {
            var result= MonitorVCPConfiguration.GetTimerMinute(handle);
            await TaskDelay(50);
            return result;
        }

        async Task<bool?> GetMonitorTimerHide(IntPtr? handle = null)
        {
            var result = MonitorVCPConfiguration.GetTimerHide(handle);
            await TaskDelay(50);
            return result;
        }
        #endregion
        #region Basic Function Section

        public virtual async Task SetFPSCounterStatus(OnOffSwitch status, IntPtr? handle = null)
        {
            // The code is the OnOffSwitch value itself, with no offset added.
            await SetVCPValueAsync(0xF4, (uint)status, handle);
        }

        /// <summary>
        /// Set all the monitor timer information.
        /// </summary>
        /// <param name="dataInfo"> The timer information will be include (timer type、timer color、timer minute、timer message index)</param>
        public virtual async Task SetTimerConfiguration(OverlayDataInfo dataInfo, IntPtr? handle = null)
        {
            // Colour and message are written with needTurnOnStatus false, so CheckTimerStatus is
            // not triggered. The minute is written only for Countdown.
            await SetTimerColor(dataInfo.TimerColor, dataInfo.TimerType, false, handle);
            await SetTimerMessage(dataInfo.TimerMessageIndex, dataInfo.TimerType, false, handle);

            if (dataInfo.TimerType == TimerType.Countdown)
            {
                await SetTimerMinute(dataInfo.TimerMinute, handle);
            }

            if (dataInfo.TimerStatus != OnOffSwitch.Off)
            {
                await SetTimerHideStatus(false, handle);
            }

            // On Perseus2 the type and then the status are always written. On other products an
            // Off status is written directly; otherwise writing the type is the final step.
            if (_displayProduct == DisplayProductEnum.Perseus2)
            {
                await SetTimerType(dataInfo.TimerType, false, false, handle);
                await SetTimerStatus(dataInfo.TimerStatus, handle);
            }
            else
            {
                if (dataInfo.TimerStatus == OnOffSwitch.Off)
                {
                    await SetTimerStatus(dataInfo.TimerStatus, handle);
                }
                else
                {
                    await SetTimerType(dataInfo.TimerType, false, false, handle);
                }
            }
        }

        public virtual async Task SetTimerStatus(OnOffSwitch status, IntPtr? handle = null)
        {
            uint offset = 0x300;

            // Status codes are 0x300 plus the OnOffSwitch value. CheckTimerStatus compares its
            // reading against 0x300.
            await SetVCPValueAsync(0xF4, ((uint)status + offset), handle);
        }

        public virtual async Task SetFPSCounterLocation(FPSCounterLocation location, IntPtr? handle = null)
        {
            // Location enum values are taken as 1-based; temp is the zero-based index, and the
            // code adds temp/2 and temp%2 onto 0x200. Example: TopLeft (1) gives 0x200, TopRight (3)
            // 0x201, BottomLeft (4) 0x202, BottomRight (6) 0x203, the codes GetFPSCounterLocation reads.
            var temp = ((int)location - 1);
            uint i = (uint)temp / 2;
            uint j = (uint)temp % 2;
            uint code = i + j + 0x200;

            await SetVCPValueAsync(0xF4, code, handle);
        }

        public virtual async Task SetCrosshairStatus(OnOffSwitch status, IntPtr? handle = null)
        {
            await SetVCPValueAsync(0xF4, (uint)(0xA00 + (int)status), handle); //0xA00 or 0xA01
        }

        public virtual async Task SetCrosshairColor(Color color, IntPtr? handle = null)
        {
            // The code is 0xB00 plus the colour's position in the helper's list, matched by
            // comparing Color.ToString() text. For example, the third list entry gives 0xB02.
            var code = (uint)AccessoryMonitorDefaultConfigHelper.CrosshairColorList(_displayProduct).FindIndex(str => str == color.ToString()) + 0xB00;
            await SetVCPValueAsync(0xF4, code, handle); //0xB00~0xB07
        }

        public virtual async Task SetCrosshairStyle(Dictionary<CrosshairStyle, bool> styleTable, IntPtr? handle = null)
        {
            // GetStyleCode turns the table into a bit mask. For example, a mask of 6 is sent as
            // 0x1106.
            var code = GetStyleCode(styleTable);
            await SetVCPValueAsync(0xF4, code + 0x1100, handle); //0x1100~0x110D
        }
        public virtual async Task SetCrosshairPosition(int X, int Y, IntPtr? handle = null)
        {
            // X and Y are sent as raw values on their own features, 0xE4 and 0xE5, not on 0xF4.
            await SetVCPValueAsync(0xE4, (uint)X, handle); //0x00~0xC7
            await SetVCPValueAsync(0xE5, (uint)Y, handle); //0x00~0xE6
        }

        public virtual void SetDynamicCrosshair(bool enable, IntPtr? handle = null)
        {
            // A message is sent only when a handle resolves and appears in DisplayLookUpTable;
            // otherwise the call does nothing. SendMsgAsync is not awaited, so this returns before
            // delivery.
            var dcm = new PipeClientV2(DCMPipeStr + Process.GetCurrentProcess().SessionId);
            IntPtr? currentHandle = handle ?? GetConnectedDisplay();
            if (currentHandle != null && AccessoryDisplayHelper.Instance.DisplayLookUpTable.TryGetValue((IntPtr)currentHandle, out string displayName))
            {
                dcm.SendMsgAsync(new PerseusRevMsg()
                {
                    SendParameter = new DynamicCrosshairData() { Enable = enable, DisplayName = displayName },
                });
            }
        }
        /// <summary>
        /// Reset DCM back to correct state if need
        /// </summary>
        public virtual void ResetDynamicCrosshair(IntPtr? handle = null)
        {
            // Runs off-then-on on a background task without awaiting it, so the caller returns
            // immediately. The 300 ms gap matches the one in SetDisplayConfiguration.
            Task.Run(async () =>
            {
                SetDynamicCrosshair(false, handle);
                await TaskDelay(300);
                SetDynamicCrosshair(true, handle);
            });
        }

        public virtual async Task SetFPSCounterColor(Color color, IntPtr? handle = null)
        {
            uint offset = 0x100;
            // Same list lookup as the crosshair colour, but with base 0x100. For example, index 2
            // gives 0x102.
            var code = (uint)AccessoryMonitorDefaultConfigHelper.CrosshairColorList(_displayProduct).FindIndex(str => str == color.ToString());

            await SetVCPValueAsync(0xF4, code + offset, handle); //0x100~0x11D

        }

        public virtual async Task SetTimerColor(Color color, TimerType type, bool needTurnOnStatus, IntPtr? handle = null)
        {
            uint offset = 0x500;
            // Base 0x500 plus the list index. When needTurnOnStatus is true, CheckTimerStatus
            // afterwards makes sure the timer is visible and running.
            var code = (uint)AccessoryMonitorDefaultConfigHelper.CrosshairColorList(_displayProduct).FindIndex(str => str == color.ToString());

            await SetVCPValueAsync(0xF4, code + offset, handle); // 0x500 ~ 0x0507 

            if (needTurnOnStatus)
            {
                await CheckTimerStatus(type, handle);
            }
        }

        public virtual async Task SetTimerType(TimerType type, bool needTurnOnStatus, bool needCheckHideStatus, IntPtr? handle = null)
        {
            var offset = 0x306;

            // Unhiding is done here only when CheckTimerStatus will not run, because
            // CheckTimerStatus unhides on its own.
            if (!needTurnOnStatus && needCheckHideStatus)
            {
                await SetTimerHideStatus(false, handle);
            }
            // The code is 0x306 plus the TimerType value.
            await SetVCPValueAsync(0xF4, (uint)((int)type + offset), handle); // 0x306 ~ 0x0308 

            if (needTurnOnStatus)
            {
                await CheckTimerStatus(type, handle);
            }
        }

        public virtual async Task SetTimerHideStatus(bool status, IntPtr? handle = null)
        {
            // Writing 0x8800 and then reading 0xF4 queries the current hide state. A status of
            // true maps to 0x800 and false to 0x801. The code is written only when the reading
            // differs; a reading that is not a uint skips the write.
            await SetVCPValueAsync(0xF4, 0x8800, handle);
            var showCode = await GetVCPValueAsync(0xF4, handle) as uint?;

            uint code = (uint)(status ? 0x800 : 0x801);
            if (showCode.HasValue && ((uint)showCode != code))
            {
                await SetVCPValueAsync(0xF4, code, handle);
            }
        }

        public virtual async Task SetTimerMessage(uint messageIndex, TimerType type, bool needTurnOnStatus, IntPtr? handle = null)
        {
            uint offset = 0x400;
            // The code is 0x400 plus the index. For example, index 3 gives 0x403.
            await SetVCPValueAsync(0xF4, messageIndex + offset, handle);

            if (needTurnOnStatus)
            {
                await CheckTimerStatus(type, handle);
            }
        }

        public virtual async Task SetTimerMinute(int minute, IntPtr? handle = null)
        {
            // The minute write goes to the given display, or the default display when no handle
            // is given.
            await SetVCPValueAsync(0xF4, GetTimerSubCode(minute), handle);

        }

        public virtual async Task SetTimerBehavior(TimerAction timerBehavior, TimerType type, bool needTurnOnStatus, int minutes = 0, IntPtr? handle = null)
        {
            uint code = 0x0;

            // Reset, Start and Pause map to fixed codes. Both SetMinutes cases write the minute
            // code and leave code at 0, and any other action also leaves it at 0, so no second
            // write follows.
            switch (timerBehavior)
            {
                case TimerAction.Reset:
                    code = 0x308;
                    break;
                case TimerAction.Start:
                    code = 0x309;
                    break;
                case TimerAction.Pause:
                    code = 0x30A;
                    break;
                case TimerAction.SetMinutes_Preset:
                case TimerAction.SetMinutes_Custom:
                    await SetTimerMinute(minutes, handle);
                    break;
            }

            if (code > 0x0)
            {
                await SetVCPValueAsync(0xF4, code, handle);
            }

            if (needTurnOnStatus)
            {
                await CheckTimerStatus(type, handle);
            }
        }

        public virtual async Task CheckTimerStatus(TimerType timeType, IntPtr? handle = null)
        {
            // The timer is unhidden before its running state is queried.
            await SetTimerHideStatus(false, handle);

            // Writing 0x8300 and then reading 0xF4 returns the timer status.
            await SetVCPValueAsync(0xF4, 0x8300, handle);
            var status = await GetVCPValueAsync(0xF4, handle) as uint?;


            // An unreadable status or 0x300 starts the timer: Perseus2 through a status On write,
            // other products by writing the type.
            if (status == null || status == 0x300)
            {
                if (_displayProduct == DisplayProductEnum.Perseus2)
                {
                    await SetTimerStatus(OnOffSwitch.On, handle);
                }
                else
                {
                    await SetTimerType(timeType, false, false, handle);
                }
            }


        }

        /// <summary>
        /// Up to 5 minutes, the offset is minute minus 1; above 5, it is minute/5 + 3 with integer
        /// division. Examples: 1 gives 0x700, 5 gives 0x704, 10 gives 0x705, 15 gives 0x706. A
        /// value of 7 also gives 0x704.
        /// </summary>
        private uint GetTimerSubCode(int minute)
        {
            int count = 0;
            int offset = 0x700;
            if (minute <= 5)
            {
                count = minute - 1;
            }
            else
            {
                count = minute / 5 + 3;
            }
            return (uint)(count + offset);
        }

        /// <summary>
        /// Each entry takes the next bit in the dictionary's enumeration order, and its bit is set
        /// when the entry is true. For example, [false, true, true] gives 0b110 = 6.
        /// </summary>
        protected uint GetStyleCode(Dictionary<CrosshairStyle, bool> styleTable)
        {
            uint code = 0;
            int index = 0;
            foreach (var item in styleTable)
            {
                if (item.Value)
                {
                    code = code | (uint)(1 << index);
                }

                index++;
            }
            return code;
        }

        #endregion
    }
}
