using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Views;

/// <summary>
/// SpikAudioControl
/// </summary>
public partial class SpikeAudioControl : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SpikeAudioControl"/> class.
    /// </summary>
    public SpikeAudioControl()
    {
        // Builds the visual tree from the paired XAML; named elements stay null until this has
        // run.
        InitializeComponent();
    }
}
