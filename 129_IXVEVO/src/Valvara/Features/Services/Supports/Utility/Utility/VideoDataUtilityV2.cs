/*
 * Loads the platform video table, selects products by tag, merges video collections and caches
 * thumbnail images. The table is JSON mapping a string key to a list of ProductData. It can come
 * from a file, from an embedded resource via GetDataBinaryJSON, or from an already parsed
 * dictionary. GetPlatformVideoMapping flattens those lists and filters them through FilterFromTag.
 * Most failures are caught and logged, then turned into null, empty or partial results rather than
 * thrown.
 */
namespace IXVEVO.Omen.Features.Services.Supports.Utility.Utility
{
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Features.Services.Supports.Utility.Structure;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text.Encodings.Web;
    using System.Text.Json;
    using System.IO;
    using static System.Net.Mime.MediaTypeNames;
    using System.Threading.Tasks;
    using Logger = IXVEVO.Omen.Core.Logger.OMENTrace;
    using CommonUtilities = IXVEVO.Omen.Core.Common.Utilities;

    /// <summary>
    /// VideoDataUtilityV2 replaces VideoDataUtility to migrate to new database structure
    /// There will be one database that is used worldwide
    /// Language used, Website copy setting will be used to control the display 
    /// </summary>
    public static class VideoDataUtilityV2
    {
        /// <summary>
        /// Get video data from JSON file filtered by tags which indicate a platform
        /// </summary>
        /// <returns><see cref="List{ProductData}"/></returns>
        public static List<ProductData> GetPlatformVideoMapping(string jsonFilePath, List<string> tags)
        {
            // Null tags and a missing file both return null, while an empty tag list returns every
            // product. A read or parse failure returns an empty list.
            if (tags == null)
            {
                Logger.Log.Info("SupportInfo utility VideoDataUtilityV2 GetPlatformVideoMapping Invalid tags");
                return null;
            }
            List<ProductData> results = new List<ProductData>();
            if (!File.Exists(jsonFilePath))
            {
                Logger.Log.Info("SupportInfo utility VideoDataUtilityV2 GetPlatformVideoMapping file not exist");
                return null;
            }
            try
            {
                string jsonText = File.ReadAllText(jsonFilePath);
                Dictionary<string, List<ProductData>> videoDataMapping = ConvertData(jsonText);
                results = FilterFromTag(videoDataMapping.Values.ToList(), tags);
            }
            catch (Exception e)
            {
                Logger.Log.Info("SupportInfo utility VideoDataUtilityV2 GetPlatformVideoMapping " + e.ToString());
            }
            return results;
        }

        /// <summary>
        /// Get video data from Cache filtered by tags which indicate a platform
        /// </summary>
        /// <returns><see cref="List{ProductData}"/></returns>
        public static List<ProductData> GetPlatformVideoMapping(Dictionary<string, List<ProductData>> source, List<string> tags)
        {
            // Follows the same contract as the file overload without the file step; a null source
            // throws inside the try and yields an empty list.
            if (tags == null)
            {
                Logger.Log.Info("SupportInfo utility VideoDataUtilityV2 GetPlatformVideoMapping Invalid tags");
                return null;
            }
            List<ProductData> results = new List<ProductData>();
            try
            {
                results = FilterFromTag(source.Values.ToList(), tags);
            }
            catch (Exception e)
            {
                Logger.Log.Info("SupportInfo utility VideoDataUtilityV2 GetPlatformVideoMapping " + e.ToString());
            }
            return results;
        }

