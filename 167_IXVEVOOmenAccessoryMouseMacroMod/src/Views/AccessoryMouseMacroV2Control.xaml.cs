/*
 * Code-behind for the main macro view; the constructor only builds the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV2.Views;

/// <summary>
/// Interaction logic for AccessoryMouseMacroV2Control.xaml
/// </summary>
public partial class AccessoryMouseMacroV2Control
{
    public AccessoryMouseMacroV2Control( )
    {
        InitializeComponent();
    }
}
