/*
 * Code-behind for the Snowflake chassis perspective view, which only loads its XAML.
 */
namespace IXVEVO.Omen.ArticunoLightingModule.Views.Snowflake.Chassis;

/// <summary>
/// Perspective view.
/// </summary>
public partial class PerspectiveView
{
    public PerspectiveView()
    {
        InitializeComponent();
    }
}
