/*
 * Declares the stdcall delegate signature through which native code reports an event as three ints
 * and a 64-bit event id.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums;
using System;
using System.Runtime.InteropServices;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.CallBacks
{
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    delegate void CmediaSDKCallback(int type, int id, int componentType, UInt64 eventId);
}
