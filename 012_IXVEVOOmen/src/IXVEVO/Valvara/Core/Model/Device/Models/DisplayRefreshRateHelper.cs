/*
 * Reads and changes the refresh rate of the internal panel, including its DRR mode. Each query
 * goes through GetInternalDisplayInfo, which runs QueryDisplayConfig (Win11 flags first, then
 * Win10 flags) and takes the first path with an embedded output technology. It returns that path's
 * GDI name, its two DRR flag bits, its rounded rate and the raw path and mode arrays. Fixed rates
 * are applied through ChangeDisplaySettingsEx on the GDI name. DRR and raw parameters are written
 * by editing the arrays and passing them back to SetDisplayConfig. Nothing is cached, so every
 * call queries the current configuration again.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Structs;
using System;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using WindowsDisplayAPI.Native.DisplayConfig;
using IXVEVO.Omen.Core.Api.User32;
using static IXVEVO.Omen.Core.Api.User32.Imports;
using static IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.CCDAPIsNativeHelper;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    /// <summary>
    /// Stateless helper with only static members; callers can use the public methods in any order
    /// because each one re-reads the display configuration.
    /// </summary>
    public class DisplayRefreshRateHelper
    {
        /// <summary>
        /// Query flag sets: the Win11 set adds VirtualRefreshRateAware, and GetInternalDisplayInfo
        /// falls back to the Win10 set when the system rejects it.
        /// </summary>
        const QueryDisplayFlags QueryWin10Flags = QueryDisplayFlags.OnlyActivePaths | QueryDisplayFlags.VirtualModeAware;
        const QueryDisplayFlags QueryWin11Flags = QueryDisplayFlags.OnlyActivePaths | QueryDisplayFlags.VirtualModeAware | QueryDisplayFlags.VirtualRefreshRateAware;
        /// <summary>
        /// Apply flags that pair with the query sets above; SetRefreshRateParam picks the one
        /// matching the flags the query succeeded with.
        /// </summary>
        const SetDisplayConfigFlags SetWin10Flags = SetDisplayConfigFlags.UseSuppliedDisplayConfig | SetDisplayConfigFlags.Apply | SetDisplayConfigFlags.SaveToDatabase | SetDisplayConfigFlags.VirtualModeAware;
        const SetDisplayConfigFlags SetWin11Flags = SetDisplayConfigFlags.UseSuppliedDisplayConfig | SetDisplayConfigFlags.Apply | SetDisplayConfigFlags.SaveToDatabase | SetDisplayConfigFlags.VirtualModeAware | SetDisplayConfigFlags.VirtualRefreshRateAware;

        /// <summary>
        /// Returns false, rather than failing, when no internal display is found.
        /// </summary>
        public static bool IsDrrCapable()
        {
            var result = false;
            if (GetInternalDisplayInfo(out string _, out bool drrCapable, out bool _, out int _, out int _, out DisplayConfigPathInfo[] _, out DisplayConfigModeInfo[] _, out bool _))
            {
                result = drrCapable;
            }
            return result;
        }

        /// <summary>
        /// Both bits must be set, so a set enable bit on a path without the capable bit still reads
        /// as disabled.
        /// </summary>
        public static bool IsDrrEnabled()
        {
            return GetInternalDisplayInfo(out var _, out var drrCapable, out var drrEnabled, out var _, out var _, out var _, out var _, out var _)
                && drrCapable && drrEnabled;
        }

        /// <summary>
        /// A fixed rate only matches while DRR is off, because the reported rate differs in DRR
        /// mode. The ±1 tolerance absorbs rounding of fractional rates, for example 143.98 Hz
        /// rounds to 144 and matches a target of 143 or 145.
        /// </summary>
        public static bool IsRefreshRate(int target)
        {
            if (GetInternalDisplayInfo(out var _, out var _, out var drrEnabled, out var refreshRate, out var _, out var _, out var _, out var _))
            {
                return !drrEnabled && Math.Abs(refreshRate - target) <= 1;
            }
            return false;
        }

        /// <summary>
        /// GetMaxRefreshRate returns -1 on failure, which never lies within 1 of a real rounded
        /// rate, so this then returns false.
        /// </summary>
        public static bool IsMaxRefreshRate()
        {
            return IsRefreshRate(GetMaxRefreshRate());
        }

        public static bool IsMinRefreshRate()
        {
            return IsRefreshRate(GetMinRefreshRate());
        }

        /// <summary>
        /// EnableDynamicRefreshRate halves the path rate by doubling its denominator, so the rate
        /// is doubled back before comparing with the maximum. Example: a 165 Hz mode reads as 82.5
        /// Hz, Math.Round gives 82 (round-half-to-even), doubling gives 164, and 164 is within 1 of
        /// 165.
        /// </summary>
        public static bool IsMaxDrr()
        {
            if (GetInternalDisplayInfo(out var _, out var _, out var drrEnabled, out var refreshRate, out var _, out var _, out var _, out var _))
            {
                if (!drrEnabled)
                {
                    return false;
                }
                // Doubling after rounding can be off by one from the true maximum, and the
                // tolerance below covers that.
                refreshRate *= 2;
                return Math.Abs(refreshRate - GetMaxRefreshRate()) <= 1;
            }
            return false;
        }

        /// <summary>
        /// Argument convention: -1 does nothing and returns false, 0 means switch to DRR, and any
        /// other value is a fixed rate in Hz. The -1 case lets callers pass the failure value of
        /// GetMaxRefreshRate or GetMinRefreshRate straight through.
        /// </summary>
        public static bool SetRefreshRate(int refreshRate)
        {
            var result = false;
            if (refreshRate != -1)
            {
                if (GetInternalDisplayInfo(out string dispalyName, out bool drrCapable, out bool drrEnabled, out int rr, out int _, out DisplayConfigPathInfo[] _, out DisplayConfigModeInfo[] _, out bool _))
                {
                    if (refreshRate == 0)
                    {
                        // Without the capable bit no DRR switch is attempted.
                        if (!drrCapable)
                        {
                            OMENEventSource.Log.Info("SetRefreshRate: Case1. DRR is not supported");
                            result = false;
                        }
                        else if (drrEnabled)
                        {
                            OMENEventSource.Log.Info("SetRefreshRate: Case2. It's already at DRR");
                            result = true;
                        }
                        else
                        {
                            OMENEventSource.Log.Info("SetRefreshRate: Case3. Enable DRR");
                            // SetMaxDrr first moves to the highest fixed rate and only then
                            // enables DRR.
                            result = SetMaxDrr();
                        }
                    }
                    else
                    {
                        // DRR being on counts as not at the rate, so a fixed request always leaves
                        // DRR mode through the ChangeDisplaySettingsEx path.
                        if (!drrEnabled && Math.Abs(rr - refreshRate) <= 1)// if it's already at the refresh rate
                        {
                            OMENEventSource.Log.Info($"SetRefreshRate: Case4. It's already at the refresh rate {refreshRate}");
                            result = true;
                        }
                        else
                        {
                            OMENEventSource.Log.Info($"SetRefreshRate: Case5. Set the refresh rate {refreshRate}");
                            result = SetRefreshRate(dispalyName, refreshRate);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Snapshots the raw rate rational and path flags, plus the target mode's signal timing,
        /// for a later SetRefreshRateParam. It returns true even when no target mode entry matches;
        /// the timing outputs then stay 0, and SetRefreshRateParam skips the mode update for zero
        /// values.
        /// </summary>
        public static bool GetRefreshRateParam(out uint numerator, out uint denominator, out uint flags, out long pixelRate
            , out uint hSyncFreqNumerator, out uint hSyncFreqDenominator, out uint vSyncFreqNumerator, out uint vSyncFreqDenominator)
        {
            numerator = 0;
            denominator = 0;
            flags = 0;
            pixelRate = 0;
            hSyncFreqNumerator = 0;
            hSyncFreqDenominator = 0;
            vSyncFreqNumerator = 0;
            vSyncFreqDenominator = 0;
            if (GetInternalDisplayInfo(out var _, out var _, out var _, out var _, out var index, out var pathArray, out var modeArray, out var _))
            {
                numerator = pathArray[index].TargetInfo.RefreshRate.Numerator;
                denominator = pathArray[index].TargetInfo.RefreshRate.Denominator;
                flags = pathArray[index].Flags;
                // Finds the target-type mode entry whose ID equals the path's target ID; the mode
                // array also holds entries of other types for the same ID.
                var i = modeArray.ToList().FindIndex(x => x.ID == pathArray[index].TargetInfo.ID && x.InfoType == DisplayConfigModeInfoType.Target);
                if (i >= 0)
                {
                    var modeInfo = modeArray[i];
                    pixelRate = modeInfo.TargetMode.TargetVideoSignalInfo.PixelRate;
                    hSyncFreqNumerator = modeInfo.TargetMode.TargetVideoSignalInfo.hSyncFreq.Numerator;
                    hSyncFreqDenominator = modeInfo.TargetMode.TargetVideoSignalInfo.hSyncFreq.Denominator;
                    vSyncFreqNumerator = modeInfo.TargetMode.TargetVideoSignalInfo.vSyncFreq.Numerator;
                    vSyncFreqDenominator = modeInfo.TargetMode.TargetVideoSignalInfo.vSyncFreq.Denominator;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Restores values taken by GetRefreshRateParam and returns true when the configuration
        /// already matches or SetDisplayConfig returns 0. It returns false when the display query
        /// fails.
        /// </summary>
        public static bool SetRefreshRateParam(uint numerator, uint denominator, uint flags, long pixelRate
            , uint hSyncFreqNumerator, uint hSyncFreqDenominator, uint vSyncFreqNumerator, uint vSyncFreqDenominator)
        {
            var result = -1;
            var update = false;
            if (GetInternalDisplayInfo(out var _, out var _, out var _, out var _, out var index, out var pathArray, out var modeArray, out var useWin11Flags))
            {
                OMENEventSource.Log.Info($"SetRefreshRateParam: numerator={numerator}, denominator={denominator}, flags={flags}, pixelRate={pixelRate}, hSyncFreqNumerator={hSyncFreqNumerator}, hSyncFreqDenominator={hSyncFreqDenominator}, vSyncFreqNumerator={vSyncFreqNumerator}, vSyncFreqDenominator={vSyncFreqDenominator}");
                // Update sets the flag only when a field really changes, so an unchanged
                // configuration never reaches SetDisplayConfig.
                Update(ref pathArray[index].TargetInfo.RefreshRate.Numerator, numerator, ref update);
                Update(ref pathArray[index].TargetInfo.RefreshRate.Denominator, denominator, ref update);
                Update(ref pathArray[index].Flags, flags, ref update);
                // Timing is written only when all five timing values are positive. Any zero value,
                // as left by GetRefreshRateParam when no mode entry matched, leaves the mode array
                // untouched.
                if (pixelRate > 0 && hSyncFreqNumerator > 0 && hSyncFreqDenominator > 0 && vSyncFreqNumerator > 0 && vSyncFreqDenominator > 0)
                {
                    var i = modeArray.ToList().FindIndex(x => x.ID == pathArray[index].TargetInfo.ID && x.InfoType == DisplayConfigModeInfoType.Target);
                    if (i >= 0)
                    {
                        Update(ref modeArray[i].TargetMode.TargetVideoSignalInfo.PixelRate, pixelRate, ref update);
                        Update(ref modeArray[i].TargetMode.TargetVideoSignalInfo.hSyncFreq.Numerator, hSyncFreqNumerator, ref update);
                        Update(ref modeArray[i].TargetMode.TargetVideoSignalInfo.hSyncFreq.Denominator, hSyncFreqDenominator, ref update);
                        Update(ref modeArray[i].TargetMode.TargetVideoSignalInfo.vSyncFreq.Numerator, vSyncFreqNumerator, ref update);
                        Update(ref modeArray[i].TargetMode.TargetVideoSignalInfo.vSyncFreq.Denominator, vSyncFreqDenominator, ref update);
                    }
                }
                if (update)
                {
                    // The whole path and mode arrays are resubmitted with the edits in place. The
                    // flag set must match the query that filled them, which is what useWin11Flags
                    // records.
                    result = SetDisplayConfig((uint)pathArray.Length, pathArray, (uint)modeArray.Length, modeArray, useWin11Flags ? SetWin11Flags : SetWin10Flags);
                    OMENEventSource.Log.Info($"SetRefreshRateParam: SetDisplayConfig result={result}");
                }
                else
                {
                    OMENEventSource.Log.Info($"SetRefreshRateParam: It's already at the refresh rate {(double)numerator / denominator}");
                    // Unchanged input counts as success.
                    result = 0;
                }
            }
            return result == 0;
        }

        /// <summary>
        /// Writes through the ref only on a difference and raises the shared flag. It never clears
        /// the flag, so one change in a series of calls is enough to trigger an apply. Equals is
        /// called on value, so T is used here only with value-type struct fields.
        /// </summary>
        static void Update<T>(ref T value, T newValue, ref bool update)
        {
            if (!value.Equals(newValue))
            {
                value = newValue;
                update = true;
            }
        }

        /// <summary>
        /// Returns false when the maximum cannot be read, since -1 is ignored by SetRefreshRate.
        /// </summary>
        public static bool SetMaxRefreshRate()
        {
            return SetRefreshRate(GetMaxRefreshRate());
        }

        public static bool SetMinRefreshRate()
        {
            return SetRefreshRate(GetMinRefreshRate());
        }

        /// <summary>
        /// The fixed maximum rate is set first and the configuration is queried again afterwards,
        /// so the DRR edit starts from arrays that reflect the new mode.
        /// </summary>
        public static bool SetMaxDrr()
        {
            if (!SetMaxRefreshRate())
            {
                return false;
            }
            bool result = false;
            if (GetInternalDisplayInfo(out var _, out var _, out var _, out var _, out var index, out var pathArray, out var modeArray, out var _))
            {
                result = EnableDynamicRefreshRate(index, pathArray, modeArray);
            }
            return result;
        }

        /// <summary>
        /// Returns true only when an internal path is found; on every failure the outputs keep the
        /// defaults set below (null name and arrays, -1 rate and index). The first path matching
        /// any of the three output technology values wins, and index points to it inside pathArray
        /// for callers that edit the arrays in place.
        /// </summary>
        static bool GetInternalDisplayInfo(out string displayName, out bool isDrrCapable, out bool isDrrEnabled
            , out int refreshRate, out int index, out DisplayConfigPathInfo[] pathArray, out DisplayConfigModeInfo[] modeArray, out bool useWin11Flags)
        {
            displayName = null;
            isDrrCapable = false;
            isDrrEnabled = false;
            refreshRate = -1;
            index = -1;
            pathArray = null;
            modeArray = null;
            useWin11Flags = false;
            uint numPaths = 0, numModes = 0;
            // Buffer sizes are taken with the Win11 flags, or the Win10 flags if those are
            // rejected, and reused for the Win10 fallback query below.
            if (GetDisplayConfigBufferSizes(QueryWin11Flags, out numPaths, out numModes) != 0
                && GetDisplayConfigBufferSizes(QueryWin10Flags, out numPaths, out numModes) != 0)
            {
                OMENEventSource.Log.Error("GetInternalDisplayInfo: GetDisplayConfigBufferSizes failed");
                return false;
            }
            pathArray = new DisplayConfigPathInfo[numPaths];
            modeArray = new DisplayConfigModeInfo[numModes];
            // A zero result means the Win11 flags were accepted, and that is recorded for the
            // later SetDisplayConfig call.
            var result = QueryDisplayConfig(QueryWin11Flags, out numPaths, pathArray, out numModes, modeArray, IntPtr.Zero);
            useWin11Flags = result == 0;
            if (result != 0)
            {
                OMENEventSource.Log.Info("GetInternalDisplayInfo: VirtualRefreshRateAware is not supported");
                // The same arrays are reused for the retry; the call overwrites them.
                result = QueryDisplayConfig(QueryWin10Flags, out numPaths, pathArray, out numModes, modeArray, IntPtr.Zero);
            }
            if (result != 0)
            {
                OMENEventSource.Log.Error("GetInternalDisplayInfo: QueryDisplayConfig failed");
                return false;
            }
            for (int i = 0; i < pathArray.Length; i++)
            {
                var path = pathArray[i];
                // The int.MinValue output technology value is accepted alongside the two embedded
                // technologies.
                if (path.TargetInfo.OutputTechnology == DisplayConfigVideoOutputTechnology.DisplayPortEmbedded || path.TargetInfo.OutputTechnology == DisplayConfigVideoOutputTechnology.UDIEmbedded || (int)path.TargetInfo.OutputTechnology == int.MinValue)
                {
                    displayName = GetDisplayName(path);
                    OMENEventSource.Log.Info("GetInternalDisplayInfo: Internal display " + displayName + " found");
                    // Bit 8 of the path flags is read as DRR capable and bit 16 as DRR enabled;
                    // EnableDynamicRefreshRate sets that same bit 16.
                    isDrrCapable = (path.Flags & 8) != 0;
                    isDrrEnabled = (path.Flags & 16) != 0;
                    refreshRate = GetRefreshRate(path);
                    OMENEventSource.Log.Info($"GetInternalDisplayInfo: isDrrCapable={isDrrCapable}, isDrrEnabled={isDrrEnabled}, refreshRate={refreshRate}");
                    index = i;
                    return true;
                }
            }
            OMENEventSource.Log.Error("GetInternalDisplayInfo: Unknown error, may be relevant to Graphics Switcher");
            return false;
        }

        /// <summary>
        /// Enumerates every mode of the internal display with EnumDisplaySettings, stopping at the
        /// first index it rejects, and keeps the largest frequency. The result is -1 when the
        /// display is not found, when no mode is listed, or when the largest value is 0.
        /// </summary>
        public static int GetMaxRefreshRate()//query from windows
        {
            var rr = int.MinValue;
            if (GetInternalDisplayInfo(out var dispalyName, out var DrrCapable, out var DrrEnabled, out var refreshRate, out var index, out var pathArray, out var modeArray, out var _))
            {
                DEVMODE vDevMode = new DEVMODE();
                vDevMode.dmSize = (short)Marshal.SizeOf(typeof(DEVMODE));
                var i = 0;
                while (EnumDisplaySettings(dispalyName, i, ref vDevMode))
                {
                    var drr = vDevMode.dmDisplayFrequency;
                    if (drr > rr)
                    {
                        rr = drr;
                    }
                    i++;
                }
            }
            OMENEventSource.Log.Info($"GetMaxRefreshRate: {rr}");
            return rr != int.MinValue && rr != 0 ? rr : -1;
        }

        /// <summary>
        /// Mirror of GetMaxRefreshRate that keeps the smallest frequency. It returns -1 when
        /// nothing is enumerated or the smallest reported frequency is 0, so a single mode
        /// reporting 0 makes the whole result -1.
        /// </summary>
        public static int GetMinRefreshRate()
        {
            var rr = int.MaxValue;
            if (GetInternalDisplayInfo(out var dispalyName, out var DrrCapable, out var DrrEnabled, out var refreshRate, out var index, out var pathArray, out var modeArray, out var _))
            {
                DEVMODE vDevMode = new DEVMODE();
                vDevMode.dmSize = (short)Marshal.SizeOf(typeof(DEVMODE));
                var i = 0;
                while (EnumDisplaySettings(dispalyName, i, ref vDevMode))
                {
                    var drr = vDevMode.dmDisplayFrequency;
                    if (drr < rr)
                    {
                        rr = drr;
                    }
                    i++;
                }
            }
            OMENEventSource.Log.Info($"GetMinRefreshRate: {rr}");
            return rr != int.MaxValue && rr != 0 ? rr : -1;
        }

        /// <summary>
        /// Reads a WMI property by name from each Win32_VideoController instance and stops at the
        /// first one where it is a uint. A positive value is returned; zero, or a value that does
        /// not fit a positive int, gives -1 without looking at further controllers. Query failures
        /// are logged and also give -1.
        /// </summary>
        static int GetRefreshRate(string key)
        {
            int result = -1;
            try
            {
                using (var searcher = new ManagementObjectSearcher("Select * from Win32_videocontroller"))
                using (ManagementObjectCollection moc = searcher.Get())
                    foreach (var mo in moc)
                    {
                        var drr = mo.GetPropertyValue(key);
                        if (drr != null && drr is uint)
                        {
                            OMENEventSource.Log.Info($"GetRefreshRate: {key}, {drr}");
                            result = Convert.ToInt32(drr);
                            if (result > 0)
                            {
                                break;
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }
                    }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"GetRefreshRate: {ex}");
            }
            return result;
        }

        /// <summary>
        /// Asks DisplayConfigGetDeviceInfo for the source's GDI device name, which is the name
        /// EnumDisplaySettings and ChangeDisplaySettingsEx expect. It returns null when that call
        /// fails.
        /// </summary>
        static string GetDisplayName(DisplayConfigPathInfo path)
        {
            var sourceName = new DisplayConfigSourceDeviceName
            {
                Header =
                {
                    AdapterId = path.SourceInfo.AdapterId,
                    ID = path.SourceInfo.ID,
                    Size = Marshal.SizeOf(typeof(DisplayConfigSourceDeviceName)),
                    Type = DisplayConfigDeviceInfoType.GetSourceName
                }
            };
            if (DisplayConfigGetDeviceInfo(ref sourceName) == 0)
            {
                return sourceName.ViewGdiDeviceName;
            }
            return null;
        }

        /// <summary>
        /// Rounds the numerator/denominator rational to whole Hz, for example 59940/1000 gives 60.
        /// Math.Round rounds .5 to the even neighbour.
        /// </summary>
        static int GetRefreshRate(DisplayConfigPathInfo path)
        {
            return (int)Math.Round((double)path.TargetInfo.RefreshRate.Numerator / path.TargetInfo.RefreshRate.Denominator);
        }

        /// <summary>
        /// Switches the path to DRR by taking the target mode's vertical sync rate, doubling its
        /// denominator (which halves the rate, so 165000/1000 becomes 165000/2000), and setting
        /// flag bit 16. The arrays must come from a fresh query because they are submitted back
        /// whole.
        /// </summary>
        static bool EnableDynamicRefreshRate(int index, DisplayConfigPathInfo[] pathInfoArray, DisplayConfigModeInfo[] modeInfoArray)
        {
            ref var pathInfo = ref pathInfoArray[index];
            // The upper 16 bits of ModeInfoIdx are used as the index into the mode array.
            var idx = pathInfo.TargetInfo.ModeInfoIdx >> 16;
            var modeInfo = modeInfoArray[idx];
            pathInfo.TargetInfo.RefreshRate = modeInfo.TargetMode.TargetVideoSignalInfo.vSyncFreq;
            pathInfo.TargetInfo.RefreshRate.Denominator *= 2;
            pathInfo.Flags |= 16;
            var result = SetDisplayConfig((uint)pathInfoArray.Length, pathInfoArray, (uint)modeInfoArray.Length, modeInfoArray, SetWin11Flags);
            OMENEventSource.Log.Info($"EnableDynamicRefreshRate: SetDisplayConfig result={result}");
            return result == 0;
        }

        /// <summary>
        /// Looks for the attached device whose name equals displayName and applies the requested
        /// frequency to its current mode, persisting it with CDS_UPDATEREGISTRY. It returns false
        /// when no device matches.
        /// </summary>
        static bool SetRefreshRate(string displayName, int refreshRate)
        {
            bool result = false;
            // Enumeration stops at the first index that fails; devices not attached to the
            // desktop are skipped.
            for (uint i = 0; i < 2000; i++)
            {
                var d = DisplayDevice.Create();

                // getting information about the device (resolution, frequency, position)
                if (!EnumDisplayDevices(null, i, ref d, 0))
                {
                    break;
                }
                if ((d.StateFlags & DisplayDeviceStateFlags.AttachedToDesktop) == 0)
                {
                    continue;
                }
                DEVMODE vDevMode = new DEVMODE();
                vDevMode.dmSize = (short)Marshal.SizeOf(typeof(DEVMODE));
                // Index -1 reads the device's current settings, so only the frequency changes and
                // resolution and position are kept.
                if (EnumDisplaySettings(d.DeviceName, -1, ref vDevMode) && d.DeviceName == displayName)
                {
                    vDevMode.dmDisplayFrequency = refreshRate;
                    var retVal = ChangeDisplaySettingsEx(d.DeviceName, ref vDevMode, IntPtr.Zero, ChangeDisplaySettingsFlags.CDS_UPDATEREGISTRY | ChangeDisplaySettingsFlags.CDS_RESET, IntPtr.Zero);
                    OMENEventSource.Log.Info($"SetRefreshRate: refreshRate={vDevMode.dmDisplayFrequency}, result={retVal}");
                    // A rejected mode is retried at one Hz above and then one Hz below. For a
                    // request of 60 the attempts are 60, 61, 59; success on any of them returns
                    // true.
                    if (retVal == DISP_CHANGE.BadMode)
                    {
                        vDevMode.dmDisplayFrequency = refreshRate + 1;
                        retVal = ChangeDisplaySettingsEx(d.DeviceName, ref vDevMode, IntPtr.Zero, ChangeDisplaySettingsFlags.CDS_UPDATEREGISTRY | ChangeDisplaySettingsFlags.CDS_RESET, IntPtr.Zero);
                        OMENEventSource.Log.Info($"SetRefreshRate: Retry refreshRate={vDevMode.dmDisplayFrequency}, result={retVal}");
                    }
                    if (retVal == DISP_CHANGE.BadMode)
                    {
                        vDevMode.dmDisplayFrequency = refreshRate - 1;
                        retVal = ChangeDisplaySettingsEx(d.DeviceName, ref vDevMode, IntPtr.Zero, ChangeDisplaySettingsFlags.CDS_UPDATEREGISTRY | ChangeDisplaySettingsFlags.CDS_RESET, IntPtr.Zero);
                        OMENEventSource.Log.Info($"SetRefreshRate: Retry refreshRate={vDevMode.dmDisplayFrequency}, result={retVal}");
                    }
                    // The result of the first matching device is returned directly; later devices
                    // are not visited.
                    return retVal == DISP_CHANGE.Successful;
                }
            }
            return result;
        }
    }
}
