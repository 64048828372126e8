/*
 * View model for a macro list that exposes a bindable collection of macro items, a hint text from
 * resources, and edit and delete commands with integer data, all of which outside code assigns.
 */
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;

using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.AccessoryMouseMacroModule.Properties;

namespace IXVEVO.Omen.AccessoryMouseMacroModule.ViewModels
{
    public class MouseMacroListControlViewModel : BindableBase, IMacroListControlViewModel
    {
        ObservableCollection<AccessoryMacroItem> _macroListCollection
            = new ObservableCollection<AccessoryMacroItem>();
        public ObservableCollection<AccessoryMacroItem> MacroListCollection
        {
            get { return _macroListCollection; }
            // Replacing the whole collection raises PropertyChanged through SetProperty, while the
            // collection reports changes to its own items by itself.
            set
    {
                SetProperty(ref _macroListCollection, value);
            }
        }

        public string ListItemHint => Resources.Text_ClickToEdit;

        public int EditCommandData { get; set; }
        public DelegateCommand<object> EditCommand { get; set; }

        public int DeleteCommandData { get; set; }
        public DelegateCommand<object> DeleteCommand { get; set; }
    }
}
