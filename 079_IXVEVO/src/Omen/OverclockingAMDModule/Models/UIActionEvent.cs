/*
 * Fixes the generic selection event's payload to UIActionPacket, adding no members.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public class UIActionEvent : OverclockingSelectEvent<UIActionPacket>
    { }
}
