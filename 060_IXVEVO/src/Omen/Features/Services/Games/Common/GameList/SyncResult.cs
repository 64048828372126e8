/*
 * Result of a game sync: a flag, the synced App list and the removed ids.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList
{
    public class SyncResult
    {
        public bool HasNewItems { get; set; }
        public List<App> SyncList { get; set; }
        public List<string> RemovedIdsList { get; set; }
    }
}
