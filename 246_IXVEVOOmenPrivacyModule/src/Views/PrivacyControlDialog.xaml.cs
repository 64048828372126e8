/*
 * Code-behind for the privacy dialog window, which derives from ScaledDialog and only loads its
 * XAML layout.
 */
using System.Windows;
using IXVEVO.Omen.SharedSettings.DPI;


namespace IXVEVO.Omen.PrivacyModule.Views
{
    /// <summary>
    /// Interaction logic for PrivacyControlDialog.xaml
    /// </summary>
    public partial class PrivacyControlDialog : ScaledDialog
    {
        public PrivacyControlDialog()
        {
            InitializeComponent();
        }
    }
}
