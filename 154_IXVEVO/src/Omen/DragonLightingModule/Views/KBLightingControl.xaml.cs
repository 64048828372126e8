/*
 * Code-behind for the keyboard lighting view; the constructor only loads the XAML, so the markup
 * defines its layout and content.
 */
using IXVEVO.Omen.DragonLightingModule.Models;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.DragonLightingModule.Views
{
   
    /// <summary>
    /// Interaction logic for KBLightingControl.xaml
    /// </summary>
    public partial class KBLightingControl : UserControl
    {
        public KBLightingControl()
        {
                 InitializeComponent();
        }
    }
}
