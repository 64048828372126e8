/*
 * Lets the user drag the filter menu by its grip panel and snap it back with a right-click. The
 * menu sits in a Popup named by _parentName, which Init finds on the first grip press and whose
 * offsets it records as both reset point and drag base. A left press captures the mouse and notes
 * the start point, moves shift the popup by the mouse delta, and release stores the new offsets as
 * the next drag base.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Views
{
    using IXVEVO.Omen.Core.Common.DPI;
    using IXVEVO.Omen.Core.UI.Common;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using Input = System.Windows.Input;

    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "This class is being used with xaml but gives this build warning.")]
    public partial class GamesFiltering : ScaledDialog
    {
        private readonly string _parentName = @"FilterMenuPopup";
        /// <summary>
        /// Offsets at the end of the last drag or reset; each new drag adds mouse movement to
        /// these.
        /// </summary>
        private double _endingHorizontalOffset;
        private double _endingVerticalOffset;
        /// <summary>
        /// Offsets when Init first found the popup; a right-click restores them.
        /// </summary>
        private double _startingHorizontalOffset;
        private double _startingVerticalOffset;
        private Popup _parent = null;
        private Point _mouseStartingPoint;

        public GamesFiltering()
        {
            InitializeComponent();
        }

        private void GripPanel_MouseDown(object sender, Input.MouseButtonEventArgs e)
        {
            Init();

            _endingHorizontalOffset = _parent.HorizontalOffset;
            _endingVerticalOffset = _parent.VerticalOffset;
            // Positions are taken relative to the main window, which stays put while the popup
            // moves under the cursor.
            _mouseStartingPoint = e.GetPosition(Application.Current.MainWindow);
            // Capture keeps move and up events coming to the grip even when the cursor leaves it
            // during a drag.
            FilterGripPanel.CaptureMouse();
            e.Handled = true;
        }

        private void GripPanel_MouseMove(object sender, Input.MouseEventArgs e)
        {
            // Moves without capture are ignored. With base offset 40, a press at X=100 and the
            // cursor at X=130, HorizontalOffset becomes 70.
            if (FilterGripPanel.IsMouseCaptured)
            {
                // Get the current mouse position
                Point mousePosition = e.GetPosition(Application.Current.MainWindow);

                // Update the parent's offset to match the mouse movement
                _parent.HorizontalOffset = _endingHorizontalOffset + mousePosition.X - _mouseStartingPoint.X;
                _parent.VerticalOffset = _endingVerticalOffset + mousePosition.Y - _mouseStartingPoint.Y;
            }
        }

        /// <summary>
        /// Right-click restores the offsets recorded on first Init. It calls Init first, so _parent
        /// is set even without an earlier left press.
        /// </summary>
        private void GripPanel_MouseRightButtonDown(object sender, Input.MouseButtonEventArgs e)
        {
            Init();

            // The ending offsets are reset too, so the next drag starts from the restored
            // position.
            _endingHorizontalOffset = _parent.HorizontalOffset = _startingHorizontalOffset;
            _endingVerticalOffset = _parent.VerticalOffset = _startingVerticalOffset;
            e.Handled = true;
        }

        private void GripPanel_MouseUp(object sender, Input.MouseButtonEventArgs e)
        {
            if (FilterGripPanel.IsMouseCaptured)
            {
                // Saves where the drag ended so the next drag continues from here.
                _endingHorizontalOffset = _parent.HorizontalOffset;
                _endingVerticalOffset = _parent.VerticalOffset;
                FilterGripPanel.ReleaseMouseCapture();
                e.Handled = true;
            }
        }

        private void Init()
        {
            // The lookup runs once; later calls reuse the cached popup and keep the first offsets
            // as the reset point.
            if (_parent is null)
            {
                _parent = CommonUIHelpers.FindLogicalParent<Popup>(FilterMenu, _parentName);
                _startingHorizontalOffset = _endingHorizontalOffset = _parent.HorizontalOffset;
                _startingVerticalOffset = _endingVerticalOffset = _parent.VerticalOffset;
            }
        }
    }
}
