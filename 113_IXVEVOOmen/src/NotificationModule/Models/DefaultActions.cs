/*
 * Holds the action a notification template carries under its "default-action" JSON key, with
 * hyphenated or camelCase keys mapped onto PascalCase properties. Each setter only assigns when
 * the value differs and raises no change notification.
 */
using Newtonsoft.Json;
using Prism.Mvvm;
using System;

namespace IXVEVO.Omen.NotificationModule.Models
{
    [Serializable]
    public class DefaultActions
    {
        /// <summary>
        /// Every field starts as an empty string, so a key absent from the JSON reads back as ""
        /// rather than null; an explicit JSON null still sets null.
        /// </summary>
        private string _type = string.Empty;
        private string _widgetName = string.Empty;
        private string _url = string.Empty;
        private string _promotedPage = string.Empty;
        private string _promotedPageSecondLevel = string.Empty;
        private string _appName = string.Empty;

        [JsonProperty("type")]
        public string Type
        {
            get => _type;
            set
            {
                // String != compares contents, so assigning an equal string is a no-op; the result
                // is the same as assigning unconditionally.
                if (value != _type)
                {
                    _type = value;
                }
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
    }
}
