/*
 * Code-behind for a tutorial control that, once loaded, shifts a hint panel so its pointer
 * triangle sits over the center of the first feature label.
 */
using Prism.Navigation;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class MacroTutorialKeystrokeControl : UserControl
    {
        public MacroTutorialKeystrokeControl()
        {
            InitializeComponent();
        }

        private void MacroTutorialKeystrokeControl_Loaded(object sender, RoutedEventArgs e)
        {
            //調整提示欄位位置
            double targetWidth = KeyStroke_Label.ActualWidth / 2;
            // The pointer's center inside the hint panel: with width 20 and left margin 30 this is
            // 40; the triangle itself is not moved here.
            double pointerPositionLeft = PointDownTriangle.ActualWidth / 2 + PointDownTriangle.Margin.Left;
            Thickness newMargin = new Thickness();
            newMargin = Hint_StackPanel.Margin;
            // With a label width of 120 (target 60) and a pointer center of 40, Left becomes the
            // label panel's left plus 20, which puts the pointer over the label's center.
            newMargin.Left = FeatureLabel_StackPanel.Margin.Left + targetWidth - pointerPositionLeft;
            Hint_StackPanel.Margin = newMargin;
        }
    }
}
