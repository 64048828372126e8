/*
 * Code-behind that only initializes the connectivity view's XAML-defined components.
 */
namespace IXVEVO.Omen.SharedSettings.Views
{
    public partial class Connectivity
    {
        public Connectivity()
        {
            InitializeComponent();
        }
    }
}
