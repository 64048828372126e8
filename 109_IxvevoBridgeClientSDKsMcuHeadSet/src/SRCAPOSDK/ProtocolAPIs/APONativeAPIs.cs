/*
 * Declares the SECOMN64.dll entry points that SRCNativeAPO calls. SEAPOCOMAPI_Initialize returns
 * an IntPtr handle. Every other call except SEAPOCOMAPI_GetLastError takes that handle first, and
 * SEAPOCOMAPI_Free releases it. Setters send ANSI strings or a Single, and getters either fill a
 * caller-owned byte array or return a Single. The callers usually read each call's outcome through
 * SEAPOCOMAPI_GetLastError.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.ProtocolAPIs
{
    class APONativeAPIs
    {

        #region Private Constants

        /// <summary>
        /// The library is found by name through the normal DLL search and loaded at the first call
        /// to any method here, so a missing file only shows up at that call.
        /// </summary>
        private const String _srcAPOLibPath = "SECOMN64.dll";

        #endregion

        #region Public Method Definitions

        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_Initialize", SetLastError = true)]
        public static extern IntPtr SEAPOCOMAPI_Initialize(Int32 endPoint);

        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_Free", SetLastError = true)]
        public static extern Int32 SEAPOCOMAPI_Free(IntPtr apoHandle);

        /// <summary>
        /// Takes no handle and has no SetLastError, so its result is the library's own status code,
        /// which callers cast to SEAPOCOMAPI_MESSAGE.
        /// </summary>
        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_GetLastError")]
        public static extern Int32 SEAPOCOMAPI_GetLastError();

        /// <summary>
        /// ExactSpelling stops the runtime from also probing for A- or W-suffixed exports, and
        /// CharSet.Ansi sends the string as a null-terminated narrow string.
        /// </summary>
        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_SetAPOType", ExactSpelling = true,
                   CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SEAPOCOMAPI_SetAPOType(IntPtr apoHandle, String apoType);

        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_SetIOConfig", ExactSpelling = true,
                   CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SEAPOCOMAPI_SetIOConfig(IntPtr apoHandle, String apoIOConfig);

        /// <summary>
        /// The byte array is pinned and passed as a bare pointer with no length, so the caller must
        /// size it for whatever the library writes; SRCNativeAPO uses APODriverBufferSize.
        /// </summary>
        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_GetIOConfig", ExactSpelling = true,
                   CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SEAPOCOMAPI_GetIOConfig(IntPtr apoHandle, Byte[] apoIOConfig);

        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_SetUserProfile", ExactSpelling = true,
                   CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SEAPOCOMAPI_SetUserProfile(IntPtr apoHandle, String apoUserProfile);

        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_GetUserProfile", ExactSpelling = true,
                   CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SEAPOCOMAPI_GetUserProfile(IntPtr apoHandle, Byte[] apoUserProfile);

        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_SetContentType", ExactSpelling = true,
                   CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SEAPOCOMAPI_SetContentType(IntPtr apoHandle, String apoContent);

        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_GetContentType", ExactSpelling = true,
                   CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SEAPOCOMAPI_GetContentType(IntPtr apoHandle, Byte[] apoContent);

        /// <summary>
        /// No CallingConvention is given, so the platform default applies, which is StdCall on
        /// Windows.
        /// </summary>
        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_SetUserParameter", SetLastError = true)]
        public static extern Int32 SEAPOCOMAPI_SetUserParameter(IntPtr apoHandle, Int32 paramID, Single value);

        /// <summary>
        /// Returns the parameter value rather than a status, so a failure can only be seen through
        /// SEAPOCOMAPI_GetLastError.
        /// </summary>
        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_GetUserParameter", SetLastError = true)]
        public static extern Single SEAPOCOMAPI_GetUserParameter(IntPtr apoHandle, Int32 paramID);

        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_ResetUserParameters", SetLastError = true)]
        public static extern Int32 SEAPOCOMAPI_ResetUserParameters(IntPtr apoHandle);

        #endregion
    }
}
