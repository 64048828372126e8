using System.Windows;
using System.Windows.Input;

namespace IXVEVO.Omen.Features.Services.Launch.Module.Views
{
    /// <summary>
    /// OverFlowMenuGear - is used for gear image button overflow menu
    /// </summary>
    public partial class OverFlowMenuGear
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public OverFlowMenuGear()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dialog Load Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OverFlowMenuGear_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribes on every Load so that moving the main window closes the popup. This
            // assumes a main window exists.
            Application.Current.MainWindow.LocationChanged += this.MainWindow_LocationChanged;
        }

        /// <summary>
        /// Dailog Unload Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OverFlowMenuGear_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes on Unload so the main window does not keep this control alive, and the
            // handler never runs after the control is removed.
            Application.Current.MainWindow.LocationChanged -= this.MainWindow_LocationChanged;
        }

        /// <summary>
        /// MainWindow LocationChanged event handler - used to close the overflow popup when mainwindow move.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_LocationChanged(object sender, System.EventArgs e)
        {
            // A popup does not follow its window, so it is closed instead of being left floating
            // at the old position.
            this.OverflowPopup.IsOpen = false;
        }

        /// <summary>
        /// Overflow Button MouseLeftButtonDown - is used to open Popup.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Overflow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.OverflowPopup.IsOpen = true;
            // StaysOpen keeps clicks elsewhere from dismissing the popup. It then closes only when
            // the mouse leaves or the main window moves.
            this.OverflowPopup.StaysOpen = true;
            if (!this.OverflowPopup.IsOpen)
            {
                this.OverflowPopup.IsOpen = true;
            }
        }

        /// <summary>
        /// OverFlow Popup MouseLeave event handler - used to close popup when mouse moving out.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Popup_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the popup area is the normal way to close it.
            this.OverflowPopup.IsOpen = false;
        }
    }
}
