/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.WeGame.Controls
{
    /// <summary>
    /// Interaction logic for ErrorResponseControl.xaml
    /// </summary>
    public partial class ErrorResponseControl : UserControl
    {
        public ErrorResponseControl()
        {
            this.InitializeComponent();
        }
    }
}
