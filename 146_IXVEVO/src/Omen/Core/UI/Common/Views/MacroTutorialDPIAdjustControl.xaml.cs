/*
 * Code-behind for a tutorial control that, once loaded, moves a hint panel so its center lines up
 * with the center of the fourth label in a row of feature labels, and centers a pointer triangle
 * inside that panel.
 */
using System.Windows;
using System.Windows.Controls;
using Thickness = System.Windows.Thickness;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// MacroTutorialDPIAdjustControl.xaml 的互動邏輯
    /// </summary>
    public partial class MacroTutorialDPIAdjustControl : UserControl
    {
        public MacroTutorialDPIAdjustControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Relies on ActualWidth, which only holds real sizes after layout has run; with all widths
        /// zero the hint panel would just sit at the label panel's left margin.
        /// </summary>
        private void MacroTutorialDPIAdjustControl_Loaded(object sender, RoutedEventArgs e)
        {
            var newMargin = new Thickness();

            // Only the DPI label's width is halved, which gives the offset of its center from the
            // row's start; for example, widths 80, 90, 100 and 60 give 300.
            var targetWidth = KeyStroke_Label.ActualWidth + MultiKey_Label.ActualWidth + Launcher_Label.ActualWidth + DPIAdjust_Label.ActualWidth / 2;
            var pointDownPositionLeft = Hint_StackPanel.ActualWidth / 2 - PointDownTriangle.ActualWidth / 2;
            // Thickness is a struct, so the margin is copied, changed and then assigned back as a
            // whole.
            newMargin = PointDownTriangle.Margin;
            newMargin.Left = pointDownPositionLeft;
            PointDownTriangle.Margin = newMargin;

            newMargin = Hint_StackPanel.Margin;
            // Subtracting half the hint width centers the panel on the target; with target 300 and
            // hint width 200, Left becomes the label panel's left plus 200.
            newMargin.Left = FeatureLabel_StackPanel.Margin.Left + targetWidth - Hint_StackPanel.ActualWidth / 2;
            Hint_StackPanel.Margin = newMargin;
        }
    }
}
