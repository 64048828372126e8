/*
 * Code-behind for the message box view; it only runs InitializeComponent.
 */
namespace IXVEVO.Omen.SharedSettings.Views
{
    public partial class MessageBox
    {
        public MessageBox()
        {
            InitializeComponent();
        }
    }
}
