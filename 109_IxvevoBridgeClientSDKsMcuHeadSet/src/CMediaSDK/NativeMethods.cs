using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.CallBacks;
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK
{
    /// <summary>
    /// Stand-in for the C-Media configuration library entry points. The vendor library is not
    /// part of this build: initialisation and device listing answer with an error code, and the
    /// callback is kept but never raised.
    /// </summary>
    static class NativeMethods
    {
        private const Int32 CommonError = -1;

        private static CmediaSDKCallback _callback;

        public static Int32 CMI_ConfLibInit()
        {
            return CommonError;
        }

        public static Int32 CMI_ConfLibInitWithGUID(Guid guid)
        {
            return CommonError;
        }

        public static Int32 CMI_ConfLibUnInit()
        {
            return 0;
        }

        public static Int32 CMI_CreateDeviceList()
        {
            return CommonError;
        }

        public static Int32 CMI_RegisterCallbackFunction(CmediaSDKCallback callback, IntPtr context)
        {
            _callback = callback;
            return 0;
        }
    }
}
