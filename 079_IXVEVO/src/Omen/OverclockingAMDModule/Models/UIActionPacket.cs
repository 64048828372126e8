/*
 * Carries a user action and its content, stamped with local time at construction.
 */
using System;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public class UIActionPacket
    {
        public UserActions Action { get; set; }
        public object UpdateContent { get; set; }
        public DateTime TimeStamp { get; } = DateTime.Now;
    }
}
