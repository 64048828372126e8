/*
 * JSON models for notification templates. NotificationTemplates holds text and category fields
 * plus a nested DefaultActions object read from "default-action", which names the type, widget,
 * URL, promoted pages and app for the action. The JSON names mix kebab-case and camelCase, so each
 * attribute must keep its exact spelling to bind. String fields start as "", so a property absent
 * from the JSON reads as "" rather than null, while an explicit JSON null is stored as null.
 * Although NotificationTemplates derives from BindableBase, its setters only assign the field and
 * raise no change notification.
 */
using Prism.Mvvm;
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Notifications.Module.Models
{
    [Serializable]
    public class NotificationTemplates : BindableBase
    {
        [JsonProperty("title")]
        public string Title
        {
            get => _title;
            set
            {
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

        /// <summary>
        /// Has no initializer, so unlike the string properties it stays null when "default-action"
        /// is missing.
        /// </summary>
        [JsonProperty("default-action")]
        public DefaultActions DefaultActions
        {
            get => _defaultActions;
            set => _defaultActions = value;
        }

        private string _title = string.Empty;
        private string _description = string.Empty;
        private DefaultActions _defaultActions;
        private string _category = string.Empty;
        private string _subCategory = string.Empty;
    }

    [Serializable]
    public class DefaultActions
    {
        /// <summary>
        /// Assigns every value directly, without the equality check the other setters use; the
        /// stored value ends up the same.
        /// </summary>
        [JsonProperty("type")]
        public string Type
        {
            get => _type;
            set
            {
                _type = value;
            }
        }

        [JsonProperty("widget-name")]
        public string WidgetName
        {
            get => _widgetName;
            set
            {
                if (value != _widgetName)
                {
                    _widgetName = value;
                }
            }
        }


        [JsonProperty("url")]
        public string Url
        {
            get => _url;
            set
            {
                if (value != _url)
                {
                    _url = value;
                }
            }
        }


        [JsonProperty("promotedPage")]
        public string PromotedPage
        {
            get => _promotedPage;
            set
            {
                if (value != _promotedPage)
                {
                    _promotedPage = value;
                }
            }
        }



        [JsonProperty("promotedPageSecondLevel")]
        public string PromotedPageSecondLevel
        {
            get => _promotedPageSecondLevel;
            set
            {
                if (value != _promotedPageSecondLevel)
                {
                    _promotedPageSecondLevel = value;
                }
            }
        }

        [JsonProperty("app-name")]
        public string AppName
        {
            get => _appName;
            set
            {
                if (value != _appName)
                {
                    _appName = value;
                }
            }
        }

        private string _type = string.Empty;
        private string _widgetName = string.Empty;
        private string _url = string.Empty;
        private string _promotedPage = string.Empty;
        private string _promotedPageSecondLevel = string.Empty;
        private string _appName = string.Empty;
    }
}
