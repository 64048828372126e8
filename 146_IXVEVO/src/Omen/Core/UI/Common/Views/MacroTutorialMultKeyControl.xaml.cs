/*
 * Code-behind for a tutorial control that, once loaded, centers a pointer triangle in a hint panel
 * and moves that panel so its center lines up with the center of the second feature label.
 */
using Prism.Navigation;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class MacroTutorialMultiKeyControl : UserControl
    {
        public MacroTutorialMultiKeyControl()
        {
            InitializeComponent();
        }

        private void MacroTutorialMultiKeyControl_Loaded(object sender, RoutedEventArgs e)
        {
            //調整箭頭及提示欄位位置
            var newMargin = new Thickness();

            // Only the second label is halved, which gives the offset of its center from the row's
            // start; widths 80 and 90 give 125.
            var targetWidth = KeyStroke_Label.ActualWidth + MultiKey_Label.ActualWidth / 2;
            // Puts the triangle in the middle of the hint panel; with a panel width of 150 and a
            // triangle width of 20, the triangle's Left is 65.
            var pointDownPositionLeft = Hint_StackPanel.ActualWidth / 2 - PointDownTriangle.ActualWidth / 2;
            newMargin = PointDownTriangle.Margin;
            newMargin.Left = pointDownPositionLeft;
            PointDownTriangle.Margin = newMargin;

            newMargin = Hint_StackPanel.Margin;
            // With target 125 and a hint width of 150, Left becomes the label panel's left plus
            // 50, which centers the panel and its triangle over the second label.
            newMargin.Left = FeatureLabel_StackPanel.Margin.Left + targetWidth - Hint_StackPanel.ActualWidth / 2;
            Hint_StackPanel.Margin = newMargin;
        }
    }
}
