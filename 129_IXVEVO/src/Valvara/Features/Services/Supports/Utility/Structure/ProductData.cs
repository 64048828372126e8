/*
 * Holds one product entry from the video table, with helpers that derive search text and move
 * SSIDs between a comma-separated string and a list. CheckValue must succeed before
 * GetQueriedString, since it fills QueryString. ConvertSSIDList and SSIDStringConvertBack convert
 * between SSID and SSIDs in opposite directions. CheckVideoData sets VideoCount, which is kept out
 * of JSON, from VideoDataDetail.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace IXVEVO.Omen.Features.Services.Supports.Utility.Structure
{
    [System.Serializable]
    public class ProductData
    {
        public string Name { get; set; }
        public string Cycle { get; set; }
        public string ShortName { get; set; }
        public string ModelNumber { get; set; }
        public string ModelNumberTrimed { get; set; }
        public string QueryString { get; set; }
        public string SSID { get; set; }
        public List<SSID> SSIDs { get; set; } = new List<SSID>();
        public VideoDataCollection2 VideoDataDetail { get; set; }

        [JsonIgnore]
        public int VideoCount
        {
            get { return _videoCount; }
            set { _videoCount = value; }
        }
        public string OID
        {
            get
            {
                return _OID;
            }
            set
            {
                _OID = value;
            }
        }

        public string WebLink
        {
            get
            {
                return _webLink;
            }
            set
            {
                _webLink = value;
            }
        }

        public string WebLink2
        {
            get
            {
                return _webLink2;
            }
            set
            {
                _webLink2 = value;
            }
        }

        /// <summary>
        /// Rejects a null or empty Name, Cycle, ShortName or ModelNumber; otherwise it derives the
        /// query text. For example, ShortName "Pro" and ModelNumber "15-xxx1" give
        /// ModelNumberTrimed "15-0001" and QueryString "Pro 15-0001".
        /// </summary>
        public bool CheckValue()
        {
            if (Name == null || Cycle == null || ShortName == null || ModelNumber == null || Name == string.Empty || Cycle == string.Empty || ShortName == string.Empty || ModelNumber == string.Empty)
            {
                System.Console.WriteLine("Fail");
                return false;
            }
            ModelNumberTrimed = ModelNumber.Replace("xxx", "000");
            QueryString = ShortName + " " + ModelNumberTrimed;
            return true;
        }

        public string GetQueriedString()
        {
            // Turns spaces into plus signs, so "Pro 15-0001" becomes "Pro+15-0001". QueryString
            // stays null until CheckValue succeeds, so calling this first throws.
            return QueryString.Replace(" ", "+");
        }
        public void ConvertSSIDList()
        {
            if (!string.IsNullOrEmpty(SSID))
            {
                // Items are not trimmed, so "a, b" yields IDs "a" and " b". IDs already in SSIDs
                // are skipped, so "a,b,a" adds two entries.
                var tmpList = SSID.Split(',');
                for (int index = 0; index < tmpList.Length; index++)
                {
                    var id = tmpList[index];
                    if (!SSIDs.Where(i => i.ID == id).Any())
                    {
                        SSIDs.Add(new SSID() { ID = id });
                    }
                }
            }
        }

        /// <summary>
        /// Joins the IDs with commas in list order; a null or empty list sets SSID to an empty
        /// string rather than null.
        /// </summary>
        public void SSIDStringConvertBack()
        {
            var tmpString = string.Empty;
            if (SSIDs != null && SSIDs.Count > 0)
            {
                foreach (var ss in SSIDs)
                {
                    if (tmpString.Length > 0)
                    {
                        tmpString += ",";
                    }
                    tmpString += ss.ID;
                }
            }
            SSID = tmpString;
        }
        public void CheckVideoData()
        {
            if (VideoDataDetail == null)
            {
                VideoCount = 0;
            }
            else
            {
                // Counts the outer keys of TranslatedVideoData, one per CID, not the per-language
                // entries beneath them.
                VideoCount = VideoDataDetail.TranslatedVideoData.Count;
            }
        }

        [JsonIgnore]
        private int _videoCount = 0;
        private string _OID = string.Empty;
        private string _webLink = string.Empty;
        private string _webLink2 = string.Empty;
    }

    public class SSID
    {
        public string ID { get; set; }
    }
}
