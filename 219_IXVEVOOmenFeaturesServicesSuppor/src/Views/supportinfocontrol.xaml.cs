/*
 * Code-behind for the support info view; it only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Supports.Module.Views
{
    public partial class SupportInfoControl : UserControl
    {
        public SupportInfoControl()
        {
            InitializeComponent();
        }
    }
}
