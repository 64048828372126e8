/*
 * Code-behind for the Smart Access Graphics view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.GraphicsSwitcherModule.Views;

public partial class SmartAccessGraphicsControl : UserControl
{
	public SmartAccessGraphicsControl()
	{
		InitializeComponent();
	}
}
