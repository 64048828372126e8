namespace IXVEVO.Omen.Xaml.Controls.Sliders;

/// <summary>
/// Handles the <see cref="OmenTickBar.DrawingTextEvent" />, in which handlers supply the texts drawn at the ticks.
/// </summary>
public delegate void DrawingTextEventHandler(object sender, DrawingTextEventArgs e);
