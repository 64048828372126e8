/*
 * Code-behind for a modal whose only behaviour is opening a fixed web page when its hyperlink is
 * pressed.
 */
using System.Diagnostics;
using System.Windows.Input;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for DeleteAccountSuccessModal.xaml
    /// </summary>
    public partial class DeleteAccountSuccessModal
    {
        public DeleteAccountSuccessModal()
        {
            InitializeComponent();
        }

        private void Hyperlink_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // UseShellExecute hands the address to the shell, so the default browser opens it
            // rather than Process.Start treating it as a program to run.
            Process.Start(new ProcessStartInfo("https://www.vendor.example/us-en/privacy/privacy-feedback.html") { UseShellExecute = true });
        }
    }
}
