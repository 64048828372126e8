using Prism.Commands;
using Prism.Mvvm;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    /// <summary>
    /// MenuName has no change notification, so set it before binding. The other state properties
    /// notify through SetProperty. Defaults are unchecked with every indicator collapsed.
    /// </summary>
    public class ChassisPhaseMenuItem : BindableBase
    {
        public string MenuName { get; set; }

        /// <summary>
        /// Gets or sets the button's Check State.
        /// </summary>
        public bool? MenuChecked
        {
            // Nullable, so a third, indeterminate state can be bound.
            get => _menuChecked;

            set => this.SetProperty(ref _menuChecked, value);
        }

        /// <summary>
        /// Gets or sets the button's color visibility.
        /// </summary>
        public Visibility MenuVisibility
        {
            get => _menuVisibility;

            set => this.SetProperty(ref _menuVisibility, value);
        }

        /// <summary>
        /// Gets or sets the button X visibility.
        /// </summary>
        public Visibility MenuXVisibility
        {
            get => _menuXVisibility;

            set => this.SetProperty(ref _menuXVisibility, value);
        }

        public DelegateCommand<object> NumberButtonCommand { get; set; }

        public DelegateCommand<object> XButtonCommand { get; set; }

        /// <summary>
        /// Gets or sets the button dot color visibility.
        /// </summary>
        public Visibility MenuDotVisibility
        {
            get => _menuDotVisibility;

            set => this.SetProperty(ref _menuDotVisibility, value);
        }

        #region Property

        private bool? _menuChecked = false;
        private Visibility _menuVisibility = Visibility.Collapsed;
        private Visibility _menuXVisibility = Visibility.Collapsed;
        private Visibility _menuDotVisibility = Visibility.Collapsed;
        #endregion
    }
}
