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
    /// Interaction logic for GamesGrouping.xaml
    /// </summary>
    public partial class GamesGrouping : ScaledDialog
    {
        private Popup _parent;
        
        /// <summary>
        /// Mouse position relative to the main window when the drag begins.
        /// </summary>
        private Point m_start; //This is the mouse position at the beginning on the drag operation
        private double _origin_HorizontalOffset, _origin_VerticalOffset; // The origin location of the popup
        private double _last_HorizontalOffset, _last_VerticalOffset; //The "last" location of the popup, from last drag operaion        
        
        private readonly string _parentName = "GroupMenuPopup"; // this is the name we gave to our popup in the XAML file

        #region Controls' method
        
        public GamesGrouping()
        {
            InitializeComponent();
        }
        #endregion

        #region Mouse Event
        private void GripPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Init must run before the offsets are read, because _parent stays null until the
            // first press on the grip.
            Init();

            //Keep the last offset
            _last_HorizontalOffset = _parent.HorizontalOffset;
            _last_VerticalOffset = _parent.VerticalOffset;

            this.m_start = e.GetPosition(Application.Current.MainWindow);
            // Capture keeps the move and release events on the grip even when the pointer leaves
            // it mid-drag.
            GripPanel.CaptureMouse();
            e.Handled = true; //Prevent click-through
        }

        private void GripPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (GripPanel.IsMouseCaptured)
            {
                Point m_curr = e.GetPosition(Application.Current.MainWindow);
                // New offset equals offset at press plus mouse travel since press, e.g. last 50,
                // mouse 10 to 35 gives 75.
                _parent.HorizontalOffset = _last_HorizontalOffset + m_curr.X - m_start.X;
                _parent.VerticalOffset = _last_VerticalOffset + m_curr.Y - m_start.Y;
            }
        }

        private void GripPanel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Without capture there is no drag in progress, so the release is left for other
            // handlers.
            if (GripPanel.IsMouseCaptured)
            {
                //Update the last offset
                _last_HorizontalOffset = _parent.HorizontalOffset;
                _last_VerticalOffset = _parent.VerticalOffset;

                GripPanel.ReleaseMouseCapture();
                e.Handled = true; //Prevent click-through
            }
        }

        /// <summary>
        /// Right click restores the offsets the popup had the first time the grip was used, and the
        /// next drag starts from there.
        /// </summary>
        private void GripPanel_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Init();

            _parent.HorizontalOffset = _origin_HorizontalOffset;
            _parent.VerticalOffset = _origin_VerticalOffset;

            _last_HorizontalOffset = _parent.HorizontalOffset;
            _last_VerticalOffset = _parent.VerticalOffset;

            e.Handled = true; //Prevent click-through
        }
        #endregion

        #region Support - private method
        private void Init()
        {
            if (_parent == null)
            {
                // The popup is found lazily, on the first grip click, since the dialog has no
                // popup ancestor until it is shown inside one; this single read fixes the reset
                // position.
                _parent = CommonUIHelpers.FindLogicalParent<Popup>(GroupMenu, _parentName);

                _origin_HorizontalOffset = _parent.HorizontalOffset;
                _origin_VerticalOffset= _parent.VerticalOffset;
                //Keep the last offset for move the popup
                _last_HorizontalOffset = _parent.HorizontalOffset;
                _last_VerticalOffset = _parent.VerticalOffset;
            }
        }
        #endregion
    }
}
