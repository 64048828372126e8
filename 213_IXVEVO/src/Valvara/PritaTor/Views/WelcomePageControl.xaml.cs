using System.Windows.Controls;
using IXVEVO.Valvara.PritaTor.ViewModels;

namespace IXVEVO.Valvara.PritaTor.Views;

public partial class WelcomePageControl : UserControl
{
	/// <summary>
	/// Builds the welcome page, whose root is the TeachingTipWelcomePage border.
	/// </summary>
	public WelcomePageControl()
	{
		InitializeComponent();
	}
}
