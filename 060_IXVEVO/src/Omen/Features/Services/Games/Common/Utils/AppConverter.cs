using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Games.Common.Utils
{
    /// <summary>
    /// Handles deserialization to <see cref="App"/> to accommodate both static games and SkinnyApi games.
    /// </summary>
    internal class AppConverter : JsonConverter<App>
    {
        #region Constants
        /// <summary>
        /// These keys name raw catalog fields read straight from the JObject after Populate, so
        /// they must match the JSON exactly, including case.
        /// </summary>
        private const string GENRE = "genre";
        private const string THEME = "theme";
        private const string SUB_GENRE = "subGenre";
        private const string COVER_IMAGE = "coverImageUrl";
        private const string UPDATED = "updated";
        private const string GAME_DATA = "GameData";
        #endregion

        #region Properties
        public override bool CanRead => true;
        public override bool CanWrite => false;
        #endregion

        #region Methods
        public override App ReadJson(JsonReader reader, System.Type objectType, App existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            //With the "Date handling" set to "None", all the strings that look like dates
            //will just be saved as a string and not converted to a date. In our case, our
            //"LastConnectedCacheTimestamp" string would be corrupted be default JSON settings.
            reader.DateParseHandling = DateParseHandling.None;

            // The object is loaded once so it can be both populated into App and queried for extra
            // fields below; the reader cannot be rewound.
            var jsonObj = JObject.Load(reader);
            // An existing instance is filled in place rather than replaced, so properties already
            // set on it survive unless the JSON overrides them.
            var data = existingValue ?? new App();
            using (var value = jsonObj.CreateReader())
            {
                serializer.Populate(value, data);
            }

            string coverImage = (string)jsonObj[COVER_IMAGE];
            // A non-empty MetadataId marks a static game; otherwise GameData is only built when
            // ExtendedData and a cover image are both present, else it is left as Populate set it.
            if (!string.IsNullOrEmpty(data.MetadataId))
            {
                // Case of static Games.
                // Have to start from scratch, because existing value is AppCard and thus has no GameData.
                // Build it manually.
                if (jsonObj[GAME_DATA] is JObject gameData)
                {
                    // A nested GameData object wins over the flat genre, theme and subGenre
                    // fields, which are ignored in that case.
                    data.GameData = gameData.ToObject<GameList.Models.GameData>();
                }
                else
                {
                    // Missing or non-array fields give null lists rather than empty ones.
                    JArray genre = jsonObj[GENRE] as JArray;
                    JArray theme = jsonObj[THEME] as JArray;
                    JArray subGenre = jsonObj[SUB_GENRE] as JArray;
                    string updated = (string)jsonObj[UPDATED];

                    data.GameData = new GameList.Models.GameData
                    {
                        MetadataId = data.MetadataId,
                        Updated = updated,
                        Genres = genre?.ToObject<List<string>>(serializer),
                        SubGenres = subGenre?.ToObject<List<string>>(serializer),
                        Themes = theme?.ToObject<List<string>>(serializer),
                        CoverImage = coverImage
                    };
                }
            }
            else if (data.ExtendedData != null && data.ExtendedData.Any() && coverImage != null)
            {
                // Case of SkinnyApi games.
                // Simply set GameData.CoverImageUrl with provided value.
                data.MetadataId = data.ExtendedData[0].Id;
                // Only the first ExtendedData entry supplies the id; an empty list skips this branch.
                data.GameData = new GameList.Models.GameData
                {
                    MetadataId = data.MetadataId,
                    CoverImage = coverImage
                };
            }

            return data;
        }
        /// <summary>
        /// Never called, because CanWrite is false.
        /// </summary>
        public override void WriteJson(JsonWriter writer, App value, JsonSerializer serializer)
        {

            // It isn't usefull to write this file becasue these values should be populated from AI APi Response 
        }
        #endregion
    }
}
