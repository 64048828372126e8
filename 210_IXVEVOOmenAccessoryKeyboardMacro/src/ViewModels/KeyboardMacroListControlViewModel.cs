/*
 * Holds the bindable state for a macro list: its items, a localized hint, and edit and delete
 * commands with integer data.
 */
using IXVEVO.Omen.AccessoryKeyboardMacrosModule.Properties;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModule.ViewModels
{
    public class KeyboardMacroListControlViewModel : BindableBase, IMacroListControlViewModel
    {
        public ObservableCollection<AccessoryMacroItem> MacroListCollection
        {
            get => _macroListCollection;
            // Notifies only when a different collection instance is assigned; adding or removing
            // items is reported by the ObservableCollection itself.
            set => SetProperty(ref _macroListCollection, value);
        }
        private ObservableCollection<AccessoryMacroItem> _macroListCollection = new ObservableCollection<AccessoryMacroItem>();
        public string ListItemHint => Resources.Text_ClickToEdit;
        public int EditCommandData { get; set; }
        /// <summary>
        /// Commands stay null until assigned and, being auto-properties, raise no change
        /// notification when replaced.
        /// </summary>
        public DelegateCommand<object> EditCommand { get; set; }
        public int DeleteCommandData { get; set; }
        public DelegateCommand<object> DeleteCommand { get; set; }
    }
}
