/*
 * Code-behind for the static-color view; the constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;
using IXVEVO.Omen.Lumiere2LightingModule.ViewModels;

namespace IXVEVO.Omen.Lumiere2LightingModule.Views;

public partial class ChassisStaticColorControl : UserControl
{
    public ChassisStaticColorControl()
    {
        InitializeComponent();
    }
}
