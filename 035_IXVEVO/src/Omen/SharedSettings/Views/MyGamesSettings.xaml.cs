/*
 * Code-behind that only builds the games settings view from markup.
 */
namespace IXVEVO.Omen.SharedSettings.Views
{
    public partial class MyGamesSettings
    {
        public MyGamesSettings()
        {
            InitializeComponent();
        }
    }
}
