using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
/// Interaction logic for DaisyChainGroupsControl.xaml
/// </summary>
public partial class DaisyChainGroupsControl : UserControl
{
	/// <summary>
	/// InitializeComponent builds the named XAML elements; keep it the first statement here.
	/// </summary>
	public DaisyChainGroupsControl()
	{
		InitializeComponent();
	}
}
