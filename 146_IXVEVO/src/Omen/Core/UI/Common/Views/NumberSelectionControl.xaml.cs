/*
 * Code-behind for a number selection user control; its constructor only loads the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
  /// <summary>
  /// Interaction logic for NumberSelectionControl.xaml
  /// </summary>
  public partial class NumberSelectionControl : UserControl
  {
    public NumberSelectionControl()
    {
      this.InitializeComponent();
    }
  }
}
