/*
 * Turns a HeaderPositioning value into two visibility flags, one for a left header and one for a
 * right header. Setting HeaderPosition stores the value and then calls SetHeaderPosition, which
 * makes at most one side visible. The constructor applies the default None, so both sides start
 * collapsed.
 */
using Prism.Mvvm;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    /// <summary>
    /// Info item control view model
    /// </summary>
    public class InfoViewModel : BindableBase
    {
        public enum HeaderPositioning
        {
            None,
            Left,
            Right
        }

        private Visibility _leftVisibility = Visibility.Collapsed;
        public Visibility LeftVisibility
        { 
            get => _leftVisibility;
            set => SetProperty(ref _leftVisibility, value);
        }

        private Visibility _rightVisibility = Visibility.Collapsed;
        public Visibility RightVisibility
        {
            get => _rightVisibility;
            set => SetProperty(ref _rightVisibility, value);
        }
        private HeaderPositioning _headerPosition;
        public HeaderPositioning HeaderPosition
        {
            get => _headerPosition;
            set
            {
                SetProperty(ref _headerPosition, value);
                SetHeaderPosition(value);
            }
        }
        /// <summary>
        /// Takes object so it can be called with a boxed value. A null argument makes the unboxing
        /// cast throw. A value outside the three named cases leaves both flags unchanged.
        /// </summary>
        public void SetHeaderPosition(object position)
        {
            switch ((HeaderPositioning)position)
            {
                case HeaderPositioning.None:
                    LeftVisibility = Visibility.Collapsed;
                    RightVisibility = Visibility.Collapsed;
                    break;
                case HeaderPositioning.Left:
                    LeftVisibility = Visibility.Visible;
                    RightVisibility = Visibility.Collapsed;
                    break;
                case HeaderPositioning.Right:
                    LeftVisibility = Visibility.Collapsed;
                    RightVisibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }

        public InfoViewModel()
        {
            // HeaderPosition is still its default None here, so both flags are collapsed, which
            // matches their field initializers.
            SetHeaderPosition(HeaderPosition);
        }
    }
}
