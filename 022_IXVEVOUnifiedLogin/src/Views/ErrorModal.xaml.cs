using System.Windows;
using IXVEVO.UnifiedLogin.ViewModels;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    ///     Interaction logic for ErrorModal.xaml
    /// </summary>
    public partial class ErrorModal
    {
        /// <summary>
        /// Error dialog view; no code-behind logic beyond loading XAML.
        /// </summary>
        public ErrorModal()
        {

            InitializeComponent();
        }
    }
}
