using Prism.Commands;
using System.Collections.ObjectModel;
using System.Windows;

namespace OMENOverlay.Models
{
    /// <summary>
    /// Combo box menu item of the overlay settings (the hotkey choice), the overlay's own form of the
    /// common ComboBoxMenuItem (146): its items are overlay menu items.
    /// </summary>
    public class ComboBoxMenuItem : MenuItem
    {
        private ObservableCollection<IMenuItem> _menuItemsSource;
        private IMenuItem _menuSelectedItem;
        /// <summary>
        /// -1 means no item is selected.
        /// </summary>
        private int _menuSelectedIndex = -1;

        public DelegateCommand<ComboBoxMenuItem> MenuSelectionChangedCommand { get; set; }

        public Style MenuItemContainerStyle { get; set; }

        public ObservableCollection<IMenuItem> MenuItemsSource
        {
            get => _menuItemsSource;
            set => SetProperty(ref _menuItemsSource, value);
        }

        /// <summary>
        /// The selection-changed command runs after a different item is stored.
        /// </summary>
        public IMenuItem MenuSelectedItem
        {
            get => _menuSelectedItem;
            set
            {
                var previous = _menuSelectedItem;
                SetProperty(ref _menuSelectedItem, value);
                if (previous != value)
                    MenuSelectionChangedCommand?.Execute(this);
            }
        }

        public int MenuSelectedIndex
        {
            get => _menuSelectedIndex;
            set => SetProperty(ref _menuSelectedIndex, value);
        }
    }
}
