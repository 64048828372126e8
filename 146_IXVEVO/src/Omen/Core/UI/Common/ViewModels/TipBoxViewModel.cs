/*
 * Controls which of eight tip box pointers is shown (left, right, and three positions each on top
 * and bottom) and the visibility of the whole control. The pointer visibilities all start
 * collapsed. SetTipPointer collapses all eight and then shows only the requested one, so at most
 * one pointer is visible after the call. Each property notifies bindings through SetProperty,
 * which raises a change only when the value differs.
 */
using Prism.Mvvm;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class TipBoxViewModel : BindableBase
    {
        #region Fields
        private Visibility _LeftVisibility = Visibility.Collapsed;
        private Visibility _RightVisibility = Visibility.Collapsed;
        private Visibility _TopMidVisibility = Visibility.Collapsed;
        private Visibility _TopLeftVisibility = Visibility.Collapsed;
        private Visibility _TopRightVisibility = Visibility.Collapsed;
        private Visibility _BottomMidVisibility = Visibility.Collapsed;
        private Visibility _BottomLeftVisibility = Visibility.Collapsed;
        private Visibility _BottomRightVisibility = Visibility.Collapsed;
        /// <summary>
        /// Not initialized, so it starts as Visibility.Visible, the zero value of the enum, while
        /// every pointer starts collapsed.
        /// </summary>
        private Visibility _ControlVisibility;
        #endregion
        #region Property
        public Visibility TopMidVisibility
        {
            get { return _TopMidVisibility; }
            set { SetProperty(ref _TopMidVisibility, value); }
        }

        public Visibility TopLeftVisibility
        {
            get { return _TopLeftVisibility; }
            set { SetProperty(ref _TopLeftVisibility, value); }
        }

        public Visibility TopRightVisibility
        {
            get { return _TopRightVisibility; }
            set { SetProperty(ref _TopRightVisibility, value); }
        }

        public Visibility BottomMidVisibility
        {
            get { return _BottomMidVisibility; }
            set { SetProperty(ref _BottomMidVisibility, value); }
        }

        public Visibility BottomLeftVisibility
        {
            get { return _BottomLeftVisibility; }
            set { SetProperty(ref _BottomLeftVisibility, value); }
        }

        public Visibility BottomRightVisibility
        {
            get { return _BottomRightVisibility; }
            set { SetProperty(ref _BottomRightVisibility, value); }
        }

        public Visibility LeftVisibility
        {
            get { return _LeftVisibility; }
            set { SetProperty(ref _LeftVisibility, value); }
        }

        public Visibility RightVisibility
        {
            get { return _RightVisibility; }
            set { SetProperty(ref _RightVisibility, value); }
        }

        public Visibility ControlVisibility
        {
            get { return _ControlVisibility; }
            set { SetProperty(ref _ControlVisibility, value); }
        }
        #endregion
        #region Method
        /// <summary>
        /// Takes an object so it can receive a command parameter directly. The argument must hold a
        /// TipPointer value, or the cast fails.
        /// </summary>
        public void SetTipPointer(object pointer)
        {
            // A null argument leaves the current pointer state unchanged rather than hiding all
            // pointers.
            if (pointer == null) return;
            TipPointer tipPointer = (TipPointer)pointer;
            // Resetting all eight first is what keeps the visible pointer unique; skipping it
            // would leave the previous pointer shown beside the new one.
            LeftVisibility = Visibility.Collapsed;
            RightVisibility = Visibility.Collapsed;
            TopLeftVisibility = Visibility.Collapsed;
            TopRightVisibility = Visibility.Collapsed;
            TopMidVisibility = Visibility.Collapsed;
            BottomLeftVisibility = Visibility.Collapsed;
            BottomRightVisibility = Visibility.Collapsed;
            BottomMidVisibility = Visibility.Collapsed;
            // A number outside the defined members matches no case, so all pointers stay
            // collapsed. Example: (TipPointer)8 leaves every pointer hidden.
            switch (tipPointer)
            {
                case TipPointer.Left:
                    LeftVisibility = Visibility.Visible;
                    break;
                case TipPointer.Right:
                    RightVisibility = Visibility.Visible;
                    break;
                case TipPointer.BottomMid:
                    BottomMidVisibility = Visibility.Visible;
                    break;
                case TipPointer.BottomLeft:
                    BottomLeftVisibility = Visibility.Visible;
                    break;
                case TipPointer.BottomRight:
                    BottomRightVisibility = Visibility.Visible;
                    break;
                case TipPointer.TopMid:
                    TopMidVisibility = Visibility.Visible;
                    break;
                case TipPointer.TopLeft:
                    TopLeftVisibility = Visibility.Visible;
                    break;
                case TipPointer.TopRight:
                    TopRightVisibility = Visibility.Visible;
                    break;
            }
        }
        #endregion
        #region Event
        /// <summary>
        /// Declaration order matters where values are stored or passed as numbers: Left is 0,
        /// TopMid 2, BottomMid 5 and BottomRight 7.
        /// </summary>
        public enum TipPointer
        {
            Left,
            Right,
            TopMid,
            TopLeft,
            TopRight,
            BottomMid,
            BottomLeft,
            BottomRight
        }
        #endregion
    }
}
