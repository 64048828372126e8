using System.Windows;
using System.Windows.Controls;
using IXVEVO.Valvara.MemoryLightingModule.ViewModels;

namespace IXVEVO.Valvara.MemoryLightingModule.Views;

public partial class AnimationModeControl : UserControl
{
    /// <summary>
    /// View for the animation mode; it holds only the effect selector and theme list.
    /// </summary>
    public AnimationModeControl()
    {
        InitializeComponent();
    }
}
