namespace IXVEVO.Omen.RewardsModule.Views;

using IXVEVO.Omen.Core.Common.DPI;

/// <summary>
/// Interaction logic for LearnMoreDialog.xaml.
/// </summary>
public sealed partial class LearnMoreDialog : ScaledDialog
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LearnMoreDialog"/> class.
    /// </summary>
    public LearnMoreDialog()
    {
        // This dialog's code-behind only loads its XAML and adds no logic.
        this.InitializeComponent();
    }
}
