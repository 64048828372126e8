/*
 * Code-behind for a tutorial control that, once loaded, centers a pointer triangle in a hint panel
 * and moves that panel so its center lines up with the center of the third feature label.
 */
using Prism.Navigation;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class MacroTutorialLauncherControl : UserControl
    {
        public MacroTutorialLauncherControl()
        {
            InitializeComponent();
        }

        private void MacroTutorialLauncherControl_Loaded(object sender, RoutedEventArgs e)
        {
            //調整箭頭及提示欄位位置
            var newMargin = new Thickness();

            // Division binds tighter than addition, so only the launcher label is halved; widths
            // 80, 90 and 100 give 220, the offset of that label's center.
            var targetWidth = KeyStroke_Label.ActualWidth + MultiKey_Label.ActualWidth + Launcher_Label.ActualWidth / 2;
            // Centers the triangle horizontally within the hint panel; with a panel width of 160
            // and a triangle width of 20, the triangle's Left is 70.
            var pointDownPositionLeft = Hint_StackPanel.ActualWidth / 2 - PointDownTriangle.ActualWidth / 2;
            newMargin = PointDownTriangle.Margin;
            newMargin.Left = pointDownPositionLeft;
            PointDownTriangle.Margin = newMargin;

            newMargin = Hint_StackPanel.Margin;
            // With target 220 and a hint width of 160, Left becomes the label panel's left plus
            // 140, which centers the panel over the launcher label.
            newMargin.Left = FeatureLabel_StackPanel.Margin.Left + targetWidth - Hint_StackPanel.ActualWidth / 2;
            Hint_StackPanel.Margin = newMargin;
        }
    }
}
