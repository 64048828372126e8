/*
 * Same load-time behavior as ModuleHeaderControl: the ToggleButton inside the first TopNavMenu
 * item receives keyboard focus.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
  /// <summary>
  /// Interaction logic for ModuleHeaderControl2.xaml
  /// </summary>
  public partial class ModuleHeaderControl2 : UserControl
  {
    public ModuleHeaderControl2()
    {
      this.InitializeComponent();
      this.Loaded += this.ModuleHeaderControl_Loaded;
    }

    private void ModuleHeaderControl_Loaded(object sender, RoutedEventArgs e)
    {
      // ContainerFromIndex returns null when item 0 has no generated container yet. The as-cast
      // also gives null for containers that are not a ContentPresenter.
      var container = this.TopNavMenu.ItemContainerGenerator.ContainerFromIndex(0) as ContentPresenter;
      var child =  CommonUIHelpers.FindVisualChild<ToggleButton>(container);
      child?.Focus();
    }
  }
}
