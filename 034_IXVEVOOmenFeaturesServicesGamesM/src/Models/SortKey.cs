/*
 * A bindable sort or filter option with an identifying Key, a display name, and either a parent
 * name or a list of child keys, depending on the constructor used. Each setter goes through Prism
 * SetProperty, which raises change notification only when the value differs. ToString returns
 * LocalizedName, so controls that display the object show that text.
 */
using Prism.Mvvm;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    public class SortKey : BindableBase
    {
        public SortKey(string key, string localizedName, List<SortKey> subKeys)
        {
            Key = key;
            LocalizedName = localizedName;
            SubKeys = subKeys;
        }

        public SortKey(string key, string localizedName, string parent = "")
        {
            Key = key;
            LocalizedName = localizedName;
            Parent = parent;
        }

        /// <summary>
        /// The parameterless form keeps the empty-string defaults and a null SubKeys, and is the
        /// form SortAlgo's object initializers use.
        /// </summary>
        public SortKey() { }

        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
        public string Key { get => _key; set => SetProperty(ref _key, value); }
        public string LocalizedName { get => _localizedName; set => SetProperty(ref _localizedName, value); }

        public string Parent { get => _parent; set => SetProperty(ref _parent, value); }
        public List<SortKey> SubKeys { get => _subKeys; set => SetProperty(ref _subKeys, value); }

        private bool _isSelected;
        private string _key = string.Empty;
        private string _localizedName = string.Empty;
        private string _parent = string.Empty;
        private List<SortKey> _subKeys;

        public override string ToString()
        {
            return LocalizedName;
        }
    }
}
