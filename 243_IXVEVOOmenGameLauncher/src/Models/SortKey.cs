/*
 * A bindable sort or filter option with a key string, a display name, an optional parent name,
 * optional sub-keys and a selected flag. Each property raises change notification through
 * SetProperty. ToString returns LocalizedName, so a control showing the object with no template
 * displays that name.
 */
using System.Collections.Generic;
using Prism.Mvvm;

namespace IXVEVO.Omen.GameLauncher.Models;

public class SortKey : BindableBase
{
    /// <summary>
    /// Null unless set through the sub-key constructor or the property; the string fields instead
    /// start empty.
    /// </summary>
    private List<SortKey> _subKeys;
    private bool _isSlected;
    private string _parent = string.Empty;
    private string _key = string.Empty;
    private string _localizedName = string.Empty;

    public SortKey(string key, string localizedName, List<SortKey> subKeys)
    {
        Key = key;
        LocalizedName = localizedName;
        SubKeys = subKeys;
    }

    /// <summary>
    /// Parent is an empty string when it is not passed.
    /// </summary>
    public SortKey(string key, string localizedName, string parent = "")
    {
        Key = key;
        LocalizedName = localizedName;
        Parent = parent;
    }

    public SortKey()
    {
    }

    public string Parent
    {
        get => _parent;
        set => SetProperty(ref _parent, value);
    }

    public List<SortKey> SubKeys
    {
        get => _subKeys;
        set => SetProperty(ref _subKeys, value);
    }

    public string Key
    {
        get => _key;
        set => SetProperty(ref _key, value);
    }

    public bool IsSelected
    {
        get => _isSlected;
        set => SetProperty(ref _isSlected, value);
    }

    public string LocalizedName
    {
        get => _localizedName;
        set => SetProperty(ref _localizedName, value);
    }
    public override string ToString()
    {
        return LocalizedName;
    }
}
