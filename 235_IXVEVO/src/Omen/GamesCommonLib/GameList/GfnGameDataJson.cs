/*
 * Mirrors a paged JSON listing of cloud games: a root "apps" object holds a returned count, cursor
 * paging info and the item list, and each item has an ID, a title and genre tags. SyncResult is a
 * separate holder that does not follow this JSON shape.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.GamesCommonLib.GameList
{
    [Serializable]
    public class GfnGameDataJson
    {
        [JsonProperty("apps")]
        public GfnApps Apps { get; set; }
    }

    [Serializable]
    public class GfnApps
    {
        [JsonProperty("numberReturned")]
        public int NumberReturned { get; set; }

        [JsonProperty("pageInfo")]
        public PageInfo PageInfo { get; set; }

        [JsonProperty("items")]
        public List<GfnItems> Items { get; set; }
    }

    [Serializable]
    public class PageInfo
    {
        /// <summary>
        /// Cursor for the next page, meaningful together with HasNextPage.
        /// </summary>
        [JsonProperty("endCursor")]
        public string EndCursor { get; set; }

        [JsonProperty("hasNextPage")]
        public bool HasNextPage { get; set; }
    }

    [Serializable]
    public class GfnItems
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("genres")]
        public List<string> Genres { get; set; }

    }


    public class SyncResult
    {
        public bool HasNewItems { get; set; }

        public List<App> SyncList { get; set; }

        public List<string> RemovedIdsList { get; set; }
    }
}
