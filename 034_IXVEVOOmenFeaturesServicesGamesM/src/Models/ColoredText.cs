/*
 * Pairs a piece of text with the brush to draw it in, raising change notifications for both.
 */
using Prism.Mvvm;
using System.Windows.Media;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    public class ColoredText : BindableBase
    {
        private string _text;
        private Brush _textColor;

        public string Text
        {
            get
            {
                return _text;
            }

            set
            {
                SetProperty(ref _text, value);
            }
        }

        public Brush TextColor
        {
            get
            {
                return _textColor;
            }

            set
            {
                SetProperty(ref _textColor, value);
            }
        }
    }
}
