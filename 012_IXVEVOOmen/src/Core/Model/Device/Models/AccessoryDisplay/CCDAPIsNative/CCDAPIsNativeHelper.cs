/*
 * P/Invoke entry points into User32's display-configuration functions. Callers size arrays with
 * GetDisplayConfigBufferSizes, fill them with QueryDisplayConfig, resolve names through the
 * DisplayConfigGetDeviceInfo overloads, and apply a topology with SetDisplayConfig. Each returns a
 * Win32 error code, where zero means success.
 */
using System;
using System.Runtime.InteropServices;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Structs;


namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative
{
    public class CCDAPIsNativeHelper
    {
        [DllImport("User32.dll")]
        public static extern int GetDisplayConfigBufferSizes(QueryDisplayFlags flags, [Out] out uint numPathArrayElements, [Out] out uint numModeInfoArrayElements);

        /// <summary>
        /// The path and mode counts are in/out: pass the sizes just obtained, and the call writes
        /// back how many entries it filled. If displays change in between, it can fail for lack of
        /// buffer space.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int QueryDisplayConfig(QueryDisplayFlags flags, [Out] out uint numPathArrayElements, [Out] DisplayConfigPathInfo[] pathInfoArray, [Out] out uint modeInfoArrayElements, [Out] DisplayConfigModeInfo[] modeInfoArray, IntPtr currentTopologyId);

        [DllImport("user32.dll")]
        public static extern int DisplayConfigGetDeviceInfo(ref DisplayConfigSourceDeviceName deviceName);

        [DllImport("user32")]
        public static extern int DisplayConfigGetDeviceInfo(ref DisplayConfigTargetDeviceName deviceName);

        [DllImport("user32.dll")]
        public static extern int SetDisplayConfig(uint pathArrayElements, DisplayConfigPathInfo[] pathInfoArray, uint modeInfoArrayElements, DisplayConfigModeInfo[] modeInfoArray, [In] SetDisplayConfigFlags flags);
    }
}
