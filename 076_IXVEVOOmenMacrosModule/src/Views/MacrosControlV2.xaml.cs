/*
 * Code-behind for the view that MacrosControl hosts; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.MacrosModule.Views
{
    public partial class MacrosControlV2 : UserControl
    {
        public MacrosControlV2()
        {
            InitializeComponent();
        }       
    }
}
