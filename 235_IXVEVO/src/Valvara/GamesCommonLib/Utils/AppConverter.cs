/*
 * Newtonsoft converter that reads App from JSON and does not write it. It loads the object into a
 * JObject, fills App's own properties from it, then, when MetadataId is set, builds GameData from
 * a nested GameData object or else from top-level genre, theme, subGenre, coverImageUrl and
 * updated keys.
 */
namespace IXVEVO.Omen.GamesCommonLib.Utils;

using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using GameList;

internal class AppConverter : JsonConverter<App>
{
    private const string GENRE = "genre";
    private const string THEME = "theme";
    private const string SUB_GENRE = "subGenre";
    private const string COVER_IMAGE = "coverImageUrl";
    private const string UPDATED = "updated";
    private const string GAME_DATA = "GameData";
    public override bool CanRead => true;
    /// <summary>
    /// With CanWrite false the serializer uses its default writing for App, so the empty WriteJson
    /// is not called.
    /// </summary>
    public override bool CanWrite => false;
    public override App ReadJson(JsonReader reader, System.Type objectType, App existingValue, bool hasExistingValue,
        JsonSerializer serializer)
    {
        // disable date parsing during deserialization
        reader.DateParseHandling = DateParseHandling.None;
        // Loading a JObject lets the same JSON be read twice, once by Populate and again for the
        // metadata keys; with date parsing off, the updated value stays the original string.
        JObject jo = JObject.Load(reader);
        // An existing instance is filled in place instead of being replaced.
        App app = existingValue ?? new App();
        using (JsonReader objectReader = jo.CreateReader())
        {   
            // populate all the properties directly within app
            serializer.Populate(objectReader, app);
        }
        // With no MetadataId, GameData keeps whatever Populate assigned.
        if (!string.IsNullOrEmpty(app.MetadataId))
        {
            // is metadata present as a duplicate field?
            if (jo[GAME_DATA] is JObject gameDataJObj)
            {
                // When the nested object is present the top-level metadata keys are ignored; this
                // ToObject call uses a default serializer rather than the one passed in.
                app.GameData = gameDataJObj.ToObject<GameData>();
            }
            else // look for the metadata keys at the top level
            {
                // as JArray gives null when a key is missing or not an array, so genre: "RPG"
                // leaves Genres null.
                var genres = jo[GENRE] as JArray;
                var themes = jo[THEME] as JArray;
                var subgenres = jo[SUB_GENRE] as JArray;
                // A missing key casts to a null string.
                string coverImage = (string)jo[COVER_IMAGE];
                string updated = (string)jo[UPDATED];
               
                //construct gamedata
                app.GameData = new GameData
                {
                    MetadataId = app.MetadataId,
                    Updated = updated,
                    Genres = genres?.ToObject<List<string>>(serializer),
                    SubGenres = subgenres?.ToObject<List<string>>(serializer),
                    Themes = themes?.ToObject<List<string>>(serializer),
                    CoverImage = coverImage
                };
            }
        }
        return app;
    }

    public override void WriteJson(JsonWriter writer, App value, JsonSerializer serializer)
    {
    }
}
