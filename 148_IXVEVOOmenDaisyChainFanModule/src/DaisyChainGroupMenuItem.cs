/*
 * Represents a group of fan rows on top of the group button item, adding the list of fans in the
 * group, an edit flag and commands for editing and deleting. Each setter raises a change
 * notification through SetProperty.
 */
using System;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;

namespace IXVEVO.Omen.DaisyChainFanModule
{
    [Serializable]
    public class DaisyChainGroupMenuItem : DaisyChainGroupsButtonMenuItem
    {
        /// <summary>
        /// The collection starts empty rather than null. Adding or removing fans raises collection
        /// events on this instance, while assigning a new collection through the setter raises a
        /// property change instead.
        /// </summary>
        private ObservableCollection<DaisyChainFanControlMenuItem> _daisyChainGroupCollection= new ObservableCollection<DaisyChainFanControlMenuItem>();
        /// <summary>
        /// Starts false, so a new group is shown read-only until the flag is set.
        /// </summary>
        private bool _isEditable = false;
        private DelegateCommand<object> _editButtonClickCommand;
        private DelegateCommand<object> _textboxEnterKeyCommand;
        private DelegateCommand<object> _textboxLostFocusCommand;
        /// <summary>
        /// Like the other command slots, this stays null until the owner assigns it.
        /// </summary>
        private DelegateCommand<object> _delButtonCommand;

        public ObservableCollection<DaisyChainFanControlMenuItem> DaisyChainGroupCollection
        {
            get => _daisyChainGroupCollection;
            set => SetProperty(ref _daisyChainGroupCollection, value);
        }

        public bool IsEditable
        {
            get => _isEditable;
            set => SetProperty(ref _isEditable, value);
        }

        public DelegateCommand<object> EditButtonClickCommand
        {
            get => _editButtonClickCommand;
            set => SetProperty(ref _editButtonClickCommand, value);
        }

        public DelegateCommand<object> TextboxEnterKeyCommand
        {
            get => _textboxEnterKeyCommand;
            set => SetProperty(ref _textboxEnterKeyCommand, value);
        }

        public DelegateCommand<object> TextboxLostFocusCommand
        {
            get => _textboxLostFocusCommand;
            set => SetProperty(ref _textboxLostFocusCommand, value);
        }

        public DelegateCommand<object> DelButtonCommand
        {
            get => _delButtonCommand;
            set => SetProperty(ref _delButtonCommand, value);
        }

        /// <summary>
        /// Builds an empty group with no commands assigned.
        /// </summary>
        public DaisyChainGroupMenuItem() : base()
        {
        }
    }
}
