using Prism.Commands;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    /// <summary>
    /// The common color input textbox menu item.
    /// </summary>
    public class ColorInputTextBoxMenuItem : MenuItem
    {
        #region Private Members

        private int _menuIndex;
        #endregion

        #region Properties

        /// <summary>
        /// The Menu Index
        /// </summary>
        public virtual int MenuIndex
        {
            // Raises change notification. Virtual so derived items can replace it.
            get => _menuIndex;

            set => this.SetProperty(ref _menuIndex, value);
        }

        public virtual DelegateCommand<object> MenuAdvancedCommand { get; set; }

        #endregion
    }
}
