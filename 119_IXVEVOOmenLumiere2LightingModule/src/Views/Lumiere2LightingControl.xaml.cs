/*
 * Code-behind for the main lighting view, which the module places in the feature region.
 */
using System.Windows.Controls;
using IXVEVO.Omen.Lumiere2LightingModule.ViewModels;

namespace IXVEVO.Omen.Lumiere2LightingModule.Views;

public partial class Lumiere2LightingControl : UserControl
{
    public Lumiere2LightingControl()
    {
        InitializeComponent();
    }
}
