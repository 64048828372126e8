/*
 * Pairs a piece of text with the Brush used to draw it, and raises a change notification through
 * Prism's SetProperty whenever either value changes.
 */
namespace IXVEVO.Omen.GameLauncher.Models
{
    using Prism.Mvvm;
    using System.Windows.Media;

    /// <summary>
    /// Colored Text
    /// </summary>
    public class ColoredText : BindableBase
    {
        private string _text;
        private Brush _textColor;

        /// <summary>
        /// Text
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { SetProperty(ref _text, value); }
        }

        /// <summary>
        /// Color
        /// </summary>
        public Brush TextColor
        {
            get { return _textColor; }
            set { SetProperty(ref _textColor, value); }
        }
    }
}
