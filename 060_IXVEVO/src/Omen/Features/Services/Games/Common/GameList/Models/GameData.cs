/*
 * Full metadata record for one game, keyed by a LiteDB ObjectId and a metadata id string, and
 * mapped to snake_case JSON names. Nearly every field uses NullValueHandling.Ignore, so absent or
 * null JSON values leave the defaults below in place. Most list properties default to null, so
 * readers must check for null before enumerating. It carries two lists of AppConfigFileInfo, a
 * legacy one and a v2 one, under separate JSON keys, plus a refresh interval for those config
 * files.
 */
using LiteDB;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public class GameData
    {
        /// <summary>
        /// A new ObjectId is generated for every instance; deserialization replaces it when "_id"
        /// is present.
        /// </summary>
        [JsonProperty("_id")]
        public ObjectId Id { get; set; } = ObjectId.NewObjectId();

        [JsonProperty("metadataId")]
        public string MetadataId { get; set; } = string.Empty;

        /// <summary>
        /// A non-nullable int is never null when writing, so Ignore only matters on reading: a JSON
        /// null is skipped and the value stays 0. ReleaseId behaves the same way.
        /// </summary>
        [JsonProperty("game_id", NullValueHandling = NullValueHandling.Ignore)]
        public int GameId { get; set; } = 0;

        [JsonProperty("release_id", NullValueHandling = NullValueHandling.Ignore)]
        public int ReleaseId { get; set; } = 0;

        /// <summary>
        /// Kept as strings, so no date parsing happens here; Updated is the same.
        /// </summary>
        [JsonProperty("release_date", NullValueHandling = NullValueHandling.Ignore)]
        public string ReleaseDate { get; set; }

        [JsonProperty("title", NullValueHandling = NullValueHandling.Ignore)]
        public string GameTitle { get; set; }

        [JsonProperty("cover_image_url", NullValueHandling = NullValueHandling.Ignore)]
        public string CoverImage { get; set; }

        [JsonProperty("updated", NullValueHandling = NullValueHandling.Ignore)]
        public string Updated { get; set; }

        /// <summary>
        /// OS and Region are immutable objects, so a changed value means replacing the whole
        /// object.
        /// </summary>
        [JsonProperty("platform", NullValueHandling = NullValueHandling.Ignore)]
        public OS Platform { get; set; }

        [JsonProperty("companies", NullValueHandling = NullValueHandling.Ignore)]
        public Companies Companies { get; set; }

        [JsonProperty("alternative_titles", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<string> AlternativeTitles { get; set; } = null;

        [JsonProperty("ESRB", NullValueHandling = NullValueHandling.Ignore)]
        public ESRB ESRB { get; set; }

        [JsonProperty("region", NullValueHandling = NullValueHandling.Ignore)]
        public Region Region { get; set; }
        [JsonProperty("screen_shots", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<string> Screenshots { get; set; } = null;

        [JsonProperty("screen_shots_1080", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<string> Screenshots1080 { get; set; } = null;

        [JsonProperty("links", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<GameLink> Links { get; set; } = null;

        [JsonProperty("reviews", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<GameReview> Reviews { get; set; } = null;

        [JsonProperty("videos", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<GameVideo> Videos { get; set; } = null;

        [JsonProperty("genre", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<string> Genres { get; set; } = null;

        [JsonProperty("sub_genre", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<string> SubGenres { get; set; } = null;

        [JsonProperty("theme", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<string> Themes { get; set; } = null;

        [JsonProperty("technical_specifications", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<TechnicalSpecifications> TechnicalSpecifications { get; set; }

        [JsonProperty("game_description", NullValueHandling = NullValueHandling.Ignore)]
        public GameDescription GameDescription { get; set; }

        /// <summary>
        /// DO NOT USE THIS. This is only here for backwards compatibility until we migrate all apps' metadata to AppConfigFileInfosV2
        /// </summary>
        [JsonProperty("app_config_file_infos", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<AppConfigFileInfo> AppConfigFileInfos { get; set; }

        [JsonProperty("app_config_file_infos_v2", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<AppConfigFileInfo> AppConfigFileInfosV2 { get; set; }

        /// <summary>
        /// Defaults to one day when the JSON omits it. Newtonsoft writes a TimeSpan in its string
        /// form, for example "1.00:00:00".
        /// </summary>
        [JsonProperty("app_config_files_update_interval", NullValueHandling = NullValueHandling.Ignore)]
        public TimeSpan AppConfigFilesUpdateInterval { get; set; } = TimeSpan.FromDays(1);
    }
}
