using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
/// Interaction logic for ConfirmDialogControl.xaml
/// </summary>
public partial class ConfirmDialogControl : UserControl
{
	/// <summary>
	/// InitializeComponent must run first, or none of the XAML-defined content exists.
	/// </summary>
	public ConfirmDialogControl()
	{
		InitializeComponent();
	}
}
