/*
 * Code-behind that only initializes the no-internet view's XAML components.
 */
namespace IXVEVO.Omen.SharedSettings.Views
{
    public partial class NoInternet
    {
        public NoInternet()
        {
            InitializeComponent();
        }
    }
}
