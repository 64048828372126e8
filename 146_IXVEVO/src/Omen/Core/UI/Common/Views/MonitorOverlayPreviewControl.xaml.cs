/*
 * Code-behind for a preview user control; it only loads its markup and adds no behavior.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
  /// <summary>
  /// Interaction logic for MonitorOverlayPreviewControl.xaml
  /// </summary>
  public partial class MonitorOverlayPreviewControl : UserControl
  {
    public MonitorOverlayPreviewControl()
    {
      this.InitializeComponent();
    }

  }
}
