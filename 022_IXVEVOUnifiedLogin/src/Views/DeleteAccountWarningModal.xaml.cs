/*
 * Code-behind for a warning modal; it only loads its XAML, leaving layout and behaviour to the
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for DeleteAccountWarningModal.xaml
    /// </summary>
    public partial class DeleteAccountWarningModal
    {
        public DeleteAccountWarningModal()
        {
            InitializeComponent();
        }
    }
}
