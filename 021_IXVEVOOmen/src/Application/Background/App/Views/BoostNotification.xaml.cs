/*
 * Code-behind for the boost notification view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Application.Background.App.Views
{
	public partial class BoostNotification : UserControl
	{
		public BoostNotification()
		{
			InitializeComponent();
		}
	}
}
