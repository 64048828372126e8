using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
/// Interaction logic for BackgroundImageControl.xaml: the page background image placed behind a
/// feature view's content; views hide it when they draw their own background.
/// </summary>
public partial class BackgroundImageControl : UserControl
{
    public BackgroundImageControl()
    {
        InitializeComponent();
    }
}
