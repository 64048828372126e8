/*
 * Declares the same SEAPOCOMAPI entry points as APONativeAPIs but binds them to SECOMN64U1.dll. It
 * adds SEAPOCOMAPI_InitializeEx, which also takes a GUID string and an integer. Because the method
 * names match, the class named at the call site alone decides which library is called; SRCUSB1APO
 * uses this one. The handle from either initializer goes to every other call until
 * SEAPOCOMAPI_Free releases it.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.ProtocolAPIs
{
    class APOUSB1APIs
    {
        #region Private Constants

        /// <summary>
        /// This is a separate library file with its own handles, so keep each handle with the class
        /// whose initializer produced it.
        /// </summary>
        private const String _srcAPOLibPath = "SECOMN64U1.dll";

        #endregion

        #region Public Method Definitions

        /// <summary>
        /// No CharSet is given, so guid is marshalled as ANSI, the DllImport default. SRCUSB1APO
        /// passes 0 for both endPoint and v.
        /// </summary>
        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_InitializeEx", SetLastError = true)]
        public static extern IntPtr SEAPOCOMAPI_InitializeEx(Int32 endPoint, String guid, Int32 v);

        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_Initialize", SetLastError = true)]
        public static extern IntPtr SEAPOCOMAPI_Initialize(Int32 endPoint);

        /// <summary>
        /// SRCUSB1APO discards this Int32 and reads the outcome through SEAPOCOMAPI_GetLastError
        /// instead.
        /// </summary>
        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_Free", SetLastError = true)]
        public static extern Int32 SEAPOCOMAPI_Free(IntPtr apoHandle);

        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_GetLastError")]
        public static extern Int32 SEAPOCOMAPI_GetLastError();

        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_SetAPOType", ExactSpelling = true,
                   CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SEAPOCOMAPI_SetAPOType(IntPtr apoHandle, String apoType);

        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_SetIOConfig", ExactSpelling = true,
                   CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SEAPOCOMAPI_SetIOConfig(IntPtr apoHandle, String apoIOConfig);

        /// <summary>
        /// The library writes through a pointer to the pinned array without being told its length.
        /// The caller's allocation, APODriverBufferSize in SRCUSB1APO, is all the room it gets.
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
        /// This Int32 is a status code; SRCUSB1APO.SetAPOValue casts it straight to
        /// SEAPOCOMAPI_MESSAGE.
        /// </summary>
        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_SetUserParameter", SetLastError = true)]
        public static extern Int32 SEAPOCOMAPI_SetUserParameter(IntPtr apoHandle, Int32 paramID, Single value);

        /// <summary>
        /// Returns the value, not a status, so errors here must be read through
        /// SEAPOCOMAPI_GetLastError.
        /// </summary>
        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_GetUserParameter", SetLastError = true)]
        public static extern Single SEAPOCOMAPI_GetUserParameter(IntPtr apoHandle, Int32 paramID);

        /// <summary>
        /// SRCUSB1APO.ResetToDefault ignores this Int32 result.
        /// </summary>
        [DllImport(_srcAPOLibPath, EntryPoint = "SEAPOCOMAPI_ResetUserParameters", SetLastError = true)]
        public static extern Int32 SEAPOCOMAPI_ResetUserParameters(IntPtr apoHandle);

        #endregion
    }
}
