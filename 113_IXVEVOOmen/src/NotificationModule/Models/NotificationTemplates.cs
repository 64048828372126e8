/*
 * Describes a notification template: title, description, category, sub-category and a nested
 * DefaultActions under "default-action". Although it derives from BindableBase, its setters write
 * the fields directly, so no PropertyChanged event is ever raised.
 */
using Newtonsoft.Json;
using Prism.Mvvm;
using System;

namespace IXVEVO.Omen.NotificationModule.Models
{
    [Serializable]
    public class NotificationTemplates : BindableBase
    {
        private string _title = string.Empty;
        private string _description = string.Empty;
        private string _category = string.Empty;
        private string _subCategory = string.Empty;
        /// <summary>
        /// Unlike the string fields, which start empty, this stays null until the JSON supplies
        /// "default-action" or a caller sets it.
        /// </summary>
        private DefaultActions _defaultActions;

        [JsonProperty("title")]
        public string Title
        {
            get => _title;
            set
            {
                // Assigning an equal string changes nothing; there is no notification either way.
                if (value != _title)
                {
                    _title = value;
                }
            }
        }
        
        [JsonProperty("description")]
        public string Description
        {
            get => _description;
            set
            {
                if (value != _description)
                {
                    _description = value;
                }
            }
        }
        
        [JsonProperty("category")]
        public string Category
        {
            get => _category;
            set
            {
                if (value != _category)
                {
                    _category = value;
                }
            }
        }

        [JsonProperty("sub-category")]
        public string SubCategory
        {
            get => _subCategory;
            set
            {
                if (value != _subCategory)
                {
                    _subCategory = value;
                }
            }
        }

        [JsonProperty("default-action")]
        public DefaultActions DefaultActions
        {
            get => _defaultActions;
            set
            {
                _defaultActions = value;
            }
        }
    }
}
