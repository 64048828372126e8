/*
 * Modal window shown when an install fails. Show builds it, sets its owner and store link, centers
 * it on the owner when there is one, and waits until it closes.
 */
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Launch.Module.Views
{
    public partial class InstallFail : Window
    {
        public static readonly DependencyProperty StoreLinkProperty = DependencyProperty.Register(nameof(StoreLink), typeof(string), typeof(InstallFail), new PropertyMetadata(""));

        public InstallFail()
        {
            InitializeComponent();
            // The window is its own data context, so bindings in its markup read StoreLink from
            // this instance.
            this.DataContext = this;
        }

        public string StoreLink
        {
            get { return this.GetValue(StoreLinkProperty).ToString(); }
            set { this.SetValue(StoreLinkProperty, value); }
        }


        //Displays Message Box as an overlay on the Main Parent Window
        public static bool? Show(Window owner, string storeLink)
        {

            var window = new InstallFail();
            window.Owner = owner;
            window.StoreLink = storeLink;

            //Position the Message box to the Owner Window
            if (owner != null)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                // With no owner, the window is placed by its own Left and Top values.
                window.WindowStartupLocation = WindowStartupLocation.Manual;
            }

            return window.ShowDialog();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting false makes ShowDialog, and so Show, return false.
            DialogResult = false;
            Close();
        }
    }
}
