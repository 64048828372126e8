using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Views;

/// <summary>
/// This for Crash UI.
/// </summary>
public partial class CrashAudioControl : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CrashAudioControl"/> class.
    /// </summary>
    public CrashAudioControl()
    {
        // Builds the visual tree from the paired XAML; named elements stay null until this has
        // run.
        InitializeComponent();
    }
}
