/*
 * Code-behind for the graphics switcher view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.GraphicsSwitcherModule.Views;

public partial class GraphicsSwitcherControl : UserControl
{
	public GraphicsSwitcherControl()
	{
		InitializeComponent();
	}
}
