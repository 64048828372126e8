using System.Windows;
using IXVEVO.UnifiedLogin.ViewModels;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    ///     Interaction logic for ErrorBanner.xaml
    /// </summary>
    public partial class ErrorBanner
    {
        /// <summary>
        /// Error banner view; content comes entirely from its bound view model.
        /// </summary>
        public ErrorBanner()
        {

            InitializeComponent();
        }
    }
}
