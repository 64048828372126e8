using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Views;

/// <summary>
/// This for Sly UI.
/// </summary>
public partial class SlyAudioControl : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SlyAudioControl"/> class.
    /// </summary>
    public SlyAudioControl()
    {
        // Builds the visual tree from the paired XAML; named elements stay null until this has
        // run.
        InitializeComponent();
    }
}
