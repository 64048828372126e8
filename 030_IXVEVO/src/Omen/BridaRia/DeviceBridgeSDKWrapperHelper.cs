/*
 * Exposes a native host-bridge library to managed code as static P/Invoke declarations, together
 * with the delegate types that native code calls back through and the message numbers it passes to
 * the main callback. Every import binds to HbSdk.dll with the Cdecl calling convention. Struct
 * arguments go by reference, so the native side reads or writes caller-owned structures in place.
 * Registration methods hand a managed delegate to native code, which keeps only a function
 * pointer, so the caller must hold its own reference to each delegate for as long as the library
 * may call it, or the garbage collector can reclaim it.
 */
using System;
using System.Runtime.InteropServices;
using IXVEVO.Omen.BridaRia.Enums;
using IXVEVO.Omen.BridaRia.Structs;

namespace IXVEVO.Omen.BridaRia
{
    /// <summary>
    /// Has no instance state, since every member is a constant, a nested delegate type or a static
    /// extern method, so callers use it without constructing it.
    /// </summary>
    public class DeviceBridgeSDKWrapperHelper
    {
        /// <summary>
        /// Messages the library passes to the GLHB_CALLBACK registered with GLCreateHostBridgeAp,
        /// numbered from WM_USER (0x0400) in the order the callback handles them.
        /// </summary>
        public const uint WM_HOSTBRIDGE_CONNECT = 0x0400 + 1;
        public const uint WM_HOSTBRIDGE_CONNECTED = 0x0400 + 2;
        public const uint WM_HOSTBRIDGE_DISCONNECT = 0x0400 + 3;
        public const uint WM_HOSTBRIDGE_BROKENCONNECT = 0x0400 + 4;
        public const uint WM_HOSTBRIDGE_FILEXFER_ON = 0x0400 + 5;
        public const uint WM_HOSTBRIDGE_FILEXFER_OFF = 0x0400 + 6;
        public const uint WM_HOSTBRIDGE_UPDATESETTING = 0x0400 + 7;
        /// <summary>
        /// The values run from 0x0401 to 0x0408 and must match the raw numbers the native side
        /// sends, so renumbering any of them breaks the comparisons against msg.
        /// </summary>
        public const uint WM_HOSTBRIDGE_FROCECONNECT = 0x0400 + 8;

        /// <summary>
        /// By default, P/Invoke marshals a bool return as a 4-byte Win32 BOOL, and that applies to
        /// every bool-returning import here. The version struct is filled in place through the ref
        /// argument.
        /// </summary>
        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLGetVersion(ref HB_VERSION_STRU get_version);

        /// <summary>
        /// Get and set share the HB_CONFIG_STRU layout by reference, so a caller can read the
        /// config with GLGetHBConfig, change fields and pass the same struct back.
        /// </summary>
        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLSetHBConfig(ref HB_CONFIG_STRU set_config);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLGetHBConfig(ref HB_CONFIG_STRU get_config);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLIsMaster();

        /// <summary>
        /// Takes the same HB_CONFIG_STRU layout as the get and set pair above, so a struct read
        /// with GLGetHBConfig can be passed here unchanged.
        /// </summary>
        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLInitHostBridgeAp(ref HB_CONFIG_STRU get_config);

        /// <summary>
        /// Native code calls this with a WM_HOSTBRIDGE_* value in msg, passes wParam and lParam as
        /// untyped pointer-sized values and receives the returned IntPtr.
        /// </summary>
        public delegate IntPtr GLHB_CALLBACK(uint msg, IntPtr wParam, IntPtr lParam);
        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLCreateHostBridgeAp(GLHB_CALLBACK gLHostBridgeCallBack);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLDestroyHostBridgeAp();

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLUnInitialHostBridgeAp();

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLStandbyHostBridgeAp();

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLResumeHostBridgeAp();

        /// <summary>
        /// Uses the same GLHB_CALLBACK type as GLCreateHostBridgeAp, so the instance already kept
        /// alive for creation can be passed here.
        /// </summary>
        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLPauseHostBridgeAp(GLHB_CALLBACK gLHostBridgeCallBack);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLRestartHostBridgeAp();

        public delegate void GLHB_USBINFO_INFO(IntPtr pData, uint len);

        public delegate void GLHB_USBINFO_INITIAL(IntPtr pData, uint len);
        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLInitialUsbDeviceTest(GLHB_USBINFO_INITIAL gLUsbInfoInitialCallBack);

