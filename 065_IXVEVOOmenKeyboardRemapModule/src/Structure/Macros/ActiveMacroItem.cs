/*
 * Wraps a MacroItem for data binding, adding selection and edit flags, command properties that
 * other code assigns, and a list of assigned key labels. Keys enter and leave through AddAssignKey
 * and RemoveAssignKey, and each of them then calls TrimAssignKeys, so that only the last label in
 * the list is disabled.
 */
using System;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.KeyboardRemapModule.Events;
using IXVEVO.Omen.KeyboardRemapModule.Models;
using IXVEVO.Omen.KeyboardRemapUtility.Structure.Macros;
using IXVEVO.Omen.Logger;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace IXVEVO.Omen.KeyboardRemapModule.Structure.Macros
{
[Serializable]
public class ActiveMacroItem: BindableBase
{
    public MacroItem MacroItem { get; set; }

    private bool _isEditable;
    public bool IsEditable
    {
        get => _isEditable;
        set => SetProperty(ref _isEditable, value);
    }

    private bool _isSelected;
    public bool IsSelected
    {
        get => _isSelected;
        // Clearing the selection first clears IsEditable, so an unselected item is never left
        // editable; selecting an item does not turn editing on.
        set
        {
            if (value == false)
            {
                IsEditable = false;
            }
            SetProperty(ref _isSelected, value);
        }
    }

    public DelegateCommand<object> DuplicateClickCommand { get; set; }
    public DelegateCommand<object> EditClickCommand { get; set; }
    public DelegateCommand<object> DeleteItemClickCommand { get; set; }
    public DelegateCommand<object> TextboxEnterKeyCommand { get; set; }

    public DelegateCommand<object> TextboxLostFocusCommand { get; set; }

    private ObservableCollection<IXVEVO.Omen.Core.UI.Common.Models.MenuItem> _keyAssignedItemCollection=new ObservableCollection<IXVEVO.Omen.Core.UI.Common.Models.MenuItem>();
    public ObservableCollection<IXVEVO.Omen.Core.UI.Common.Models.MenuItem> KeyAssignedItemCollection
    {
        get => _keyAssignedItemCollection;
        set => SetProperty(ref _keyAssignedItemCollection, value);
    }


    public ActiveMacroItem(MacroItem macroItem)
    {
        this.MacroItem = macroItem;
    }


    /// <summary>
    /// Wraps the key in an AppliedKeyItem without checking IsAssignFull, which reports full at
    /// three or more items.
    /// </summary>
    public void AddAssignKey(string key)
    {
        AppliedKeyItem item = new AppliedKeyItem { MenuData = key };
        KeyAssignedItemCollection.Add(item);
        TrimAssignKeys();
    }

    public bool IsAssignFull()
    {
        return KeyAssignedItemCollection.Count >= 3;
    }

    /// <summary>
    /// Only the first item whose MenuData equals the key is removed; if none matches, the list is
    /// unchanged but the enabled flags are still reapplied.
    /// </summary>
    public void RemoveAssignKey(string key)
    {
        int index = -1;
        for (int i = 0; i < KeyAssignedItemCollection.Count; i++)
        {
            if (KeyAssignedItemCollection[i].MenuData == key)
            {
                index = i;
                break;
            }
        }

        if (index > -1)
        {
            KeyAssignedItemCollection.RemoveAt(index);
        }

        TrimAssignKeys();
    }

    /// <summary>
    /// Enables every item but the last: with three items MenuEnabled becomes true, true, false; a
    /// single item is disabled, and an empty list is left as it is.
    /// </summary>
    public void TrimAssignKeys()
    {
        for (int i = 0; i < KeyAssignedItemCollection.Count; i++)
        {
            KeyAssignedItemCollection[i].MenuEnabled = i!= KeyAssignedItemCollection.Count - 1? true: false ;
        }
    }
}
}
