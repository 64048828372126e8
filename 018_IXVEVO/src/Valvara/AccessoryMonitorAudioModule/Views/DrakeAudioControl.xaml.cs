using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Views;

/// <summary>
/// This for Drake UI.
/// </summary>
public partial class DrakeAudioControl : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DrakeAudioControl"/> class.
    /// </summary>
    public DrakeAudioControl()
    {
        // Builds the visual tree from the paired XAML; named elements stay null until this has
        // run.
        InitializeComponent();
    }
}
