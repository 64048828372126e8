/*
 * Code-behind that only creates the privacy view from its markup.
 */
namespace IXVEVO.Omen.SharedSettings.Views
{
    public partial class AppPrivacy
    {
        public AppPrivacy()
        {
            InitializeComponent();
        }
    }
}
