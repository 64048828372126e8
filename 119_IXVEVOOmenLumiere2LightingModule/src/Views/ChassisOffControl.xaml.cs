/*
 * Code-behind for the lighting-off view, whose constructor only loads its XAML content.
 */
using System.Windows.Controls;
using IXVEVO.Omen.Lumiere2LightingModule.ViewModels;

namespace IXVEVO.Omen.Lumiere2LightingModule.Views;

public partial class ChassisOffControl : UserControl
{
    public ChassisOffControl()
    {
        InitializeComponent();
    }
}
