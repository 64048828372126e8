/*
 * Code-behind for the main memory lighting view. It loads its XAML and passes warning link clicks
 * on to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.MemoryLightingModule.ViewModels;

namespace IXVEVO.Omen.MemoryLightingModule.Views;
/// <summary>
/// Interaction logic for MemoryLightingControl.xaml
/// </summary>
public partial class MemoryLightingControl : UserControl
{
    public MemoryLightingControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// This handler expects DataContext to hold a MemoryLightingControlViewModel.
    /// </summary>
    private void WarningLinkClick(object sender, RoutedEventArgs e)
    {
        (DataContext as MemoryLightingControlViewModel).WarningLinkClick();
    }
}
