using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Views;

/// <summary>
/// This for Mega Drive UI.
/// </summary>
public partial class MegaDriveAudioControl : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MegaDriveAudioControl"/> class.
    /// </summary>
    public MegaDriveAudioControl()
    {
        // Builds the visual tree from the paired XAML; named elements stay null until this call
        // returns.
        InitializeComponent();
    }
}
