namespace IXVEVO.Omen.RewardsModule.Views;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for RedemptionControl.xaml.
/// </summary>
public sealed partial class RedemptionControl : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RedemptionControl"/> class.
    /// </summary>
    public RedemptionControl()
    {
        // This control's code-behind only loads its XAML and sets no data itself.
        this.InitializeComponent();
    }
}
