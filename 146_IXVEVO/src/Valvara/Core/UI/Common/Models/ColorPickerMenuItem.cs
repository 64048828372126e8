using Prism.Commands;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    /// <summary>
    /// The color picker menu item.
    /// </summary>
    public class ColorPickerMenuItem : MenuItem
    {
        #region Private Members

        /// <summary>
        /// Null until assigned. Changes notify bindings through SetProperty.
        /// </summary>
        private Brush _menuColor;
        #endregion

        #region Properties

        /// <summary>
        /// The command when <see cref="ColorPickerMenuItem"/> triggered.
        /// </summary>
        public DelegateCommand<object> MenuLightingCommand { get; set; }

        /// <summary>
        /// Gets or sets the original color
        /// </summary>
        public Brush MenuColor
        {
            get => _menuColor;

            set => SetProperty(ref _menuColor, value);
        }
        #endregion
    }
}
