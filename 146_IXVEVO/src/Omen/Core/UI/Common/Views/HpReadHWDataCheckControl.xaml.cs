using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
	/// <summary>
	/// Interaction logic for HpReadHWDataCheckControl.xaml
	/// </summary>
	public partial class HpReadHWDataCheckControl : UserControl
	{
		/// <summary>
		/// Without InitializeComponent the XAML for this check is never built.
		/// </summary>
		public HpReadHWDataCheckControl()
		{
			InitializeComponent();
		}
	}
}
