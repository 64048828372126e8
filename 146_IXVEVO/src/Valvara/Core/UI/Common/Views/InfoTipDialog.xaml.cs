/*
 * Shows a modal tip window with a pointer spike on one side and places it next to a source
 * rectangle. The caller sets PointerLocation, SourceRect and the content before ShowDialog.
 * Changing PointerLocation shows exactly one of the four spikes. On Loaded, the DPI, a window
 * scale, SourceRect and the dialog's laid-out size go to DialogPlacement, whose result becomes
 * Left and Top. Clicking the image closes the window.
 */
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using PCUtil = IXVEVO.Omen.Core.Common.Utilities.PCUtil;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for InfoTipDialog.xaml
    /// </summary>
    public partial class InfoTipDialog
    {
        public static readonly DependencyProperty PointerLocationProperty =
           DependencyProperty.Register("PointerLocation", typeof(InfoTipPointerLocation), typeof(InfoTipDialog), new PropertyMetadata(InfoTipPointerLocation.None, PointerLocationValueChanged));

        public InfoTipPointerLocation PointerLocation
        {
            get => (InfoTipPointerLocation)GetValue(PointerLocationProperty);
            set => SetValue(PointerLocationProperty, value);
        }

        /// <summary>
        /// Runs only when the value changes, so a dialog whose PointerLocation stays at None keeps
        /// the spike visibility set in XAML.
        /// </summary>
        private static void PointerLocationValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d == null)
            {
                return;
            }

            var control = d as InfoTipDialog;

            // All four spikes are collapsed first, so only the one chosen below stays visible.
            control.TopSpike.Visibility = Visibility.Collapsed;
            control.BottomSpike.Visibility = Visibility.Collapsed;
            control.LeftSpike.Visibility = Visibility.Collapsed;
            control.RightSpike.Visibility = Visibility.Collapsed;

            // Any value other than Bottom, Left or Right falls to the default shared with Top; for
            // example, changing from Left to None shows the top spike.
            switch (control.PointerLocation)
            {
                case InfoTipPointerLocation.Top:
                default:
                    control.TopSpike.Visibility = Visibility.Visible;
                    break;
                case InfoTipPointerLocation.Bottom:
                    control.BottomSpike.Visibility = Visibility.Visible;
                    break;
                case InfoTipPointerLocation.Left:
                    control.LeftSpike.Visibility = Visibility.Visible;
                    break;
                case InfoTipPointerLocation.Right:
                    control.RightSpike.Visibility = Visibility.Visible;
                    break;
            }

        }

        /// <summary>
        /// Read only in the Loaded handler, so it has to be set before the window is shown.
        /// </summary>
        public Rect SourceRect { get; set; }

        public InfoTipDialog()
        {
            InitializeComponent();
        }

        private void Image_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Close();
        }

        private void ValvaraDpiAwareWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // By Loaded, layout has run, so ActualWidth and ActualHeight reflect the measured
            // dialog used in the placement.
            var dpi = VisualTreeHelper.GetDpi(this);
            var windowScale = PCUtil.GetBestScale(dpi, this);
            var dialogPlacement = new DialogPlacement(
                dpi.PixelsPerDip,
                windowScale,
                SourceRect,
                ActualWidth,
                ActualHeight);

            // calculate the dialog location
            var dialogLocation = dialogPlacement.CalculateDialogLocation(PointerLocation);

            // Assigning Left and Top moves the already laid-out window to the computed point.
            Left = dialogLocation.X;
            Top = dialogLocation.Y;
        }
    }
}
