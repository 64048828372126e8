/*
 * Code-behind for the keyboard off mode view, which loads its XAML and then shifts the keyboard
 * element.
 */
using IXVEVO.Omen.DragonLightingModule.Models;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.DragonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for KBOffModeControl.xaml
    /// </summary>
    public partial class KBOffModeControl : UserControl
    {
        public KBOffModeControl()
        {
            InitializeComponent();
            // Keyboard is the element named in the XAML; its left margin is fixed at 150 units.
            Keyboard.Margin = new Thickness(150, 0, 0, 0);
        }
    }
}
