/*
 * Code-behind for the animation mode view, whose constructor only loads the control's XAML.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.MemoryLightingModule.ViewModels;

namespace IXVEVO.Omen.MemoryLightingModule.Views;

public partial class AnimationModeControl : UserControl
{
    public AnimationModeControl()
    {
        InitializeComponent();
    }
}