        public delegate void GLHB_USBINFO_DEVICEUPDATE(IntPtr pData, uint len);
        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLRegisterDeviceInfoUpdate(GLHB_USBINFO_DEVICEUPDATE gLUsbInfoDeviceUpdate);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLStartUsbDeviceTest(int nCount);

        /// <summary>
        /// Native code reports two int values through this delegate, and it is registered with
        /// GLRegisterUsbDeviceTestResult.
        /// </summary>
        public delegate void GLHB_USBINFO_RESULT(int nCount, int nResult);
        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLRegisterUsbDeviceTestResult(GLHB_USBINFO_RESULT gLUsbInfoResult);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLSetFileTransfer(bool bFileTransfer);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLIsEnableFileTransfer();

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLEnableMouseCross(bool bAllowMouseCross);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLIsEnableMouseCross();

        /// <summary>
        /// The optional default is compiled into each call site, so callers that omit bUpdate pass
        /// true, and changing the default only takes effect in callers after they are recompiled.
        /// </summary>
        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLSetApEnable(bool bEnable, bool bUpdate = true);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLIsApEnable();

        /// <summary>
        /// ushort marshals as a 16-bit unsigned value, which limits versions to the range 0 to
        /// 65535.
        /// </summary>
        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLSetUserProtocolVersion(ushort u16Version);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLMouseCrossByUserControl(bool bUserControl);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLIsMouseCrossByUserControl();

        /// <summary>
        /// The point arrives by value. The bool result is marshaled back as a 4-byte BOOL.
        /// </summary>
        public delegate bool GLHB_CALLBACK_MOUSEEVENT(HB_POINT pt);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLRegisterMouseEventByUserControl(GLHB_CALLBACK_MOUSEEVENT gLMouseEventCallBack);

        /// <summary>
        /// The handler receives a point and returns a point by value, and the three registration
        /// methods below share this one signature.
        /// </summary>
        public delegate HB_POINT GLHB_CALLBACK_POINTCHANGE(HB_POINT ptSrc);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLRegisterMousePositionChange(GLHB_CALLBACK_POINTCHANGE gLMousePointChange);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLRegisterMousePositionChangeReceive(GLHB_CALLBACK_POINTCHANGE gLMousePointChange);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLRegisterMousePositionForDrag(GLHB_CALLBACK_POINTCHANGE gLMousePointChange);

        /// <summary>
        /// pData must address at least u32Len bytes of unmanaged or pinned memory for the whole
        /// call, for example from Marshal.AllocHGlobal or a fixed byte array, because a managed
        /// byte[] cannot be passed through this signature.
        /// </summary>
        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GLTransmitData(IntPtr pData, uint u32Len);

        /// <summary>
        /// A handler gets the bytes by copying len bytes from pData into a managed array with
        /// Marshal.Copy. That call takes an int length, so len is cast and must not exceed
        /// int.MaxValue.
        /// </summary>
        public delegate void GLHB_CALLBACK_RECEIVE(IntPtr pData, uint len);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLRegisterReceiveFunc(GLHB_CALLBACK_RECEIVE gLReceiveCallBack);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GLGetMainHub();

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GLGetHubState(int nHubId);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLSetMouseLocate(int nLocate);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLIsMouseCross();

        public delegate void GLHB_CALLBACK_MOUSEENTER();

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLRegisterMouseEnterFunc(GLHB_CALLBACK_MOUSEENTER gLMouseEventCallBack);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLGetScaleInfo(ref SCALE_STATE_INFO scaleInfo);

        /// <summary>
        /// Takes the same SCALE_STATE_INFO layout by reference as GLGetScaleInfo.
        /// </summary>
        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLGetScaleInfo2(ref SCALE_STATE_INFO scaleInfo);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLGetBoundary(ref MonitorBoundary boundary);

        /// <summary>
        /// Only a single byte is written, through the ref argument.
        /// </summary>
        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLGetViewMode(ref byte viewMode);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLGetPipInfo(ref HB_PIP_INFO info);

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GLTestPort(bool bC1, int nPort);

        /// <summary>
        /// This import and GLDisableGearSwitch take no arguments and return nothing, so a caller
        /// has no result to check.
        /// </summary>
        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLEnableGearSwitch();

        [DllImport("HbSdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GLDisableGearSwitch();
    }
}
