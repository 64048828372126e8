/*
 * Code-behind for a user control that only loads its XAML and has no logic of its own.
 */
using IXVEVO.UnifiedLogin.Extensions;
using IXVEVO.UnifiedLogin.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.UnifiedLogin.Views
{
	public partial class LoginBenefits : UserControl
	{
		public LoginBenefits()
		{
			InitializeComponent();
		}
	}
}
