/*
 * Lists the event kinds carried by keyboard setting events.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.AccessoryKeyboardSettingModule.Enums
{
    public enum EventType
    {
        UpdateCommonButtonEnabledStatus,
    }
}
