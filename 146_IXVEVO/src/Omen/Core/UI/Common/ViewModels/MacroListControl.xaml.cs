/*
 * Contract for a macro list: the macro items, a hint, and edit and delete commands, each paired
 * with an int data property.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Utilities;
using Prism.Commands;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public interface IMacroListControlViewModel
    {
        ObservableCollection<AccessoryMacroItem> MacroListCollection { get; set; }
        string ListItemHint { get; }

        int EditCommandData { get; set; }
        DelegateCommand<object> EditCommand { get; set; }

        int DeleteCommandData { get; set; }
        DelegateCommand<object> DeleteCommand { get; set; }
    }
}
