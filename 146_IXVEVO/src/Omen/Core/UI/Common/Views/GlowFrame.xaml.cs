/*
 * On Loaded, adds the element from FrameContent to the TheContent panel, but only while the panel
 * is empty, so a repeated Loaded never adds it twice.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
/// Interaction logic for GlowFrame.xaml
/// </summary>
public partial class GlowFrame : UserControl
{
	/// <summary>
	/// A plain property with no change notification, so it must be set before Loaded to take
	/// effect.
	/// </summary>
	public FrameworkElement FrameContent { get; set; }

	private void UserControl_Loaded(object sender, RoutedEventArgs e)
	{
		if (TheContent.Children.Count == 0 && FrameContent != null)
		{
			TheContent.Children.Add(FrameContent);
		}
	}

	public GlowFrame()
	{
		InitializeComponent();
	}
}
