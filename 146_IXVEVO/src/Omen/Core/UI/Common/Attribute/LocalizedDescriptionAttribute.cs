/*
 * DescriptionAttribute whose text is fetched from the resource type each time Description is read,
 * so it follows the current UI culture.
 */
using System.ComponentModel;
using System.Resources;

namespace IXVEVO.Omen.Core.UI.Common.Attribute
{
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private ResourceManager _resourceManager;
        private string _resourceKey;

        public LocalizedDescriptionAttribute(string resourceKey, System.Type resourceType)
        {
            _resourceManager = new ResourceManager(resourceType);
            _resourceKey = resourceKey;
        }

        public override string Description
        {
            get
            {
                string description = _resourceManager.GetString(_resourceKey);
                // A missing or blank entry returns the key in double brackets. For example, key
                // Foo gives [[Foo]], so untranslated text shows up instead of appearing empty.
                return string.IsNullOrWhiteSpace(description) ? $"[[{_resourceKey}]]" : description;
            }
        }
    }

}
