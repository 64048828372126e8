/*
 * Code-behind for the animation-mode view; construction only loads its XAML-defined content.
 */
using System.Windows.Controls;
using IXVEVO.Omen.Lumiere2LightingModule.ViewModels;

namespace IXVEVO.Omen.Lumiere2LightingModule.Views;

public partial class ChassisAnimationControl : UserControl
{
    public ChassisAnimationControl()
    {
        InitializeComponent();
    }
}
