namespace IXVEVO.Omen.RewardsModule.Views;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for LocationNeeded.xaml.
/// </summary>
public sealed partial class LocationNeeded : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LocationNeeded"/> class.
    /// </summary>
    public LocationNeeded()
    {
        // This control's code-behind only loads its XAML and has no behaviour of its own.
        this.InitializeComponent();
    }
}
