/*
 * Lets the user drag the popup that hosts this filter dialog by its grip panel, and right-click to
 * put it back. Init finds the Popup named FilterMenuPopup once and records its offsets as both the
 * origin and the last position. Mouse down captures the mouse and records the start point. Mouse
 * move sets the offsets to the last position plus the pointer's travel since then, and mouse up
 * saves the result as the base for the next drag.
 */
using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Core.UI.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using static IXVEVO.Omen.GameLauncher.Helper.Constants;

namespace IXVEVO.Omen.GameLauncher.Views
{
    /// <summary>
    /// Interaction logic for GamesFiltering.xaml
    /// </summary>
    public partial class GamesFiltering : ScaledDialog
    {
        private Popup _parent;

        private readonly string _parentName = "FilterMenuPopup"; // this is the name we gave to our popup in the XAML file


        #region Properties

        /// <summary>
        /// This point is taken relative to the main window, the same frame that GripPanel_MouseMove
        /// reads, so the difference between the two is a true displacement.
        /// </summary>
        private Point mouse_start; //This is the mouse position at the beginning on the drag operation
        private double _starting_HO, _starting_VO; //The origin location of the popup
        private double _ending_HO, _ending_VO; //The "last" location of the popup, from last drag operaion

        #endregion

        #region Controls' method

        /// <summary>
        /// The main controls
        /// </summary>
        public GamesFiltering()
        {
            InitializeComponent();
        }

        #endregion

        #region private method

        private void Init()
        {
            if (_parent == null)
            {
                _parent = CommonUIHelpers.FindLogicalParent<Popup>(FilterMenu, _parentName);
                _starting_HO = _ending_HO = _parent.HorizontalOffset;
                _starting_VO = _ending_VO = _parent.VerticalOffset;
            }
        }


        #endregion

        #region private event handlers

        private void GripPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (FilterGripPanel.IsMouseCaptured)
            {
                Point current_pos = e.GetPosition(Application.Current.MainWindow);

                // Working from the stored base instead of adding small steps avoids drift. With a
                // base of 50 and the pointer moving from X 100 to 130, the offset becomes 80.
                _parent.HorizontalOffset = _ending_HO + current_pos.X - mouse_start.X;
                _parent.VerticalOffset = _ending_VO + current_pos.Y - mouse_start.Y;
            }
        }


        private void GripPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Init();

            // The offsets are read again here in case the popup was moved by something other than
            // this drag.
            _ending_HO = _parent.HorizontalOffset;
            _ending_VO = _parent.VerticalOffset;

            this.mouse_start = e.GetPosition(Application.Current.MainWindow);
            FilterGripPanel.CaptureMouse();
            e.Handled = true; //Prevent click-through
        }

        private void GripPanel_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Init();

            // The offsets restored here are the ones captured on the first Init. The last position
            // is set as well, so the next drag starts from the origin.
            _ending_HO = _parent.HorizontalOffset = _starting_HO;
            _ending_VO = _parent.VerticalOffset = _starting_VO;
            e.Handled = true;
        }

        private void GripPanel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Without capture, no drag started on the grip, so the release is ignored and the
            // event keeps routing.
            if (FilterGripPanel.IsMouseCaptured)
            {
                _ending_HO = _parent.HorizontalOffset;
                _ending_VO = _parent.VerticalOffset;

                FilterGripPanel.ReleaseMouseCapture();
                e.Handled = true; //Prevent click-through
            }
        }

        #endregion
    }
}
