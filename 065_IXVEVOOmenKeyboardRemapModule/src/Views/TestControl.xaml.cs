/*
 * Code-behind with no logic of its own; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.KeyboardRemapModule.Views
{
    public partial class TestControl : UserControl
    {        
        public TestControl()
        {
            InitializeComponent();
        }

    }
}
