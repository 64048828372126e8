namespace IXVEVO.Omen.Xaml.Controls.Sliders;

/// <summary>
/// What an <see cref="OmenTickBar" /> draws at its ticks.
/// </summary>
public enum TickBarCategory
{
    None,
    TickNumber,
    TickSize
}
