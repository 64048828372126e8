/*
 * Code-behind for the network connection error view, which only loads its XAML-defined content and
 * has no logic in code.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for NetworkConnectionErrorView.xaml
    /// </summary>
    public partial class NetworkConnectionErrorView
    {
        /// <inheritdoc />
        public NetworkConnectionErrorView()
        {
            this.InitializeComponent();
        }
    }
}