        /// <summary>
        /// Convert json raw string to Dictionary<string, List<ProductData>>
        /// </summary>
        /// <returns>Dictionary<string, List<ProductData>></returns>
        public static Dictionary<string, List<ProductData>> GetPlatformVideoMappingFromJSON(string jsonText)
        {
            // Deserialization errors go to the console and leave the empty dictionary in place;
            // JSON whose top level is null returns null.
            Dictionary<string, List<ProductData>> videoDataMapping = new Dictionary<string, List<ProductData>>();
            JsonSerializerOptions options = new JsonSerializerOptions();
            options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;

            try
            {
                videoDataMapping = JsonSerializer.Deserialize<Dictionary<string, List<ProductData>>>(jsonText);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return videoDataMapping;
        }

        /// <summary>
        /// Merge video data collections
        /// </summary>
        public static VideoDataCollection2 MergeCollection(VideoDataCollection2 sourceA, VideoDataCollection2 sourceB)
        {
            // When one side is null, the other input is returned itself, not a copy.
            if (sourceA == null && sourceB == null)
            {
                return null;
            }
            if(sourceA == null && sourceB != null)
            {
                return sourceB;
            }
            if (sourceA != null && sourceB == null)
            {
                return sourceA;
            }
            // For each CID, sourceA's language dictionary wins. If A holds CID "1" with {en} and B
            // holds "1" with {fr}, the result has "1" with {en} only. Inner dictionaries are added
            // by reference, so changes to them show in both collections.
            VideoDataCollection2 newCollection = new VideoDataCollection2();
            foreach (KeyValuePair<string, Dictionary<string, VideoDataLight2>> entry in sourceA.TranslatedVideoData)
            {
                if (!newCollection.TranslatedVideoData.ContainsKey(entry.Key))
                {
                    newCollection.TranslatedVideoData.Add(entry.Key, entry.Value);
                }
            }

            foreach (KeyValuePair<string, Dictionary<string, VideoDataLight2>> entry in sourceB.TranslatedVideoData)
            {
                if (!newCollection.TranslatedVideoData.ContainsKey(entry.Key))
                {
                    newCollection.TranslatedVideoData.Add(entry.Key, entry.Value);
                }
            }
            // Keeps the later of the two dates, skipping dates before 2000 and any that fail to
            // parse; Videos is not merged and stays empty.
            newCollection.UpdateLastUpdateDate(sourceA.LastUpdateDate);
            newCollection.UpdateLastUpdateDate(sourceB.LastUpdateDate);
            return newCollection;
        }

        /// <summary>
        /// An empty tag list passes every product. Otherwise each tag is tried against each
        /// product: a name match ignores case, while an SSIDs match must be exact. A product is
        /// added once per match, so it appears twice when one tag matches both its name and an
        /// SSID, or when several tags match it.
        /// </summary>
        private static List<ProductData> FilterFromTag(List<List<ProductData>> source, List<string> tags)
        {
            List<ProductData> results = new List<ProductData>();
            try
            {
                foreach (var products in source)
                {
                    foreach (var product in products)
                    {
                        if (tags.Count == 0)
                        {
                            results.Add(product);
                        }
                        else
                        {
                            foreach (var tag in tags)
                            {
                                // A product with a null Name throws here, and the outer catch then
                                // ends the whole filter, returning only what was collected so far.
                                if (product.Name.ToLower().Equals(tag.ToLower()))
                                {
                                    results.Add(product);
                                    Logger.Log.Info("SupportInfo utility VideoDataUtilityV2 FilterFromTag Find " + product.Name + " " + tag);
                                }

                                if (product.SSIDs != null && product.SSIDs.Where(i => i.ID == tag).ToList().Count > 0)
                                {
                                    results.Add(product);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log.Info("SupportInfo utility VideoDataUtilityV2 FilterFromTag " + e.ToString());
            }
            return results;
        }

        /// <summary>
        /// Works like GetPlatformVideoMappingFromJSON but logs failures; a failed parse returns an
        /// empty dictionary, and a JSON null returns null.
        /// </summary>
        public static Dictionary<string, List<ProductData>> ConvertData(string jsonText)
        {
            Dictionary<string, List<ProductData>> videoDataMapping = new Dictionary<string, List<ProductData>>();
            JsonSerializerOptions options = new JsonSerializerOptions();
            options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            
            try
            {
                videoDataMapping = JsonSerializer.Deserialize<Dictionary<string, List<ProductData>>>(jsonText);
            }
            catch (Exception e)
            {
                Logger.Log.Info("SupportInfo utility VideoDataUtilityV2 ConvertData " + e.ToString());
            }
            return videoDataMapping;
        }

        /// <summary>
        /// Reads the table embedded in this assembly under a fixed manifest name. A missing
        /// resource makes the StreamReader constructor throw, so an empty string comes back.
        /// </summary>
        public static string GetDataBinaryJSON()
        {
            string jsonText = string.Empty;
            try
            {
                string name = string.Format("IXVEVO.Omen.Features.Services.Supports.Utility.JSON.platform_video_table.json");
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
                StreamReader reader = new StreamReader(stream);
                jsonText = reader.ReadToEnd();
                stream.Dispose();
                reader.Dispose();
            }
            catch (Exception e)
            {
                Logger.Log.Info("SupportInfo utility VideoDataUtilityV2 GetDataBinaryJSON " + e.ToString());
            }
            return jsonText;
        }
        /// <summary>
        /// Caches one image per video as savedFolder/videoId.jpg. An existing file returns that
        /// path with no download. Otherwise GetByteArrayAsync throws on a non-success status, which
        /// is logged and gives an empty string. A successful save returns the path FileObject
        /// reports.
        /// </summary>
        public static async Task<string> SaveImageFromWeb(string videoId, string url, string savedFolder)
        {
            string savedPath = string.Empty;
            string ext = "jpg";
            string targetSavedFilePath = Path.Combine(savedFolder, videoId + "." + ext);
            Logger.Log.Info("SupportInfo utility VideoDataUtilityV2 SaveImageFromWeb url: " + url);
            if (!File.Exists(targetSavedFilePath))
            {
                using (var client = new System.Net.Http.HttpClient())
                {
                    try
                    {
                        var response = await client.GetByteArrayAsync(url);
                        FileObject io = new FileObject(savedFolder);
                        io.SaveFile(videoId, response, ext);
                        savedPath = io.CurrentSaveFileFullName;
                    }
                    catch (Exception ex)
                    {
                        Logger.Log.Info("SupportInfo utility VideoDataUtilityV2 LoadImageFromWeb " + videoId + " " + url + " " + ex.ToString());
                    }
                }
            }
            else
            {
                Logger.Log.Info("SupportInfo utility VideoDataUtilityV2 SaveImageFromWeb file exist, " + targetSavedFilePath);
                return targetSavedFilePath;
            }
            Logger.Log.Info("SupportInfo utility VideoDataUtilityV2 SaveImageFromWeb to savePath: " + savedPath);
            return savedPath;
        }
    }
}
