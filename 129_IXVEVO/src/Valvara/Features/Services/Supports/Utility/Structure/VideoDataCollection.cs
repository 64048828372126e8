/*
 * Models video records and groups them into a lookup keyed by CID and then by language, holding
 * trimmed-down records. AddDataByLanguage takes a full VideoData and picks one language key from
 * its Language text. It stores a VideoDataLight2 built by GetLightWeightData2 under
 * TranslatedVideoData[CID][language], keeping the first record for each pair. UpdateLastUpdateDate
 * keeps the latest date it is given, and VideoDataLight2Comparer treats two light records as equal
 * when their CID matches.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using CommonUtilities = IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Features.Services.Supports.Utility.Structure
{
    using Logger = IXVEVO.Omen.Core.Logger.OMENTrace;
    [System.Serializable]
    public class VideoData
    {
        public string CID { get; set; }
        public string FileName { get; set; }
        public string Reference_ID { get; set; }
        public string EmbedID { get; set; }
        public string BrightcoveTitle { get; set; }
        public string BrightcoveDescription { get; set; }
        public string BrightcoveDisclosureLevel { get; set; }
        public string BrightcoveID { get; set; }
        public string Language { get; set; }
        public string DateAdded { get; set; }
        public string DateUpdated { get; set; }
        public string DatePublication { get; set; }
        public string DateExpiration { get; set; }
        public string FileSize { get; set; }
        public string Width { get; set; }
        public string Height { get; set; }
        public string AssetCreator { get; set; }
        public string TheLabel { get; set; }
        public string VideoType { get; set; }
        public string YouTubeTitle { get; set; }
        public string YouTubeDescription { get; set; }
        public string YouTubeDisclosureLevel { get; set; }
        public string YouTubeID { get; set; }
        public string ChinesePlatformDisclosureLevel { get; set; }
        public string ChinesePlatformID { get; set; }
        public bool BelongPlatformTag { get; set; } = false;
    }
    [System.Serializable]
    public class VideoDataCollection2
    {
        public string LastUpdateDate { get; set; }
        [JsonIgnore]
        public List<VideoDataLight2> Videos { get; set; }
        /// <summary>
        /// Parses both strings with DateTime.Parse, so the current culture decides how they are
        /// read, and stores the later one back through ToString in that culture. While
        /// LastUpdateDate is empty the floor is 1 January 2000, so older inputs are ignored. A null
        /// or unparsable value throws, is logged here, and leaves LastUpdateDate unchanged.
        /// </summary>
        public virtual void UpdateLastUpdateDate(string lastUpdateTime)
        {
            try
            {
                DateTime dateUpdateTime = DateTime.Parse(lastUpdateTime);
                DateTime oldestDateTime = DateTime.Parse("1/1/2000 12:00:00 AM");
                if (!string.IsNullOrEmpty(LastUpdateDate))
                {
                    oldestDateTime = DateTime.Parse(LastUpdateDate);
                }
                if (dateUpdateTime > oldestDateTime)
                {
                    LastUpdateDate = dateUpdateTime.ToString();
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Info("SupportInfo utility VideoDataCollection UpdateLastUpdateDate " + ex.ToString());
            }
        }
        /// <summary>
        /// Both collections start empty so callers can add to them without null checks. Videos is
        /// excluded from JSON, so a deserialized instance keeps this empty list.
        /// </summary>
        public VideoDataCollection2()
        {
            if (Videos == null)
                Videos = new List<VideoDataLight2>();
            if (TranslatedVideoData == null)
                TranslatedVideoData = new Dictionary<string, Dictionary<string, VideoDataLight2>>();
        }

        public Dictionary<string, Dictionary<string, VideoDataLight2>> TranslatedVideoData { get; set; }

        /// <summary>
        /// Returns each language key once, in first-seen order across all CIDs; an empty dictionary
        /// gives an empty list.
        /// </summary>
        public List<string> GetAllLanguage()
        {
            List<string> languages = new List<string>();
            foreach (Dictionary<string, VideoDataLight2> data in TranslatedVideoData.Values)
            {
                foreach (string key in data.Keys)
                {
                    if (!languages.Contains(key))
                    {
                        languages.Add(key);
                    }
                }
            }
            return languages;
        }

        /// <summary>
        /// Records with an empty Language are dropped. Only the last comma-separated language is
        /// used, lower-cased with spaces removed, so "EN, Fr" becomes "fr". A later record for the
        /// same CID and language is ignored, so the first one added wins.
        /// </summary>
        public void AddDataByLanguage(VideoData data)
        {
            if (!string.IsNullOrEmpty(data.Language))
            {
                string[] langList = data.Language.ToLower().Split(',');
                if (!TranslatedVideoData.ContainsKey(data.CID))
                {
                    TranslatedVideoData.Add(data.CID, new Dictionary<string, VideoDataLight2>());
                }
                Dictionary<string, VideoDataLight2> dataDictionary = TranslatedVideoData[data.CID];
                string lang = langList[(langList.Length - 1)].Replace(" ", "");
                if (!dataDictionary.ContainsKey(lang))
                {
                    dataDictionary.Add(lang, GetLightWeightData2(data));
                }
            }
        }

        /// <summary>
        /// Copies only the publication date and the YouTube ID, title and description; CID, CNImg,
        /// CNUrl and ImagePath are left null.
        /// </summary>
        public VideoDataLight2 GetLightWeightData2(VideoData data)
        {
            return new VideoDataLight2()
            {
                Date = data.DatePublication,
                YTID = data.YouTubeID,
                Title = data.YouTubeTitle,
                Desc = data.YouTubeDescription
            };
        }
    }
    [System.Serializable]
    public class VideoDataLight2
    {
        public string CID { get; set; }
        public string Title { get; set; }
        public string Desc { get; set; }
        public string YTID { get; set; }
        public string Date { get; set; }
        public string CNImg { get; set; }
        public string CNUrl { get; set; }
        [JsonIgnore]
        public string ImagePath { get; set; }
    }

    public class VideoDataLight2Comparer : IEqualityComparer<VideoDataLight2>
    {
        public bool Equals(VideoDataLight2 x, VideoDataLight2 y)
        {
            // Two nulls count as unequal here. GetHashCode reads CID directly, so records used
            // with this comparer need a non-null CID.
            if (x == null || y == null)
            {
                return false;
            }
            return x.CID == y.CID;
        }

        public int GetHashCode(VideoDataLight2 obj)
        {
            if (obj == null)
            {
                return 0;
            }
            return obj.CID.GetHashCode();
        }
    }
}
