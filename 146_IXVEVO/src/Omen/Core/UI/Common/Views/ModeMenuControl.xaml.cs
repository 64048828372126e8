using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
  /// <summary>
  /// Interaction logic for ModeMenuControl.xaml
  /// </summary>
  public partial class ModeMenuControl : UserControl
  {
    /// <summary>
    /// Has no code-behind logic; all behaviour is defined in the XAML.
    /// </summary>
    public ModeMenuControl()
    {
      this.InitializeComponent();
    }
  }
}
