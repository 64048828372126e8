/*
 * Registered in the key configure region; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.KeyboardRemapModule.Views
{
    public partial class MultiKeyControl : UserControl
    {        
        public MultiKeyControl()
        {
            InitializeComponent();
        }

    }
}
