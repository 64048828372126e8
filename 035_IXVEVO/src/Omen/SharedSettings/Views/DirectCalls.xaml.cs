/*
 * Code-behind that only initializes the direct calls view from XAML.
 */
namespace IXVEVO.Omen.SharedSettings.Views
{
    public partial class DirectCalls
    {
        public DirectCalls()
        {
            InitializeComponent();
        }
    }
}
