/*
 * JSON model for one deal category: descriptive metadata, nested child categories, its promotions,
 * and a layout value. Layout is the only property that raises PropertyChanged, and it does so only
 * when the value actually changes. NullValueHandling.Ignore skips null JSON values on read,
 * leaving the property at its default, and omits null properties on write.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    [System.Serializable]
    public class DealsCategory : INotifyPropertyChanged
    {
        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public string ID { get; set; }

        [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "category", NullValueHandling = NullValueHandling.Ignore)]
        public string Category { get; set; }

        [JsonProperty(PropertyName = "value_prop_image_url", NullValueHandling = NullValueHandling.Ignore)]
        public string ValuePropImageUrl { get; set; }

        /// <summary>
        /// Sort and Status are non-nullable ints, so they read as 0 when the JSON omits them.
        /// </summary>
        [JsonProperty(PropertyName = "sort", NullValueHandling = NullValueHandling.Ignore)]
        public int Sort { get; set; }

        [JsonProperty(PropertyName = "status", NullValueHandling = NullValueHandling.Ignore)]
        public int Status { get; set; }

        [JsonProperty(PropertyName = "description", NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "created_at", NullValueHandling = NullValueHandling.Ignore)]
        public int Created_at { get; set; }

        [JsonProperty(PropertyName = "updated_at", NullValueHandling = NullValueHandling.Ignore)]
        public int Updated_at { get; set; }

        /// <summary>
        /// The value goes through CategoryLayoutTypeEnumConverter, so an unknown layout string
        /// becomes CategoryLayout.Default instead of raising an error.
        /// </summary>
        [JsonProperty(PropertyName = "layout")]
        [JsonConverter(typeof(CategoryLayoutTypeEnumConverter))]
        public CategoryLayout Layout
        {
            get { return _layout; }
            set
            {
                // The equality check suppresses notifications when the same value is assigned
                // again, such as when a repeat deserialization brings the same layout.
                if (_layout != value)
                {
                    _layout = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Layout)));
                }
            }
        }

        /// <summary>
        /// Children use the same DealsCategory shape, so a category tree can nest to any depth the
        /// JSON provides.
        /// </summary>
        [JsonProperty(PropertyName = "children", NullValueHandling = NullValueHandling.Ignore)]
        public List<DealsCategory> SubCategory { get; set; }

        [JsonProperty(PropertyName = "promotions", NullValueHandling = NullValueHandling.Ignore)]
        public List<DealsContentItem> Promotions { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The backing field holds the enum's zero value until Layout is assigned.
        /// </summary>
        private CategoryLayout _layout;
    }
}
