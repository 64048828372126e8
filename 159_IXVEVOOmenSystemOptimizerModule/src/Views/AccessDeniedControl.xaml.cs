/*
 * User control whose constructor only loads the content declared in its XAML.
 */
namespace IXVEVO.Omen.SystemOptimizerModule.Views
{
    using System.Windows.Controls;

    public partial class AccessDeniedControl : UserControl
    {
        public AccessDeniedControl()
        {
            this.InitializeComponent();
        }
    }
}
