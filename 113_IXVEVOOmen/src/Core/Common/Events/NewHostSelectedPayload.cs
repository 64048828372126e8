/*
 * Serializable pair naming the previously selected host id and the newly selected one.
 */
using IXVEVO.Omen.Core.Common.Enums;
using System;

namespace IXVEVO.Omen.Core.Common.Events
{
    [Serializable]
    public class NewHostSelectedPayload
    {
        public string OldHostId { get; set; }
        public string NewHostId { get; set; }

    }
}
