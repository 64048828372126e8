/*
 * Code-behind for the key input panel; it only loads the XAML-defined content and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.MacrosModule.Views
{
    /// <summary>
    /// Interaction logic for KeyInputPanel.xaml
    /// </summary>
    public partial class KeyInputPanel : UserControl
    {

        public KeyInputPanel()
        {
            InitializeComponent();
        }

    }

}
