/*
 * JSON model for a single promotion tile. It holds text, button targets, images, pricing, vendor
 * details, banner flags and display timing, mostly as raw strings. Two members are excluded from
 * JSON and hold client-side state: Config, and DealsItemPosition, which CategoryLayoutHelper fills
 * in. TopShowDurationTime is derived on each read by parsing TopShowDuration.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    [Serializable]
    public class DealsContentItem
    {
        [JsonProperty(PropertyName = "codename", NullValueHandling = NullValueHandling.Ignore)]
        public string CodeName { get; set; }

        [JsonProperty(PropertyName = "tileType", NullValueHandling = NullValueHandling.Ignore)]
        public string TileType { get; set; }

        [JsonProperty(PropertyName = "title", NullValueHandling = NullValueHandling.Ignore)]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "body", NullValueHandling = NullValueHandling.Ignore)]
        public string Body { get; set; }

        [JsonProperty(PropertyName = "button", NullValueHandling = NullValueHandling.Ignore)]
        public string Button { get; set; }

        [JsonProperty(PropertyName = "buttonUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string ButtonUrl { get; set; }

        [JsonProperty(PropertyName = "buttonAction", NullValueHandling = NullValueHandling.Ignore)]
        public string ButtonAction { get; set; }

        [JsonProperty(PropertyName = "imageUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string ImageUrl { get; set; }

        [JsonProperty(PropertyName = "expire_time", NullValueHandling = NullValueHandling.Ignore)]
        public string Expire_time { get; set; }

        [JsonProperty(PropertyName = "location", NullValueHandling = NullValueHandling.Ignore)]
        public string Location { get; set; }

        [JsonProperty(PropertyName = "version", NullValueHandling = NullValueHandling.Ignore)]
        public string Version { get; set; }

        [JsonProperty(PropertyName = "sizeType", NullValueHandling = NullValueHandling.Ignore)]
        public string SizeType { get; set; }

        [JsonProperty(PropertyName = "description", NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; set; }

        /// <summary>
        /// The initializer keeps this dictionary non-null when the JSON omits the key or sends
        /// null, because ignored nulls leave the initial instance in place.
        /// </summary>
        [JsonProperty(PropertyName = "moduleNavigationParameters", NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, object> ModuleNavigationParameters { get; set; } = new Dictionary<string, object>();

        [JsonProperty(PropertyName = "createAt", NullValueHandling = NullValueHandling.Ignore)]
        public string CreateAt { get; set; }

        [JsonProperty(PropertyName = "updateAt", NullValueHandling = NullValueHandling.Ignore)]
        public string UpdateAt { get; set; }

        [JsonProperty(PropertyName = "priority", NullValueHandling = NullValueHandling.Ignore)]
        public string Priority { get; set; }

        /// <summary>
        /// The bool flags read as false when absent, since NullValueHandling only affects null
        /// values.
        /// </summary>
        [JsonProperty(PropertyName = "isBanner", NullValueHandling = NullValueHandling.Ignore)]
        public bool IsBanner { get; set; }

        [JsonProperty(PropertyName = "isHomepageBanner", NullValueHandling = NullValueHandling.Ignore)]
        public bool IsHomepageBanner { get; set; }

        [JsonProperty(PropertyName = "button2Action", NullValueHandling = NullValueHandling.Ignore)]
        public string Button2Action { get; set; }

        [JsonProperty(PropertyName = "topShowDuration", NullValueHandling = NullValueHandling.Ignore)]
        public string TopShowDuration { get; set; }

        /// <summary>
        /// TopShowDuration is read as two epoch-second numbers separated by a colon. For example,
        /// "60:120" yields the DateTimes that EpochSecondsToDateTime returns for 60 and 120. The
        /// getter returns null for an empty or null string. The array is rebuilt on every read.
        /// </summary>
        [JsonIgnore]
        public DateTime[] TopShowDurationTime
        {
            get
            {
                if (string.IsNullOrEmpty(TopShowDuration))
                {
                    return null;
                }
                // RemoveEmptyEntries makes "60::120" parse the same as "60:120". Fewer than two
                // parts, or a non-numeric part, makes the getter throw, and any parts after the
                // second are ignored.
                string[] temp = TopShowDuration.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                return new DateTime[] { DateTimeUtil.EpochSecondsToDateTime(long.Parse(temp[0])),
                DateTimeUtil.EpochSecondsToDateTime(long.Parse(temp[1])) };
            }
        }

        [JsonProperty(PropertyName = "vendorPlatformIconUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string PlatformIconUrl { get; set; }

        [JsonProperty(PropertyName = "vendorPlatformName", NullValueHandling = NullValueHandling.Ignore)]
        public string PlatformName { get; set; }

        [JsonProperty(PropertyName = "price", NullValueHandling = NullValueHandling.Ignore)]
        public string Price { get; set; }

        [JsonProperty(PropertyName = "discount", NullValueHandling = NullValueHandling.Ignore)]
        public string Discount { get; set; }

        [JsonProperty(PropertyName = "discountTag", NullValueHandling = NullValueHandling.Ignore)]
        public string DiscountTag { get; set; }

        /// <summary>
        /// Config is never filled by deserialization and stays null until code sets it.
        /// </summary>
        [JsonIgnore]
        public DealsContentItemConfig Config { get; set; }

        /// <summary>
        /// Every item starts at column 0, row 0 with a 1x1 span until a layout method repositions
        /// it.
        /// </summary>
        [JsonIgnore]
        public DealsItemPosition DealsItemPosition { get; set; } = new DealsItemPosition(0, 0);
    }
}
