/*
 * Code-behind that, once loaded, shifts the hint panel so its pointer triangle lines up under one
 * of the feature labels.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for MacroTutorialTextControl.xaml
    /// </summary>
    public partial class MacroTutorialTextControl : UserControl
    {
        public MacroTutorialTextControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on Loaded because ActualWidth values are zero until layout has run.
        /// </summary>
        private void MacroTutorialTextControl_Loaded(object sender, RoutedEventArgs e)
        {
            Thickness margin = new Thickness();

            // Example: label widths 40, 50, 60 and 70 with a Text_Label of 80 give 220 + 40 = 260,
            // the middle of Text_Label.
            var activeLabelWidth = KeyStroke_Label.ActualWidth + MultiKey_Label.ActualWidth + Launcher_Label.ActualWidth + DPIAdjust_Label.ActualWidth + (Text_Label.ActualWidth / 2);
            // Example: a 100-wide hint panel with a 20-wide triangle and a right margin of 10
            // gives 100 − 10 − 10 = 80, the triangle's centre.
            var hintLabelWidth = Hint_StackPanel.ActualWidth - (PointDownTriangle.ActualWidth / 2) - PointDownTriangle.Margin.Right;

            margin = Hint_StackPanel.Margin;

            // Continuing the example with a left margin of 12: 12 + 260 − 80 = 192, which puts the
            // triangle's centre over the middle of Text_Label.
            margin.Left = FeatureLabel_StackPanel.Margin.Left + activeLabelWidth - hintLabelWidth;
            Hint_StackPanel.Margin = margin;
        }
    }
}
