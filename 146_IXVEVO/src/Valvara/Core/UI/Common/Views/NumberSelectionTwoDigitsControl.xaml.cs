/*
 * Code-behind for a user control that only loads its XAML-defined layout and holds no logic or
 * state of its own.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for NumberSelectionTwoDigitsControl.xaml
    /// </summary>
    public partial class NumberSelectionTwoDigitsControl : UserControl
    {
        public NumberSelectionTwoDigitsControl()
        {
            InitializeComponent();
        }
    }
}
