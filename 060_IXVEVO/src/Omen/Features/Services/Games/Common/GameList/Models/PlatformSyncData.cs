/*
 * Sync record for one user on one platform; plain properties with no JSON attributes.
 */
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    public class PlatformSyncData
    {
        public string UserID { get; set; }
        public string PlatformID { get; set; }
        public string Username { get; set; }
        public DateTime LastSyncedDate { get; set; }
        public int Status { get; set; }
        public bool FirstSync { get; set; }
    }
}
