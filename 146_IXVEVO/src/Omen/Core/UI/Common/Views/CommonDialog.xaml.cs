using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
/// Interaction logic for CommonDialog.xaml
/// </summary>
public partial class CommonDialog : UserControl
{
	/// <summary>
	/// InitializeComponent loads the layout from the XAML; without it the dialog shows nothing.
	/// </summary>
	public CommonDialog()
	{
		InitializeComponent();
	}
}
