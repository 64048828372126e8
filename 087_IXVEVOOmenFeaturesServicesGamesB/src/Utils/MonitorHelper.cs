/*
 * Wraps the Win32 display-configuration and GDI calls used for display reporting: listing friendly
 * names and device paths of active monitors, and reading a screen's size in physical pixels.
 * GetAllMonitorsFriendlyNames first sizes and queries the active path and mode tables, then maps
 * each target mode to a MonitorTargetDevice through MonitorFriendlyName. Any nonzero Win32 status
 * is thrown as Win32Exception.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Games.Background.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using System.Runtime.InteropServices;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    internal static class MonitorHelper
    {
        const int ERROR_SUCCESS = 0;

        /// <summary>
        /// The header size must be that of the whole target-name struct, and adapterId and targetId
        /// must come from a target mode entry for DisplayConfigGetDeviceInfo to fill in the name
        /// and path.
        /// </summary>
        private static MonitorTargetDevice MonitorFriendlyName(MonitorWinApi.LUID adapterId, uint targetId)
        {
            var deviceName = new MonitorWinApi.DISPLAYCONFIG_TARGET_DEVICE_NAME
            {
                header = new MonitorWinApi.DISPLAYCONFIG_DEVICE_INFO_HEADER
                {
                    size = (uint)Marshal.SizeOf(typeof(MonitorWinApi.DISPLAYCONFIG_TARGET_DEVICE_NAME)),
                    adapterId = adapterId,
                    id = targetId,
                    type = MonitorWinApi.DISPLAYCONFIG_DEVICE_INFO_TYPE.DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME
                }
            };

            int error = MonitorWinApi.DisplayConfigGetDeviceInfo(ref deviceName);
            if (error != ERROR_SUCCESS)
            {
                throw new Win32Exception(error);
            }

            OMENEventSource.Log.Info($"monitor friendly name: {deviceName.monitorFriendlyDeviceName}, path: {deviceName.monitorDevicePath}");

            return new MonitorTargetDevice(deviceName.monitorFriendlyDeviceName, deviceName.monitorDevicePath);
        }

        internal static IEnumerable<MonitorTargetDevice> GetAllMonitorsFriendlyNames()
        {
            // See http://www.pinvoke.net/default.aspx/user32.getdisplayconfigbuffersizes.

            int error = MonitorWinApi.GetDisplayConfigBufferSizes(MonitorWinApi.QUERY_DEVICE_CONFIG_FLAGS.QDC_ONLY_ACTIVE_PATHS, out uint pathsCount, out uint modesCount);
            if (error != ERROR_SUCCESS)
            {
                throw new Win32Exception(error);
            }

            // See http://www.pinvoke.net/default.aspx/user32.QueryDisplayConfig.

            MonitorWinApi.DISPLAYCONFIG_PATH_INFO[] paths = new MonitorWinApi.DISPLAYCONFIG_PATH_INFO[pathsCount];
            // The arrays are sized from the counts just read; QueryDisplayConfig may lower the
            // counts, while the query below still walks the whole modes array.
            MonitorWinApi.DISPLAYCONFIG_MODE_INFO[] modes = new MonitorWinApi.DISPLAYCONFIG_MODE_INFO[modesCount];

            error = MonitorWinApi.QueryDisplayConfig(
                MonitorWinApi.QUERY_DEVICE_CONFIG_FLAGS.QDC_ONLY_ACTIVE_PATHS,
                ref pathsCount,
                paths,
                ref modesCount,
                modes,
                IntPtr.Zero);

            // The returned query is lazy: MonitorFriendlyName runs, and may throw, each time the
            // caller enumerates the result, not here.
            if (error != ERROR_SUCCESS)
            {
                throw new Win32Exception(error);
            }

            // See http://www.pinvoke.net/default.aspx/Structures/DISPLAYCONFIG_MODE_INFO.html

            return from dm in modes
                   where dm.infoType == MonitorWinApi.DISPLAYCONFIG_MODE_INFO_TYPE.DISPLAYCONFIG_MODE_INFO_TYPE_TARGET
                   select MonitorFriendlyName(dm.adapterId, dm.id);
        }

        /// <summary>
        /// DESKTOPHORZRES and DESKTOPVERTRES give the screen size in physical pixels, unaffected by
        /// DPI scaling, formatted like "1920x1080"; the device context is deleted before returning.
        /// </summary>
        internal static string GetMonitorResolutionNoDpi(System.Windows.Forms.Screen screen)
        {
            IntPtr dc = MonitorWinApi.CreateDC(null, screen.DeviceName, null, IntPtr.Zero);
            int screenWidth = MonitorWinApi.GetDeviceCaps(dc, (int)(DeviceCap.DESKTOPHORZRES));
            int screenHeigth = MonitorWinApi.GetDeviceCaps(dc, (int)(DeviceCap.DESKTOPVERTRES));
            MonitorWinApi.DeleteDC(dc);

            return $"{screenWidth}x{screenHeigth}";
        }
    }
}
