/*
 * Description attribute that reads its text by key from a resource type each time Description is
 * read, so the text follows the current UI culture.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace OmenFeedback.Utilities
{
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private ResourceManager _resourceManager;
        private string _resourceKey;

        public LocalizedDescriptionAttribute(string resourceKey, Type resourceType)
        {
            _resourceManager = new ResourceManager(resourceType);
            _resourceKey = resourceKey;
        }

        public override string Description
        {
            get
            {
                var description = _resourceManager.GetString(_resourceKey);
                // A missing or blank entry shows the key in double brackets; for example, the key
                // "Crash" gives "[[Crash]]".
                return string.IsNullOrWhiteSpace(description)
                    ? string.Format("[[{0}]]", _resourceKey)
                    : description;
            }
        }
    }
}
