/*
 * Pairs one macro key with the macro chosen for it in a combo box. It also carries the save item,
 * the combo box item source and the commands the view raises on hover, selection change and load.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.MacrosModule.Models
{
    public class MacroKeyAssignment : BindableBase
    {
        MacroKeyItem macroCbxSelectedItem;
        private string _macroAutoID;
        public EnumMacroKeyMarlins MacroKeyID { get; set; }
        public IMacroKeyDataContent MacroKey { get; set; }

        /// <summary>
        /// This property raises PropertyChanged, so setting it from code moves the combo box
        /// selection. MacroCbxItemSrc does not notify: assigning a new collection after binding
        /// goes unseen, but edits to the existing ObservableCollection are seen.
        /// </summary>
        public MacroKeyItem MacroCbxSelectedItem
        {
            get { return macroCbxSelectedItem; }
            set { SetProperty(ref macroCbxSelectedItem, value); }
        }

        public IMenuItem MacroSave { get; set; }
        public ObservableCollection<MacroKeyItem> MacroCbxItemSrc { get; set; }

        #region Commands
        public DelegateCommand<MouseEventArgs> CmdOnAssignmentMouseEnter { get; set; }
        public DelegateCommand<MouseEventArgs> CmdOnAssignmentMouseLeave { get; set; }
        public DelegateCommand<SelectionChangedEventArgs> CmdCbxSelectionChanged { get; set; }
        public DelegateCommand<RoutedEventArgs> CmdCbxLoaded { get; set; }

        #endregion
        public string MacroAutoID
        {
            get { return _macroAutoID; }
            set { SetProperty(ref _macroAutoID, value); }
        }
    }
}
