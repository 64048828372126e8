/*
 * Code-behind that only builds the account details view from XAML.
 */
namespace IXVEVO.Omen.SharedSettings.Views
{
    public partial class AccountDetails
    {
        public AccountDetails()
        {
            InitializeComponent();
        }
    }
}
