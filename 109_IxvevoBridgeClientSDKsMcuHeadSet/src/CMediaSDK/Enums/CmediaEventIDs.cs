/*
 * Event identifiers with a UInt64 base type. CB_EVENT_DEFAULT is 0 and every other member is a
 * single bit, so one 64-bit value can carry several events at once.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums
{
    /// <summary>
    /// The UInt64 base matches the eventId parameter type of CmediaSDKCallback, so that value casts
    /// to this enum directly.
    /// </summary>
    enum CmediaEventIDs : UInt64
    {
        CB_EVENT_DEFAULT = 0x00000000,
        CB_EVENT_DEVICE_ACTIVE = 0x00000001,
        CB_EVENT_DEVICE_DISABLED = 0x00000002,
        CB_EVENT_DEVICE_NOTPRESENT = 0x00000004,
        CB_EVENT_DEVICE_UNPLUGGED = 0x00000008,
        CB_EVENT_DEVICE_ADD = 0x00000010,
        CB_EVENT_DEVICE_REMOVE = 0x00000020,
        CB_EVENT_DEFAULT_DEVICE = 0x00000040,
        CB_EVENT_DEVICE_PROPERTY = 0x00000080,
        CB_EVENT_DEVICE_FORMAT = 0x00000100,
        CB_EVENT_SESSION_EXCLUSIVE = 0x00000200,
        CB_EVENT_DOLBY_ENABLE = 0x00000400,
        CB_EVENT_DOLBY_PROFILE_CHANGED = 0x00000800,
        CB_EVENT_VOLUME = 0x00001000
    }
}
