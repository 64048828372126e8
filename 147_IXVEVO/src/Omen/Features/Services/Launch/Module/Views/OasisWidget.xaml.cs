/*
 * Code-behind for a WPF UserControl that only loads its XAML-defined layout.
 */
using IXVEVO.Omen.Features.Services.Launch.Module.ViewModels;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Launch.Module.Views
{
    /// <summary>
    /// Interaction logic for OasisWidget.xaml
    /// </summary>
    public partial class OasisWidget : UserControl
    {
        public OasisWidget()
        {
            // Must run before any named XAML element is used, because it creates those elements.
            InitializeComponent();
        }
    }
}
