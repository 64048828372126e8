/*
 * Bindable combo-box menu item. It holds the IMenuItem options, the selected item and index, and
 * the popup placement and size. It raises MenuSelectionChangedCommand whenever the selected item
 * changes, and its properties notify through SetProperty.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using Prism.Commands;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    /// <summary>
    /// The common combobox menu item.
    /// </summary>
    public class ComboBoxMenuItem : MenuItem
    {
        #region Private Members

        private ObservableCollection<IMenuItem> _menuItemsSource;
        private IMenuItem _menuSelectedItem;
        /// <summary>
        /// -1 means nothing is selected.
        /// </summary>
        private int _menuSelectedIndex = -1;
        private PlacementMode _menuPlacement = PlacementMode.Bottom;
        /// <summary>
        /// Default width; MenuWidth overrides the base property, so this field replaces the base
        /// value.
        /// </summary>
        private double _menuWidth = 208;
        private int _menuHeight = 32;
        #endregion

        #region Properties

        public DelegateCommand<ComboBoxMenuItem> MenuSelectionChangedCommand { get; set; }

        public Style MenuItemContainerStyle { get; set; }

        public ObservableCollection<IMenuItem> MenuItemsSource
        {
            get => _menuItemsSource;

            set => this.SetProperty(ref _menuItemsSource, value);
        }

        /// <summary>
        /// The command runs after SetProperty, so bindings already see the new item. It receives
        /// this object, so the handler can read MenuSelectedItem. It runs only when the new value
        /// differs from the previous one by the != operator, so setting the same item again does
        /// nothing. MenuSelectedIndex is not updated here.
        /// </summary>
        public IMenuItem MenuSelectedItem
        {
            get => _menuSelectedItem;

            set
            {
                var previous = _menuSelectedItem;

                this.SetProperty(ref _menuSelectedItem, value);

                if(previous != value)
                    MenuSelectionChangedCommand?.Execute(this);
            }
        }

        public int MenuSelectedIndex
        {
            get => _menuSelectedIndex;

            set => this.SetProperty(ref _menuSelectedIndex, value);
        }

        public PlacementMode MenuPlacement
        {
            get => _menuPlacement;

            set => this.SetProperty(ref _menuPlacement, value);
        }

        public override double MenuWidth
        {
            get => _menuWidth;

            set => this.SetProperty(ref _menuWidth, value);
        }

        /// <summary>
        /// The <see cref="ComboBoxMenuItem"/> max height.
        /// </summary>
        public int MenuHeight
        {
            get => _menuHeight;

            set => this.SetProperty(ref _menuHeight, value);
        }
        #endregion
    }
}
