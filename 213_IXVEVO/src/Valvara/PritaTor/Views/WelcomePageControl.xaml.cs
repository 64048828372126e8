/*
 * Code-behind whose constructor only loads the welcome page layout from XAML.
 */
using System.Windows.Controls;
using IXVEVO.Omen.PritaTor.ViewModels;

namespace IXVEVO.Omen.PritaTor.Views;

public partial class WelcomePageControl : UserControl
{
	public WelcomePageControl()
	{
		InitializeComponent();
	}
}
