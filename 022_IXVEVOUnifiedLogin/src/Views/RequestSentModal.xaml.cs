/*
 * Code-behind for a ScaledDialog whose constructor only runs InitializeComponent, so all content
 * is defined in XAML.
 */
using IXVEVO.UnifiedLogin;
using IXVEVO.UnifiedLogin.DPI;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for RequestSentModal.xaml
    /// </summary>
    public partial class RequestSentModal : ScaledDialog
    {
        public RequestSentModal()
        {
            InitializeComponent();
        }
    }

}
