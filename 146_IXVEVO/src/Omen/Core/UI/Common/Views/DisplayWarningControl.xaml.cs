using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
/// Interaction logic for DisplayWarningControl.xaml
/// </summary>
public partial class DisplayWarningControl : UserControl
{
	/// <summary>
	/// Without InitializeComponent the warning layout from the XAML is never created.
	/// </summary>
	public DisplayWarningControl()
	{
		InitializeComponent();
	}
}
