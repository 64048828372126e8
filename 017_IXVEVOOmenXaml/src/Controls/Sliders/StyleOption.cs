namespace IXVEVO.Omen.Xaml.Controls.Sliders;

/// <summary>
/// The style variant of an <see cref="OmenSlider" />.
/// </summary>
public enum StyleOption
{
    None
}
