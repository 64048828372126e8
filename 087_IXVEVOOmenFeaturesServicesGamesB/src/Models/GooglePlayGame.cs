/*
 * Holds a catalog entry for one game: store details, system requirements as free text, genres,
 * videos, social links and a description. Every property is get-only and set once through the
 * single constructor. The JSON names are fixed by the attributes, some with spaces or a leading
 * digit. Renaming a C# property keeps the JSON unchanged, but editing an attribute string changes
 * it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [System.Serializable]
    class GooglePlayGame
    {
        /// <summary>
        /// The constructor stores every argument as given, with no parsing of requirement text such
        /// as RAM or HDSpace.
        /// </summary>
        public GooglePlayGame(string gameName, string launcherGameId, string releaseDate, string publisher, string coverArt, string os, string cpu, string ram,
            string videoCard, string hdSpace, string directXVersion, IReadOnlyList<string> genre, IReadOnlyList<GameVideo> videos, string facebook,
            string youtube, string twitter, string website, string description)
        {
            this.GameName = gameName;
            this.LauncherGameId = launcherGameId;
            this.ReleaseDate = releaseDate;
            this.Publisher = publisher;
            this.CoverArt = coverArt;
            this.OS = os;
            this.CPU = cpu;
            this.RAM = ram;
            this.VideoCard = videoCard;
            this.HDSpace = hdSpace;
            this.DirectXVersion = directXVersion;
            this.Genre = genre;
            this.Videos = videos;
            this.Facebook = facebook;
            this.YouTube = youtube;
            this.Twitter = twitter;
            this.Website = website;
            this.Description = description;
        }

        [JsonProperty("GameName")]
        public string GameName { get; }

        [JsonProperty("LauncherGameId")]
        public string LauncherGameId { get; }

        /// <summary>
        /// The JSON key contains a space, so it must be matched exactly as "Release Date".
        /// </summary>
        [JsonProperty("Release Date")]
        public string ReleaseDate { get; }

        [JsonProperty("Publisher")]
        public string Publisher { get; }

        [JsonProperty("CoverArt")]
        public string CoverArt { get; }

        [JsonProperty("OS")]
        public string OS { get; }

        [JsonProperty("CPU")]
        public string CPU { get; }

        [JsonProperty("RAM")]
        public string RAM { get; }

        /// <summary>
        /// The JSON key starts with a digit and differs from the property name, so both names are
        /// needed when searching the data.
        /// </summary>
        [JsonProperty("3DVideoCard")]
        public string VideoCard { get; }

        [JsonProperty("HDSpace")]
        public string HDSpace { get; }

        /// <summary>
        /// This is another key with a space. The version is kept as text, not a number.
        /// </summary>
        [JsonProperty("DirectX version")]
        public string DirectXVersion { get; }

        /// <summary>
        /// Genres are a list of strings, so one game can carry several.
        /// </summary>
        [JsonProperty("Genre")]
        public IReadOnlyList<string> Genre { get; }

        /// <summary>
        /// Each video is a GameVideo from the shared game-list models.
        /// </summary>
        [JsonProperty("Videos")]
        public IReadOnlyList<GameVideo> Videos { get; }

        [JsonProperty("Facebook")]
        public string Facebook { get; }

        [JsonProperty("YouTube")]
        public string YouTube { get; }

        [JsonProperty("Twitter")]
        public string Twitter { get; }

        [JsonProperty("Website")]
        public string Website { get; }

        [JsonProperty("Description")]
        public string Description { get; }
    }
}
